/*
 * Keeps many collective orders and their per-service result rows in memory so that one result and
 * one reason can be applied to many orders at once, then written back. GetMetaDaten fills a static
 * metadata DataSet that all instances share. GetDaten clears DsDaten and merges the order search,
 * a field table and that metadata. RefreshKontrollErgebnisse loads result rows and links them to
 * orders through the "KZA_KontrollErgebnis" relation. LoadKDLCombination builds the per-service
 * buffer and result lookup that the Set, Refresh and Apply methods read and write. Only
 * UpdateOrderData and UpdateKDLData write to the database, each within its own transaction.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// Class providing data library for mass input of control data. This is used by controllers or certificatees.
    /// </summary>
    public class KontrollDatenSchnellerfassung : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Static, so every instance of this class reads and replaces the same metadata DataSet;
        /// calling GetMetaDaten on one instance changes what all the others see.
        /// </summary>
        private static DataSet _dsMeta;
        /// <summary>
        /// Overriding the base property with the static field keeps the metadata per class instead
        /// of per instance.
        /// </summary>
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public KontrollDatenSchnellerfassung() : base()
        {
        }

        /// <summary>
        /// Rebuilds all metadata tables from scratch. Each added table needs a name not already
        /// used in the DataSet, otherwise Tables.Add throws a DuplicateNameException, so a new
        /// table added here must not share a name with those already loaded.
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
            try
            {
                IDataAccessObject dao;
                dao = getDataAccessObject("AlleKontrollore");
                ds.Tables.Add(dao.GetDatenSuche(new string[] { "true" }));
                dao = getDataAccessObject("AlleZertifizierer");
                ds.Tables.Add(dao.GetDatenSuche(new string[] { "true" }));
                // The fixed identifier passed here is also passed in GetDaten when loading the
                // field table, so both places must be changed together.
                ds.Tables.Add(getDataAccessObject("WorkFlowSchrittLoc").GetDaten(new string[] { null, "770a1d19-3c89-4c92-becd-072ab9b5599d" }));

                // Select("") returns a snapshot array, so deleting rows inside the loop does not
                // disturb the enumeration.
                foreach (DataRow row in ds.Tables["WorkFlowSchrittLoc"].Select(""))
                {
                    // Keeps only the four listed workflow steps; any other step is marked for
                    // deletion.
                    if (row["PK_WorkflowSchritt"].ToString() != "48ea73e1-108b-4a57-846e-d82af8fa7401" &&
                        row["PK_WorkflowSchritt"].ToString() != "f1f5f31f-a218-49fb-95b5-f7f6c141b74f" &&
                        row["PK_WorkflowSchritt"].ToString() != "1d81ec7a-4b2e-46db-8673-9cd55e38b439" &&
                        row["PK_WorkflowSchritt"].ToString() != "b364663b-0a3d-4082-a4e5-73ca93ce0e37") row.Delete();
                    // After Delete, AcceptChanges removes the row from the table entirely; for
                    // kept rows it only commits them. As a result, no Deleted rows remain to show
                    // up in bindings.
                    row.AcceptChanges();
                }
                // Adds a placeholder step with the empty Guid as its key and "---" as its label,
                // so that a choice meaning "no step" exists; the sorted view places it among the
                // others by label text.
                DataRow newRow = ds.Tables["WorkFlowSchrittLoc"].NewRow();
                newRow["PK_WorkflowSchritt"] = Guid.Empty;
                newRow["BezeichnungLoc"] = "---";
                ds.Tables["WorkFlowSchrittLoc"].Rows.Add(newRow);
                ds.Tables["WorkFlowSchrittLoc"].DefaultView.Sort = "BezeichnungLoc";

                ds.Tables.Add(GetAlleNummernArten("NummernArten", true));
                ds.Tables.Add(GetHilfsDaten("KontrollAuftragPrioritaet", StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDatenLeer("ErgebnisBegruendung", StDeletedRow.Show));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Builds the six-slot parameter array for GetDaten(string[]). bool.ToString yields "True"
        /// or "False". The last slot is null, so no preset list of orders restricts the search.
        /// </summary>
        public void GetDaten(bool init, string filter_inspectionno, string filter_status, string filter_kontrollor, string filter_zertifizierer)
        {
            GetDaten(new string[]{init.ToString(), filter_inspectionno, filter_status, filter_kontrollor, filter_zertifizierer, null});
        }

        /// <summary>
        /// Needs the "KZA_KontrollErgebnis" relation that RefreshKontrollErgebnisse creates;
        /// without it GetChildRows throws. Returns each service key once, in the order first met.
        /// Example: orders O1 and O2, both with result rows for services A and B, give ["A", "B"].
        /// A DBNull value becomes "" and is included.
        /// </summary>
        public string[] GetKDLsFromRows(DataRow[] rows)
        {
            System.Collections.Generic.List<string> ids = new System.Collections.Generic.List<string>();
            foreach (DataRow row in rows)
            {
                foreach (DataRow control in row.GetChildRows("KZA_KontrollErgebnis"))
                {
                    if (!ids.Contains(control["FK_KonZertDienstleistung"].ToString())) ids.Add(control["FK_KonZertDienstleistung"].ToString());
                }
            }
            return ids.ToArray();
        }
        
        /// <summary>
        /// Works like GetKDLsFromRows, but collects the distinct FK_KontrollArt values of the child
        /// result rows. It depends on the same relation.
        /// </summary>
        public string[] GetKontrollartFromRows(DataRow[] rows)
        {
            System.Collections.Generic.List<string> ids = new System.Collections.Generic.List<string>();
            foreach (DataRow row in rows)
            {
                foreach (DataRow control in row.GetChildRows("KZA_KontrollErgebnis"))
                {
                    if (!ids.Contains(control["FK_KontrollArt"].ToString())) ids.Add(control["FK_KontrollArt"].ToString());
                }
            }
            return ids.ToArray();
        }
        
        /// <summary>
        /// Reads the order key straight from the given rows, so no relation is needed. ADO.NET
        /// column lookup by name falls back to a case-insensitive match, so PK_KonzertSammelauftrag
        /// reaches the PK_KonZertSammelauftrag column.
        /// </summary>
        public string[] GetKZAsFromRows(DataRow[] rows)
        {
            System.Collections.Generic.List<string> ids = new System.Collections.Generic.List<string>();
            foreach (DataRow row in rows)
            {
                if (!ids.Contains(row["PK_KonzertSammelauftrag"].ToString())) ids.Add(row["PK_KonzertSammelauftrag"].ToString());
            }
            return ids.ToArray();
        }
        
        /// <summary>
        /// For each service in filter_ids, copies the reason held in the per-service buffer onto
        /// that service's current result rows, but only for orders listed in order_ids. A null or
        /// zero reason is written as 0. Example: the buffer holds reason 3 for service S, the
        /// orders are O1 and O2, and the result rows are O1/S and O3/S; O1/S becomes 3 and O3/S
        /// stays unchanged.
        /// </summary>
        public void ApplyBegruendung(string[] order_ids, string[] filter_ids)
        {
            System.Collections.Generic.List<string> gids = new System.Collections.Generic.List<string>(order_ids);
            foreach (string kdl in filter_ids)
            {
                // Find needs the buffer's primary key, which LoadKDLCombination sets; a service
                // missing from the buffer gives null here, and the next line then throws.
                DataRow kdlRow = DsDaten.Tables["KontrollDatenSchnellErfassungKontrollErgebnis"].Rows.Find(kdl);
                int res = 0;
                if (!kdlRow.IsNull("FK_Begruendung") && (int)kdlRow["FK_Begruendung"] != 0)
                {
                    res = (int)kdlRow["FK_Begruendung"];
                }
                // CurrentRows leaves out rows already marked deleted, such as those
                // RefreshKontrollErgebnisse removes before merging.
                DataRow[] applyRows = DsDaten.Tables["KontrollDatenSchnellerfassungErgebnis"].Select(string.Format("FK_KonZertDienstleistung = '{0}'", kdl), "", DataViewRowState.CurrentRows);
                foreach (DataRow applyRow in applyRows)
                {
                    if (!gids.Contains(applyRow["PK_KonzertSammelauftrag"].ToString()))
                    {
                        continue;
                    }
                    applyRow["FK_Begruendung"] = res;
                }
            }
        }
        
        /// <summary>
        /// Works like ApplyBegruendung, but copies the chosen result together with the workflow
        /// status and label taken from KontrollErgebnisView. If the buffer holds no result or the
        /// empty Guid, every targeted row receives the empty Guid for both keys and an empty label.
        /// </summary>
        public void ApplyKontrollErgebnisse(string[] order_ids, string[] filter_ids)
        {
            System.Collections.Generic.List<string> gids = new System.Collections.Generic.List<string>(order_ids);
            foreach (string kdl in filter_ids)
            {
                DataRow kdlRow = DsDaten.Tables["KontrollDatenSchnellErfassungKontrollErgebnis"].Rows.Find(kdl);
                Guid res = Guid.Empty;
                Guid wfres = Guid.Empty;
                string resDesc = "";
                if (!kdlRow.IsNull("FK_KontrollErgebnis") && (Guid)kdlRow["FK_KontrollErgebnis"] != Guid.Empty)
                {
                    res = (Guid)kdlRow["FK_KontrollErgebnis"];
                    // Each result chosen in the buffer must exist in KontrollErgebnisView, which
                    // LoadKDLCombination fills from the offered results; a missing one makes Find
                    // return null and this line throw.
                    wfres = (Guid)DsDaten.Tables["KontrollErgebnisView"].Rows.Find(res)["FK_WfStatus"];
                    resDesc = DsDaten.Tables["KontrollErgebnisView"].Rows.Find(res)["Bezeichnung"].ToString();
                }
                DataRow[] applyRows = DsDaten.Tables["KontrollDatenSchnellerfassungErgebnis"].Select(string.Format("FK_KonZertDienstleistung = '{0}'", kdl), "", DataViewRowState.CurrentRows);
                foreach (DataRow applyRow in applyRows)
                {
                    if (!gids.Contains(applyRow["PK_KonzertSammelauftrag"].ToString()))
                    {
                        continue;
                    }
                    applyRow["FK_KontrollorErgebniss"] = res;
                    applyRow["FK_WFStatus"] = wfres;
                    applyRow["KontrollErgebnis"] = resDesc;
                }
            }
        }
        
        /// <summary>
        /// Queries the given orders again and overwrites only the changed columns of rows already
        /// loaded; orders that are not in the table yet are not added.
        /// </summary>
        public void RefreshDaten(string[] filter_ids)
        {
            DataSet tmpDs = new DataSet();
            try
            {
                IDataAccessObject dao = getDataAccessObject("KontrollDatenSchnellerfassung");
                // The sixth slot carries the order keys joined with "|", and "false" goes in the
                // first slot, as the GetDaten parameter list describes.
                foreach (DataRow row in dao.GetDatenSuche(new string[]{"false", null, null, null, null, string.Join("|", filter_ids)}).Rows)
                {
                    DataRow destinationRow = DsDaten.Tables["KontrollDatenSchnellerfassung"].Rows.Find(row["PK_KonZertSammelauftrag"]);
                    if (destinationRow != null)
                    {
                        foreach (DataColumn column in destinationRow.Table.Columns)
                        {
                            // Columns that exist only locally, such as Img and Status added in
                            // GetDaten, are skipped so that the indexer on the fresh row does not
                            // throw.
                            if (!row.Table.Columns.Contains(column.ColumnName)) continue;
                            string destinationValue = destinationRow[column.ColumnName].ToString();
                            string newValue = row[column.ColumnName].ToString();
                            // Values are compared as text, so columns whose text matches are never
                            // assigned.
                            if (destinationValue != newValue) destinationRow[column.ColumnName] = row[column.ColumnName];
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        
        /// <summary>
        /// Replaces the result rows of the given orders with freshly queried ones and makes sure
        /// the order-to-result relation exists.
        /// </summary>
        public void RefreshKontrollErgebnisse(string[] filter_ids)
        {
            DataSet tmpDs = new DataSet();
            try
            {
                IDataAccessObject dao = getDataAccessObject("KontrollDatenSchnellerfassungErgebnis");
                if (DsDaten.Tables.Contains("KontrollDatenSchnellerfassungErgebnis"))
                {
                    foreach (string order in filter_ids)
                    {
                        // Deleting first ensures that result rows the query no longer returns do
                        // not survive the merge.
                        foreach (DataRow row in DsDaten.Tables["KontrollDatenSchnellerfassungErgebnis"].Select(string.Format("PK_KonZertSammelauftrag = '{0}'", order))) row.Delete();
                    }
                }
                DsDaten.Merge(dao.GetDatenSuche(new string[] { string.Join("|", filter_ids) }));
                if (!DsDaten.Relations.Contains("KZA_KontrollErgebnis"))
                {
                    // By default, Relations.Add also creates a unique constraint on the parent
                    // column and a foreign key on the child. Every result row must therefore have
                    // its order loaded, otherwise Add throws.
                    DataRelation rel = DsDaten.Relations.Add("KZA_KontrollErgebnis", DsDaten.Tables["KontrollDatenSchnellerfassung"].Columns["PK_KonZertSammelauftrag"], DsDaten.Tables["KontrollDatenSchnellerfassungErgebnis"].Columns["PK_KonZertSammelauftrag"]);
                    // With cascade delete, deleting an order row also deletes its result rows.
                    rel.ChildKeyConstraint.DeleteRule = Rule.Cascade;
                }
                // Accepts changes for the whole DataSet, not only the result table, so pending
                // edits in every other table of DsDaten lose their modified state here too.
                DsDaten.AcceptChanges();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        
        /// <summary>
        /// Load data according to the given parameters.
        /// </summary>
        /// <param name="param">
        /// @param[0] Stored procedure condition (See 'R_Controlling'), first time loading ("true" or "false")
        /// @param[1] Stored procedure condition (See 'R_Controlling'), filter by inspectionno
        /// @param[2] Stored procedure condition (See 'R_Controlling'), filter for current status
        /// @param[3] Stored procedure condition (See 'R_Controlling'), filter for kontrollor
        /// @param[4] Stored procedure condition (See 'R_Controlling'), filter for zertifizierer
        /// @param[5] Optional preset: KZAs that are to be loaded in this query, for querying groups of KZAs instead of simply sets
        /// </param>
        public void GetDaten(string[] param)
        {
            // Loads into a temporary DataSet first, so DsDaten is cleared only after both queries
            // have succeeded.
            DataSet tmpDs = new DataSet();
            try
            {
                IDataAccessObject dao = getDataAccessObject("KontrollDatenSchnellerfassung");
                IDataAccessObject dao_sm = getDataAccessObject("WorkflowSchrittZuKontrolldatenSchnellerfassungsFeld");

                tmpDs.Tables.Add(dao.GetDatenSuche(param));
                tmpDs.Tables.Add(dao_sm.GetDaten(new string[] { null, "770a1d19-3c89-4c92-becd-072ab9b5599d", null }));
                // Img and Status stay empty here; they only give callers columns to fill.
                tmpDs.Tables["KontrollDatenSchnellerfassung"].Columns.Add("Img", typeof(Image));
                tmpDs.Tables["KontrollDatenSchnellerfassung"].Columns.Add("Status", typeof(string));

                // Clear removes the rows of every table in DsDaten, including the buffers built by
                // LoadKDLCombination, but keeps their schemas; the merges then refill the order,
                // field and metadata tables.
                DsDaten.Clear();
                DsDaten.Merge(tmpDs);
                DsDaten.Merge(DsMetaDaten);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        
        /// <summary>
        /// Clear workflow menu data for multiple orders.
        /// </summary>
        public void ClearMenuData()
        {
            // Removing the table makes the next LoadMenu merge create it anew rather than merge
            // into rows from an earlier selection.
            if (DsDaten.Tables.Contains("KontrollDatenSchnellerfassungWfMenue")) DsDaten.Tables.Remove("KontrollDatenSchnellerfassungWfMenue");
        }
        
        /// <summary>
        /// Load workflow menu data for multiple orders.
        /// </summary>
        public void LoadMenu(string[] rowIds)
        {   
            // Passes the order keys joined with "|" as one argument and merges the result into
            // DsDaten; unless ClearMenuData runs first, the rows from earlier calls remain.
            IDataAccessObject dao = getDataAccessObject("KontrollDatenSchnellerfassungWfMenue");
            DsDaten.Merge(dao.GetDaten(new string[] { string.Join("|", rowIds) }));
        }
        
        /// <summary>
        /// Loads the combinations of FK:KonzertDienstleistung and FK:KontrollArt from a list of orders.
        /// </summary>
        /// <param name="idKDLs">
        ///     List of KonZertDienstleistung, filter for stored procedure
        ///</param>
        /// <param name="idKAs">
        ///     List of KontrollArt, filter for stored procedure
        /// </param>
        public void LoadKDLCombination(string[] idKDLs, string[] idKAs)
        {
            // Clear internal buffers and query once.
            if (DsDaten.Tables.Contains("KontrollDatenSchnellerfassungKDL")) DsDaten.Tables.Remove("KontrollDatenSchnellerfassungKDL");
            // The result lookup is removed as well, so it holds only results offered for the
            // services now selected.
            if (DsDaten.Tables.Contains("KontrollErgebnisView")) DsDaten.Tables.Remove("KontrollErgebnisView");
            if (DsDaten.Tables.Contains("KontrollDatenSchnellErfassungKontrollErgebnis")) DsDaten.Tables.Remove("KontrollDatenSchnellErfassungKontrollErgebnis");

            IDataAccessObject dao = getDataAccessObject("KontrollDatenSchnellerfassungKDL");
            // The merge creates or refills KontrollDatenSchnellerfassungKDL, with one row for each
            // service and offered result.
            DsDaten.Merge(dao.GetDatenSuche(new string[] { string.Join("|", idKDLs), string.Join("|", idKAs) }));
            // Build 'deep' linked table
            DataTable kdlErgebnisLinked = DsDaten.Tables["KontrollDatenSchnellErfassungKontrollErgebnis"];
            // After the removal above, this table is rebuilt unless the merge supplied it.
            if (!DsDaten.Tables.Contains("KontrollDatenSchnellErfassungKontrollErgebnis"))
            {
                kdlErgebnisLinked = DsDaten.Tables.Add("KontrollDatenSchnellErfassungKontrollErgebnis");
                kdlErgebnisLinked.Columns.Add("PK_KonZertDienstleistung", typeof(Guid));
                kdlErgebnisLinked.Columns.Add("FK_KontrollArt", typeof(Guid));
                kdlErgebnisLinked.Columns.Add("Bezeichnung", typeof(string));
                kdlErgebnisLinked.Columns.Add("FK_KontrollErgebnis", typeof(Guid));
                kdlErgebnisLinked.Columns.Add("FK_Begruendung", typeof(int));
                kdlErgebnisLinked.PrimaryKey = new DataColumn[]{kdlErgebnisLinked.Columns["PK_KonZertDienstleistung"]};
                kdlErgebnisLinked.DefaultView.Sort = "Bezeichnung";
                // Row with the empty Guid key, which stands for all selected services together.
                // RefreshAllKdlResult writes the combined result into it. FK_Begruendung receives
                // no value and stays null.
                kdlErgebnisLinked.LoadDataRow(new object[] { Guid.Empty, Guid.Empty, "Zall", Guid.Empty }, true);
            }
            // Kontrollergebnis is static, but we need all of it as buffer
            DataTable kdlErgebnis = DsDaten.Tables["KontrollErgebnisView"];
            if (!DsDaten.Tables.Contains("KontrollErgebnisView"))
            {
                kdlErgebnis = DsDaten.Tables.Add("KontrollErgebnisView");
                kdlErgebnis.Columns.Add("PK_KontrollErgebnis", typeof(Guid));
                kdlErgebnis.Columns.Add("Bezeichnung", typeof(string));
                kdlErgebnis.Columns.Add("FK_STKontrollErgebnis", typeof(int));
                kdlErgebnis.Columns.Add("FK_WfStatus", typeof(Guid));
                kdlErgebnis.DefaultView.Sort = "Bezeichnung";
                kdlErgebnis.PrimaryKey = new DataColumn[]{kdlErgebnis.Columns["PK_KontrollErgebnis"]};
            }
            DataRow emptyKontrollErgebnis = kdlErgebnis.Rows.Find(Guid.Empty);
            // Placeholder result with the empty key and category 0. Buffer rows start with this
            // key, so Find always resolves their initial result.
            if (emptyKontrollErgebnis == null) kdlErgebnis.LoadDataRow(new object[] { Guid.Empty, "---", 0, System.DBNull.Value }, true);

            // Build a table with the distinct KDLs
            foreach (DataRow row in DsDaten.Tables["KontrollDatenSchnellerfassungKDL"].Rows)
            {
                // Keeps one buffer row per service. The first query row of a service supplies its
                // kind and label, and the chosen result starts as the empty Guid.
                DataRow kdlRow = kdlErgebnisLinked.Rows.Find(row["FK_KonZertDienstleistung"]);
                // Column lookups by name fall back to a case-insensitive match, so
                // "FK_kontrollart" reads the FK_KontrollArt column.
                if (kdlRow == null) kdlRow = kdlErgebnisLinked.LoadDataRow(new object[]{row["FK_KonZertDienstleistung"], row["FK_kontrollart"], row["BezeichnungKDL"], Guid.Empty}, true);
                if (!row.IsNull("FK_KontrollErgebnis"))
                {
                    // Adds each distinct offered result to the lookup once, with its label,
                    // category and workflow status.
                    emptyKontrollErgebnis = kdlErgebnis.Rows.Find(row["FK_KontrollErgebnis"]);
                    if (emptyKontrollErgebnis == null) kdlErgebnis.LoadDataRow(new object[]{row["FK_KontrollErgebnis"], row["BezeichnungErg"], row["FK_STKontrollErgebnis"], row["FK_WFStatus"]}, true);
                }
            }
        }        
        
        /// <summary>
        /// Set internal result buffer table FK:KontrollorErgebnis based on KontrollorErgebnis by order.
        /// </summary>
        /// <param name="FK_KZAs">
        /// List of filtering list of orders the result should be set from.
        /// </param>
        /// <param name="FK_KDLs">
        /// List of KonzertDienstleistungen to be updated.
        /// </param>
        /// <param name="FK_KontrArten">
        /// List of Kontrollarten to be updated
        /// </param>
        public void SetResultsFromOrders(string[] FK_KZAs, string[] FK_KDLs, string[] FK_KontrArten)
        {
            // For each listed service, works out the result and reason shared by all selected
            // orders and stores them in the buffer. Example: orders O1 and O2 have results R and R
            // and reasons 2 and 5 for service S; S then gets R and reason 0. When no selected
            // order has a row for S, the empty Guid and 0 are stored.
            System.Collections.Generic.List<string> gids = new System.Collections.Generic.List<string>(FK_KZAs);
            DataTable dt = DsDaten.Tables["KontrollDatenSchnellErfassungKontrollErgebnis"];
            foreach (string kdl in FK_KDLs)
            {
                // new Guid throws a FormatException for text that is not a Guid; services missing
                // from the buffer are skipped.
                DataRow destinationRow = dt.Rows.Find(new Guid(kdl));
                if (destinationRow == null)
                {
                    continue;
                }
                Guid clRes = Guid.Empty;
                int clBegru = 0;
                bool append = true;
                bool appendBegruendung = true;
                bool first = true;
                DataRow[] testRows = DsDaten.Tables["KontrollDatenSchnellerfassungErgebnis"].Select(string.Format("FK_KonZertDienstleistung = '{0}'", kdl), "", DataViewRowState.CurrentRows);
                foreach (DataRow row in testRows)
                {
                    if(!gids.Contains(row["PK_KonzertSammelauftrag"].ToString()))
                    {
                        continue;
                    }
                    Guid tmpRes = Guid.Empty;
                    int tmpBegru = 0;
                    if (!row.IsNull("FK_KontrollorErgebniss")) tmpRes = (Guid)row["FK_KontrollorErgebniss"];
                    if (!row.IsNull("FK_Begruendung")) tmpBegru = (int)row["FK_Begruendung"];
                    // The first matching row sets the reference values; every later row that
                    // differs clears them and blocks its column from being taken over.
                    if (first)
                    {
                        clRes = tmpRes;
                        clBegru = tmpBegru;
                        first = false;
                    }
                    if (clRes != tmpRes)
                    {
                        clRes = Guid.Empty;
                        append = false;
                    }
                    if (clBegru != tmpBegru)
                    {
                        clBegru = 0;
                        appendBegruendung = false;
                    }
                }
                if (destinationRow != null)
                {
                    if (append) destinationRow["FK_KontrollErgebnis"] = clRes;
                    else destinationRow["FK_KontrollErgebnis"] = Guid.Empty;
                    if (appendBegruendung) destinationRow["FK_Begruendung"] = clBegru;
                    else destinationRow["FK_Begruendung"] = 0;
                }
            }
            // Rebuilds the "All" rows and the combined entry, because the per-service results may
            // have changed.
            RefreshAllKdlResult(FK_KDLs);
        }
        
        /// <summary>
        /// Set/reset the Kdl result for every matching row in the 'KontrollDatenSchnellErfassungKDL' table.
        /// </summary>
        /// <param name="rowIds">PK_KonzertDienstleistung, filter for stored procedure</param>
        /// <param name="FK_STKontrollErgebnis">FK_KontrollErgebnis, if given, else reset all</param>
        public void SetAllKdlResult(string[] rowIds, int FK_STKontrollErgebnis)
        {
            // Rows of services not listed stay unchanged. When a category is given, a listed
            // service takes its offered result with that category. Example: service S offers
            // results of categories 1 and 2, and category 2 is given; the result of the category-2
            // row is taken, and with several matches the first one wins. A service without such a
            // result throws. Category 0 resets the result to the empty Guid.
            DataTable dt = DsDaten.Tables["KontrollDatenSchnellErfassungKontrollErgebnis"];
            System.Collections.Generic.List<string> gids = new System.Collections.Generic.List<string>(rowIds);
            foreach (DataRow row in dt.Rows)
            {
                if (!gids.Contains(row["PK_KonZertDienstleistung"].ToString()))
                {
                }
                else if (FK_STKontrollErgebnis != 0)
                {
                    DataRow[] resRow = DsDaten.Tables["KontrollDatenSchnellerfassungKDL"].Select(string.Format("FK_KonZertDienstleistung = '{0}' and FK_STKontrollErgebnis = '{1}'", row["PK_KonZertDienstleistung"], FK_STKontrollErgebnis));
                    if(resRow.Length == 0) throw new Exception("Result could not be found!");
                    row["FK_KontrollErgebnis"] = resRow[0]["FK_KontrollErgebnis"];
                }
                else
                {
                    row["FK_KontrollErgebnis"] = Guid.Empty;
                }
            }
        }
        
        /// <summary>
        /// Sets the internal buffer of 'KontrollDatenSchnellerfassungErgebnis' based on a filterlist of KZAs.
        /// </summary>
        /// <param name="rowIds">KonzertSammelauftrag, given by FK, filter for sp</param>
        /// <param name="FK_Begruendung">FK of Begrundung for result</param>
        public void SetAllBegruendung(string[] rowIds, int FK_Begruendung)
        {
            // Writes only the per-service buffer; ApplyBegruendung then copies the reason onto the
            // result rows.
            DataTable dt = DsDaten.Tables["KontrollDatenSchnellErfassungKontrollErgebnis"];
            System.Collections.Generic.List<string> gids = new System.Collections.Generic.List<string>(rowIds);
            foreach (DataRow row in dt.Rows)
            {
                if (!gids.Contains(row["PK_KonZertDienstleistung"].ToString()))
                {
                }
                else row["FK_Begruendung"] = FK_Begruendung;
            }
        }
        
        /// <summary>
        /// Refresh the {Summary}Kdl {/Summary}table in internal store after all kdls in the 'KontrollDatenSchnellerfassungErgebnis' table are set.
        /// Used to ensure that the 'KontrollDatenSchnellerfassungErgebnis' table is actually set, as changing results from ErgebnisView does not propagate changes down to the actual results.
        /// </summary>
        /// <param name="rowIds">KonzertDienstleistung, filter for sp</param>
        public void RefreshAllKdlResult(string[] rowIds)
        {
            // Rebuilds the "All" rows in KontrollDatenSchnellerfassungKDL and sets the result of
            // the all-services buffer row.
            DataTable dtClear = DsDaten.Tables["KontrollDatenSchnellErfassungKontrollErgebnis"];
            DataTable dt_result = DsDaten.Tables["KontrollErgebnisView"];

            // Removes the "All" rows built on an earlier call. AcceptChanges drops them
            // physically, and it also commits any other pending changes in this table.
            foreach (DataRow row in DsDaten.Tables["KontrollDatenSchnellerfassungKDL"].Select("FK_KonZertDienstleistung = '" + Guid.Empty.ToString() + "'")) row.Delete();
            DsDaten.Tables["KontrollDatenSchnellerfassungKDL"].AcceptChanges();
            System.Collections.Generic.List<string> gids = new System.Collections.Generic.List<string>(rowIds);
            foreach (DataRow row in dt_result.Rows)
            {
                bool append = true;
                // The placeholder result skips the check and always gets an "All" row with
                // category 0. Any other result gets one only if each listed service that has rows
                // here offers a result of the same category.
                if ((Guid)row["PK_KontrollErgebnis"] != Guid.Empty)
                {
                    foreach (DataRow row_all in dtClear.Rows)
                    {
                        if ((Guid)row_all["PK_KonZertDienstleistung"] == Guid.Empty)
                        {
                            continue;
                        }
                        else if (!gids.Contains(row_all["PK_KonZertDienstleistung"].ToString()))
                        {
                            continue;
                        }
                        else if(DsDaten.Tables["KontrollDatenSchnellerfassungKDL"].Select(string.Format("FK_KonZertDienstleistung = '{0}'", row_all["PK_KonZertDienstleistung"])).Length == 0)
                        {
                            continue;
                        }
                        else if (DsDaten.Tables["KontrollDatenSchnellerfassungKDL"].Select(string.Format("FK_KonZertDienstleistung = '{0}' and FK_STKontrollErgebnis = '{1}'", row_all["PK_KonZertDienstleistung"], row["FK_STKontrollErgebnis"])).Length == 0)
                        {
                            append = false;
                            break;
                        }
                    }
                }
                if (append)
                {
                    // Values are placed by position, so they depend on the column order of the
                    // table merged in LoadKDLCombination. The fresh Guid in the first position
                    // keeps each added row distinct, and the existence check allows one "All" row
                    // per category.
                    if (DsDaten.Tables["KontrollDatenSchnellerfassungKDL"].Select(string.Format("FK_KonZertDienstleistung = '{0}' and FK_STKontrollErgebnis = '{1}'", Guid.Empty, row["FK_STKontrollErgebnis"])).Length == 0) DsDaten.Tables["KontrollDatenSchnellerfassungKDL"].LoadDataRow(new object[] { Guid.NewGuid(), Guid.Empty, "All", row["PK_KontrollErgebnis"], row["Bezeichnung"], row["FK_STKontrollErgebnis"] }, true);
                }
            }
            // -1 means no category has been seen yet. A service whose result is missing from the
            // lookup, or whose category differs from an earlier one, sets 0. Example: results with
            // categories 2 and 2 give 2, while 2 and 3 give 0, which selects the placeholder's
            // "All" row and so the empty Guid. Null results are skipped.
            int FK_STKontrollErgebnis = -1;
            foreach (DataRow row in DsDaten.Tables["KontrollDatenSchnellErfassungKontrollErgebnis"].Rows)
            {
                if (!gids.Contains(row["PK_KonZertDienstleistung"].ToString()))
                {
                }
                else
                {
                    if (row.IsNull("FK_KontrollErgebnis"))
                    {
                        continue;
                    }
                    DataRow res_row = dt_result.Rows.Find(row["FK_KontrollErgebnis"]);
                    if (res_row == null)
                    {
                        FK_STKontrollErgebnis = 0;
                        break;
                    }
                    if (FK_STKontrollErgebnis < 0) FK_STKontrollErgebnis = (int)res_row["FK_STKontrollErgebnis"];
                    if (FK_STKontrollErgebnis != (int)res_row["FK_STKontrollErgebnis"])
                    {
                        FK_STKontrollErgebnis = 0;
                        break;
                    }
                }
            }
            // This step is skipped while the value is still -1, that is, when no listed service
            // had a result to check.
            if (FK_STKontrollErgebnis >= 0)
            {
                // Takes the first "All" row of that category; [0] throws if the loop above added
                // none.
                dtClear.Rows.Find(Guid.Empty)["FK_KontrollErgebnis"] = DsDaten.Tables["KontrollDatenSchnellerfassungKDL"].Select(string.Format("FK_KonZertDienstleistung = '{0}' and FK_STKontrollErgebnis = '{1}'", Guid.Empty, FK_STKontrollErgebnis))[0]["FK_KontrollErgebnis"];
            }
        }

        /// <summary>
        /// Create an empty DataTable with columns needed to call 'UpdateOrderData'.
        /// <see cref="UpdateOrderData(System.Data.DataTable)"/>
        /// </summary>
        /// <returns>Empty but fully prepared DataTable</returns>
        public DataTable CreateDefaultUpdateTable()
        {
            // Each value column has a boolean Set column beside it. The table is returned without
            // rows or a primary key, so callers add one row per order and fill both columns.
            DataTable updateTable = new DataTable();
            updateTable.Columns.Add("PK_KonzertSammelauftrag", typeof(Guid));
            updateTable.Columns.Add("SetInspectionDate", typeof(bool));
            updateTable.Columns.Add("InspectionDate", typeof(DateTime));
            updateTable.Columns.Add("SetSentDate", typeof(bool));
            updateTable.Columns.Add("SentDate", typeof(DateTime));
            updateTable.Columns.Add("SetReceivedOn", typeof(bool));
            updateTable.Columns.Add("ReceivedOn", typeof(DateTime));
            updateTable.Columns.Add("SetPriority2", typeof(bool));
            updateTable.Columns.Add("FK_Priority2", typeof(int));
            updateTable.Columns.Add("SetInfo1", typeof(bool));
            updateTable.Columns.Add("Info1", typeof(string));
            return updateTable;
        }

        /// <summary>
        /// Create an empty DataTable with columns needed to call 'UpdateKDLData'.
        /// <see cref="UpdateKDLData(System.Data.DataTable)"/>
        /// </summary>
        /// <returns>Empty but fully prepared DataTable</returns>
        public DataTable CreateResultUpdateTable()
        {
            // Returned without rows; callers add one row for each combination of order and
            // service, holding the result and the reason to store.
            DataTable updateTable = new DataTable();
            updateTable.Columns.Add("PK_KonzertSammelauftrag", typeof(Guid));
            updateTable.Columns.Add("FK_KonzertDienstleistung", typeof(Guid));
            updateTable.Columns.Add("FK_KontrollErgebnis", typeof(Guid));
            updateTable.Columns.Add("FK_Begruendung", typeof(int));
            return updateTable;
        }

        /// <summary>
        /// Writes the order data back to SQL Server.
        /// Has to be called once for every time the data in live tables needs to be updated, e.g. a finished editing state.
        /// </summary>
        /// <param name="updateTable">
        /// Prepared DataTable from <see cref="CreateDefaultUpdateTable"/>
        /// </param>
        /// <exception cref="System.Exception">
        /// Ultimately raises an exception if SQL Server fails.
        /// </exception>
        public void UpdateOrderData(DataTable updateTable)
        {
            // The whole table goes to a single Update call within one transaction. On any failure
            // the transaction is rolled back and the exception is rethrown, so either all rows are
            // applied or none.
            IDataAccessObject dao = getDataAccessObject("KontrollDatenSchnellerfassungUpdateData", true);
            try
            {
                BeginnTran();
                dao.Update(updateTable);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
        
        /// <summary>
        /// Writes the order's KDL data back to SQL Server
        /// </summary>
        /// <param name="updateTable">
        /// Prepared DataTable from <see cref="CreateResultUpdateTable"/>
        /// </param>
        /// <exception cref="System.Exception">
        /// Ultimately raises an exception if SQL Server fails.
        /// </exception>
        public void UpdateKDLData(DataTable updateTable)
        {
            // Works like UpdateOrderData, with the same begin, update, commit and rollback
            // sequence, but uses the data access object that handles result rows.
            IDataAccessObject dao = getDataAccessObject("KontrollDatenSchnellerfassungUpdateKDL", true);
            try
            {
                BeginnTran();
                dao.Update(updateTable);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        /// <summary>
        /// Has an empty body, so calling it writes nothing; changes reach the database only through
        /// UpdateOrderData and UpdateKDLData.
        /// </summary>
        public void Update()
        {   
        }
    }
}
