/*
 * Runs configured stored-procedure adapters against SQL Server. The constructor takes the user
 * context from BusinessBaseObject.Ticket and builds a ProzedurAdapterConfig from the adapter and
 * condition rows. Both PerformDataLoad overrides and both GetODaten overloads hand the load to
 * builder.GetDaten, passing this object along. The helper region exposes this object's connection,
 * parameter handling and procedure execution as public methods. ExecDataLoad is the step that
 * actually fills a DataTable from a procedure.
 */
using Midetec.ProzedurAdapter;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Diagnostics;

namespace BusinessLayerBase.PA
{
    public class DataAccessProzedurAdapter : DataBaseObjectWrapper, IDataAccessProzedurAdapter
    {
        private Midetec.ProzedurAdapter.Config.ProzedurAdapterConfig config;
        private Midetec.ProzedurAdapter.Builder.IProzedurAdapterBuilder builder;

        /// <summary>
        /// Copies the user id, languages, client, admin flag and system settings from
        /// BusinessBaseObject.Ticket into base-class fields, so a ticket must exist when an adapter
        /// is created. The config is built with the same namespace that is passed to the base
        /// class.
        /// </summary>
        public DataAccessProzedurAdapter(Midetec.ProzedurAdapter.Builder.IProzedurAdapterBuilder builder, DataRow drAdapter, DataRow[] drBedingungen, string nameSpace, string name, string connetionString)
            : base(connetionString, nameSpace, name)
        {
            var ticket = BusinessBaseObject.Ticket;
            TicketID = ticket.TicketID;
            PK_User = ticket.User.PK_User;
            Sprache = ticket.Sprache;
            SpracheUI = ticket.User.SpracheUI;
            FK_Client = ticket.User.FK_Client;
            isSysAdmin = ticket.User.IsSystemAdmin;

            SysEinstellungen = ticket.SysEinstellungen;

            this.builder = builder;
            this.config = new Midetec.ProzedurAdapter.Config.ProzedurAdapterConfig(drAdapter, drBedingungen, nameSpace);
        }

        public Midetec.ProzedurAdapter.Builder.IProzedurAdapterBuilder Builder
        {
            get { return builder; }
        }

        public Midetec.ProzedurAdapter.Config.ProzedurAdapterConfig Config
        {
            get { return config; }
        }

        /// <summary>
        /// The procedure name comes from BuildSpName with "Sel". GetParameters reads this
        /// procedure's parameter list from the database.
        /// </summary>
        public string GetMainProcName()
        {
            return BuildSpName("Sel");
        }

        #region IDataAccessProzedurAdapter Members

        public Exception LastError
        {
            get;
            private set;
        }

        /// <summary>
        /// Any exception from GetDaten is caught, kept in LastError, and result is set to null. A
        /// later successful call does not clear LastError, so check the return value rather than
        /// LastError.
        /// </summary>
        public bool TryGetDaten(string tableName, out DataTable result, string[] param)
        {
            try
            {
                result = this.GetDaten(param, tableName);
                return true;
            }
            catch(Exception ex)
            {
                this.LastError = ex;
                result = null;
                return false;
            }
        }

        #endregion

        #region Protected overrides

        /// <summary>
        /// Both overrides ignore postFix, and the second also ignores forceArgumentValidation and
        /// loc. Neither passes an OData filter or sort, and the string-array version passes no
        /// table name.
        /// </summary>
        protected override DataTable PerformDataLoad(IEnumerable<IDataAccessLayerBase.ProzedurParameter> args, string postFix, string tableName)
        {
            return GetODaten(args, tableName, null, null);
        }

        protected override DataTable PerformDataLoad(string[] args, string postFix, bool forceArgumentValidation, bool loc = false)
        {
            return GetODaten(args, null, null, null);
        }

        #endregion

        #region IProzedurAdapterDataLoader Members

        public DataTable GetODaten(IEnumerable<IDataAccessLayerBase.ProzedurParameter> param, string tableName, string oDataFilter, string oDataSort)
        {
            // A null list is treated as no parameters.
            if (param == null)
                param = new IDataAccessLayerBase.ProzedurParameter[0];

            // Names are lowercased and have any leading '@' trimmed so they match the keys
            // ExecDataLoad looks up, e.g. "@PK_User" becomes "pk_user". Two parameters that
            // normalize to the same key make ToDictionary throw ArgumentException.
            var valueParam = param.ToDictionary(p => p.Name.ToLowerInvariant().TrimStart('@'), p => p.Value);
            return builder.GetDaten(this, valueParam, tableName, oDataFilter, oDataSort);
        }

        public DataTable GetODaten(string[] param, string tableName, string oDataFilter, string oDataSort)
        {
            return builder.GetDaten(this, param, tableName, oDataFilter, oDataSort);
        }

        #endregion

        #region IProzedurAdapterBuilder helper - methods

        public void CreateProcedureInDB(string procText, string procName, bool delete)
        {
            builder.CreateProcedureInDB(procText, procName, delete);
        }

        /// <summary>
        /// This is an iterator, so the connection is obtained only when enumeration starts. CleanUp
        /// runs in the finally block when enumeration finishes or the enumerator is disposed.
        /// Parameters that IsSpecialParam reports are skipped.
        /// </summary>
        public IEnumerable<SqlParameter> GetParameters()
        {
            var conn = getSqlConnection();
            try
            {
                foreach (SqlParameter param in Midetec.Core.Data.SqlClient.SqlProcedureParamCache.GetSqlParameters(conn, GetMainProcName()))
                {
                    if (!IsSpecialParam(param))
                        yield return param;
                }
            }
            finally
            {
                CleanUp(conn);
            }
        }

        /// <summary>
        /// The call is built from the procedure's own parameter list, not from valueParam, so
        /// valueParam keys that match no parameter are ignored. A null tableName falls back to
        /// Type.
        /// </summary>
        public DataTable ExecDataLoad(string tableName, Dictionary<string, object> valueParam, string procName)
        {
            if (tableName == null)
                tableName = Type;

            using (var da = new SqlDataAdapter())
            {
                using (var con = getSqlConnection())
                {
                    using (var cmd = new SqlCommand(procName, con))
                    {
                        cmd.CommandTimeout = SelCommandTimeout;

                        da.SelectCommand = cmd;

                        cmd.CommandType = CommandType.StoredProcedure;

                        foreach (SqlParameter param in GetProcedureParam(con, procName))
                        {
                            if (param.Direction == ParameterDirection.ReturnValue)
                                continue;

                            object paramValue = DBNull.Value;
                            // Uses the same normalization as GetODaten, e.g. "@Sprache" becomes
                            // "sprache".
                            string paramName = param.ParameterName.ToLowerInvariant().TrimStart('@');

                            // A caller-supplied value takes precedence over a special value. When
                            // neither source supplies one, Debug.Fail reports it in debug builds
                            // and execution continues with the out value from
                            // getSpecialParamValue.
                            if (valueParam.ContainsKey(paramName))
                                paramValue = valueParam[paramName];
                            else if (!getSpecialParamValue(false, param, out paramValue))
                                Debug.Fail(String.Format("Parameter {0} konnte nicht befüllt werden", param.ParameterName));

                            param.Value = SafeConvertValue(param, paramValue);
                            cmd.Parameters.Add(param);
                        }

                        DataTable daten = new DataTable(tableName);

                        // BeginLoadData suspends notifications, index maintenance and constraints
                        // while FillData loads the rows. EndLoadData turns them back on, and setPK
                        // runs on the filled table afterwards.
                        daten.BeginLoadData();
                        da.MissingSchemaAction = this.missingSchemaAction;
                        FillData(da, daten);
                        daten.EndLoadData();

                        setPK(daten);

                        return daten;
                    }
                }
            }
        }

        /// <summary>
        /// Reloads the user context from the current ticket before the builder fills parameters, so
        /// values reflect the ticket at call time rather than when the adapter was created.
        /// </summary>
        public Midetec.ProzedurAdapter.Config.ProzedurAdapterValues FillParameters(string[] param, string oDataFilter, string oDataSort)
        {
            var ticket = BusinessBaseObject.Ticket;
            TicketID = ticket.TicketID;
            PK_User = ticket.User.PK_User;
            Sprache = ticket.Sprache;
            SpracheUI = ticket.User.SpracheUI;
            FK_Client = ticket.User.FK_Client;
            isSysAdmin = ticket.User.IsSystemAdmin;

            SysEinstellungen = ticket.SysEinstellungen;

            return builder.FillParameters(this, param, oDataFilter, oDataSort);
        }

        public IEnumerable<Midetec.ProzedurAdapter.Config.ProzedurAdapterBedingung> ReadBedingungen()
        {
            return builder.ReadBedingungen(this);
        }

        /// <summary>
        /// Iterates over the rows of an ad-hoc text command. Every item is the same SqlDataReader
        /// advanced to the next row, so read its columns before moving on. The connection, command
        /// and reader are disposed when enumeration ends or the enumerator is disposed.
        /// </summary>
        public IEnumerable<SqlDataReader> executeReader(string text)
        {
            using (var con = getSqlConnection())
            {
                using (var existProc = new SqlCommand(text, con))
                {
                    existProc.CommandType = CommandType.Text;

                    using (var sdr = existProc.ExecuteReader())
                    {
                        if (sdr.HasRows)
                        {
                            while (sdr.Read())
                            {
                                yield return sdr;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Public wrapper that exposes the base class's getSpecialParamValue.
        /// </summary>
        public bool GetSpecialParamValue(bool loc, SqlParameter param, out object value)
        {
            return getSpecialParamValue(loc, param, out value);            
        }

        #endregion
    }
}
