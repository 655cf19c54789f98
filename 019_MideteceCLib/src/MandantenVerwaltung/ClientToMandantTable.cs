/*
 * Loads and saves the client-to-Mandant assignments of one selectable table into DsDaten, as two
 * DataTables whose names are "ClientToMandantTable" and "ClientToMandant" followed by the table
 * argument, plus one shared "MandantTableToModule" table. GetDaten must run before Update, because
 * it stores the table suffix that Update and the Dt properties use to find their tables. With
 * CashMode on, a private cache DataSet collects the rows of every table loaded so far, and cached
 * rows for a key are reused instead of being queried again. Without it, clients selected in a
 * previous table can be carried over by their PK_Client. Update saves both tables in one
 * transaction.
 */
using System;
using System.Linq;
using System.Data;
using System.Collections.Generic;

namespace Midetec.eCLib.MandantenVerwaltung
{
    public class ClientToMandantTable : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        #region Felder

        /// <summary>
        /// Static, so every instance of this class shares one metadata set; _DsMeta exposes it to
        /// the base class.
        /// </summary>
        private static DataSet _dsMeta;
        #endregion

        protected override DataSet _DsMeta { set { _dsMeta = value; } get { return _dsMeta; } }

        /// <summary>
        /// Used only when CashMode is true: created on the first cached GetDaten and kept across
        /// table switches, and Update in CashMode expects it to exist.
        /// </summary>
        private DataSet dsCache;
        /// <summary>
        /// Suffix from the last GetDaten call; for example table "A" resolves to
        /// "ClientToMandantTableA" and "ClientToMandantA".
        /// </summary>
        private string table;
        public bool CashMode { get; set; }

        #region Konstruktoren

        public ClientToMandantTable()
            : base()
        {
        }

        #endregion

        #region Methoden

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
        }

        /// <summary>
        /// Returns null until GetDaten has loaded a table for the current suffix.
        /// </summary>
        public DataTable DtClientToMandantTable { get { return DsDaten.Tables[String.Format("ClientToMandantTable{0}", table)]; } }
        public DataTable DtClientToMandant { get { return DsDaten.Tables[String.Format("ClientToMandant{0}", table)]; } }

        /// <summary>
        /// Creates an empty metadata set only when none exists yet and passes it on to DsMetaDaten;
        /// the table argument does not affect the result.
        /// </summary>
        public void GetMetaDaten(string table)
        {
            if (DsMeta == null)
            {
                if (DsMeta == null)
                    DsMeta = new DataSet();
                DsMetaDaten = DsMeta;
            }
        }

        /// <summary>
        /// Absent dates and the absent Guid are passed as null, and present dates as short date
        /// strings, so the query receives four string parameters in a fixed order.
        /// </summary>
        public void GetDatenHistory(DateTime? dateFrom, DateTime? dateTo, string filterTable, Guid? filterValueGuid)
        {
            var dao = getDataAccessObject("ClientToMandantHistory");
            addDsTable(dao.GetDaten(new string[] { 
                                            dateFrom.HasValue ? dateFrom.Value.ToShortDateString() : null
                                            , dateTo.HasValue ? dateTo.Value.ToShortDateString() : null
                                            , filterTable
                                            , filterValueGuid.HasValue ? filterValueGuid.ToString() : null
                                            })
                , true, false, false);
        }

        public void GetDaten<T>(T key, String table, Boolean nurRechnungsMandanten)
        {
            // Passes false with no previous table, so no selections are carried over and the
            // returned flag is discarded.
            bool dummy = false; GetDaten<T>(key, table, nurRechnungsMandanten, ref dummy, null);
        }

        /// <summary>
        /// Set to true by every GetDaten call and cleared only when the ClientToMandant rows for
        /// the key come from the cache.
        /// </summary>
        public bool LoadedFirstTime { get; set; }

        /// <summary>
        /// keepPreviousData is both input and output: on input it asks to carry the selections of
        /// previousTable over; on output it is true only when at least one of those clients is
        /// selected in the new table.
        /// </summary>
        public void GetDaten<T>(T key, String table, Boolean nurRechnungsMandanten, ref bool keepPreviousData, string previousTable)
        {
            GetMetaDaten(table);
            this.table = table;
            string pk = key.ToString();
            LoadedFirstTime = true;

            if (CashMode)
            {
                if (dsCache == null) dsCache = new DataSet();
                string name = String.Format("ClientToMandantTable{0}", table), name2 = String.Format("ClientToMandant{0}", table);
                // Before the cache is read, each DsDaten table is merged into the cache, and
                // tables with a single-column key are emptied in DsDaten, so edits made to the
                // previous table's rows are kept in the cache when switching tables.
                MergeDataSet("", DsDaten, dsCache, true);
                // The key's string form goes into a quoted filter; for example key 42 gives
                // FK_Key='42'.
                string filter = String.Format("FK_Key='{0}'", key);

                // On a cache hit the rows are copied back without being cleared from the cache;
                // the target table exists in DsDaten because step 81 only emptied it.
                if (dsCache.Tables.Contains(name) && dsCache.Tables[name].Select(filter).Length > 0)
                {
                    MergeDataTableWithRowState(filter, dsCache.Tables[name], DsDaten.Tables[name], false);
                }
                else
                {
                    addDsTable("ClientToMandantTable", name, true, pk, table, nurRechnungsMandanten.ToString());
                }                
                if (dsCache.Tables.Contains(name2) && dsCache.Tables[name2].Select(filter).Length > 0)
                {
                    LoadedFirstTime = false;
                    MergeDataTableWithRowState(filter, dsCache.Tables[name2], DsDaten.Tables[name2], false);
                }
                else
                    addDsTable("ClientToMandant", name2, true, pk, table);
            }
            else
            {
                // Collects PK_Client of every row marked Selected in the previous table before the
                // new table is loaded.
                List<int> selectedPksPreviousTable = new List<int>();
                if (keepPreviousData && !string.IsNullOrEmpty(previousTable))
                    selectedPksPreviousTable.AddRange(DsDaten.Tables[String.Format("ClientToMandantTable{0}", previousTable)]
                        .Select("Selected=true").Select(t => t.Field<int>("PK_Client")));

                addDsTable("ClientToMandantTable", String.Format("ClientToMandantTable{0}", table), true, pk, table, nurRechnungsMandanten.ToString());                

                // Reset here and set to true below only when a carried-over client is found.
                keepPreviousData = false;
                // Selections are cleared once, then every previously selected client still
                // present is selected.
                if (selectedPksPreviousTable.Count > 0)
                    foreach (DataRow row in DsDaten.Tables[String.Format("ClientToMandantTable{0}", table)].Select("Selected=true"))
                        row["Selected"] = false;
                // Each previous client is selected only when exactly one row matches; for example
                // previous selections {5, 7} with only client 5 in the new table select row 5 and
                // return true.
                foreach (int pk_client in selectedPksPreviousTable)
                {
                    var rows = DsDaten.Tables[String.Format("ClientToMandantTable{0}", table)].Select("PK_Client=" + pk_client);
                    if (rows.Length == 1)
                    {
                        rows[0]["Selected"] = true;
                        keepPreviousData = true; //markiert, dass C2M der C2MTab gesetzt werden soll, da die neue TAbelle zumindest einen Mandanten der vorherigen Tabelle enthält
                    }
                }
                addDsTable("ClientToMandant", String.Format("ClientToMandant{0}", table), true, pk, table);

            }


            // Loaded once per DsDaten, independent of the table suffix.
            if (!DsDaten.Tables.Contains("MandantTableToModule"))
                addDsTable("MandantTableToModule", table);
            DataTable dt = DsDaten.Tables[String.Format("ClientToMandantTable{0}", table)];
            // Only the view is filtered and sorted by Name; the rows stay in the table, and an
            // empty filter shows all of them.
            string filterText = nurRechnungsMandanten ? "RechnungsMandant = 1" : "";
            dt.DefaultView.RowFilter = filterText;
            dt.DefaultView.Sort = "Name";
        }

        /// <summary>
        /// A missing target table is created as an empty schema copy through Clone and Merge before
        /// rows are copied into it.
        /// </summary>
        private void MergeDataSet(string filter, DataSet dsFrom, DataSet dsTo, bool clearFrom)
        {
            foreach (DataTable dt in dsFrom.Tables)
            {
                if (!dsTo.Tables.Contains(dt.TableName))
                    dsTo.Merge(dt.Clone());
                MergeDataTableWithRowState(filter, dt, dsTo.Tables[dt.TableName], clearFrom);
            }
        }

        /// <summary>
        /// Replaces rows by primary key: a row with the same key in dtTo is removed, and the source
        /// row is imported with its RowState kept, so Added, Modified and Deleted rows are still
        /// saved later. Tables whose key has more or fewer than one column are skipped entirely,
        /// and then dtFrom is not cleared either.
        /// </summary>
        private void MergeDataTableWithRowState(string filter, DataTable dtFrom, DataTable dtTo, bool clearFrom)
        {
            if (dtFrom.PrimaryKey.Length == 1)
            {
                string pk = dtFrom.PrimaryKey[0].ColumnName;
                foreach (DataRow row in dtFrom.Select(filter))
                {
                    DataRow row1 = dtTo.Rows.Find(row[pk]);
                    if (row1 != null)
                        dtTo.Rows.Remove(row1);
                    dtTo.ImportRow(row);
                }
                if (clearFrom)
                    dtFrom.Clear();
            }
        }

        #region IDataLib Member
        void ValnoVio.eCInterfaces.IDataLib.GetDaten(string[] param)
        {
        }
        #endregion

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dao1 = getDataAccessObject("ClientToMandantTable", true);
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("ClientToMandant", true);
            try
            {
                BeginnTran();
                if (CashMode)
                {
                    // The current rows are merged into the cache without clearing DsDaten, the
                    // cached tables for the current suffix are saved, and DsDaten's changes are
                    // then accepted so the shown rows count as unchanged.
                    MergeDataSet("", DsDaten, dsCache, false);
                    dao1.Update(dsCache.Tables[String.Format("ClientToMandantTable{0}", table)]);
                    dao.Update(dsCache.Tables[String.Format("ClientToMandant{0}", table)]);
                    DsDaten.AcceptChanges();
                }
                else
                {
                    dao1.Update(DsDaten.Tables[String.Format("ClientToMandantTable{0}", table)]);
                    dao.Update(DsDaten.Tables[String.Format("ClientToMandant{0}", table)]);
                }
                CommitTran();
            }
            catch
            {
                // Rolls back and rethrows the original exception, so a failed first save leaves
                // neither table written within this transaction.
                RollBackTran();
                throw;
            }
        }
        #endregion
    }
}
