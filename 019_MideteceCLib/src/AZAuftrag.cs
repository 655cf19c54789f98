/*
 * Keeps the working-time (AZ) rows and expense rows of one person on one order in the shared
 * DsDaten set, edits them in memory and writes them back in one transaction. GetDaten fills the
 * "Auftrag", "AZAuftrag", contractor and "AZSpesen" tables, reusing a loaded table when its filter
 * already matches rows, and sets DefaultView RowFilters that later selects in calcZeitMATag,
 * DellAllAzRows, delSpesenRow and deleteRow extend with " and ...". KoModus narrows both time and
 * expense rows to one control mode. Deleting first clears quantities and times; a row itself is
 * deleted only when another matching row remains. Update saves AZAuftrag, then AZSpesen, between
 * BeginnTran and CommitTran and rolls back on any exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using ValnoVio.eCInterfaces;
using ValnoVio.eCInterfaces.Checkliste;

namespace Midetec.eCLib
{
    public class AZAuftrag : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {

        /// <summary>
        /// In a web app both getter and setter yield Beide, so a value set there is dropped and the
        /// stored modus is not used.
        /// </summary>
        public KontrollModusEnum KoModus { get => IDataAccessLayerBase.ApplicationSettings.IsWebApp ? KontrollModusEnum.Beide : modus; set => this.modus = IDataAccessLayerBase.ApplicationSettings.IsWebApp ? KontrollModusEnum.Beide : value; }

        /// <summary>
        /// Set to true only in GetMetaDaten; nothing here sets it back to false.
        /// </summary>
        public bool HasModuleTimeAndCostReporting { get; private set; }
        /// <summary>
        /// All four dates start at the day of construction, and the mode starts as Beide until
        /// KoModus is set.
        /// </summary>
        public AZAuftrag()
        {
            Heute = DateTime.Today;
            SperrDatum = Heute;
            SperrDatumWirksam = Heute;
            KontrollDatum = Heute;
            modus = KontrollModusEnum.Beide;
        }

        /// <summary>
        /// Table names inside DsDaten; the expense table is stored as "AZSpesen" although it is
        /// loaded through the "AZAuftragSpesen" data access object.
        /// </summary>
        private const string STR_AuftragWerteMA = "AuftragWerteMA";
        private const string STR_AZAuftrag = "AZAuftrag";
        private const string STR_AZSpesen = "AZSpesen";
        KontrollModusEnum modus;
        /// <summary>
        /// DellAllAzRows parses these two fields with new Guid(...) when expenses hang on AZ rows,
        /// so they must hold Guid strings before that call.
        /// </summary>
        public string strFK_Auftrag;
        public string strFK_PersonMa;
        /// <summary>
        /// Static, so the metadata set is shared by every AZAuftrag instance.
        /// </summary>
        static DataSet _dsMeta;
        /// <summary>
        /// Base row filter built by GetDaten; FilterAZAuftragModus appends the mode clause to it,
        /// and it is null until GetDaten runs.
        /// </summary>
        private string Filter;

        /// <summary>
        /// Metadaten
        /// </summary>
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

        /// <summary>
        /// Replaces the metadata with a new set holding the currency table as "hilWaehrung", then
        /// asks CheckModulZugeordnet with a fixed id; exactly one returned row turns
        /// HasModuleTimeAndCostReporting on.
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataTable hilWaehrung = this.getDataAccessObject("Waehrung").GetDaten(new string[0], "hilWaehrung");
            DsMeta.Tables.Add(hilWaehrung);
            var checkMod = FillDatenTable("CheckModulZugeordnet", new string[] {
                "034CEB44-F4DA-480F-8694-B22B89E58783",
                null });
            if (checkMod.Rows.Count == 1)
                HasModuleTimeAndCostReporting = true;
        }

        #region Eigenschaften

        private DataTable _dtAuftragNehmer = null;

        public DataTable DtAuftragNehmer
        {
            get { return _dtAuftragNehmer; }
            set { _dtAuftragNehmer = value; }
        }
        /// <summary>
        /// true, wenn Einstellung:AZ Upload beim Auftragsmodul im AZAuftrag auf AZ-Erfassung mit Datum zulässig ist.
        /// siehe Backgroundjob Upload.ResetStruKoTime
        /// </summary>
        public bool OeffneAZAuftragMitKoDatum { get; set; }

        /// <summary>
        /// true, wenn Einstellung:AZ Upload beim Auftragsmodul im AZAuftr. 'Spesen direkt auf Auftrag vorbelegen und pflegen'
        /// </summary>
        public bool SpesenAufAuftrag { get; set; }
        /// <summary>
        /// Aktiviert Laden und Prüfen der AZAuftrag-Records mit Modus.
        /// </summary>
        public bool SperreInWorkflow { get; set; }

        /// <summary>
        /// Fixed at construction, so it does not move if the instance outlives the day.
        /// </summary>
        public readonly DateTime Heute;

        public DateTime SperrDatum { get; set; }

        public DateTime SperrDatumWirksam { get; set; }

        public DateTime KontrollDatum { get; set; }

        public DateTime SperrExceptDatumVon { get; set; }

        public DateTime SperrExceptDatumBis { get; set; }

        public DataTable DtAuftragsWerteMA
        {
            get
            {
                return DsDaten.Tables[STR_AuftragWerteMA];
            }
        }

        public DataTable DtAZAuftrag
        {
            get
            {
                return DsDaten.Tables[STR_AZAuftrag];
            }
        }

        public DataTable DtAZSpesen
        {
            get
            {
                return DsDaten.Tables[STR_AZSpesen];

            }
        }

        public Guid PK_AZAuftrag { get; set; }

        public Guid PK_AZ { get; set; }

        public Double SpesenGesamt { get; set; }


        #endregion


        /// <summary>
        /// The untyped interface entry always throws; callers must use GetDaten(Guid, Guid,
        /// string).
        /// </summary>
        void IDataLib.GetDaten(string[] param)
        {
            throw new NotImplementedException("use typed method");
        }

        #region Methods	

        /// <summary>
        /// Order matters: the order row is read first because its SpesenAufAuftrag flag decides
        /// whether the NotDel column is added and which key GetDatenAZAuftragSpesen keeps. datum
        /// goes into the filter as given, so it must be in the form the Datum column compares
        /// against.
        /// </summary>
        public void GetDaten(Guid fk_Auftrag, Guid fk_PersonMa, string datum)
        {
            DataTable dt;

            // The order is fetched only when no row for it is loaded; the cached contractor table
            // is dropped then, so it is refetched for the new order below.
            if (!DsDaten.Tables.Contains("Auftrag") || DsDaten.Tables["Auftrag"].Select("PK_Auftrag='" + fk_Auftrag.ToString() + "'").Length == 0)
            {
                _dtAuftragNehmer = null;
                var daAuf = this.addDsTable("Auftrag", fk_Auftrag.ToString());
                if (daAuf.Rows.Count > 0)
                {
                    // Both flags use a direct bool cast, so these columns must not be DBNull in
                    // the first row.
                    OeffneAZAuftragMitKoDatum = (bool)daAuf.Rows[0]["OeffneAZAuftragMitKoDatum"];
                    SpesenAufAuftrag = (bool)daAuf.Rows[0]["SpesenAufAuftrag"];
                }
            }

            //
            // Table:AZAuftrag
            //
            Filter = string.Format("FK_Auftrag='{0}'  and FK_PersonMa='{1}' and datum='{2}'", fk_Auftrag, fk_PersonMa, datum);
            // When this setting yields false, the date clause is dropped and all time rows of the
            // person on the order are shown.
            if (!LoadEinstellung("Inspection.WorkingtimeIsDateRelevant", true))
                Filter = string.Format("FK_Auftrag='{0}'  and FK_PersonMa='{1}'", fk_Auftrag, fk_PersonMa);
            dt = DsDaten.Tables[STR_AZAuftrag];
            // The loaded table is reused when any row matches; otherwise rows are fetched with
            // order, person, date and "True" as parameters.
            if (dt == null || dt.Select(Filter).Length == 0)
                dt = addDsTable(STR_AZAuftrag, STR_AZAuftrag, true, true, fk_Auftrag.ToString(), fk_PersonMa.ToString(), datum, true.ToString());

            // NotDel exists only when expenses hang on AZ rows; new rows default to true and
            // deleteRow sets it to 0.
            if (!SpesenAufAuftrag && !dt.Columns.Contains("NotDel"))
            {
                var col = new DataColumn("NotDel", typeof(bool));
                col.DefaultValue = true;
                dt.Columns.Add(col);
            }

            // Must run after Filter is set above, because it builds the view filter from it.
            FilterAZAuftragModus();
            // New time rows start at 0 hours and 0 minutes instead of DBNull.
            dt.Columns["ZeitH"].DefaultValue = 0;
            dt.Columns["ZeitMin"].DefaultValue = 0;


            //
            // Table:Auftragnehmer
            //
            if (_dtAuftragNehmer == null)
                GetDatenAuftragnehmer(fk_Auftrag.ToString());

            // Existing contractor rows are cleared before the merge so rows of a previously loaded
            // order do not stay beside the new ones.
            if (DsDaten.Tables.Contains(_dtAuftragNehmer.TableName))
                DsDaten.Tables[_dtAuftragNehmer.TableName].Clear();

            DsDaten.Merge(_dtAuftragNehmer);

            //
            // Table:AZAuftragSpesen
            //
            GetDatenAZAuftragSpesen(Guid.Empty, fk_Auftrag, fk_PersonMa);
            // New expense rows default to a factor of 1, and the column refuses null.
            DsDaten.Tables[STR_AZSpesen].Columns["Percentage"].DefaultValue = 1;
            DsDaten.Tables[STR_AZSpesen].Columns["Percentage"].AllowDBNull = false;

            mergeMetadatenToDsDaten();
        }

        /// <summary>
        /// Anpassen des RowFilters der AZ-Zeiten nach KoModus.
        /// </summary>
        public void FilterAZAuftragModus()
        {
            // Returns silently when GetDaten has not loaded the time table yet.
            if (!DsDaten.Tables.Contains(STR_AZAuftrag))
                return;
            // With KoModus cast to 1 this appends "  and ( Modus = 1 OR Modus is null )", so rows
            // without a mode stay visible in every mode.
            string modFilter = "  and ( Modus = " + (int)KoModus + " OR Modus is null )";
            DsDaten.Tables[STR_AZAuftrag].DefaultView.RowFilter = Filter + modFilter;
        }

        /// <summary>
        /// Uses the current KoModus as the integer mode.
        /// </summary>
        public void GetDatenAZAuftragSpesen(Guid fk_az, Guid fk_auftrag, Guid FK_PersonMa)
        {
            GetDatenAZAuftragSpesen(fk_az, fk_auftrag, FK_PersonMa, (int)KoModus);
        }

        public void GetDatenAZAuftragSpesen(Guid fk_az, Guid fk_auftrag, Guid FK_PersonMa, int modus)
        {
            // Only one key survives: with SpesenAufAuftrag the AZ key becomes empty and expenses
            // hang on the order, otherwise the order key becomes empty and they hang on the AZ
            // row; e.g. SpesenAufAuftrag true gives FK_AZ='00000000-0000-0000-0000-000000000000'.
            if (SpesenAufAuftrag)
                fk_az = Guid.Empty;
            else
                fk_auftrag = Guid.Empty;

            string filter = String.Format("FK_Auftrag='{0}'  and FK_AZ='{1}' and FK_Person = '{2}' and Modus = {3}", fk_auftrag, fk_az, FK_PersonMa, modus);
            var dt = DsDaten.Tables[STR_AZSpesen];
            // Fetches only when the table is missing or no row matches this key, person and mode.
            if (dt == null || dt.Select(filter).Length == 0)
                dt = addDsTable("AZAuftragSpesen", STR_AZSpesen, true, true, fk_auftrag.ToString(), fk_az.ToString(), FK_PersonMa.ToString(), modus.ToString());
            // Per-AZ expenses: every row with a positive Einheiten gets Remove = 1; order-level
            // rows (empty FK_AZ), deleted and detached rows are skipped.
            if (!SpesenAufAuftrag)
            {
                foreach (DataRow spRow in dt.Rows)
                {
                    DataRowState origState = spRow.RowState;
                    if (spRow.RowState == DataRowState.Deleted || spRow.RowState == DataRowState.Detached
                        || spRow["FK_AZ"].ToString() == "00000000-0000-0000-0000-000000000000")
                        continue;

                    // Double.Parse follows the current culture and throws on text it cannot read.
                    if (!string.IsNullOrEmpty(spRow["Einheiten"].ToString()) &&
                        Double.Parse(spRow["Einheiten"].ToString()) > 0)
                    {
                        spRow["Remove"] = 1;
                    }
                    // When the Remove flag was the only change to an Unchanged row, AcceptChanges
                    // keeps it from being sent as an edit.
                    if (origState == DataRowState.Unchanged && spRow.RowState == DataRowState.Modified)
                        spRow.AcceptChanges();
                }
            }
            else
            {
                foreach (DataRow spRow in dt.Rows)
                {
                    DataRowState origState = spRow.RowState;
                    if (spRow.RowState == DataRowState.Deleted || spRow.RowState == DataRowState.Detached)
                        continue;

                    // Counts current rows of the same expense type and mode across the whole
                    // table, not only the filtered view, and the row itself counts when its mode
                    // matches.
                    int usedSpesenCnt = dt.Select("FK_SPesenart = '" + spRow["FK_Spesenart"] + "' and Modus =" + modus, "", DataViewRowState.CurrentRows).Length;

                    bool setUnchanged = false;

                    // A null Remove becomes 1 here, so such a row skips the check below; this
                    // change is not accepted afterwards, so the row stays Modified.
                    if (spRow["Remove"] == DBNull.Value)
                        spRow["Remove"] = 1;

                    var spRowRem = spRow["Remove"];
                    var spKoModus = spRow["ValueFromKoModus"];
                    int remGesperrt = 1;
                    if (!(spRowRem == DBNull.Value))
                        remGesperrt = (int)spRowRem;

                    // Forces Remove = 1 when Remove is not 1, ValueFromKoModus is set and either
                    // several rows of this type exist in the mode while the row came from another
                    // mode, or the mode is 1 and the row came from mode 0. Example: modus 1,
                    // ValueFromKoModus 0, Remove 0, count 1 gives Remove 1.
                    if (remGesperrt != 1 && spKoModus != DBNull.Value &&
                        (usedSpesenCnt > 1 && modus != Convert.ToInt32(spKoModus)
                        || (modus == 1 && Convert.ToInt32(spKoModus) == 0 && usedSpesenCnt > 0)))
                    {
                        spRow["Remove"] = 1; // Nur eine Spesenart pro Modus!
                        setUnchanged = true;
                    }

                    // Internes accept detected changes um keine Löschinfo an den Server zu übertragen.
                    if (setUnchanged && origState == DataRowState.Unchanged)
                        spRow.AcceptChanges();
                }
            }
            // The view shows just this key and mode; delSpesenRow builds its sibling check on this
            // RowFilter.
            dt.DefaultView.RowFilter = filter;
        }

        /// <summary>
        /// Fügt eine neue Sapesenzeile hinzu.
        /// </summary>
        /// <param name="pk_Spesen"></param>
        public void addSpesen(string pk_Spesen)
        {

            // A null, empty or unknown key adds nothing.
            if (!string.IsNullOrEmpty(pk_Spesen))
            {
                DataTable dt = DtAZSpesen;
                DataRow nr = dt.NewRow();
                // Copies every column of the template row, gives the copy a new key (ID equals
                // key) and empty quantities, and inserts it at the template's index, i.e. directly
                // above it.
                DataRow[] ndr = DsDaten.Tables[STR_AZSpesen].Select(string.Format("PK_AZZuSpesenart = '{0}'", pk_Spesen));
                if (ndr.Length > 0)
                {
                    // Werte der Copy-From-Row übernehmen
                    foreach (DataColumn coln in ndr[0].Table.Columns)
                    {
                        nr[coln.ColumnName] = ndr[0][coln.ColumnName];
                    }
                    // löscht bei datenübernahme den Mengenwert. 
                    nr["PK_AZZuSpesenart"] = Guid.NewGuid();
                    nr["ID_AZZuSpesenart"] = nr["PK_AZZuSpesenart"];
                    nr["Einheiten"] = DBNull.Value;
                    nr["EinheitenVer"] = DBNull.Value;
                    nr["CountFiles"] = DBNull.Value;
                    DsDaten.Tables[STR_AZSpesen].Rows.InsertAt(nr, dt.Rows.IndexOf(ndr[0]));
                    // The copy starts as Unchanged, so it carries no pending change until edited.
                    nr.AcceptChanges();
                }
            }
        }

        /// <summary>
        /// Ändert den Status einer Zeile auf Löschen.
        /// </summary>
        /// <param name="pk_Spesen">PK der für die Zeite anzuwendende Spesenart. Bestimmt, welche der Zeilen (Sach/AV) geändert wird.</param>
        public void deleteSpesen(string pk_Spesen)
        {
            // Only the first row with this key is cleared; no match does nothing.
            DataTable dt = DtAZSpesen;
            DataRow[] ndr = DsDaten.Tables[STR_AZSpesen].Select(string.Format("PK_AZZuSpesenart = '{0}'", pk_Spesen));
            if (ndr.Length > 0)
            {
                DataRow dr = ndr[0];
                delSpesenRow(dr);
            }
        }

        /// <summary>
        /// Löscht die (Mengeninfo) der übergebenen Spesenzeile oder löscht die komplette Zeile, falls es bereits eine gleichgeartete Zeile gibt.
        /// </summary>
        /// <param name="dr"></param>
        static void delSpesenRow(DataRow dr)
        {
            dr["Einheiten"] = DBNull.Value;
            dr["EinheitenVer"] = DBNull.Value;
            dr["Gesamt"] = DBNull.Value;
            dr["GesamtVer"] = DBNull.Value;
            dr["TotalCurrency"] = DBNull.Value;
            dr["Total"] = DBNull.Value;
            if (eCLib.Waehrung.MainWaehrung != null)
                dr["FK_Waehrung"] = eCLib.Waehrung.MainWaehrung["PK_Waehrung"];
            dr["TransitionRate"] = 1;
            dr["ClusteredAudit"] = 0;
            dr["ClusteredAoNumbers"] = DBNull.Value;
            dr["Percentage"] = 1;
            dr["Anmerkung"] = DBNull.Value;
            dr["PreisProEinheit"] = dr["PreisProEinheitOrig"];
            dr["Remove"] = 0;
            dr["CountFiles"] = DBNull.Value;
            if (dr.Table.Select(dr.Table.DefaultView.RowFilter + " and FK_Spesenart='" + dr["FK_Spesenart"] + "' and PK_AZZuSpesenart <> '" + dr["PK_AZZuSpesenart"] + "' and Modus = " + dr["Modus"], "", DataViewRowState.CurrentRows).Length > 0)
            {
                dr.Delete();
            }
        }

        /// <summary>
        /// The table is fetched only when absent, so later calls for another order return the
        /// cached rows, filtered only by person and sorted by date.
        /// </summary>
        public DataTable GetDatenMAWerte(Guid fk_auftrag, Guid fk_personM)
        {
            DataTable dt = DsDaten.Tables[STR_AuftragWerteMA];
            if (dt == null)
            {
                dt = addDsTable(STR_AuftragWerteMA, STR_AuftragWerteMA, true, true, fk_auftrag.ToString(), fk_personM.ToString());
            }

            dt.DefaultView.RowFilter = "fk_personMa='" + fk_personM.ToString() + "'";
            dt.DefaultView.Sort = "Datum";

            return dt;
        }

        /// <summary>
        /// Replaces the cached contractor table; GetDaten merges it into DsDaten.
        /// </summary>
        public DataTable GetDatenAuftragnehmer(string fk_auftrag)
        {
            IDataAccessLayerBase.IDataAccessObject da = this.getDataAccessObject("Auftragnehmer");
            _dtAuftragNehmer = da.GetDaten(fk_auftrag);
            return _dtAuftragNehmer;
        }

        /// <param name="datum"></param>
        /// <param name="fk_PersonMA"></param>
        /// <returns>True, wenn die Zeile neu ist.</returns>
        public bool checkDatumWertMA(DateTime datum, Guid fk_PersonMA)
        {
            DataTable dt = DsDaten.Tables[STR_AuftragWerteMA];
            if (dt.Select("Datum='" + datum.Date.ToShortDateString() + "' and FK_PersonMa = '" + fk_PersonMA + "'").Length == 0)
            {
                DataRow newRow = dt.NewRow();
                newRow["FK_PersonMA"] = fk_PersonMA;
                newRow["Datum"] = datum.Date;
                newRow["Remove"] = 0;
                dt.Rows.Add(newRow);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Returns the first column of the first row as text and stores it as PK_AZAuftrag; no rows
        /// returns null and leaves PK_AZAuftrag unchanged. The fetched table is disposed
        /// afterwards.
        /// </summary>
        public string FillAZAuftrag(string[] param)
        {
            // Lade AZAuftrag(mit Datum) ggf. frisch.
            using (var dt = getDataAccessObject("FillAZAuftrag").GetDaten(param))
            {
                if (dt.Rows.Count == 0)
                    return null;
                this.PK_AZAuftrag = TB.toGuid(dt.Rows[0][0]);
                return dt.Rows[0][0].ToString();
            }
        }

        public void Update()
        {
            try
            {
                //
                // Table:AZAuftrag
                //
                IDataAccessLayerBase.IDataAccessObject daAZAuftrag = getDataAccessObject(STR_AZAuftrag, true);

                //
                // Table:AZSpesen
                //
                IDataAccessLayerBase.IDataAccessObject daAZSpesen = getDataAccessObject("AZAuftragSpesen", true);

                BeginnTran();
                // Rows flagged Neu that are still Unchanged (e.g. copies made by addAZRow) are
                // marked Modified so the update writes them; Neu must hold "True" or "False",
                // since bool.Parse throws on an empty value.
                foreach (System.Data.DataRow r in DsDaten.Tables[STR_AZAuftrag].Rows)
                {
                    if (r.RowState == DataRowState.Unchanged && bool.Parse(r["Neu"].ToString()))
                        r.SetModified();
                }
                daAZAuftrag.Update(DsDaten.Tables[STR_AZAuftrag]);

                // Prüfe Löschungen von Spesenzeilen
                foreach (var row in DsDaten.Tables[STR_AZSpesen].Select(""
                    , "", DataViewRowState.ModifiedCurrent))
                {
                    decimal dec = -1;
                    decimal decVer = -1;

                    decimal.TryParse($"{row["Einheiten"]}", out dec);
                    decimal.TryParse($"{row["EinheitenVer"]}", out decVer);
                    if (dec == 0 && decVer == 0)
                        this.deleteSpesen(row["PK_AZZuSpesenart"].ToString());
                }
                daAZSpesen.Update(DsDaten.Tables[STR_AZSpesen]);

                CommitTran();
            }
            catch
            {
                // Any failure in either update rolls back both tables before rethrowing.
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// A null table or a filter with no matching rows (Compute gives DBNull) returns 0; e.g.
        /// rows 2.5 and 1.5 give 4.0.
        /// </summary>
        public double computeSum(DataTable dts, string colName, string filter)
        {
            if (dts == null)
                return 0;

            var sum = dts.Compute("sum(" + colName + ")", filter);
            if (sum == null || sum == DBNull.Value)
                return 0;
            else
                return Convert.ToDouble(sum);
        }

        /// <summary>
        /// SpesenGesamt is updated only when the sum is not DBNull; otherwise 0 is returned and the
        /// property keeps its old value.
        /// </summary>
        public double getSpesenGesamt(Guid pk_Auftrag, Guid fk_PersonMA)
        {
            using (DataTable dt = this.getDataAccessObject("AZAuftragSpesenSumme").GetDaten(pk_Auftrag.ToString(), fk_PersonMA.ToString()))
            {
                if (dt.Rows.Count > 0 && dt.Rows[0]["SpesenSumme"] != DBNull.Value)
                    return SpesenGesamt = Convert.ToDouble(dt.Rows[0]["SpesenSumme"]);
                return 0;
            }
        }

        /// <summary>
        /// Berrechnet die Zeit für der MA an einem Tag  und speichert diese in Tabelle "AuftragWerteMA"
        /// </summary>
        /// <param name="fk_PersonMA"></param>
        /// <param name="datum"></param>
        /// <returns>Summe Zeit eines MA an einem Datum.</returns>
        public string calcZeitMATag(string fk_PersonMA, string datum)
        {
            int stunden = 0;
            int minuten = 0;
            int rest = 0;
            double spesen = 0;

            DataTable dt = DtAZAuftrag;
            DataRow[] tmpDt = dt.Select(dt.DefaultView.RowFilter);
            for (int i = 0; i < tmpDt.Length; i++)
            {
                if (tmpDt[i]["ZeitH"].ToString() != "") stunden += Convert.ToInt32(tmpDt[i]["ZeitH"].ToString());
                if (tmpDt[i]["ZeitMin"].ToString() != "") minuten += Convert.ToInt32(tmpDt[i]["ZeitMin"].ToString());

                // Spesen    
                if (tmpDt[i]["Spesen"].ToString() != "") spesen += Convert.ToDouble(tmpDt[i]["Spesen"].ToString());
            }
            // Carries whole hours out of the minutes: 1h50 plus 0h40 sums to 1h 90min and becomes
            // 2h 30min; -70 minutes becomes -1 hour and -10 minutes, and values from -59 to 59
            // stay as they are.
            if (minuten > 59)
            {
                rest = minuten % 60;
                stunden += minuten / 60;
                minuten = rest;
            }
            else if (minuten < -59)
            {
                rest = minuten % 60;
                stunden += minuten / 60;
                minuten = rest;
            }

            DataRow[] dr = DtAuftragsWerteMA.Select("FK_PersonMA='" + fk_PersonMA + "' and Datum='" + datum + "'");
            if (dr.Length > 0)
            {
                // Stored as decimal hours rounded to two places, so 2h 30min becomes 2.5.
                dr[0]["ZeitGesamtMA"] = Math.Round(Convert.ToDouble((stunden * 60 + minuten) / 60.0), 2);
                dr[0]["ZeitMin"] = minuten;
                dr[0]["ZeitH"] = stunden;
            }
            // Returns hours and minutes as text, e.g. "2' 30\"".
            return stunden.ToString() + "' " + minuten.ToString() + "\"";
        }

        /// <summary>
        /// Berrechnet die gesamt Zeit für der MA auf diesem Auftrag
        /// </summary>
        /// <param name="fk_PersonMa"></param>
        /// <returns>ZeitString</returns>
        public string calcZeitGesamt(string fk_PersonMa)
        {
            int tmpStunden = 0;
            int tmpMinuten = 0;
            if (!string.IsNullOrEmpty(fk_PersonMa))
            {
                object t = DsDaten.Tables[STR_AuftragWerteMA].Compute("sum(ZeitH)", "FK_PersonMA='" + fk_PersonMa + "'");
                object m = DsDaten.Tables[STR_AuftragWerteMA].Compute("sum(ZeitMin)", "FK_PersonMA='" + fk_PersonMa + "'");
                if (t != null && t != DBNull.Value) tmpStunden = Convert.ToInt32(t);
                if (m != null && m != DBNull.Value) tmpMinuten = Convert.ToInt16(m);

                int rest = 0;
                if (tmpMinuten > 59)
                {
                    rest = tmpMinuten % 60;
                    tmpStunden += tmpMinuten / 60;
                    tmpMinuten = rest;
                }
                else if (tmpMinuten < -59)
                {
                    rest = tmpMinuten % 60;
                    tmpStunden += tmpMinuten / 60;
                    tmpMinuten = rest;
                }
            }
            return tmpStunden.ToString() + "' " + tmpMinuten.ToString() + "\"";
        }

        /// <summary>
        /// Fügt eine AZ-Zeile hinzu
        /// </summary>
        /// <param name="pk_AZ"></param>
        public void addAZRow(string pk_AZ)
        {
            DataTable dt = DtAZAuftrag;
            DataRow[] existingRows = dt.Select(String.Format("PK_AZ = '{0}' and (Modus is null or Modus = {1} )", pk_AZ, (int)this.KoModus));
            if (existingRows.Length > 0)
            {
                // Neue AZ zeit erfassen
                DataRow newAZRow = dt.NewRow();
                foreach (DataColumn coln in existingRows[0].Table.Columns)
                {  //Daten der zu Kopierenden Zeile in die neue übernehmen
                    newAZRow[coln.ColumnName] = existingRows[0][coln.ColumnName];
                }
                DateTime datum = (DateTime)newAZRow["Datum"];
                newAZRow["PK_Unique"] = Guid.NewGuid();
                newAZRow["PK_AZ"] = Guid.NewGuid();
                newAZRow["ZeitVon"] = datum.Date;
                newAZRow["ZeitBis"] = datum.Date;
                newAZRow["ZeitH"] = DBNull.Value;        //Zeit löschen
                newAZRow["ZeitMin"] = DBNull.Value;      //Zeit löschen
                newAZRow["ZeitHVer"] = DBNull.Value;    //Zeit löschen
                newAZRow["ZeitMinVer"] = DBNull.Value;  //Zeit löschen
                newAZRow["KM"] = DBNull.Value;        //KM löschen
                newAZRow["Spesen"] = 0;               //Spesen löschen
                dt.Rows.InsertAt(newAZRow, dt.Rows.IndexOf(existingRows[0]));
                newAZRow.AcceptChanges();
            }
        }

        /// <summary>
        /// Setzt alle aktiven AZ und Spesen des Datums auf Löschen.
        /// </summary>
        /// <param name="datum"></param>
        public void DellAllAzRows(DateTime datum, bool AlsoDeleteSpesen = true)
        {
            DataTable dt = DtAZAuftrag;
            DataRow[] existingRows = dt.Select(dt.DefaultView.RowFilter);
            for (int i = 0; i < existingRows.Length; i++)
            {
                if (AlsoDeleteSpesen)
                {
                    // PK_AZ must hold a Guid string here, since new Guid throws otherwise.
                    var pk = new Guid(Convert.ToString(existingRows[i]["PK_AZ"]));
                    if (!SpesenAufAuftrag)
                    {
                        // Kontrolle der Spesen zu einer AZ wenn Spesen auf AZ
                        GetDatenAZAuftragSpesen(pk, new Guid(this.strFK_Auftrag), new Guid(this.strFK_PersonMa));
                    }

                    // Clears every expense row of this AZ in the current mode that still has a
                    // positive quantity.
                    foreach (var spZeile in GetSpesen(pk.ToString(), false))
                    {
                        delSpesenRow(spZeile);
                    }
                }

                bool rowWasDeleted = deleteRow(existingRows[i]);
                if (AlsoDeleteSpesen && !rowWasDeleted)
                {
                    existingRows[i]["Spesen"] = DBNull.Value;
                }
            }

            // Datensatz löschen, falls er bereits existierte
            if ((DtAuftragsWerteMA.Rows.Count > 1 && datum != this.KontrollDatum)
                && AlsoDeleteSpesen)
            {
                DataRow rowToDelete = null;

                for (int r = 0; r < DtAuftragsWerteMA.Rows.Count; r++)
                {
                    if ((DateTime)DtAuftragsWerteMA.Rows[r]["Datum"] == datum)
                    {
                        rowToDelete = DtAuftragsWerteMA.Rows[r];
                        break;
                    }
                }

                if (rowToDelete != null)
                {
                    // Remove plus AcceptChanges drops the row without leaving a pending delete for
                    // the database.
                    DtAuftragsWerteMA.Rows.Remove(rowToDelete);
                    DtAuftragsWerteMA.AcceptChanges();
                }
            }
        }

        /// <summary>
        /// Expenses are cleared even when no AZ row matches; returns deleteRow's result, or false
        /// when no row matches.
        /// </summary>
        public bool delAZRow(string pk_AZ, bool AlsoDeleteSpesen = true)
        {
            if (AlsoDeleteSpesen)
            {
                foreach (var spZeile in GetSpesen(pk_AZ, false))
                {
                    delSpesenRow(spZeile);
                }
            }
            DataRow[] existingRows = DtAZAuftrag.Select("PK_AZ = '" + pk_AZ + "' and ( Modus is null or Modus =  " + (int)this.KoModus + ")");
            if (existingRows.Length > 0)
                return deleteRow(existingRows[0]);
            else
                return false;
        }

        /// <summary>
        /// Only rows with a positive quantity are returned; anyModus drops the mode clause.
        /// </summary>
        public DataRow[] GetSpesen(string PK_AZ, bool anyModus = false)
        {
            string filter = anyModus
                ? String.Format("FK_AZ = '{0}'  and (Einheiten > 0 or EinheitenVer > 0) ", PK_AZ)
                : String.Format("FK_AZ = '{0}' and Modus = {1} and (Einheiten > 0 or EinheitenVer > 0) ", PK_AZ, (int)this.KoModus);
            return DtAZSpesen.Select(filter);
        }

        /// <param name="dr"></param>
        /// <returns>true, wenn tatsächlich gelöscht wurde.</returns>
        bool deleteRow(DataRow dr)
        {
            if (dr != null)
            {
                dr["ZeitVon"] = DateTime.Today;
                dr["ZeitBis"] = DateTime.Today;
                dr["ZeitH"] = 0;
                dr["ZeitMin"] = 0;
                dr["ZeitHVer"] = 0;
                dr["ZeitMinVer"] = 0;
                dr["Km"] = 0;
                if (dr.Table.Columns.Contains("NotDel"))
                    dr["NotDel"] = 0;

                string filArbPak = (" and FK_ArbeitspaketZuTaetigkeit='" + Convert.ToString(dr["FK_ArbeitspaketZuTaetigkeit"]) + "'");
                if (Convert.ToString(dr["FK_ArbeitspaketZuTaetigkeit"]) == "")
                    filArbPak = (" and FK_ArbeitspaketZuTaetigkeit is null");

                DataRow[] existingRows = dr.Table.Select(dr.Table.DefaultView.RowFilter + " and FK_AuftragZuArbeitspaket='" + Convert.ToString(dr["FK_AuftragZuArbeitspaket"]) + "'" + filArbPak + " and PK_AZ<>'" + dr["PK_AZ"].ToString() + "'", "", DataViewRowState.CurrentRows);

                // Reloads expenses for this AZ with mode 0 for Sach and 1 otherwise, which also
                // replaces the expense view's RowFilter as a side effect.
                GetDatenAZAuftragSpesen((Guid)dr["PK_AZ"], (Guid)dr["FK_Auftrag"], (Guid)dr["FK_PersonMA"], this.KoModus == KontrollModusEnum.Sach ? 0 : 1);
                var spse4DelAZ = GetSpesen(dr["PK_AZ"].ToString(), true);
                // Deletes only when a sibling row remains and no expense row of this AZ in any
                // mode still has a positive quantity; otherwise the zeroed row stays and false is
                // returned.
                if (existingRows.Length > 0 && spse4DelAZ.Length == 0)
                {
                    dr.Delete();
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Builds the order, person and date filter in the same shape GetDaten uses when dates
        /// matter.
        /// </summary>
        public static string getRowFilter(string fk_auftrag, string fk_personMA, string datum)
        {
            return string.Format("FK_Auftrag='{0}' and FK_PersonMA='{1}' and Datum='{2}'", fk_auftrag, fk_personMA, datum);
        }

        #endregion
    }
}
