/*
 * Keeps a person import running from one call of ImportData, which stores a run row per import.
 * ImportData takes the last run's Date as the lower bound and the current time as the upper bound.
 * GetOrbisDaten reads the connection string and the two Oracle statements from settings each time
 * it runs. The staged rows are processed by a stored procedure, which then returns the rows to
 * apply to Active Directory. Each row's outcome is written into its ADError, ExistsInAD, ADUpdate
 * or ADDeactivated columns and saved in one update. Directory clients are cached per domain for
 * the lifetime of the instance.
 */
using Midetec.ActiveDirectoryAccessClient;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace Midetec.eCLib
{
    /// <summary>
    /// Pulls changed and deleted persons from an Oracle source since the last run, stages them
    /// under a new PribebexImport row, then updates or deactivates the matching Active Directory
    /// accounts and saves the result for each row.
    /// </summary>
    public class PribebexImport : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        #region Private Felder

        /// <summary>
        /// Any Aktion value other than the two known strings maps to Undefined, and the row is then
        /// only marked with an error.
        /// </summary>
        private enum ActiveDirectoryAction
        {
            Undefined,

            Update,

            Deactivate
        }
        
        /// <summary>
        /// These names serve both as DsDaten table names and as keys for getDataAccessObject.
        /// </summary>
        public const string _PribebexImport = "PribebexImport";
        public const string PribebexImportdatenADUpdate = "PribebexImportdatenADUpdate";

        private string connString;
        private string selPersonen;
        private string selPersonenDeleted;
        /// <summary>
        /// Compared exactly and case-sensitively, so "U" or "D" counts as undefined.
        /// </summary>
        private string UPDATEACTIONSTRING = "u";
        private string DELETEACTIONSTRING = "d";
        private string ADERRORSTRING = "ADError";
        private string EXISTSINADSTRING = "ExistsInAD";

        /// <summary>
        /// Holds one client per domain name, so rows of the same domain reuse one connection
        /// object.
        /// </summary>
        Dictionary<string, Midetec.ActiveDirectoryAccessClient.ActiveDirectoryAccessClient> activeDirectoryAccessClients = new Dictionary<string, Midetec.ActiveDirectoryAccessClient.ActiveDirectoryAccessClient>();
                
        #endregion

        /// <summary>
        /// Static, so every instance of this class shares the same meta DataSet.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public override void GetMetaDaten()
        {
            DataSet ds = DsMeta = new DataSet();

            // Missing settings fall back to empty strings, which then reach the Oracle connection
            // and commands unchanged.
            connString = this.LoadEinstellung("Orbis.ConnectionString", "");
            selPersonen = this.LoadEinstellung("Orbis.SelectStatementPersonen", "");
            selPersonenDeleted = this.LoadEinstellung("Orbis.SelectStatementPersonenDeleted", "");
        }

        public DataTable DtPribebexImport
        {
            get { return DsDaten.Tables[_PribebexImport]; }
        }

        public void GetDaten(string[] param)
        {
            // The meta load must come before the merge, because the merge copies whatever
            // GetMetaDaten just put into DsMeta.
            DataTable dt = addDsTable(_PribebexImport, param);
            GetMetaDaten();

            mergeMetadatenToDsDaten();
        }

        public void ImportData()
        {
            DataTable dt = addDsTable(_PribebexImport, null);
            // Without any earlier run, the range starts at 1900-01-01, so the first run fetches
            // everything.
            DateTime lastImport = new DateTime(1900, 01, 01);
            // Taken once and used both as the upper query bound and as this run's Date, so the
            // next run starts exactly where this one stopped.
            DateTime now = DateTime.Now;

            // The Date of the first returned row is taken as the last run, so the order in which
            // the query returns run rows decides which run that is.
            if (dt.Rows.Count > 0)
            {
                lastImport = Convert.ToDateTime(dt.Rows[0]["Date"]);
            }

            DataSet ds = GetOrbisDaten(lastImport, now);

            DataRow row = dt.NewRow();
            Guid pk_PribebexImport = Guid.NewGuid();
            row["PK_PribebexImport"] = pk_PribebexImport;
            row["Date"] = now;
            row["Error"] = 0;
            dt.Rows.Add(row);
            // The run row is saved in its own transaction before the data, so it stays even if
            // later steps fail; if importing the data fails, its Date is set back to the last run
            // so the next run fetches the same range again.
            Update();

            try
            {
                // Both Oracle tables are changed in place to gain the PK and FK columns, then
                // staged under this run's key before the procedure processes them.
                BulkInsert(PrepareDataTableForBulkInsert(ds.Tables["ECERTEXP"], pk_PribebexImport), "PribebexImportDaten", false);
                BulkInsert(PrepareDataTableForBulkInsert(ds.Tables["DEL_ECERTEXP"], pk_PribebexImport), "PribebexImportDatenDeleted", false);

                ExecuteProcedurNonQuery("eCert_PribebexImport@Import", new IDataAccessLayerBase.ProzedurParameter("@FK_PribebexImport", pk_PribebexImport));
            }
            catch
            {
                row["Date"] = lastImport;
                Update();
                throw;
            }

            // The first result table is renamed so that ImportDataInActiveDirectory and
            // UpdateActiveDirectory can find it by name.
            DataSet dsAD = ExecuteProcedurDS("eCert_PribebexImportdatenADUpdate@Sel", new IDataAccessLayerBase.ProzedurParameter[] { new IDataAccessLayerBase.ProzedurParameter("@FK_PribebexImport", pk_PribebexImport) }, "de-at");

            if (dsAD.Tables.Count > 0)
                dsAD.Tables[0].TableName = PribebexImportdatenADUpdate;

            ImportDataInActiveDirectory(dsAD);
        }

        private void ImportDataInActiveDirectory(DataSet dataSet)
        {
            // Each row has its own try, so one failing row only records its error and the loop
            // goes on. All rows are saved together afterwards.
            foreach (DataRow dataRow in dataSet.Tables[PribebexImportdatenADUpdate].Rows)
            {
                try
                {
                    // A DBNull Aktion reads as null and becomes Undefined. A DBNull
                    // AuthenticateInActiveDirectory throws when read as bool, so the catch records
                    // it as an exception.
                    var aktionString = dataRow.Field<string>("Aktion");
                    var activeDirectoryAction = ConvertActiveDirectoryAction(aktionString);

                    if (activeDirectoryAction != ActiveDirectoryAction.Undefined)
                    {
                        var domain = dataRow.Field<string>("Domain");
                        var login = dataRow.Field<string>("Login");
                        bool authenticateInActiveDirectory = dataRow.Field<bool>("AuthenticateInActiveDirectory");
                        var pk_person = dataRow.Field<Guid>("PK_Person");

                        // Directory work happens only with the flag set and both domain and login
                        // filled. Otherwise the first failing check is recorded: a row with the
                        // flag off and no domain gets "No Active Directory User".
                        if (authenticateInActiveDirectory && !string.IsNullOrEmpty(domain) && !string.IsNullOrEmpty(login))
                        {
                            ActionInActiveDirectory(dataRow, activeDirectoryAction, domain, login, pk_person);
                        }
                        else
                        {
                            if (!authenticateInActiveDirectory)
                            {
                                dataRow[ADERRORSTRING] = "No Active Directory User";
                            }
                            else if (string.IsNullOrEmpty(domain))
                            {
                                dataRow[ADERRORSTRING] = "No domain defined for User";
                            }
                            else if (string.IsNullOrEmpty(login))
                            {
                                dataRow[ADERRORSTRING] = "No login defined for User";
                            }
                        }
                    }
                    else
                    {
                        dataRow[ADERRORSTRING] = "No correct Action defined";
                    }
                }
                catch (Exception ex)
                {
                    dataRow[ADERRORSTRING] = string.Format("Exception: {0}", ex.Message);
                }
            }

            UpdateActiveDirectory(dataSet);
        }

        private void ActionInActiveDirectory(DataRow dataRow, ActiveDirectoryAction action, string domain, string login, Guid pk_person)
        {
            // The account is identified by login alone, so Name, Loginname and SamAccountname all
            // carry the same value.
            ValnoVio.eCInterfaces.DataContracts.User user = new ValnoVio.eCInterfaces.DataContracts.User();
            user.Name = login;
            user.Loginname = login;
            user.SamAccountname = login;
            user.Domain = domain;

            if (action == ActiveDirectoryAction.Update)
            {
                UpdateInActiveDirectory(dataRow, pk_person, user);
            }
            else if (action == ActiveDirectoryAction.Deactivate)
            {
                DeactivateInActiveDirectory(dataRow, user);
            }
        }

        /// <summary>
        /// A user missing from the directory is not an error: ExistsInAD becomes false, and ADError
        /// and ADDeactivated stay untouched.
        /// </summary>
        private void DeactivateInActiveDirectory(DataRow dataRow, ValnoVio.eCInterfaces.DataContracts.User user)
        {
            try
            {
                Midetec.ActiveDirectoryAccessClient.ActiveDirectoryAccessClient activeDirectoryAccessClient = null;

                if (!activeDirectoryAccessClients.ContainsKey(user.Domain))
                {
                    activeDirectoryAccessClient = new Midetec.ActiveDirectoryAccessClient.ActiveDirectoryAccessClient(user.Domain);
                    activeDirectoryAccessClients.Add(user.Domain, activeDirectoryAccessClient);
                }
                else
                {
                    activeDirectoryAccessClient = activeDirectoryAccessClients[user.Domain];
                }

                // The result is stored before any change is tried, so the row shows whether the
                // account was found even when a later step fails.
                bool existsInAD = activeDirectoryAccessClient.CheckDomainForUser(user.Name, false);
                dataRow[EXISTSINADSTRING] = existsInAD;

                if (existsInAD)
                {
                    bool adDeactivate = activeDirectoryAccessClient.SetUserInactive(user);
                    dataRow["ADDeactivated"] = adDeactivate;

                    if (!adDeactivate)
                    {
                        dataRow[ADERRORSTRING] = "Deactivation in Active Directory not possible";
                    }
                }
            }
            catch (Exception ex)
            {
                dataRow[ADERRORSTRING] = string.Format("Deactivate Exception: {0}", ex.Message);
            }
        }


        /// <summary>
        /// As with deactivation, a missing account only sets ExistsInAD to false. An existing one
        /// is filled from the person's data before it is saved.
        /// </summary>
        private void UpdateInActiveDirectory(DataRow dataRow, Guid pk_person, ValnoVio.eCInterfaces.DataContracts.User user)
        {
            try
            {
                Midetec.ActiveDirectoryAccessClient.ActiveDirectoryAccessClient activeDirectoryAccessClient = null;

                if (!activeDirectoryAccessClients.ContainsKey(user.Domain))
                {
                    activeDirectoryAccessClient = new Midetec.ActiveDirectoryAccessClient.ActiveDirectoryAccessClient(user.Domain);
                    activeDirectoryAccessClients.Add(user.Domain, activeDirectoryAccessClient);
                }
                else
                {
                    activeDirectoryAccessClient = activeDirectoryAccessClients[user.Domain];
                }

                bool existsInAD = activeDirectoryAccessClient.CheckDomainForUser(user.Name, false);
                dataRow[EXISTSINADSTRING] = existsInAD;

                if (existsInAD)
                {
                    DomainUserDataFiller domainUserDataFiller = new DomainUserDataFiller();
                    // The filler completes the user object from the person key, so the save writes
                    // the person's current data and not just the login fields.
                    domainUserDataFiller.Fill(pk_person, user);

                    bool adUpdate = activeDirectoryAccessClient.SaveUserAccount(user);
                    dataRow["ADUpdate"] = adUpdate;

                    if (!adUpdate)
                    {
                        dataRow[ADERRORSTRING] = "Update in Active Directory not possible";
                    }
                }
            }
            catch (Exception ex)
            {
                dataRow[ADERRORSTRING] = string.Format("Update Exception: {0}", ex.Message);
            }
        }

        private ActiveDirectoryAction ConvertActiveDirectoryAction(string actionString)
        {
            if (actionString == UPDATEACTIONSTRING)
                return ActiveDirectoryAction.Update;
            else if (actionString == DELETEACTIONSTRING)
                return ActiveDirectoryAction.Deactivate;
            else
                return ActiveDirectoryAction.Undefined;
        }

        /// <summary>
        /// Adds PK and FK_PribebexImport as the first two columns, changing the Oracle table itself,
        /// so its column order lines up with the staging table for the bulk insert.
        /// </summary>
        private DataTable PrepareDataTableForBulkInsert(DataTable dt, Guid FK_PribebexImport)
        {
            // Columns are inserted at positions 0 and 1, and every Oracle column moves one step
            // right. Calling this twice on the same table would fail, because DataColumnCollection
            // rejects a duplicate name.
            DataColumn newCol = dt.Columns.Add("PK", typeof(Guid));
            newCol.SetOrdinal(0);
            DataColumn newColFK = dt.Columns.Add("FK_PribebexImport", typeof(Guid));
            newColFK.SetOrdinal(1);

            foreach (DataRow dRow in dt.Rows)
            { 
                dRow["PK"] = Guid.NewGuid();
                dRow["FK_PribebexImport"] = FK_PribebexImport;
            }

            return dt;
        }

        public DataSet GetOrbisDaten(DateTime lastImport, DateTime now)
        {
            DataSet ds = new DataSet();

            // Reloading the meta data here picks up the current settings on every fetch.
            GetMetaDaten();

            // Both statements run on one open connection that is disposed after the second fill.
            using (OracleConnection connection = new OracleConnection(connString))
            {
                connection.Open();

                using (OracleDataAdapter da = new OracleDataAdapter())
                {
                    // ODP.NET binds by position unless BindByName is set. Each statement therefore
                    // receives the lower bound first and the upper bound second, whatever its
                    // placeholder names are.
                    OracleParameter lastImportParam
                        = new OracleParameter("dat", OracleDbType.Date, lastImport, ParameterDirection.Input);
                    OracleParameter nowParam
                        = new OracleParameter("datBis", OracleDbType.Date, now, ParameterDirection.Input);

                    da.SelectCommand = new OracleCommand(selPersonen, connection);
                    da.SelectCommand.Parameters.Add(lastImportParam);
                    da.SelectCommand.Parameters.Add(nowParam);
                    da.Fill(ds, "ECERTEXP");

                    // The shared parameter objects are detached from the first command before they
                    // are added to the second.
                    da.SelectCommand.Parameters.Clear();
                    da.SelectCommand = new OracleCommand(selPersonenDeleted, connection);
                    da.SelectCommand.Parameters.Add(lastImportParam);
                    da.SelectCommand.Parameters.Add(nowParam);
                    da.Fill(ds, "DEL_ECERTEXP");
                }
            }

            return ds;
        }

        /// <summary>
        /// Saves only the run table, in its own transaction. On failure it rolls back and rethrows
        /// the original exception.
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject oDao = getDataAccessObject(_PribebexImport, true);

            try
            {
                BeginnTran();

                oDao.Update(DsDaten.Tables[_PribebexImport]);

                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Writes the result columns set on each row back through the PribebexImportdatenADUpdate
        /// data access object, in one transaction.
        /// </summary>
        public void UpdateActiveDirectory(DataSet ds)
        {
            IDataAccessLayerBase.IDataAccessObject oDao = getDataAccessObject(PribebexImportdatenADUpdate, true);

            try
            {
                BeginnTran();

                oDao.Update(ds.Tables[PribebexImportdatenADUpdate]);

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
