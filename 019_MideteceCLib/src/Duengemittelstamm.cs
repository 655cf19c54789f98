/*
 * Loads one master record by its Guid, plus eight detail tables keyed by that Guid, into DsDaten,
 * and writes them all back in one transaction. GetMetaDaten fills the lookup tables. GetDaten then
 * loads the master table under the name held in TableName. GetDatenDetail adds the detail tables,
 * their default foreign keys and, in single-edit mode, relations that look up that master table by
 * TableName, so GetDaten has to run first. Building with a list of person ids switches to
 * multi-edit mode: the master is read from another table, export-job rows are inserted and the
 * relations are skipped. Update writes the master table, then the detail tables, then a history
 * row when something changed, and rolls back on failure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IBusinessLayerBase;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class Duengemittelstamm : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so the lookup tables built by GetMetaDaten are shared by every instance of this
        /// class, including multi-edit ones.
        /// </summary>
        private static DataSet _dsMeta = null;
        /// <summary>
        /// Person ids for multi-edit, set only by the list constructor; GetDaten walks it only when
        /// _multiEdit is true, so it stays null and unused otherwise.
        /// </summary>
        private readonly List<string> list;
        /// <summary>
        /// Key of the record in work, set by GetDaten or the GetDatenDetail overload; it becomes
        /// the default foreign key of the detail tables and the key in Update's history row, and is
        /// Guid.Empty before either runs.
        /// </summary>
        private Guid PK_Duengemittelstamm;

        /// <summary>
        /// Null when the setting is "0", which is also its default; otherwise the comma-separated
        /// ids as ints, e.g. " 3,7," is trimmed and split without empty entries into {3, 7}.
        /// </summary>
        public int[] FK_GruppenSupplier
        {
            get;
            private set;
        }

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        /// <summary>
        /// Readonly, yet assigned again in the list constructor, whose body runs after these
        /// initializers and after the parameterless constructor.
        /// </summary>
        private readonly bool _multiEdit = false;
        private readonly string TableName = "Duengemittelstamm";

        public Duengemittelstamm()
        {
            // A non-numeric entry in the setting makes Convert.ToInt32 throw a FormatException
            // while the object is being built.
            string suppliergroups = LoadEinstellung<string>("DuengemittelstammSupplierGroupRestriction", "0").Trim();
            FK_GruppenSupplier = (suppliergroups == "0"
                                        ? null
                                        : (from n in suppliergroups.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                                           select Convert.ToInt32(n)).ToArray());
        }

        /// <summary>
        /// Runs the parameterless constructor first, then switches to the multi-edit master table
        /// and keeps the person list for GetDaten.
        /// </summary>
        public Duengemittelstamm(List<string> list) : this()
        {
            this.list = list;
            _multiEdit = true;
            TableName = "DuengemittelstammMultiEdit";
        }

        /// <summary>
        /// Builds a new meta set each time, so a call replaces the lookup tables for all instances
        /// of this class.
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;

            try
            {
                ds.Tables.Add(GetHilfsDaten("DüngerTyp", StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDatenLeer("DüngerKategorie", StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDatenLeer("DüngerAusbrArt", StDeletedRow.Show));
                ds.Tables.Add(GetAlleLaender("StLaender"));
                ds.Tables.Add(GetHilfsDaten("Nährstoff",StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDaten("Einheit", StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDaten("CodeArt", StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDaten("StatusArt", StDeletedRow.Show));
                // A second StatusArt table under its own name, since one DataSet cannot hold two
                // tables with the same name.
                DataTable dt = GetHilfsDatenLeer("StatusArt", StDeletedRow.Show);
                dt.TableName = "hilStatusArtKDL";
                ds.Tables.Add(dt);
                ds.Tables.Add(GetHilfsDatenLeer("DuengemittelstammKDLRestrictionCategory", StDeletedRow.Show));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// param[0] must be a Guid string, or new Guid throws before anything is loaded; the whole
        /// array then goes to addDsTable as the query parameters.
        /// </summary>
        public void GetDaten(string[] param)
        {   
            PK_Duengemittelstamm = new Guid(param[0]);

            try
            {

                // Multi-edit only: one ExportJob row per person id is built and bulk-inserted
                // before the master is loaded. For example, a list of three ids inserts three
                // rows, each with a fresh PK_ExportJob.
                if (_multiEdit)
                {
                    try
                    {
                        DataTable dtExportJob = CreateTableExportJob(PK_Duengemittelstamm);
                        foreach (string FK_Person in list)
                        {
                            DataRow dr_ExportJob = dtExportJob.NewRow();
                            dr_ExportJob["FK_Person"] = FK_Person;
                            dr_ExportJob["PK_ExportJob"] = Guid.NewGuid();

                            dtExportJob.Rows.Add(dr_ExportJob);
                        }
                        base.BulkInsert(dtExportJob, "ExportJob", false);
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
                // The table name passed here is TableName, so multi-edit reads into
                // DuengemittelstammMultiEdit, and Update and the relations use the same name.
                addDsTable("Duengemittelstamm", TableName, true, param);
                
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Precondition in single-edit mode: the master table must already be in DsDaten, because
        /// GetDatenDetail builds relations to it.
        /// </summary>
        public void GetDatenDetail(Guid PK_Duengemittelstamm)
        {
            this.PK_Duengemittelstamm = PK_Duengemittelstamm;
            GetDatenDetail();
        }

        /// <summary>
        /// Each detail table is loaded with the current key as its only parameter and registered
        /// through RegisterAutoSetPK.
        /// </summary>
        public void GetDatenDetail()
        {

            string[] LADatenTabellen = {
                                           "HerkunftslandZuDuengemittelstamm",
                                           "NaehrstoffgehaltZuDuengemittelstamm",
                                           "StatusWelvoViaHistoryZuDuengemittelstamm",
                                           "AlterNativerCodeZuDuengemittelstamm",
                                           "StatusHistoryZuDuengemittelstamm",
                                           "DuengemittelstammZuDuengemittelzutaten",
                                            "KDLZuDuengemittel",
                                        "DuengemittelstammZuDuengemittelstamm"
                                       };
            foreach (string LAD in LADatenTabellen)
            {
                this.RegisterAutoSetPK(this.addDsTable(LAD, new string[] { this.PK_Duengemittelstamm.ToString() }));

                // Multi-edit adds columns the query does not return: Art on every table, CountAll
                // and UpdateColumns on KDLZuDuengemittel, and FirstCall on the rest, all filled
                // later by Update.
                if (_multiEdit == true)
                {
                    this.DsDaten.Tables[LAD].Columns.Add("Art", typeof (System.Char));
                    if (LAD == "KDLZuDuengemittel")
                    {
                        this.DsDaten.Tables[LAD].Columns.Add("CountAll", typeof(int));
                        this.DsDaten.Tables[LAD].Columns.Add("UpdateColumns", typeof (String));
                    }
                    else
                    {
                        this.DsDaten.Tables[LAD].Columns.Add("FirstCall", typeof(bool));
                    }
                }


            }

            // Default foreign keys, so rows added later to these six tables point at this record;
            // KDLZuDuengemittel and DuengemittelstammZuDuengemittelzutaten get no such default.
            this.DsDaten.Tables["HerkunftslandZuDuengemittelstamm"].Columns["FK_Duengemittelstamm"].DefaultValue =
                this.PK_Duengemittelstamm;
            this.DsDaten.Tables["AlterNativerCodeZuDuengemittelstamm"].Columns["FK_Duengemittelstamm"].DefaultValue =
                this.PK_Duengemittelstamm;
            this.DsDaten.Tables["NaehrstoffgehaltZuDuengemittelstamm"].Columns["FK_Duengemittelstamm"].DefaultValue =
                this.PK_Duengemittelstamm;
            this.DsDaten.Tables["StatusWelvoViaHistoryZuDuengemittelstamm"].Columns["FK_Duengemittelstamm"].
                DefaultValue = this.PK_Duengemittelstamm;
            this.DsDaten.Tables["StatusHistoryZuDuengemittelstamm"].Columns["FK_Duengemittelstamm"].DefaultValue =
                this.PK_Duengemittelstamm;
            this.DsDaten.Tables["DuengemittelstammZuDuengemittelstamm"].Columns["FK_Duengemittelstamm"].DefaultValue =
                this.PK_Duengemittelstamm;

            if (!_multiEdit)
            {
                // Single-edit only: a new origin row defaults to the first country in
                // hilStLaender, both key and name; with no countries loaded, no default is set.
                if (DsMetaDaten.Tables["hilStLaender"].Rows.Count > 0)
                {
                    this.DsDaten.Tables["HerkunftslandZuDuengemittelstamm"].Columns["FK_Land"].DefaultValue =
                       DsMetaDaten.Tables["hilStLaender"].Rows[0]["PK_Land"];
                    this.DsDaten.Tables["HerkunftslandZuDuengemittelstamm"].Columns["LandName"].DefaultValue =
                        DsMetaDaten.Tables["hilStLaender"].Rows[0]["Landname"];
                }
            }
            // DateTime.Now is evaluated once here, so every later row defaults to the time
            // GetDatenDetail ran, not the time the row was added.
            this.DsDaten.Tables["StatusHistoryZuDuengemittelstamm"].Columns["Datum"].DefaultValue = System.DateTime.Now;
            // With AllowDBNull false, setting Datum to null on a row raises an error at once.
            this.DsDaten.Tables["StatusHistoryZuDuengemittelstamm"].Columns["Datum"].AllowDBNull = false;




            // Single-edit only: relations from the master key to five detail tables; by default
            // they also add constraints, so each child FK_Duengemittelstamm must match a master
            // PK_Duengemittelstamm.
            if (!_multiEdit)
            {
                this.DsDaten.Relations.Add("DuengemittelstammHerkunftslandZuDuengemittelstamm",
                       this.DsDaten.Tables[this.TableName].Columns["PK_Duengemittelstamm"],
                       this.DsDaten.Tables["HerkunftslandZuDuengemittelstamm"].Columns["FK_Duengemittelstamm"]);
                this.DsDaten.Relations.Add("DuengemittelstammNaehrstoffgehaltZuDuengemittelstamm",
			this.DsDaten.Tables[this.TableName].Columns["PK_Duengemittelstamm"],
                       this.DsDaten.Tables["NaehrstoffgehaltZuDuengemittelstamm"].Columns["FK_Duengemittelstamm"]);
                this.DsDaten.Relations.Add("DuengemittelstammStatusWelvoViaHistoryZuDuengemittelstamm",
                    this.DsDaten.Tables[this.TableName].Columns["PK_Duengemittelstamm"],
                    this.DsDaten.Tables["StatusWelvoViaHistoryZuDuengemittelstamm"].Columns["FK_Duengemittelstamm"]);
                this.DsDaten.Relations.Add("DuengemittelstammAlterNativerCodeZuDuengemittelstamm",
                    this.DsDaten.Tables[this.TableName].Columns["PK_Duengemittelstamm"],
                    this.DsDaten.Tables["AlterNativerCodeZuDuengemittelstamm"].Columns["FK_Duengemittelstamm"]);
                this.DsDaten.Relations.Add("DuengemittelstammStatusHistory",
                    this.DsDaten.Tables[this.TableName].Columns["PK_Duengemittelstamm"],
                    this.DsDaten.Tables["StatusHistoryZuDuengemittelstamm"].Columns["FK_Duengemittelstamm"]);
            }

            // Loads the history for Guid.Empty, so the history table exists and its view shows
            // only Guid.Empty rows until GetDatenHistory is called with a real key.
            GetDatenHistory(Guid.Empty, true);

            // Client-side table of KDLZuDuengemittel columns that Update turns into the
            // UpdateColumns text; it is created only when absent, so repeated calls keep the
            // user's choices.
            if (!this.DsDaten.Tables.Contains("KDLZuDuengemittelUpdateCols"))
            {
                DataTable dt = new DataTable("KDLZuDuengemittelUpdateCols");
                dt.Columns.Add("Selected", typeof (bool));
                dt.Columns.Add("ColumnName", typeof (string));
                dt.Columns.Add("ColumnCaption", typeof(string));
                this.DsDaten.Tables.Add(dt);
            }


        }

        /// <summary>
        /// Shows the history of one KDLZuDuengemittel row through the table's DefaultView, sorted
        /// newest first by date and then time. With LoadNew false it queries only when no rows for
        /// that key are loaded yet, so switching back to a key seen before just changes the filter.
        /// </summary>
        public void GetDatenHistory(Guid FK_KDLZuDuengemittel, bool LoadNew)
        {
            string Filter = "FK_KDLZuDuengemittel = '" + FK_KDLZuDuengemittel + "'";
            if (LoadNew == false)
            {
                // Needs the history table to be loaded already, which the Guid.Empty call in
                // GetDatenDetail ensures.
                DataRow[] drs = DsDaten.Tables["KDLZuDuengemittelZuStatusHistory"].Select("FK_KDLZuDuengemittel = '" + FK_KDLZuDuengemittel + "'");
                if (drs.Length == 0) LoadNew = true;
            }

            if (LoadNew)
                addDsTable("KDLZuDuengemittelZuStatusHistory", "KDLZuDuengemittelZuStatusHistory", true, true, FK_KDLZuDuengemittel.ToString());

            this.DsDaten.Tables["KDLZuDuengemittelZuStatusHistory"].DefaultView.RowFilter = Filter;
            this.DsDaten.Tables["KDLZuDuengemittelZuStatusHistory"].DefaultView.Sort = "DateChanged desc, TimeChanged desc" ;
        }

        /// <summary>
        /// Six detail tables use DAOs with the MultiEdit suffix in multi-edit mode. The master,
        /// DuengemittelstammZuDuengemittelzutaten and DuengemittelstammZuDuengemittelstamm always
        /// use the plain DAO.
        /// </summary>
        public void Update()
        {
            try
            {
                string d = "";
                if (_multiEdit)
                {
                    d = "MultiEdit";
                }


                IDataAccessObject dao = getDataAccessObject("Duengemittelstamm", true);
                IDataAccessObject dao1 = getDataAccessObject("HerkunftslandZuDuengemittelstamm" + d, true);
                IDataAccessObject dao2 = getDataAccessObject("KDLZuDuengemittel" + d, true);
                IDataAccessObject dao3 = getDataAccessObject("StatusHistoryZuDuengemittelstamm" + d, true);
                IDataAccessObject dao4 = getDataAccessObject("StatusWelvoViaHistoryZuDuengemittelstamm" + d, true);
                IDataAccessObject dao5 = getDataAccessObject("NaehrstoffgehaltZuDuengemittelstamm" + d, true);
                IDataAccessObject dao6 = getDataAccessObject("AlterNativerCodeZuDuengemittelstamm" + d, true);
                IDataAccessObject dao7 = getDataAccessObject("DuengemittelstammZuDuengemittelzutaten", true);
                IDataAccessObject dao8 = getDataAccessObject("DuengemittelstammZuDuengemittelstamm", true);
                IDataAccessObject dao9 = null;
                DataTable dTable = null;

                // A history row is written only if the master row is not deleted and either it
                // changed or some origin row is not Unchanged. Example: an unchanged master with
                // three origin rows, one of them added, gives 2 unchanged of 3, so history is
                // written. Changes in other detail tables alone do not count. The master table
                // must hold at least one row.
                if (DsDaten.Tables[TableName].Rows[0].RowState != DataRowState.Deleted &&
                    (DsDaten.Tables[TableName].Rows[0].RowState != DataRowState.Unchanged || !(DsDaten.Tables["HerkunftslandZuDuengemittelstamm"].Select("", "", DataViewRowState.Unchanged).Length == DsDaten.Tables["HerkunftslandZuDuengemittelstamm"].Rows.Count))
                    )
                {
                    // Für die Historie setzen wir nur den PK, da davon auszugehen ist, dass - bis auf Mutliedit - immer nur ein
                    // Element verändert wird.
                    dTable = new DataTable("DuengemittelstammHistory");
                    dTable.Columns.Add("PK_Duengemittelstamm", typeof(Guid));
                    dTable.Columns.Add("MultiEdit", typeof(Boolean));
                    // LoadDataRow with false leaves the single row in the Added state.
                    dTable.LoadDataRow(new object[] { PK_Duengemittelstamm, _multiEdit }, false);

                    dao9 = getDataAccessObject("DuengemittelstammHistory", true);

                }

                // Multi-edit only: FirstCall is set on just the first row of each listed table.
                // Every KDLZuDuengemittel row with JaNein = true gets the count of such rows and
                // the chosen column names joined with "|" plus a trailing "|". For example,
                // columns A and B give "A|B|", and none gives "|".
                if (_multiEdit)
                {
                    string[] TableNames = { "HerkunftslandZuDuengemittelstamm", "NaehrstoffgehaltZuDuengemittelstamm", "StatusWelvoViaHistoryZuDuengemittelstamm", "AlterNativerCodeZuDuengemittelstamm", "StatusHistoryZuDuengemittelstamm", "DuengemittelstammZuDuengemittelzutaten" };
                    foreach (string s in TableNames)
                    {
                        if (DsDaten.Tables[s].Rows.Count > 0)
                        {
                            if (DsDaten.Tables[s].Columns.Contains("FirstCall"))
                                DsDaten.Tables[s].Rows[0]["FirstCall"] = true;
                        }
                    }


                    DataRow[] drs = this.DsDaten.Tables["KDLZuDuengemittel"].Select("JaNein = true");
                    string[] UpdateCols = (from dr in DsDaten.Tables["KDLZuDuengemittelUpdateCols"].Select("Selected = true") select dr["ColumnName"].ToString()).ToArray();
                    string UpdateColumns = String.Join("|", UpdateCols) + "|";
                    
                    foreach (DataRow dr in drs)
                    {
                        dr["CountAll"] = drs.Length;
                        dr["UpdateColumns"] = UpdateColumns;
                    }
                    
                }

                // The master table is written first, ahead of the tables that reference its key,
                // and the history row comes last.
                this.BeginnTran();

                dao.Update(this.DsDaten.Tables[this.TableName]);
                dao1.Update(this.DsDaten.Tables["HerkunftslandZuDuengemittelstamm"]);
                dao5.Update(this.DsDaten.Tables["NaehrstoffgehaltZuDuengemittelstamm"]);
                dao4.Update(this.DsDaten.Tables["StatusWelvoViaHistoryZuDuengemittelstamm"]);
                dao6.Update(this.DsDaten.Tables["AlterNativerCodeZuDuengemittelstamm"]);
                dao3.Update(this.DsDaten.Tables["StatusHistoryZuDuengemittelstamm"]);
                dao2.Update(this.DsDaten.Tables["KDLZuDuengemittel"]);
                dao7.Update(this.DsDaten.Tables["DuengemittelstammZuDuengemittelzutaten"]);
                dao8.Update(this.DsDaten.Tables["DuengemittelstammZuDuengemittelstamm"]);
                if (dao9 != null)
                    dao9.Update(dTable);


                this.CommitTran();
            }
            catch (Exception ex)
            {
                // Undoes all writes made since BeginnTran before the exception is passed on.
                this.RollBackTran();
                throw ex;
            }
        }

        /// <summary>
        /// Returns the date shared by the first pair of current StatusHistory rows found, in loop
        /// order, or null when every Datum is distinct.
        /// </summary>
        public string FoundDoubleDate()
        {
            DataTable dt = this.DsDaten.Tables["StatusHistoryZuDuengemittelstamm"];
            string Datum = null;
            DataRow[] drs = null;

            foreach (DataRow dr in DsDaten.Tables["StatusHistoryZuDuengemittelstamm"].Select("Datum is not null"))
            {
                if (dr.RowState != DataRowState.Deleted)
                {
                    // The date values are compared exactly. Only current rows count,
                    // so deleted duplicates are ignored.
                    drs = dt.Select("", "", DataViewRowState.CurrentRows).Where(r => r["Datum"].Equals(dr["Datum"])).ToArray();
                    if (drs.Length > 1)
                    {
                        // ToShortDateString follows the current culture and leaves out the time of
                        // day.
                        Datum = Convert.ToDateTime(dr["Datum"]).ToShortDateString();
                        break;
                    }
                }
            }
            return Datum;
        }
    }
}
