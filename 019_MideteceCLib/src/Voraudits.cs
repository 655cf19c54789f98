/*
 * Manages the previous-audit ("Voraudits") rows of one collective order, whose key comes from
 * GetDaten's third parameter, and carries chosen parts of earlier inspections forward. GetDaten
 * loads the Voraudits table and creates a "Compare" table. compareVoraudits fills Compare with one
 * row per order, showing which selected control kinds have previous audits, and getZuEntferndende
 * returns the orders not marked to keep. updateVoraudits and
 * letzteKontrolleDnieWasAusgewaehltSindUebernehmen set copy flags on rows. ApplyAudits then sends
 * each modified row to a stored procedure, and a KonZertCheckliste recomputes its calculation
 * kinds afterwards. Metadata and the KZAaufBetriebsleiter setting live in static fields shared by
 * all instances, and clone/cloneBackAgain move the order key and the Voraudits table to another
 * instance and back.
 */
#region using

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValnoVio.eCInterfaces;
using Midetec.Core;
using IDataAccessLayerBase;
using BusinessLayerBase;
using Midetec.Core.Data;

#endregion

namespace Midetec.eCLib
{
    public class Voraudits : eCDataLib, IDataLib, IKontrolleSammelkontrolle
    {
        #region public Member
        public const string _VORAUDITS = "Voraudits";
        public const string _VorauditPersonen = "VorauditPersonen";

        public Guid PK_KonZertSammelAuftrag { get; private set; }
        #region bool IsKZAaufBetriebsleiter
        /// <summary>
        /// Static and set by GetMetaDaten from a stored setting, so all instances see the last
        /// value loaded; it is false before that and whenever the setting does not parse, because
        /// TryParse writes false on failure.
        /// </summary>
        static private bool isKZAaufBetriebsleiter = false;
        public bool IsKZAaufBetriebsleiter
        {
            get { return isKZAaufBetriebsleiter; }
        }
        #endregion
        public DataTable DtVoraudits
        {
            get { return DsDaten.Tables[_VORAUDITS]; }
        }

        public DataTable DtVorauditPersonen
        {
            get { return DsDaten.Tables[_VorauditPersonen]; }
        }


        public DataTable ApplyAuditResult { get; set; }

        public bool[] FlagArr = null;

        #endregion  public Member

        #region Datensetzuweisung

        #region DsMeta
        static private DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get
            {
                return _dsMeta;
            }
            set
            {
                _dsMeta = value;
            }
        }
        #endregion
        #endregion Datensetzuweisung

        #region Methoden

        #region clone, cloneBackAgain, klon
        /// <summary>
        /// Remembers the instance passed to clone so that cloneBackAgain knows where to copy back;
        /// while it is null, cloneBackAgain does nothing.
        /// </summary>
        Voraudits klon = null;
        public Voraudits clone(Voraudits clone)
        {
            // copyMembers takes the argument as source and this as destination, and the method
            // returns this rather than the argument.
            copyMembers(clone, this);

            // Vorausits klonen
            Kontrolle.CopyDataSet(clone.DsDaten, DsDaten, true, _VORAUDITS);

            klon = clone;
            return this;
        }
        public void cloneBackAgain()
        {
            if (klon != null)
            {
                // The copy runs in the reverse direction of clone, from this back into the
                // remembered instance.
                copyMembers(this, klon);

                // Vorausits zurückklonen
                Kontrolle.CopyDataSet(DsDaten, klon.DsDaten, false, _VORAUDITS);
            }
        }

        static private void copyMembers(Voraudits src, Voraudits dest)
        {
            // Only the order key travels through here; the Voraudits rows move through
            // Kontrolle.CopyDataSet.
            dest.PK_KonZertSammelAuftrag = src.PK_KonZertSammelAuftrag;

        }
        #endregion clone, cloneBackAgain, klon





        /// <summary>
        /// Visits every pair of kinds (i, j) with j &gt;= i, each kind paired with itself included.
        /// For each pair it takes the newest row of each kind by Orderdat, queries VorauditCompare
        /// with both FK_KontrolleVon values and merges all answers. For example, three kinds give
        /// six pairs: three self-pairs and three cross pairs. The result is null when the array is
        /// empty or no pair had rows on both sides.
        /// </summary>
        public DataTable compareVorauditResults(String[] fk_KontrollArten)
        {
            DataTable mergedCompareResults = null;

            DataTable vorauditsDaten = DsDaten.Tables[_VORAUDITS];
            IDataAccessObject dao = getDataAccessObject("VorauditCompare");

            for (int i = 0; i < fk_KontrollArten.Length; i++)
            {
                for (int j = i; j < fk_KontrollArten.Length; j++)
                {

                    DataRow[] dra = vorauditsDaten.Select(string.Format("FK_KonZertArt = '{0}'", fk_KontrollArten[i]), "Orderdat DESC");
                    DataRow[] draj = vorauditsDaten.Select(string.Format("FK_KonZertArt = '{0}'", fk_KontrollArten[j]), "Orderdat DESC");

                    if (dra.Length > 0 && draj.Length > 0)
                    {
                        String[] p = new String[] { dra[0]["FK_KontrolleVon"].ToString(), draj[0]["FK_KontrolleVon"].ToString() };
                        if (mergedCompareResults == null) mergedCompareResults = dao.GetDaten(p);
                        else
                        {
                            // Each later result is disposed once its rows have been merged into
                            // the first result table.
                            using (DataTable toMerge = dao.GetDaten(p))
                            {
                                mergedCompareResults.Merge(toMerge);
                            }
                        }
                    }
                }
            }

            return mergedCompareResults;
        }


        /// <summary>
        /// First aligns Compare's columns with SammelKontrollArten: a selected kind keeps or gets
        /// an int column with default 0, and an unselected kind loses its column. Then it adds one
        /// row per voraudits[i] paired with kontrollen[i], so kontrollen must be at least as long.
        /// A cell becomes 1 where that instance has rows for the kind, and Behalten is true only if
        /// all selected kinds are present. For example, with A and B selected and rows only for A,
        /// the cells are A=1 and B=0, Behalten is false and alleInOrdnung is false; an empty
        /// voraudits array leaves alleInOrdnung true.
        /// </summary>
        public DataColumn[] compareVoraudits(Voraudits[] voraudits, Kontrolle[] kontrollen, out bool alleInOrdnung)
        {
            bool alleInOrdnung2 = true;

            DataTable sammelKontrollArten = DsMeta.Tables["SammelKontrollArten"];
            DataTable compare = DsDaten.Tables["Compare"];

            // GetDaten must have run first so Compare exists; Clear drops old rows but keeps the
            // columns, because PK_KZA is the primary key and re-adding a key would throw a
            // ConstraintException.
            compare.Clear();
            DataColumn col;

            List<DataColumn> cols = new List<DataColumn>();

            foreach (DataRow dr in sammelKontrollArten.Rows)
            {
                String kontName = Convert.ToString(dr["KontrollArt"]);
                Boolean ausgewaehlt = Convert.ToBoolean(dr["Auswahl"]);
                if (compare.Columns.Contains(kontName))
                {
                    col = compare.Columns[kontName];
                    if (ausgewaehlt)
                    {
                        cols.Add(col);
                    }
                    else compare.Columns.Remove(col);
                }
                else if (ausgewaehlt)
                {
                    col = new DataColumn(kontName, typeof(int));
                    col.DefaultValue = 0;
                    // The column name holds the kind's display text, so its key is kept here for
                    // the loop below to filter Voraudits rows by FK_KonZertArt.
                    col.ExtendedProperties.Add("PK_KontrollArten", dr["PK_KontrollArten"]);
                    cols.Add(col);
                    compare.Columns.Add(col);
                }


            }


            for (int i = 0; i < voraudits.Length; i++)
            {

                DataTable vorauditsDaten = voraudits[i].DsDaten.Tables[_VORAUDITS];

                DataRow dr = compare.NewRow();
                // Two instances with the same order key make Rows.Add below throw a
                // ConstraintException on the PK_KZA primary key.
                dr["PK_KZA"] = voraudits[i].PK_KonZertSammelAuftrag;
                dr["Kunde"] = kontrollen[i].KontrolliertePerson;

                bool allesVorhanden = true;

                foreach (DataColumn dc in cols)
                {
                    bool vorhanden = false;
                    Object PK_KontrollArt = dc.ExtendedProperties["PK_KontrollArten"];

                    DataRow[] drat = vorauditsDaten.Select(string.Format("FK_KonZertArt = '{0}'", PK_KontrollArt), "Orderdat DESC");
                    // The assignment inside the condition records whether any row exists for the
                    // kind; kinds without rows keep the column default of 0.
                    if (vorhanden = drat.Length > 0) dr[dc.ColumnName] = 1;

                    allesVorhanden &= vorhanden;
                }
                dr["Behalten"] = allesVorhanden;
                alleInOrdnung2 &= allesVorhanden;

                compare.Rows.Add(dr);


            }

            alleInOrdnung = alleInOrdnung2;
            return cols.ToArray();
        }




        /// <summary>
        /// Returns PK_KZA for each Compare row whose Behalten is false, or an empty array when
        /// Compare does not exist or every row is kept.
        /// </summary>
        public Guid[] getZuEntferndende()
        {
            List<Guid> zuEntferndendeKZA = new List<Guid>();
            if (DsDaten.Tables.Contains("Compare"))
            {
                foreach (DataRow r in DsDaten.Tables["Compare"].Rows)
                    if (!Convert.ToBoolean(r["Behalten"])) zuEntferndendeKZA.Add(r.Field<Guid>("PK_KZA"));
            }

            return zuEntferndendeKZA.ToArray();

        }


        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DsMeta.Tables.Add(GetKonZertSaison("Konzertsaison"));
            DsMeta.Tables.Add(getDataAccessObject("SammelKontrollArten").GetDaten());
            // The view sort orders getAusgewaehlteKontrollArten by Reihung, while compareVoraudits
            // walks Rows in table order.
            DsMeta.Tables["SammelKontrollArten"].DefaultView.Sort = "Reihung";
            

            Boolean.TryParse(LoadEinstellung("KZAaufBetriebsleiter", "false"), out isKZAaufBetriebsleiter);
        }

        public void ReloadHistBetriebsleiter(Guid fk_konzertsaison, Guid fk_PersonAktuell)
        {
            IDataAccessObject dao = getDataAccessObject("HistBetriebsLeiterZuBetrieb");
            var tab = dao.GetDaten(fk_PersonAktuell.ToString(), fk_konzertsaison.ToString());
            // Renaming before the Merge lets the merged rows land in the existing table of that
            // name after it has been cleared.
            tab.TableName = "hilHistBetriebsLeiterZuBetrieb";
            if (DsMeta.Tables.Contains("hilHistBetriebsLeiterZuBetrieb"))
            {
                DsMeta.Tables["hilHistBetriebsLeiterZuBetrieb"].Clear();
                DsMeta.Merge(tab);

            }
            else DsMeta.Tables.Add(tab);
        }

        public void GetDaten(string[] param)
        {
            // param needs at least three elements, and the third one is taken as the collective
            // order key.
            PK_KonZertSammelAuftrag = ConvertEx.GuidFromString(param[2]);

            addDsTable(_VORAUDITS, param);
            // Compare is created only once per DsDaten; Behalten defaults to true, so a row counts
            // as kept until compareVoraudits decides otherwise, and the kind columns are added
            // later by compareVoraudits.
            if (!DsDaten.Tables.Contains("Compare"))
            {
                DataTable cmp = new DataTable("Compare");
                DataColumn dc = new DataColumn("PK_KZA", typeof(Guid));
                cmp.Columns.Add(dc);
                cmp.PrimaryKey = new DataColumn[] { dc };

                dc = new DataColumn("Kunde", typeof(String));
                cmp.Columns.Add(dc);

                dc = new DataColumn("Behalten", typeof(Boolean));
                dc.DefaultValue = true;
                cmp.Columns.Add(dc);
                base.Daten.Tables.Add(cmp);
            }
        }

        #region updateVorauditsPossible()
        /// <summary>
        /// Returns true as soon as any Voraudits row has JaNein set, and false for an empty table.
        /// </summary>
        public bool updateVorauditsPossible()
        {
            foreach (DataRow dr in DsDaten.Tables[_VORAUDITS].Rows)
            {
                if (dr.FieldI<bool>("JaNein", false)) return true;
            }
            return false;
        }
        #endregion updateVorauditsPossible()

        #region updateVoraudits(bool massnahmen, bool abweichungtext, bool massnahmentext, bool sanktionundfrist)
        public DataTable updateVoraudits(bool kontrollergebnis, bool anmerkungkontrollpunkt, bool anmerkungkontrollpunkt2, bool massnahmen, bool abweichungtext
            , bool massnahmentext, bool anmerkungzumassnahme, bool sanktionundfrist, bool betraege
            , bool multiplieritems, bool responsiblePerson, bool contactPerson
            , ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum kontrollModus, int printJobId = 0)
        {
            foreach (DataRow dr in DsDaten.Tables[_VORAUDITS].Rows)
            {
                // The DBNull check comes before the cast, because unboxing DBNull to Boolean
                // throws an InvalidCastException.
                if (!DBNull.Value.Equals(dr["JaNein"]) && (Boolean)dr["JaNein"])
                {
                    setVorauditFlags(dr, kontrollergebnis, anmerkungkontrollpunkt, anmerkungkontrollpunkt2, massnahmen, abweichungtext
                    , massnahmentext, anmerkungzumassnahme, sanktionundfrist, betraege, multiplieritems, responsiblePerson, contactPerson, printJobId);
                }
                else dr.AcceptChanges();
            }
            // ApplyAudits sends only rows in the ModifiedCurrent state, so the flag writes and
            // AcceptChanges calls above decide which rows reach the stored procedure.
            var dt = ApplyAudits();
            // The checklist is built for this order and mode only to recompute calculation kinds,
            // and this must come after the stored procedure has applied the rows.
            KonZertCheckliste dummy = new KonZertCheckliste(PK_KonZertSammelAuftrag, kontrollModus, Guid.Empty, false);
            dummy.UpdateBerechnungsArten();
            return dt;
        }

        /// <summary>
        /// Writes the twelve copy flags and the print job id into the row's columns; on a loaded
        /// row this changes its state to Modified, which is what lets ApplyAudits pick it up.
        /// </summary>
        private void setVorauditFlags(DataRow dr, bool kontrollergebnis
                                    , bool anmerkungkontrollpunkt, bool anmerkungkontrollpunkt2
                                    , bool massnahmen, bool abweichungtext, bool massnahmentext, bool anmerkungzumassnahme
                                    , bool sanktionundfrist, bool betraege, bool multiplieritems, bool responsiblePerson, bool contactPerson, int printJobId)
        {
            dr["KontrollErgebnis"] = kontrollergebnis;
            dr["AnmerkungKontrollPunkt"] = anmerkungkontrollpunkt;
            dr["AnmerkungKontrollPunkt2"] = anmerkungkontrollpunkt2;
            dr["Massnahmen"] = massnahmen;
            dr["AbweichungText"] = abweichungtext;
            dr["MassnahmenText"] = massnahmentext;
            dr["AnmerkungZuMassnahme"] = anmerkungzumassnahme;
            dr["SanktionUndFrist"] = sanktionundfrist;
            dr["Betraege"] = betraege;
            dr["MultiplierItems"] = multiplieritems;
            dr["ResponsiblePerson"] = responsiblePerson;
            dr["ContactPerson"] = contactPerson;
            dr["PrintJobId"] = printJobId;
        }
        #endregion updateVoraudits(bool massnahmen, bool abweichungtext, bool massnahmentext, bool sanktionundfrist)

        #region KonZertChecklisten
        public void Update()
        {
            getDataAccessObject(_VORAUDITS).Update(DsDaten.Tables[_VORAUDITS]);
        }

        #endregion KonZertChecklisten



        #region neu
        public DataTable ApplyAudits()
        {
            DataSet spResult = new DataSet();

            // The empty filter and sort with ModifiedCurrent select only changed rows; each one
            // gets its own stored procedure call.
            foreach (var dr in DsDaten.Tables[_VORAUDITS].Select("", "", DataViewRowState.ModifiedCurrent))
            {
                // Each call passes the row's source and target inspection, its flags, mode and
                // print job id, plus the current user's PK_Person and language.
                DataSet dataSet = ExecuteProcedurDS("eCert_Voraudits@Upd", new ProzedurParameter[] { new ProzedurParameter("@FK_KontrolleVon", dr["FK_KontrolleVon"]),
                    new ProzedurParameter("@FK_KontrolleNach", dr["FK_KontrolleNach"]),
                    new ProzedurParameter("@KontrollErgebnis", dr["KontrollErgebnis"]),
                    new ProzedurParameter("@AnmerkungKontrollPunkt", dr["AnmerkungKontrollPunkt"]),
                    new ProzedurParameter("@AnmerkungKontrollPunkt2", dr["AnmerkungKontrollPunkt2"]),
                    new ProzedurParameter("@Massnahmen", dr["Massnahmen"]),
                    new ProzedurParameter("@AbweichungText", dr["AbweichungText"]),
                    new ProzedurParameter("@MassnahmenText", dr["MassnahmenText"]),
                    new ProzedurParameter("@AnmerkungZuMassnahme", dr["AnmerkungZuMassnahme"]),
                    new ProzedurParameter("@SanktionUndFrist", dr["SanktionUndFrist"]),
                    new ProzedurParameter("@Betraege", dr["Betraege"]),
                    new ProzedurParameter("@MultiplierItems", dr["MultiplierItems"]),
                    new ProzedurParameter("@ResponsiblePerson", dr["ResponsiblePerson"]),
                    new ProzedurParameter("@ContactPerson", dr["ContactPerson"]),
                    new ProzedurParameter("@FK_KontrollModus", dr["FK_KontrollModus"]),
                    new ProzedurParameter("@PrintJobId", dr["PrintJobId"]),
                    new ProzedurParameter("@FK_User", Midetec.eCLib.User.PK_Person) }, Midetec.eCLib.User.Sprache);
                // Merging puts the results of all calls into the same tables, so the first table
                // returned below holds every row's answer; the method returns null when no row was
                // modified.
                spResult.Merge(dataSet);
            }

            if (spResult != null && spResult.Tables.Count > 0) return spResult.Tables[0];
            else return null;
        }

        #endregion neu


        #endregion Methoden

        #region public
        /// <summary>
        /// Walks the DefaultView, so the keys come back in the Reihung order set by GetMetaDaten,
        /// as strings ready for Select filters.
        /// </summary>
        public String[] getAusgewaehlteKontrollArten()
        {
            List<String> ausgewaehlterKontrollarten = new List<string>();
            foreach (DataRowView drv in DsMeta.Tables["SammelKontrollArten"].DefaultView)
            {
                if (Convert.ToBoolean(drv["Auswahl"]))
                    ausgewaehlterKontrollarten.Add(Convert.ToString(drv["PK_KontrollArten"]));
            }
            return ausgewaehlterKontrollarten.ToArray();
        }

        /// <summary>
        /// AcceptChanges runs first so that only rows flagged here count as modified. For each kind
        /// that has rows, every row of that kind gets the flags, not just the newest. ApplyAudits,
        /// AcceptChanges and a checklist recompute then run once per such kind, and flagArr must
        /// have an entry for each VorauditCheckBox index used. For example, with two kinds where
        /// the first has three rows and the second none, three rows are flagged, three procedure
        /// calls are made and one recompute follows.
        /// </summary>
        public void letzteKontrolleDnieWasAusgewaehltSindUebernehmen(String[] kontrollarten, Boolean[] flagArr,
            ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum kontrollModus)
        {

            DataTable vorauditsDaten = Daten.Tables[_VORAUDITS];
            vorauditsDaten.AcceptChanges();
            for (int i = 0; i < kontrollarten.Length; i++)
            {
                DataRow[] dra = vorauditsDaten.Select(string.Format("FK_KonZertArt = '{0}'", kontrollarten[i]), "Orderdat DESC");

                if (dra.Length > 0)
                {
                    for (int j = 0; j < dra.Length; j++)
                    {
                        setVorauditFlags(dra[j], flagArr[(int)VorauditCheckBox.KontrollErgebnis], flagArr[(int)VorauditCheckBox.AnmerkungKontrollPunkt]
                            , flagArr[(int)VorauditCheckBox.AnmerkungKontrollPunkt2], flagArr[(int)VorauditCheckBox.Massnahmen], flagArr[(int)VorauditCheckBox.AbweichungText]
                            , flagArr[(int)VorauditCheckBox.MassnahmenText], flagArr[(int)VorauditCheckBox.AnmerkungZuMassnahme], flagArr[(int)VorauditCheckBox.SanktionUndFrist]
                            , flagArr[(int)VorauditCheckBox.Betraege], flagArr[(int)VorauditCheckBox.MultiplierItems], flagArr[(int)VorauditCheckBox.ResponsiblePerson]
                            , flagArr[(int)VorauditCheckBox.ContactPerson], 0);
                    }
                    // Overwritten for each kind, so after the loop it holds only the result of the
                    // last kind that had rows.
                    ApplyAuditResult = ApplyAudits();
                    // Accepting here keeps the next kind's ApplyAudits from sending these rows
                    // again.
                    vorauditsDaten.AcceptChanges();
                    KonZertCheckliste dummy = new KonZertCheckliste(PK_KonZertSammelAuftrag, kontrollModus, Guid.Empty, false);
                    dummy.UpdateBerechnungsArten();
                }
            }
        }

        /// <summary>
        /// Alle zu einem Betrieb gehörenden Personen
        /// </summary>
        public DataTable VorauditPersonen(Guid pk_KZA, Guid fk_Saison, String filter, Boolean selberKontrollor, Boolean selbeKontrollStelle)
        {
            // The order key, season, filter and both booleans are passed as strings in that order
            // to load the VorauditPersonen table.
            return addDsTable(_VorauditPersonen, _VorauditPersonen, true, false
                        , pk_KZA.ToString(),
                        fk_Saison.ToString(), filter, selberKontrollor.ToString(), selbeKontrollStelle.ToString());
        }
        #endregion public

        #region LeitfadenExtended
        public Guid GetLeitfadenForSammelauftrag(Guid pkKonZertSammelauftrag, Guid fkLeitfadenPreviousInspection)
        {
            DataTable tblLeitfadenIdForSammelAuftrag = this.FillDaten("Voraudits_GetLeitfaden", new string[] { pkKonZertSammelauftrag.ToString(), fkLeitfadenPreviousInspection.ToString() });
            // The Leitfaden key is read from the first row of the query result.
            var leitfadenId = tblLeitfadenIdForSammelAuftrag.FieldWithCheck<Guid>("PK_Leitfaden", 0);
            return leitfadenId;
        }
        #endregion LeitfadenExtended
    }
}
