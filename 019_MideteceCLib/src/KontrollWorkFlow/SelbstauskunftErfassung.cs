using System;
using System.Data;
using System.Diagnostics;
using System.Text;
using Midetec.Core;
using ValnoVio.eCInterfaces;
using BusinessLayerBase;
using System.Collections.Generic;
using Midetec.eCLib.TypedObjects.DataRows;

namespace Midetec.eCLib.KontrollWorkFlow
{
    /// <summary>
    /// Business Unterhalb der Selbstauskunft
    /// </summary>
    public class SelbstauskunftErfassung : eCDataLib, IDataLib, IAktionAusfuehenDataProvider
    {

        #region Konstante
        public const string _SelbstauskunftErfassung = "SelbstauskunftErfassung";
        public const string _SelbstAuskunftDienstleistungen = "SelbstAuskunftDienstleistungen";
        #endregion

        #region class fields

        private static System.Data.DataSet _dsMeta;
        #endregion

        public SelbstauskunftErfassung()
        {

        }

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public override void GetMetaDaten()
        {            
            DataSet ds = DsMeta = new DataSet();

            // Adds the season, priority and wizard lookup tables; mergeMetadatenToDsDaten later
            // copies them into the data set.
            DataTable dt = GetKonZertSaison(new string[] { "KonZertSaison" }, true); // KOnzertsaison
            ds.Tables.Add(dt);
            dt = GetHilfsDaten("KontrollAuftragPrioritaet", StDeletedRow.Show); // Prioritaet
            dt.TableName = "hilPrioritaet";
            ds.Tables.Add(dt);
            ds.Tables.Add(getDataAccessObject("WizardsMitKDLs").GetDaten(new string[0], "hilWizard"));
        }

        /// <summary>
        /// Der Primärschlüssel zum Konzertsammelauftrag
        /// </summary>
        public Guid PK_KonZertSammelAuftrag { get; private set; }

        /// <summary>
        /// Der Eigentümer des KonzertsammelAuftrages
        /// </summary>
        public Guid FK_Kunde { get; private set; }

        #region Zugriffsmethoden


        /// <summary>
        /// Entält die Selbstauskünfte für den Konzertsammelauftrag.
        /// Die Daten werden aus verschiedenen Teiltabellen gewonnen, die Auswertung sollte über Expessions erfolgen.
        /// </summary>
        public DataTable Dt_SelbstauskunftErfassung { get { return DsDaten.Tables[_SelbstauskunftErfassung]; } }

        /// <summary>
        /// Auswählbare Dienstleistungen zur Selbstauskunft.
        /// </summary>
        public DataTable DtSelbstAuskunftDienstleistungen { get { return DsDaten.Tables[_SelbstAuskunftDienstleistungen]; } }

        public DataTable HilWizards { get { return DsMetaDaten.Tables["hilWizard"]; } }

        /// <summary>
        /// Metatabelle der gültigen Konzertsaisones
        /// </summary>
        public DataTable HilKonZertSaison { get { return DsMetaDaten.Tables["hilKonZertSaison"]; } }

        /// <summary>
        /// Entält die Tabelle zum Reviewer der Selbstauskunft.
        /// </summary>
        public DataTable HilReviewer { get { return DsDaten.Tables["hilReviewer"]; } }




        #endregion
        #region IDataLib

        void IDataLib.GetDaten(string[] param)
        {

        }
        #endregion


        #region IDataLib
        /// <summary>
        /// Liest die Selbstauskünfte zum KZA ein
        /// </summary>
        public DataTable GetDaten(Guid pk_KonZertSammelAuftrag)
        {
            DataTable dt = addDsTable(_SelbstauskunftErfassung, ConvertEx.ToString(pk_KonZertSammelAuftrag));
            addDsTable(GetKontrollarten(null, false));
            // Merken
            this.PK_KonZertSammelAuftrag = pk_KonZertSammelAuftrag;
            // Expects at least one self-disclosure row; an empty result throws here.
            DataRow dr = dt.Rows[0];
            this.FK_Kunde = (Guid)dr["FK_Kunde"];
            mergeMetadatenToDsDaten();
            return dt;
        }

        /// <summary>
        /// Holt den Datensatz zur Selbstauskunft anhand der übergebenen Einträge 
        /// </summary>
        /// <param name="pk_KonZertSammelAuftrag"></param>
        /// <param name="fk_Kunde"></param>
        /// <param name="fk_KonZertSaison"></param>
        /// <param name="fk_KZA"></param>
        /// <param name="fk_ZertAuftrag"></param>
        /// <returns></returns>
        public DataTable GetDatenNeu(Guid pk_KonZertSammelAuftrag, Guid fk_Kunde, Guid fk_KonZertSaison, Guid fk_KZA, Guid fk_ZertAuftrag)
        {
            DataTable dt = addDsTable(_SelbstauskunftErfassung,
                                    ConvertEx.ToString(pk_KonZertSammelAuftrag),
                                    ConvertEx.ToString(fk_Kunde),
                                    ConvertEx.ToString(fk_KonZertSaison),
                                    ConvertEx.ToString(fk_KZA),
                                    ConvertEx.ToString(fk_ZertAuftrag));
            addDsTable(GetKontrollarten(null, false));
            // Merken
            DataRow dr = dt.Rows[0];
            // Takes the key from the returned row rather than from the argument, because the row
            // may carry a different key.
            this.PK_KonZertSammelAuftrag = (Guid)dr["PK_KonZertSammelAuftrag"];
            this.FK_Kunde = (Guid)dr["FK_Kunde"];
            mergeMetadatenToDsDaten();

            return dt;
        }

        /// <summary>
        /// Holt alle Kontrollstellen zum Wizard
        /// </summary>
        /// <param name="fk_Wizard"></param>
        /// <param name="kdls"></param>
        /// <returns></returns>
        public DataTable GetSAKontrollStellen(Guid fk_Wizard, string kdls = null)
        {
            return addDsTable("SAKontrollStelleSuche", "hilKontrollStelle",true, fk_Wizard.ToString(), kdls);
        }

        /// <summary>
        /// holt anhand der ausgewählten Kontrollstelle und
        /// Der Konzertsaison die zugehörigen auswählbaren Dienstleistungen zum Datensatz der Selbstauskunft
        /// </summary>
        /// <param name="fk_KonZertSaison">KonzertSaison des KZA</param>
        /// <param name="fk_Kontrollstelle">Aktuell zur Selbstauskunft gesetzte Kontrollstelle</param>
        /// <returns></returns>
        public DataTable GetSelbstAuskunftDienstleistungen(Guid fk_KonZertSaison, Guid fk_Kontrollstelle, Guid fk_Kunde, Guid fk_KZA)
        {
            // UI-Zustand merken
            DataTable dt = DtSelbstAuskunftDienstleistungen;
            // Remembers the checked services and their inspection types, because reloading the
            // table replaces them.
            List<Tuple<Guid, object, object>> LastChecked = new List<Tuple<Guid, object, object>>();
            if (dt != null)
            {
                DataRow[] drSelChecked = dt.Select("Checked = 1");
                for (int i = 0; i < drSelChecked.Length; i++)
                    LastChecked.Add(new Tuple<Guid, object, object>((Guid)drSelChecked[i]["PK_Konzertdienstleistung"], drSelChecked[i]["FK_KontrollArt"], drSelChecked[i]["KontrollArt"]));
            }
            // Daten neu holen
            dt = addDsTable(_SelbstAuskunftDienstleistungen, fk_KonZertSaison.ToString(), fk_Kontrollstelle.ToString(), fk_Kunde.ToString(), fk_KZA.ToString());

            for (int i = 0; i < LastChecked.Count; i++)
            {
                // Restores the previous selection only for services that are still offered after
                // the reload.
                DataRow drLast = dt.Rows.Find(LastChecked[i].Item1);
                if (drLast != null)
                {
                    drLast["Checked"] = true;
                    drLast["FK_KontrollArt"] = LastChecked[i].Item2;
                    drLast["KontrollArt"] = LastChecked[i].Item3;

                }

            }
            return dt;
        }

        /// <summary>
        /// Holt anhand des übergebenen fk_KonZertDienstLeistung(en)
        /// die möglichen Kontrollarten.
        /// </summary>
        /// <param name="fk_KonZertDienstleistung">Konzert DL für die mögliche Kontrollart geladen werden soll</param>
        /// <param name="ReloadDatasource">Wenn true, wird die Tabelle zusätzlich in die Daten übernommen,
        /// sonst wird sie nur an die aufrufende Methode zurückgegeben.</param>
        /// <returns></returns>
        public DataTable GetKontrollarten(Guid[] fk_KonZertDienstleistung, bool ReloadDatasource = false)
        {
            string pk_KonZertarts = null;
            if (fk_KonZertDienstleistung != null) 
                pk_KonZertarts = string.Concat<Guid>(fk_KonZertDienstleistung);
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("AlleKonZertArten");
            DataTable dt = dao.GetDaten(pk_KonZertarts);
            dt.TableName = "hilKontrollArten";
            // Renames the second column to Bezeichnung and makes the first column the primary key.
            dt.Columns[1].ColumnName = "Bezeichnung";
            dt.PrimaryKey = new DataColumn[] { dt.Columns[0] };
            if (ReloadDatasource)
            {
                addDsTable(dt);
            }
            return dt;
        }

        /// <summary>
        /// Holt die Reviewerdaten für die Neuzuordnung 
        /// </summary>
        /// <param name="fk_Reviewer"></param>
        /// <param name="fk_KontrollStelle"></param>
        /// <param name="fk_KonZertSaison"></param>
        /// <param name="fk_KonZertArt"></param>
        /// <param name="fk_KDLs"></param>
        /// <returns></returns>
        public DataTable GetDatenReviewer(Guid fk_Reviewer, Guid fk_KontrollStelle, Guid fk_KonZertSaison, Guid fk_KonZertArt, Guid[] fk_KDLs)
        {
            DataTable dt = addDsTable("SelbstAuskunftReviewerSuche", "hilReviewer", true, fk_Reviewer.ToString(), fk_KontrollStelle.ToString(), fk_KonZertSaison.ToString(), fk_KonZertArt.ToString(), string.Concat<Guid>(fk_KDLs));
            InsertRowForNothingSelected(dt);
 
            return dt;
        }
        public DataTable GetReviewerZuOrdnung(Guid[] fk_SelbstAuskunft)
        {
            DataTable dt = addDsTable("SelbstAuskunftReviewerZuOrdnungSuche", "hilReviewer", true, string.Concat<Guid>(fk_SelbstAuskunft));
            // The placeholder row is added only when nothing was found; GetDatenReviewer always
            // adds it.
            if (dt.Rows.Count == 0)
                InsertRowForNothingSelected(dt);
            return dt;
        }

        #endregion

        #region Update

        public void UpdateNew(bool kontrollArtVonGrid)
        {
            DataRow drSA = Dt_SelbstauskunftErfassung.Rows[0];
            drSA.BeginEdit();
            Guid fk_Kontrollart = kontrollArtVonGrid ? Guid.Empty : (Guid)drSA["FK_KontrollArt"];
            StringBuilder DLs_string = new StringBuilder();
            // Builds the service string as pairs of service key and inspection type, joined
            // without separators; the type comes from the grid or from the header row.
            DataRow[] datarows = DtSelbstAuskunftDienstleistungen.Select("Checked = 1");
            foreach (DataRow dr in datarows)
            {
                if (kontrollArtVonGrid)
                    DLs_string.AppendFormat("{0}{1}", dr["PK_KonZertDienstleistung"], dr["FK_Kontrollart"]);
                else
                    DLs_string.AppendFormat("{0}{1}", dr["PK_KonZertDienstleistung"], fk_Kontrollart);
            }
            drSA["Dienstleistungen"] = DLs_string.ToString();
            drSA.EndEdit();
            Update();
        }

        /// <summary>
        /// Setzt den Reviewer bei den zuordnungsdatensätzen der Selbstauskunft
        /// </summary>
        /// <param name="pk_SelbstausKunft"></param>
        /// <param name="pk_Reviewer"></param>
        public void SetSelbstAuskunftReviewer(Guid[] pk_SelbstausKunft, Guid pk_Reviewer)
        {

            Debug.Assert(pk_Reviewer != Guid.Empty);
            Debug.Assert(pk_SelbstausKunft != null && pk_SelbstausKunft.Length != 0);
            // Debug.Assert has no effect in release builds, so an empty reviewer is skipped here;
            // the array is not checked.
            if (pk_Reviewer != Guid.Empty)
            {
                ExecuteProcedurNonQuery("eCert_SelbstAuskunftReviewerZuOrdnungSuche@Upd",
                    new IDataAccessLayerBase.ProzedurParameter[]
                    {
                        new IDataAccessLayerBase.ProzedurParameter("@PK_SelbstauskunftArr", string.Concat<Guid>(pk_SelbstausKunft)),
                        new IDataAccessLayerBase.ProzedurParameter("@FK_Reviewer", pk_Reviewer),
                        new IDataAccessLayerBase.ProzedurParameter("@FK_User", BusinessBaseObject.Ticket.User.PK_Person)
                    },
                    300);
            }
        }

        /// <summary>
        /// sichert die bearbeitung Selbstauskunfterfassung in der Datenbank
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(_SelbstauskunftErfassung, true);
            try
            {
                BeginnTran();
                // BeginEdit and EndEdit on the first row close any edit still pending before the
                // update.
                Dt_SelbstauskunftErfassung.Rows[0].BeginEdit();
                Dt_SelbstauskunftErfassung.Rows[0].EndEdit();
                dao.Update(Dt_SelbstauskunftErfassung);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Metadaten für Hauptverantwortliche
        /// </summary>
        /// <param name="pk_person"></param>
        public void GetDatenHauptverantwortliche(Guid pk_person, Guid pk_HV_Current)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("Hauptverantwortlicher");
            DataTable dt = dao.GetDaten(pk_person.ToString(), pk_HV_Current.ToString());
            dt.TableName = "hilHauptverantwortlicher";
            InsertRowForNothingSelected(dt);
            // Clears the previous responsible-person list before merging, so rows from an earlier
            // call are replaced instead of being kept.
            if (DsMeta.Tables.Contains("hilHauptverantwortlicher")) DsMeta.Tables["hilHauptverantwortlicher"].Clear();
            DsMeta.Merge(dt);

        }

        #endregion

        /// <summary>
        /// Liefert die Daten zur Ausführung einer Aktion auf Basis des Menüeintrages.
        /// </summary>
        /// <param name="me"></param>
        /// <returns></returns>
        public AktionAusfuehenData getAktionAusfuehenData(MenueEintrag me)
        {
            return new AktionAusfuehenData(Dt_SelbstauskunftErfassung.Rows[0]);
        }
    }
}
