using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Midetec.eCLib.TypedObjects.DataRows;
using Midetec.Core;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces;
using ValnoVio.eCInterfaces.Checkliste;
using BusinessLayerBase;

namespace Midetec.eCLib.KontrollWorkFlow
{
    /// <summary>
    /// Business-Layer der Checklist als Datenprovider für die Anforderung zur Wiedervorlage.
    /// Liest die Daten zu der ausgewählten Kontrolle zur Checkliste und die Details
    /// Meta-Data: [hilErgebnis]
    /// </summary>
    public class ChecklistScoring : eCDataLib, IDataLib, IAktionAusfuehenDataProvider
    {
        #region Konstante
        public const string _ChecklistScoring = "ChecklistScoring";
        public const string _ChecklistScoringDetail = "ChecklistScoringDetail";

        #endregion

        #region class fields

        /// <summary>
        /// Der KZA zur Kontrolle
        /// </summary>
        public Guid Fk_konZertSammelAuftrag { get; set; }

        /// <summary>
        /// Der Kontrollmodus
        /// </summary>
        public KontrollModusEnum KontrollModus { get; set; }

        /// <summary>
        /// Static, so the result lookup table in hilErgebnis is shared by all instances of this
        /// class.
        /// </summary>
        private static System.Data.DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public override void GetMetaDaten()
        {
            DataSet ds = DsMeta = new DataSet();
            // The empty argument loads all inspection results; the table is renamed to
            // hilErgebnis, the name that GetNeutralErgebnisText and the class summary rely on.
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("STKontrollErgebnis");

            DataTable dt = dao.GetDaten("");
            dt.TableName = "hilErgebnis";
            ds.Tables.Add(dt);
        }
        #endregion

        /// <summary>
        /// Kopf
        /// </summary>
        public DataTable DtChecklistScoring
        {
            get
            {
                return DsDaten.Tables[_ChecklistScoring];
            }
        }

        /// <summary>
        /// Details
        /// </summary>
        public DataTable DtChecklistScoringDetail
        {
            get
            {
                return DsDaten.Tables[_ChecklistScoringDetail];
            }
        }


        /// <summary>
        /// Fristenmanagement(Wiedervorlage) FK [FK_Fristenmanagement]
        /// </summary>
        public Guid FK_Fristenmanagement { get; set; }

        /// <summary>
        /// Kontrolle FK [FK_Kontrolle]
        /// </summary>
        public Guid FK_Kontrolle { get; set; }

        /// <summary>
        /// Wenn true, wenn nur gesetzte kontrollbriefpunkte gelesen werden sollen, false alle
        /// </summary>
        public bool ShowOnlyManual { get; set; }

        /// <summary>
        /// Setzt/Liest die manuelle ErfGrad des aktuell geladenen Datensatzes
        /// </summary>
        public decimal ErfGradManuell
        {
            // Falls back to the machine grade when no manual grade is set, and so to 0 when
            // neither is set; Row must be assigned before use.
            get { return Row.ErfGradManuell ?? this.ErfGrad; }
            set { Row.ErfGradManuell = value; }
        }

        /// <summary>
        /// Liest die maschinelle ErfGrad des aktuell geladenen Datensatzes
        /// </summary>
        public decimal ErfGrad
        {
            get { return Row.ErfGrad ?? 0; }
            set { Row.ErfGrad = value; }
        }

        /// <summary>
        /// Setzt/Liest die ZielscoreErfGradKoTarget des aktuell geladenen Datensatzes
        /// </summary>
        public decimal ErfGradKoTarget
        {
            get { return Row.ErfGradKoTarget ?? 0; }
            set { Row.ErfGradKoTarget = value; }
        }

        /// <summary>
        /// Typed Object der view
        /// </summary>
        public ChecklistScoringRow Row { get; set; }

        #region IDataLib

        void IDataLib.GetDaten(string[] param)
        {

        }


        /// <summary>
        /// Gibt den Text des Ergebnis "nicht beurteilt" zurück.
        /// </summary>
        /// <returns>Text des Ergebnis "nicht beurteilt"</returns>
        public string GetNeutralErgebnisText()
        {
            // Looks up key 3 in the result table; returns "N/A" when that row or its short name is
            // missing.
            DataTable dt = DsMeta.Tables["hilErgebnis"];
            DataRow dr = dt.Rows.Find(3);
            string result = dr !=null ? dr.FieldI<string>("KurzBez", null) : null;
            return result ?? "N/A";
        }
        #endregion

        #region Wiedervorlage

        /// <summary>
        /// Prüft ob es eine zugehörige Frist an der checkliste gibt
        /// </summary>
        /// <param name="pkKontrolle"></param>
        /// <returns></returns>
        public bool FristExists(Guid pkKontrolle)
        {
            // A missing inspection row and an empty deadline key both count as no deadline.
            ChecklistScoringRow scoringRow = new ChecklistScoringRow(DtChecklistScoring.Rows.Find(pkKontrolle));
            if (scoringRow.Row == null)
                return false;
            if (scoringRow.FK_Fristenmanagement.Equals(Guid.Empty))
                return false;
            return true;
        }

        /// <summary>
        /// Testet, ob beim Öffnen der Checkliste der KZ "nur Zielscore bearbeitbar" gesetzt war
        /// </summary>
        /// <returns>true, wenn KZ nur Zielscore bearbeitbar sein sollte</returns>
        public bool FristenShowOnlyTargetScoreEnteredOnInit()
        {
            // Returns false while no row is loaded.
            return Row != null ? Row.ShowOnlyTargetScoreEnteredOnInit : false;
        }

        /// <summary>
        /// Testet, ob die Frist erledigt wurde
        /// </summary>
        /// <returns></returns>
        public bool FristErledigt()
        {
            return Row != null ? Row.FristErledigt : false;
        }

        /// <summary>
        /// Legt eine neue Frist an, falls zur Kontrolle noch keine existiert.
        /// </summary>
        /// <param name="pkKontrolle">PK der Kontrolle (FK_Kontrolle), für die die Frist erfasst werden soll</param>
        public void CreateFrist(Guid pkKontrolle)
        {
            DataTable dtWiedervorlage = new DataTable("ChecklistScoringFrist");
            dtWiedervorlage.Columns.Add("PK_Fristenmanagement", typeof(Guid));
            dtWiedervorlage.Columns.Add("FK_Kontrolle", typeof(Guid));



            // Nothing is written when the inspection is not part of the loaded header table.
            ChecklistScoringRow ScoringRow = new ChecklistScoringRow(DtChecklistScoring.Rows.Find(pkKontrolle));
            if (ScoringRow.Row == null) return; // Kontrolle nicht an der Checkliste angelegt

            // A new deadline row is added only when none exists; if one already exists, the update
            // still runs but with an empty table.
            if (ScoringRow.FK_Fristenmanagement.Equals(Guid.Empty))
            {
                DataRow dr = dtWiedervorlage.NewRow();
                dr.SetFieldI("FK_Kontrolle", ScoringRow.PK_Kontrolle, false);
                // The comb GUID is created here so that, after the commit, the same key can be
                // written back to the scoring row.
                dr.SetFieldI("PK_Fristenmanagement", GuidEx.NewCombGuid(), false);
                dtWiedervorlage.Rows.Add(dr);
            }

            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("ChecklistScoringFrist", true);
            BeginnTran();
            try
            {
                dao.Update(dtWiedervorlage);
                CommitTran();
                // Beim Speichern nachziehen
                foreach (DataRow dr in dtWiedervorlage.Rows)
                {
                    Guid FK_Fristenmanagement = dr.FieldI<Guid>("PK_Fristenmanagement");
                    ScoringRow.FK_Fristenmanagement = FK_Fristenmanagement;

                }
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        #endregion

        #region GetDaten

        /// <summary>
        /// Liest die Kopfdaten zum KZA und die Details zur Kontrolle
        /// </summary>
        /// <returns></returns>
        public void GetDaten(Guid fk_konZertSammelAuftrag, KontrollModusEnum modus, bool forceClearReload = false, Guid fkKontrolle = default(Guid))
        {
            // Falls back to the first inspection when the stored FK_Kontrolle is not among the
            // loaded rows; if there are no rows, an empty key is used.
            DataTable dt = addDsTable(_ChecklistScoring, fk_konZertSammelAuftrag.ToString(), fkKontrolle.ToString());
            Guid pkKontrolle = Guid.Empty;
            if (dt.Rows.Count > 0)
            {
                if (dt.Rows.Find(FK_Kontrolle) != null) pkKontrolle = this.FK_Kontrolle; else pkKontrolle = (Guid)dt.Rows[0]["PK_Kontrolle"];
            }
            dt = DtChecklistScoringDetail;
            if (dt != null)
            {
                // The old detail rows and reload markers are cleared so that LoadDetail reloads
                // from the database instead of reusing stale data.
                dt.Clear();
                dt.ExtendedProperties.Clear();
                dt.AcceptChanges();
            }
            LoadDetail(pkKontrolle, modus, forceClearReload);
            // Merges the metadata into the data set after loading, which makes hilErgebnis
            // available alongside the data.
            mergeMetadatenToDsDaten();           
        }

        /// <summary>
        /// Läd die Details zu den einzelnen Kontrollausprägungen (bei einer Kontrolle)
        /// </summary>
        /// <param name="fk_Kontrolle">PK der einzelne Kontrolle</param>
        /// <returns>Erhältlich über den public Accessor DtChecklistScoringDetail</returns>
        public void LoadDetail(Guid fk_Kontrolle, KontrollModusEnum modus, bool forceClearReload = false)
        {
            FK_Kontrolle = fk_Kontrolle;
            // The reload marker is stored as an extended property per inspection key; when it is
            // present, the detail table is reused instead of being loaded again.
            string addKey = string.Format("FK_Kontrolle = '{0}'", fk_Kontrolle.ToString());
            DataTable dtChecklistScoringDetail = DtChecklistScoringDetail;
            if (forceClearReload)
            {
                if (dtChecklistScoringDetail != null)
                {
                    dtChecklistScoringDetail.Clear();
                    dtChecklistScoringDetail.ExtendedProperties.Clear();
                    dtChecklistScoringDetail = null;
                }
            }

            bool mustReload = (dtChecklistScoringDetail == null || !dtChecklistScoringDetail.ExtendedProperties.ContainsKey(addKey));
            if (mustReload)
            {
                // Generierung mit true,true zum clearen ist sehr wichtig!
                dtChecklistScoringDetail = addDsTable(_ChecklistScoringDetail, _ChecklistScoringDetail, true, true, fk_Kontrolle.ToString(), ((int)(modus)).ToString());
                dtChecklistScoringDetail.ExtendedProperties.Add(addKey, string.Empty); // damit man dann halt neu laden kann.
            }
            // Reapplies the current filter state after loading, so the manual-only view survives a
            // reload.
            SetFilter(_filterShowAll);
        }

        /// <summary>
        /// Auf dem Detailbildschirm besteht die Möglichkeit alle Einträge oder nur die manuell gesetzte Einträge anzuzeigen
        /// </summary>
        private bool _filterShowAll = true;

        /// <summary>
        /// Auf dem Detailbildschirm besteht die Möglichkeit alle Einträge oder nur die manuell gesetzte Einträge anzuzeigen
        /// </summary>
        public bool FilterShowAll { get { return _filterShowAll; } }

        /// <summary>
        /// Setzt den Filter Für alle oder nur manuell gesetzte Einträge
        /// </summary>
        /// <param name="showAll"></param>
        public void SetFilter(bool showAll)
        {
            _filterShowAll = showAll;
            if (showAll == false)
                DtChecklistScoringDetail.DefaultView.RowFilter = "FK_StKontrollErgebnisManuell IS NOT NULL";
            else
                DtChecklistScoringDetail.DefaultView.RowFilter = null;

        }
        #endregion

        #region Ubpdate

        /// <summary>
        /// Sichert die Changes der Kopfdaten (Erfüllungsgrad)
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(_ChecklistScoring, true);
            try
            {
                BeginnTran();
                dao.Update(DtChecklistScoring);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }

        }

        /// <summary>
        /// Sichert nur den Kommentar des Zertifizierungsbeauftragten
        /// </summary>
        public void UpdateCommentCertificationOfficer()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("ChecklistScoringDetail_CommentCertificationOfficer", true);
            try
            {
                BeginnTran();
                dao.Update(DtChecklistScoringDetail);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Sichert die Detaildaten
        /// </summary>
        public void UpdateDetail()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(_ChecklistScoringDetail, true);
            try
            {
                BeginnTran();
                dao.Update(DtChecklistScoringDetail);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Liefert die Daten zur Ausführung einer Aktion auf Basis des Menüeintrages (die Frist zur aktuellen Kontrolle).
        /// </summary>
        /// <param name="me"></param>
        /// <returns></returns>
        public AktionAusfuehenData getAktionAusfuehenData(MenueEintrag me)
        {
            // Expects the current inspection to have a deadline; Rows[0] fails when FillDaten
            // finds no deadline.
            ChecklistScoringRow ScoringRow = new ChecklistScoringRow(DtChecklistScoring.Rows.Find(FK_Kontrolle));
            FillDaten("Fristenmanagement", ScoringRow.FK_Fristenmanagement, BusinessBaseObject.SearchMethod.Exact);
            return new AktionAusfuehenData(base.Daten.Tables["Fristenmanagement"].Rows[0]);
        }

        #endregion

        /// <summary>
        /// Schreibt die Sätze der Checkliste + Detail wieder zurück an die checkliste.
        /// </summary>
        public void WriteBackToChecklist()
        {
            // Writes back every inspection of the header table; each one reloads its details,
            // rewrites its checklist and saves it.
            KontrollModusEnum Modus = KontrollModusEnum.bearbeiten;

            foreach (DataRow Scoring in DtChecklistScoring.Rows)
            {
                ChecklistScoringRow ScoringRow = new ChecklistScoringRow(Scoring);
                Guid pkKontrolle = ScoringRow.PK_Kontrolle;

                //Laden der Detaildaten zur Kontrolle in den eigenen DtChecklistScoringDetail
                LoadDetail(ScoringRow.PK_Kontrolle, Modus, true);

                // Wir sammeln alle PK wo manuell ergebnisse vorhanden sind.
                List<Guid> lstPKchkDetail = new List<Guid>();
                foreach (DataRow drDetail in DtChecklistScoringDetail.Rows)
                {
                    Guid fkOrg = drDetail.FieldI<Guid>("PK_KontrolleCheckListe");
                    // Only checklist items that have a manually chosen deviation measure are
                    // written back; all others stay as they are.
                    if (drDetail.FieldI<Guid>("ManuellFK_ChecklisteZuAbweichungMassnahme") != Guid.Empty)
                        lstPKchkDetail.Add(fkOrg);
                }

                //Ein Checklisten objekt für die checkliste holen
                KonZertCheckliste konZertCheckliste = new KonZertCheckliste(ScoringRow.FK_KonZertSammelauftrag, Modus, pkKontrolle, true);
                konZertCheckliste.GetDaten_KontrolleCheckliste();

                //Zuordnungen zu den Abweichungsmaßnahmen lesen
                konZertCheckliste.GetKontrolleCheckListeZuAbweichungMassnahme(lstPKchkDetail.ToArray());

                foreach (DataRow drDetailRow in DtChecklistScoringDetail.Rows)
                {
                    ChecklistScoringDetailRow dr = new ChecklistScoringDetailRow(drDetailRow);
                    Guid fk_kontrolleCheckListe = dr.PK_KontrolleCheckListe;
                    // Wenn wir nicht in die Liste mit den manuellen ergebnisen gehören, reicht ein schlichter if-continue
                    if (!lstPKchkDetail.Contains(fk_kontrolleCheckListe))
                        continue;

                    Guid pkKontrollErgebnis = dr.ManuellFK_ChecklisteZuKontrollErgebnis;
                    Guid pkChecklisteToAbweichung = dr.ManuellFK_ChecklisteZuAbweichung;
                    Guid pkChecklisteOrgAbweichungMassnahme = dr.ManuellFK_ChecklisteZuAbweichungMassnahme;
                    string Comment = dr.CommentCertificationOfficer;

                    // Die manuell gesetzten orgs in der Konzertcheckliste setzen
                    foreach (DataRow drOrg in konZertCheckliste.Dt_KontrolleCheckListeZuAbweichungMassnahme.Select(string.Format("FK_KontrolleCheckliste='{0}'", fk_kontrolleCheckListe)))
                    {
                        // Of the item's measure assignments, only the one matching both the manual
                        // measure and the deviation is ticked; all others are unticked. A nonempty
                        // comment is copied onto the ticked one.
                        if (drOrg.FieldI<Guid>("FK_CheckListeZuAbweichungMassnahme") == pkChecklisteOrgAbweichungMassnahme
                            && drOrg.FieldI<Guid>("FK_ChecklisteZuAbweichung") == pkChecklisteToAbweichung)
                        {
                            drOrg.SetFieldI("JaNein", true, true);
                            if (!string.IsNullOrEmpty(Comment))
                                drOrg.SetFieldI("Erfuellungsmethode", Comment, true);
                        }
                        else
                        {
                            drOrg.SetFieldI("JaNein", false, true);
                        }
                    }

                    DataRow drCheckList = konZertCheckliste.Dt_KontrolleCheckListe.Rows.Find(fk_kontrolleCheckListe);
                    if (drCheckList != null)
                    {
                        drCheckList.SetFieldI("ZertFK_KontrollErgebnis", pkKontrollErgebnis, true);
                    }
                }
                // Saved as a change (the checklist is marked edited); the checklist's Update
                // writes nothing back into the scoring.
                konZertCheckliste.Update(null, setChecklistEdited: true);
            }
        }

        /// <summary>
        /// Berechnet den manuellen Erfüllungsgrad anhand der Detailzeilen
        /// </summary>
        /// <returns></returns>
        public decimal? CalculateErfuellungsGradManuell()
        {
            // Averages with a priority of override, then manual, then machine grade. Rows with no
            // positive value are left out of the count. For example, rows 80, 0 and 90 give 170 /
            // 2 = 85.0.
            int rowCount = DtChecklistScoringDetail.Rows.Count;
            if (rowCount == 0) return null;
            decimal value = 0;
            foreach (DataRow row in DtChecklistScoringDetail.Rows)
            {
                ChecklistScoringDetailRow r = new ChecklistScoringDetailRow(row);
                if (r.ErfGradZertOverride > 0)
                    value += r.ErfGradZertOverride.Value;
                else
                {
                    if (r.ErfGradManuell > 0)
                        value += r.ErfGradManuell.Value;
                    else
                    {
                        if (r.ErfGrad > 0)
                        {
                            value += r.ErfGrad;
                        }
                        else
                            --rowCount; // Zeilen ohne Wert zählen nicht mit.
                    }
                }
            }
            // Returns null when every row lacks a value, which also avoids dividing by zero.
            if (rowCount <= 0) return null;
            return Math.Round(value / rowCount, 1, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Berechnet den Erfüllungsgrad zum Kundenziel anhand der Detailzeilen
        /// </summary>
        /// <returns></returns>
        public decimal? CalculateErfuellungsGradKoTarget()
        {
            // Same averaging as the manual grade, but uses the customer-target grade and then the
            // machine grade. For example, 70 and 75 give 72.5.
            int rowCount = DtChecklistScoringDetail.Rows.Count;
            if (rowCount == 0) return null;
            decimal value = 0;
            foreach (DataRow row in DtChecklistScoringDetail.Rows)
            {
                ChecklistScoringDetailRow r = new ChecklistScoringDetailRow(row);
                if (r.ErfGradKoTarget > 0)
                    value += r.ErfGradKoTarget.Value;
                else
                {
                    if (r.ErfGrad > 0)
                    {
                        value += r.ErfGrad;
                    }
                    else
                        --rowCount; // Zeilen ohne Wert zählen nicht mit.
                }
            }
            // Returns null when no row carries a value.
            if (rowCount <= 0) return null;
            return Math.Round(value / rowCount, 1, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Sichert nur den Kundenzielkommentar des Zertifizierungsbeauftragten
        /// </summary>
        public void UpdateCommentCertificationOfficerTargetSc()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("ChecklistScoringDetail_CommentCertificationOfficerTargetSc", true);
            try
            {
                BeginnTran();
                dao.Update(DtChecklistScoringDetail);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
    }
}
