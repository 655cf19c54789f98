/*
 * Keeps export definitions in memory and writes them back. GetMetaDaten fills the shared metadata
 * tables. GetDaten clears DsDaten and loads the parameter, export and column tables, plus renamed
 * copies used for column import. GetSpaltenZuExport, GetSpaltenZuExportColumnImport and
 * GetParameterZuExport fetch the rows for one export on demand and narrow each table's DefaultView
 * to that export. For a procedure export, GetSpaltenZuExport runs the procedure and turns its
 * result columns into column rows. Update writes the export, column and parameter tables in one
 * transaction.
 */
using System;
using System.Collections;
using System.Data;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    ///  Administration von Export Parametern
    /// </summary>
    public class ExportAdministration : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Static, so every ExportAdministration instance reads and replaces the same metadata
        /// DataSet through _DsMeta.
        /// </summary>
        private static DataSet _dsMeta;

        #region Properties
        /// <summary>
        /// DataSet der Metadaten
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
        #endregion

        /// <summary>
        /// Serves as both the DsDaten table name and the data access object name in
        /// getDatenExportZuPageZuContext and UpdateExportZuPageZuContext.
        /// </summary>
        public const string EXPORTZUPC = "ExportZuPageZuContext";

        #region Methoden
        #region Konstruktor
        /// <summary>
        /// Default Konstruktor
        /// </summary>
        public ExportAdministration()
        {
        }

        #endregion
        public override void GetMetaDaten()
        {
            // The previous metadata DataSet is disposed before the replacement is built; the new
            // one is assigned only at the end.
            if(DsMeta != null) DsMeta.Dispose();

            DataSet ds = new DataSet();

            ds.Tables.Add(GetHilfsDatenLeer("ExportPivotArt", StDeletedRow.Show));
            ds.Tables.Add(GetKonZertSaison(new string[] { "Saison" }));
            
            // The value list table is renamed hilStArt before it is added, so the metadata holds
            // it under that name rather than the one the data access object gave it.
            DataTable t = getDataAccessObject("Wertelisten").GetDaten();
            t.TableName = "hilStArt";
            ds.Tables.Add(t);
            
            DsMeta = ds;
        }
        
        /// <summary>
        /// holt die Daten aus dem Backend
        /// </summary>
        public void GetDaten(string[] param)
        {
            // DataSet.Clear drops the rows of the previous load but keeps the tables, so the calls
            // below fill them afresh.
            DsDaten.Clear();
            
            // Parameter des Exports holen
            addDsTable("ExportParameter", param);
            // Export selbst auffüllen - duplizieren!
            DataTable tbl = addDsTable("Export", param).Copy();
            tbl.TableName = "ExportColumnImport";   // Umbenennen
            DsDaten.Merge(tbl);
            
            // Tabelle ExportParameterZuExport leer holen, auffüllen erfolgt bei der Auswahl eines Exports separat
            addDsTable("ExportParameterZuExport", new string[1]);
            // die Daten für die Spalten holen, und die nicht im ausgewählten üebertragen
            tbl = addDsTable("ExportZuSpalten", new string[] { "-1", null });
            // The default is set before Copy, so ExportZuSpalten and its
            // ExportZuSpaltenColumnImport copy both give 99999 to any new row whose Reihung is not
            // set.
            tbl.Columns["Reihung"].DefaultValue = 99999;
            tbl = tbl.Copy();
            tbl.TableName = "ExportZuSpaltenColumnImport";   // Umbenennen
            // Merging the renamed copy keeps the column import rows in their own table, separate
            // from ExportZuSpalten.
            DsDaten.Merge(tbl);
            
        }
        /// <summary>
        /// laden der Infos aus dem Backend in die Lokale Datenstruktur, die den Export...
        /// </summary>
        /// <param name="name">der Name (Tabellenname oder Procedure) der Basis des Exports</param>
        /// <param name="xType">U = Tabelle, P = Prozedur,</param>
        /// <param name="TabellenID"> die Tabelle zu der das ganze gehört, -1 für allgemeine Einträge</param>
        public void GetSpaltenZuExport(Guid FK_Export, string name, string xType, int TabellenID)
        {
            DataTable dt = DsDaten.Tables["ExportZuSpalten"];
            // Selects the column rows already held for this export; the same filter is reused for
            // the count and the view below.
            string filt = String.Format("FK_Export = '{0}'", FK_Export.ToString());
            DataRow[] rows = dt.Select(filt);
            // Rows are loaded once per export. A second call for the same FK_Export only resets
            // the view filter at the end.
            if (rows.Length == 0)
            {
                // A TabellenID of 0 or less is passed as null. The returned table replaces dt for
                // the procedure step below.
                dt = addDsTable("ExportZuSpalten", new string[] { TabellenID > 0 ? TabellenID.ToString() : null, FK_Export.ToString(), name, xType });
                // Only procedure exports (xType "P") get extra rows built from the procedure's own
                // result columns.
                if (xType == "P")
                {
                    // Procedure === Sonderform der Spaltenverwaltung, Abfrage des Aufbaus...
                    string CS = DBConnectionInfo.ConnectionString;
                    using (System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(CS))
                    {
                        using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(name, con))
                        {
                            cmd.CommandType = CommandType.StoredProcedure;
                            // The connection is opened before DeriveParameters, because that call
                            // asks the server for the parameter list over an open connection.
                            con.Open();
                            // 3000 seconds applies to both the parameter lookup and the schema
                            // run.
                            cmd.CommandTimeout = 3000;
                            System.Data.SqlClient.SqlCommandBuilder.DeriveParameters(cmd);
                            foreach (System.Data.SqlClient.SqlParameter param in cmd.Parameters)
                            {
                                // Names are compared in lower case. The language and user key come
                                // from the user on BusinessBaseObject.Ticket, the return value is
                                // left untouched, and every other parameter is sent as DBNull so
                                // the procedure can run without real input.
                                switch (param.ParameterName.ToLowerInvariant())
                                {
                                    case "@sprache":
                                        param.Value = ((IBusinessLayerBase.Authentication.IUserLight)BusinessLayerBase.BusinessBaseObject.Ticket.User).Sprache;
                                        break;
                                    case "@fk_user":
                                        param.Value = ((IBusinessLayerBase.Authentication.IUserLight)BusinessLayerBase.BusinessBaseObject.Ticket.User).PK_User;
                                        break;
                                    case "@return_value":
                                        break;
                                    default:
                                        param.SqlValue = DBNull.Value;
                                        break;
                                }
                            }
                            
                            // The procedure runs only to obtain the layout of its result.
                            // GetSchemaTable yields one row per result column, with the column's
                            // name in ColumnName.
                            using (System.Data.SqlClient.SqlDataReader dr = cmd.ExecuteReader())
                            {
                                using (DataTable dtSchem = dr.GetSchemaTable())
                                {
                                    // Reader and connection are closed right after the schema is
                                    // read, so the rows below are built without an open
                                    // connection.
                                    dr.Close();
                                    con.Close();
                                    DataRow[] rs = dtSchem.Select();
                                    // cnt is the number of rows held for this export before any
                                    // are added. Each new row gets Reihung cnt + i, where i counts
                                    // every schema column, existing ones included. Example: 3 rows
                                    // held for columns A to C and a schema of A to E; D (i=3) gets
                                    // 6 and E gets 7.
                                    int cnt = dt.Select(filt).Length;
                                    for (int i = 0; i < rs.Length; i++)
                                    {
                                        DataRow r = rs[i];
                                        string colName = r["ColumnName"].ToString();
                                        DataRow[] rr = dt.Select(string.Format("FK_Export ='{0}' and Name = '{1}'", FK_Export, colName));
                                        // A schema column is added only if no row with that Name
                                        // exists for this export, so columns already loaded keep
                                        // their stored settings.
                                        if (rr.Length == 0)
                                        {
                                            // eintragen
                                            DataRow newRow = dt.NewRow();
                                            newRow["PK_ExportZuSpalten"] = Midetec.Core.GuidEx.NewCombGuid();
                                            newRow["TabellenID"] = TabellenID;
                                            newRow["FK_Export"] = FK_Export;
                                            newRow["Checked"] = false;
                                            newRow["TableName"] = name;
                                            newRow["Name"] = colName;
                                            newRow["Bezeichnung"] = colName;
                                            newRow["WerteListe"] = 0;
                                            newRow["Pivot"] = false;
                                            newRow["Document"] = false;
                                            newRow["Reihung"] = cnt + i;
                                            newRow["FreeColumn"] = 0;
                                            newRow["Del"] = false;
                                            dt.Rows.Add(newRow);
                                            // AcceptChanges marks the new row Unchanged, so Update
                                            // does not insert it unless it is edited afterwards.
                                            newRow.AcceptChanges();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Set on every call, even when nothing was loaded. getSpaltenZuExportHasTable reads
            // this DefaultView, so it lists the columns of the export passed here last.
            DsDaten.Tables["ExportZuSpalten"].DefaultView.RowFilter = filt;
        }
    
        /// <summary>
        /// Erstellt eine Hashtable aller Spalten zu einem Export
        /// </summary>
        public Hashtable getSpaltenZuExportHasTable(string valueCol, string displayCol, bool addNull)
        {
            DataView dv = DsDaten.Tables["ExportZuSpalten"].DefaultView;
            // The capacity covers every row in the view plus the optional "---" entry.
            Hashtable h = new Hashtable(dv.Count + 1, 1f);
            // With addNull, the empty string maps to "---". A valueCol value equal to the empty
            // string, or any duplicate value, makes Add throw ArgumentException.
            if (addNull) h.Add(string.Empty, "---");
            foreach (DataRowView row in dv)
            {
                h.Add(row[valueCol], row[displayCol]);
            }
            return h;
        }
        /// <summary>
        /// laden der Infos aus dem Backend in die Lokale Datenstruktur, die den Export...
        /// </summary>
        public void GetSpaltenZuExportColumnImport(int TabellenID, Guid FK_Export)
        {
            DataTable dt = DsDaten.Tables["ExportZuSpaltenColumnImport"];
            DataRow[] rows = dt.Select("FK_Export = '" + FK_Export.ToString() + "'");
            if (rows.Length == 0)
            {
                IDataAccessObject dao = getDataAccessObject("ExportZuSpalten");
                DataTable newDt;
                // A negative TabellenID passes null, while 0 or more passes the number as text. So
                // TabellenID 0 sends "0" here but null in GetSpaltenZuExport.
                if (TabellenID < 0)
                    newDt = dao.GetDaten(new string[2] { null, FK_Export.ToString() });
                else
                    newDt = dao.GetDaten(new string[2] { TabellenID.ToString(), FK_Export.ToString() });
                // Renamed so that Merge puts the rows into ExportZuSpaltenColumnImport rather than
                // into ExportZuSpalten.
                newDt.TableName = "ExportZuSpaltenColumnImport";  // Tabelle umbenennen
                foreach (DataRow row in newDt.Rows)
                {
                    // Every loaded row starts unchecked, whatever value was stored.
                    row["Checked"] = false;
                }
                DsDaten.Merge(newDt);
            }
            DsDaten.Tables["ExportZuSpaltenColumnImport"].DefaultView.RowFilter = "FK_Export = '" + FK_Export.ToString() + "'";
        }
        /// <summary>
        /// lädt die Parameter
        /// </summary>
        /// <param name="clearThisFirst">löscht den aktuellen Inhalt</param>
        public void GetParameterZuExport(Guid FK_Export, string name, string xType, bool clearThisFirst)
        {
            DataTable dt = DsDaten.Tables["ExportParameterZuExport"];
            bool isLoading = false;
            // BeginLoadData suspends notifications, index maintenance and constraints while rows
            // are cleared and loaded. isLoading records whether EndLoadData must be called at the
            // end.
            if (dt != null)
            {
                dt.BeginLoadData();
                isLoading = true;
            }
            if (clearThisFirst)
            {
                // Clears the rows of every export, not only FK_Export, so the select below finds
                // none and this export's parameters are loaded again.
                dt.Rows.Clear();
            }
            string filt = String.Format("FK_Export = '{0}'", FK_Export.ToString());
            DataRow[] rows = dt.Select(filt);
            if (rows.Length == 0)
            {
                dt = addDsTable("ExportParameterZuExport", new string[] { FK_Export.ToString(), name,xType });
            }
            // Narrows the view to this export whether or not rows were loaded.
            dt.DefaultView.RowFilter = filt;
            if (isLoading) dt.EndLoadData();
        }
        /// <summary>
        /// sucht die Einträge aus Tabelle ParameterZuExport zu einem Export
        /// </summary>
        public void ClearParameterZuExport(Guid FK_Export)
        {
            DataTable dt = DsDaten.Tables["ExportParameterZuExport"];
            DataRow[] rows = dt.Select("FK_Export = '" + FK_Export.ToString() + "'");
        }
        /// <summary>
        /// laden der Informationen zu StArt aus dem Backend
        /// </summary>
        public void GetDatenStArt(string StArt)
        {
            // The helper rows for StArt are merged into DsMetaDaten under the name St. Clearing
            // any existing St rows first leaves only the latest StArt's rows there.
            DataTable dt = GetHilfsDaten(StArt, StDeletedRow.Show);
            dt.TableName = "St";
            if (DsMetaDaten.Tables.Contains("St")) DsMetaDaten.Tables["St"].Clear();
            
            DsMetaDaten.Merge(dt);
        }
        public void getDatenExportZuPageZuContext(string pk_Export)
        {
            // The single parameter is the export key; UpdateExportZuPageZuContext later writes
            // this table back.
            addDsTable(EXPORTZUPC, new string[] { pk_Export });
        }

        /// <summary>
        /// schreibt DsDaten.ExportZuPageZuContext in die Backendtabelle
        /// </summary>
        public void UpdateExportZuPageZuContext()
        {
            // Written without the BeginnTran/CommitTran bracket that UpdateParameter and Update
            // use.
            getDataAccessObject(EXPORTZUPC, false).Update(DsDaten.Tables[EXPORTZUPC]);
        }

        /// <summary>
        /// Schreibt die Parameter-Einträge ins Backend
        /// </summary>
        public void UpdateParameter()
        {
            IDataAccessObject dao = getDataAccessObject("ExportParameter", true);
            try
            {
                BeginnTran();
                dao.Update(DsDaten.Tables["ExportParameter"]);
                CommitTran();
            }
            catch
            {
                // A failed write rolls back the transaction and rethrows the original exception to
                // the caller.
                RollBackTran();
                throw;
            }
        }
        /// <summary>
        /// schreibt die lokalen Daten ins Backend
        /// </summary>
        public void Update()
        {
            IDataAccessObject daoExport = getDataAccessObject("Export", true);
            IDataAccessObject daoExportZuSpalten = getDataAccessObject("ExportZuSpalten", true);
            IDataAccessObject daoExportParameterZuExport = getDataAccessObject("ExportParameterZuExport", true);
            try
            {
                // Export rows go first, then the two tables whose rows carry FK_Export. Any
                // failure rolls back all three writes and rethrows.
                BeginnTran();
                daoExport.Update(DsDaten.Tables["Export"]);
                daoExportZuSpalten.Update(DsDaten.Tables["ExportZuSpalten"]);
                daoExportParameterZuExport.Update(DsDaten.Tables["ExportParameterZuExport"]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
        #endregion
    }
}
