/*
 * Supports a running export. It creates job rows and bulk-writes them, clears them again by job
 * ID, and loads an export's table and column schema and all of its parameters into DsDaten. It
 * fetches export data either by running a stored procedure directly or through a data access
 * object given SQL text. GetExportDataProc fills procedure parameters from a name-to-text
 * dictionary and converts each text to the parameter's SQL type. When no text is given, it falls
 * back to the job key and the current user's language and key. GetDaten and Update handle the
 * ExportWork table.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using IDataAccessLayerBase;
using System.Collections.Generic;
using Midetec.Core.Diagnostics;
using System.Diagnostics;

namespace Midetec.eCLib
{
    /// <summary>
    /// Methoden, die während des Exports benützt werden
    /// </summary>
    public class ExportWork: eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Static, so all ExportWork instances share one metadata DataSet.
        /// </summary>
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #region Methoden
        #region public ExportWork()
        public ExportWork()
        {
        }
        #endregion

        #region public override void GetMetaDaten()
        public override void GetMetaDaten()
        {
            // The metadata is an empty DataSet; nothing is loaded into it.
            DsMeta = new DataSet();
            DataSet dataSetMeta = DsMeta;

            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region public void GetDaten(string[] param)
        public void GetDaten(string[] param)
        {
            // Loaded into a local DataSet first, so DsDaten is replaced only when the load
            // succeeds.
            DataSet ds = new DataSet();
            try
            {
                IDataAccessObject daoExport = getDataAccessObject("ExportWork");
                ds.Tables.Add(daoExport.GetDaten(param));

                DsDaten.Clear();
                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region public void Update()
        public void Update()
        {
            IDataAccessObject daoExportWork = getDataAccessObject("ExportWork", true);
            try
            {
                // A failure rolls back the write and rethrows.
                BeginnTran();
                daoExportWork.Update(DsDaten.Tables["ExportWork"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
        #endregion


        /// <summary>
        /// Erzeugt eine DataTable für den Export-Job
        /// </summary>
        public DataTable CreateExportJobTable()
        {
            // PrepareExportJob checks incoming tables against this column set, so any column added
            // here becomes required there.
            DataTable dt = new DataTable();
            dt.Columns.Add("PK_ExportJob", typeof(Guid));
            dt.Columns.Add("JobID", typeof(Guid));
            dt.Columns.Add("FK_Person", typeof(Guid));
            dt.Columns.Add("TimeStampAnl", typeof(DateTime));
            return dt;
        }

        /// <summary>
        /// Fügt der Tabelle exportJobTable eine Zeile hinzu
        /// </summary>
        public void AddExportJobRow(DataTable dt, Guid jobID, Guid FK_Person, DateTime timeStampAnl)
        {
            DataRow row = dt.NewRow();
            // Each row gets a fresh primary key; the caller supplies the job, person and creation
            // time.
            row["PK_ExportJob"] = Guid.NewGuid();
            row["JobID"] = jobID;
            row["FK_Person"] = FK_Person;
            row["TimeStampAnl"] = timeStampAnl;
            dt.Rows.Add(row);
        }
        /// <summary>
        /// Schreibt die ExportJobTable ins Backend
        /// </summary>
        public void PrepareExportJob(DataTable exportJobTable)
        {
            if (exportJobTable == null) throw new ArgumentNullException("exportJobTable");
            // Only column names are checked, not types, and extra columns are allowed. A missing
            // name throws before any row is written.
            foreach (DataColumn col in CreateExportJobTable().Columns)
            {
                if (!exportJobTable.Columns.Contains(col.ColumnName)) throw new Exception("ExportJobTable does not have a column " + col.ColumnName);
            }
            BulkInsert(exportJobTable, "ExportJob", false);
        }

        /// <summary>
        /// leert die ExportJob
        /// </summary>
        public void ClearExportJob(Guid JobID)
        {
            // A one-column table holding just the job ID is the input for the ExportClearExportJob
            // data access object.
            DataTable dt = new DataTable();
            DataColumn c = new DataColumn("JobID");
            c.DataType = Type.GetType("System.Guid");
            dt.Columns.Add(c);
            DataRow r = dt.NewRow();
            r["JobID"] = JobID;
            dt.Rows.Add(r);
            // AcceptChanges makes the added row Unchanged. The BeginEdit/EndEdit pair then gives
            // it a new current version, so it reaches dao.Update as a modified row, not an
            // inserted one.
            dt.AcceptChanges();
            dt.Rows[0].BeginEdit();
            dt.Rows[0].EndEdit();
            try
            {
                IDataAccessObject dao = getDataAccessObject("ExportClearExportJob", true);
                BeginnTran();
                dao.Update(dt);
                CommitTran();
            }
            catch (Exception ex) 
            {
                RollBackTran();
                throw ex;
            }
        }

        /// <summary>
        /// holt die Schemainfo
        /// </summary>
        public void GetExportSchema(string PK_ExportUser)
        {
            // Both tables are removed first because Tables.Add throws DuplicateNameException if a
            // table of that name is already present.
            if (DsDaten.Tables.Contains("ExportExportTabellen")) DsDaten.Tables.Remove("ExportExportTabellen");
            if (DsDaten.Tables.Contains("ExportExportSpalten")) DsDaten.Tables.Remove("ExportExportSpalten");
            DataTable dtTemp;
            IDataAccessObject daoExportExportTabellen = getDataAccessObject("ExportExportTabellen");
            IDataAccessObject daoExportExportSpalten = getDataAccessObject("ExportExportSpalten");

            // PK_ExportUser is the only load parameter for both the table and the column schema.
            dtTemp = daoExportExportTabellen.GetDaten(new string[] { PK_ExportUser });
            dtTemp.TableName = "ExportExportTabellen";
            DsDaten.Tables.Add(dtTemp);

            dtTemp = daoExportExportSpalten.GetDaten(new string[] { PK_ExportUser });
            dtTemp.TableName = "ExportExportSpalten";
            DsDaten.Tables.Add(dtTemp);

        }

        /// <summary>
        /// holt alle Exportparameter wird für den Parameterconverter gebraucht
        /// </summary>
        public void GetAllExportParameter(string PK_Export)
        {
            DataSet ds = new DataSet();
            try
            {
                DataTable dt;
                IDataAccessObject dao = getDataAccessObject("ExportExportParameterAll");
                dt = dao.GetDaten(new string[] { PK_Export });
                dt.TableName = "ExportExportParameter";
                ds.Tables.Add(dt);
                // Clear drops the previous rows but keeps the table, so after Merge the table
                // holds the rows just loaded for PK_Export.
                if (DsDaten.Tables.Contains("ExportExportParameter")) DsDaten.Tables["ExportExportParameter"].Clear();
                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// holt die Daten eines Exports von einem Provider
        /// </summary>
        public DataTable GetExportDataProc(Guid pk_ExportJob, string procName, string tableName, Dictionary<string, string> parameter)
        {
            string CS = DBConnectionInfo.ConnectionString;
            using (System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection(CS))
            {
                using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(procName, con))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    con.Open();
                    // 3000 seconds applies while the parameters are derived; it is changed again
                    // before Fill.
                    cmd.CommandTimeout = 3000;
                    // DeriveParameters needs the open connection and returns the procedure's
                    // parameters, including the return value.
                    System.Data.SqlClient.SqlCommandBuilder.DeriveParameters(cmd);
                    foreach (System.Data.SqlClient.SqlParameter param in cmd.Parameters)
                    {
                        string key = param.ParameterName;
                        string value = null;
                        // The full name is tried first, then the name without @. Example: for
                        // @Datum the keys "@Datum" and then "Datum" are tried; if neither is
                        // present, value stays null.
                        if (parameter.ContainsKey(key))
                            value = parameter[key];
                        else if (parameter.ContainsKey(key.Replace("@", ""))) value = parameter[key.Replace("@", "")];
                        object val = DBNull.Value;
                        // Null, empty or whitespace text counts as no value and falls through to
                        // the defaults below, so any supplied text overrides those defaults.
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            // parameter verwenden, falls vorhanden
                            switch (param.SqlDbType)
                            {
                                case SqlDbType.Bit:
                                    // Only "1" or "true" in any casing give true; any other text,
                                    // such as "yes" or "0", sends false.
                                    param.Value = value == "1" || "true".Equals(value, StringComparison.InvariantCultureIgnoreCase);
                                    break;
                                case SqlDbType.DateTime:
                                case SqlDbType.Date:
                                    // DateTime.Parse uses the current culture and throws
                                    // FormatException on text it cannot read.
                                    param.Value = DateTime.Parse(value);
                                    break;
                                case SqlDbType.Decimal:
                                case SqlDbType.Float:
                                case SqlDbType.Real:
                                    // Float and Real also receive a decimal. Parsing follows the
                                    // current culture, so "1,5" and "1.5" are read according to
                                    // its decimal separator.
                                    param.Value = decimal.Parse(value);
                                    break;
                                case SqlDbType.BigInt:
                                case SqlDbType.Int:
                                    // Text outside the int range throws OverflowException for both
                                    // types.
                                    param.Value = int.Parse(value);
                                    break;
                                case SqlDbType.Char:
                                case SqlDbType.NChar:
                                case SqlDbType.NText:
                                case SqlDbType.NVarChar:
                                case SqlDbType.Text:
                                    param.Value = value;
                                    break;
                                case SqlDbType.UniqueIdentifier:
                                    // Text that is not a valid Guid throws FormatException.
                                    param.Value = new Guid(value);
                                    break;
                                default:
                                    // Any other type receives the text unchanged.
                                    param.Value = (object)value;
                                    break;
                            }
                        }
                        else
                        {
                            // zusätzliche Vorgaben
                            switch (key.ToLowerInvariant())
                            {
                                // These defaults apply only when no text was given. @exportjobid
                                // gets pk_ExportJob, language and user key come from the ticket's
                                // user, the return value stays untouched, and anything else is
                                // sent as DBNull.
                                case "@exportjobid":
                                    param.Value = pk_ExportJob;
                                    break;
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
                    }
                    using (System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter())
                    {
                        da.SelectCommand = cmd;
                        // The timeout drops to 2000 seconds before Fill, so the data query runs
                        // with 2000 rather than 3000.
                        cmd.CommandTimeout = 2000;
                        DataTable dt = new DataTable();
                        // A null tableName falls back to procName; an empty string is kept as
                        // given.
                        dt.TableName = tableName ?? procName;
                        // With tracing on, only Fill is timed. A failure is traced with its
                        // elapsed time and exception before it is rethrown.
                        if (RuntimeTracing.IsEnabled)
                        {
                            Stopwatch sw = Stopwatch.StartNew();
                            try
                            {
                                da.Fill(dt);
                                sw.Stop();
                                RuntimeTracing.TraceDbCall(da.SelectCommand, sw.Elapsed, null);
                            }
                            catch (Exception ex)
                            {
                                sw.Stop();
                                RuntimeTracing.TraceDbCall(da.SelectCommand, sw.Elapsed, ex);
                                throw ex;
                            }
                        }
                        else
                        {
                            da.Fill(dt);
                        }
                        // The rows are returned as Unchanged.
                        dt.AcceptChanges();
                        return dt;
                    }
                }
            }
        }


        /// <summary>
        /// holt die Export-Daten vom Backend
        /// </summary>
        public DataTable GetExportData(string SQL, string TableName)
        {
            DataTable dt;
            IDataAccessObject dao = getDataAccessObject("ExportExportGetExportData");
            // A null or empty TableName becomes "ExportExportGetExportData".
            if ((TableName == null) || (TableName == String.Empty)) TableName = "ExportExportGetExportData";
            // The SQL text is passed to the data access object as its only parameter.
            dt = dao.GetDaten(new string[] { SQL });
            dt.TableName = TableName;
            return dt;
        }
        #endregion
    }
}
