/*
 * Runs one configured adapter's stored procedures for a user context and loads the results into
 * DataTables. The constructor builds a ProzedurAdapterConfig from the adapter and condition rows;
 * the builder supplies the loader, the system settings and GetDaten, which receives this adapter
 * back. ExecDataLoad asks the loader for the procedure's parameters, fills each from the caller's
 * values or, failing that, from the context properties through GetSpecialParamValue, runs the
 * procedure and then calls setPK to set keys, auto-increment and column defaults. The context
 * properties are read at call time, so they must be set before loading.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using Midetec.Core.Data.SqlClient;
using Midetec.ProzedurAdapter.Builder;
using Midetec.ProzedurAdapter.Config;

namespace Midetec.ProzedurAdapter
{
    public class ProzedurAdapterBase : IDataAccessProzedurAdapter
    {
        protected const string SETTING_PARAM_PREFIX = "@SS_";
        ProzedurAdapterConfig config;
        IProzedurAdapterBuilder builder;

        public string ConnectionString { get; private set; }

        public ProzedurAdapterBase(IProzedurAdapterBuilder builder, DataRow drAdapter, DataRow[] drBedingungen, string nameSpace, string connectionString)
        {
            this.builder = builder;
            ConnectionString = connectionString;
            config = new ProzedurAdapterConfig(drAdapter, drBedingungen, nameSpace);
        }

        //Eigenschaften des WebServices mit der Informationen des Benutzers müssen gesetzt werden

        public bool IsWebApp { get; set; }
        public bool IsClientApp { get; set; }
        public bool IsServiceApp { get; set; }

        public string TicketID { get; set; }

        public string PK_User { get; set; }

        public string Sprache { get; set; }

        public string SpracheUI { get; set; }

        public int FK_Client { get; set; }
        public string PK_Context { get; set; }

        public bool isSysAdmin { get; set; }
        #region Public methods

        public IProzedurAdapterBuilder Builder { get { return builder; } }
        public ProzedurAdapterConfig Config { get { return config; } }


        /// <summary>
        /// Builds the main procedure name from HauptProzedur, e.g. "Auftrag" gives
        /// "eCert_Auftrag@Sel".
        /// </summary>
        public string GetMainProcName()
        {
            return string.Format("{0}_{1}@{2}", "eCert", config.HauptProzedur, "Sel");
        }

        public DataTable GetODaten(string[] param, string tableName, string oDataFilter, string oDataSort)
        {
            return builder.GetDaten(this, param, tableName, oDataFilter, oDataSort);
        }

        /// <summary>
        /// valueParam keys must be lower case and without the leading @, matching the key built
        /// below; a null valueParam throws as soon as the procedure has a parameter.
        /// </summary>
        public DataTable ExecDataLoad(string tableName, Dictionary<string, object> valueParam, string procName)
        {
            using (var loadAdapter = new SqlDataAdapter())
            using (var conn = GetConnection())
            using (var cmd = new SqlCommand(procName, conn))
            {
                // CommandTimeout is in seconds.
                cmd.CommandTimeout = 30;

                loadAdapter.SelectCommand = cmd;
                cmd.CommandType = CommandType.StoredProcedure;

                foreach (var item in builder.Loader.GetProcedureParam(procName))
                {
                    object value = DBNull.Value;
                    // Caller values win over context values: for "@Sprache" the key is "sprache",
                    // so valueParam["sprache"] is used instead of this.Sprache. A key "Sprache" in
                    // valueParam would not match.
                    string key = item.ParameterName.ToLowerInvariant().TrimStart('@');
                    if (valueParam.ContainsKey(key))
                        value = valueParam[key];
                    else if (!GetSpecialParamValue(false, item, out value))
                        Debug.Fail(String.Format("Parameter {0} konnte nicht befüllt werden", item.ParameterName));


                    item.Value = SqlParameterUtils.SafeConvertValue(item, value);
                    cmd.Parameters.Add(item);

                }

                var dataTable = new DataTable(tableName);

                // BeginLoadData suspends notifications, index upkeep and constraints while Fill
                // adds rows, and EndLoadData turns them back on; MissingSchemaAction.Add creates
                // the columns from the result set.
                dataTable.BeginLoadData();
                loadAdapter.MissingSchemaAction = MissingSchemaAction.Add;
                loadAdapter.Fill(dataTable);
                dataTable.EndLoadData();

                // Keys and defaults are set only after the data is loaded, because setPK reads
                // the loaded values and the column types that Fill produces.
                this.setPK(dataTable);

                return dataTable;
            }
        }

        #endregion Public methods

        #region Private methods

        public virtual bool GetSpecialParamValue(bool loc, SqlParameter param, out object value)
        {
            bool state = true;
            if (IsParamSprache(param))
                value = this.Sprache;
            else if (IsParamSpracheUI(param))
                value = this.SpracheUI;
            else if (IsParamUser(param) || IsParamUserID(param))
                value = SqlParameterUtils.SafeConvertValue(param, this.PK_User);
            else if (IsParamClient(param))
                value = this.FK_Client;
            else if (IsParamLoc(param))
                value = SqlParameterUtils.SafeConvertValue(param, Midetec.Core.ConvertEx.ToDBValue(loc));
            else if (IsParamContext(param))
                value = SqlParameterUtils.SafeConvertValue(param, this.PK_Context);
            else if (isParamSetting(param))
            {
                // Removes the prefix and lowers the rest with German culture rules, e.g.
                // "@SS_MaxRows" becomes the setting key "maxrows".
                var idx = param.ParameterName.Replace(SETTING_PARAM_PREFIX, string.Empty).ToLower(new CultureInfo("DE-DE"));
                value = SqlParameterUtils.SafeConvertValue(param, builder.Settings.GetSysSetting(idx));
            }
            else if (isParamWeb(param))
            {
                value = this.IsWebApp;
            }
            else if (isParamSysadmin(param))
            {
                value = this.isSysAdmin;
            }
            else
            {
                value = DBNull.Value;
                state = false;
            }
            return state;
        }

        /// <summary>
        /// Read through De Morgan, this is true for a return-value parameter or for a name
        /// recognised by any of the Sprache, SpracheUI, User, UserID, Loc, Context, Setting, Web or
        /// Sysadmin checks below.
        /// </summary>
        protected bool IsSpecialParam(SqlParameter param)
        {
            return !(param.Direction != ParameterDirection.ReturnValue && 
                !IsParamSprache(param) && !IsParamSpracheUI(param) && 
                !IsParamUser(param) && !IsParamUserID(param) && 
                !IsParamLoc(param) && !IsParamContext(param) && !isParamSetting(param)
                && !isParamWeb(param)) || isParamSysadmin(param);
        }

        protected bool IsParamUserID(SqlParameter param)
        {
            return param.ParameterName == "@UserID";
        }

        protected bool IsParamSprache(SqlParameter param)
        {
            return param.ParameterName == "@Sprache";
        }

        protected bool IsParamSpracheUI(SqlParameter param)
        {
            return param.ParameterName == "@SpracheUI";
        }

        protected bool IsParamUser(SqlParameter param)
        {
            return (this.PK_User != null) &&
                (param.ParameterName == "@PK_User" || 
                param.ParameterName.ToLower() == "@fk_user");
        }

        protected bool IsParamLoc(SqlParameter param)
        {
            return param.ParameterName == "@Loc";
        }

        protected bool IsParamContext(SqlParameter param)
        {
            return param.ParameterName == "@PK_Context";
        }

        protected bool IsParamClient(SqlParameter param)
        {
            return "@FK_Client".Equals(param.ParameterName, StringComparison.InvariantCultureIgnoreCase);
        }

        protected bool isParamWeb(SqlParameter param)
        {
            return "@isWeb".Equals(param.ParameterName, StringComparison.InvariantCultureIgnoreCase);
        }

        protected bool isParamSysadmin(SqlParameter param)
        {
            return "@isSysAdmin".Equals(param.ParameterName, StringComparison.InvariantCultureIgnoreCase);
        }

        protected bool isParamSetting(SqlParameter param)
        {
            return param.ParameterName.StartsWith(SETTING_PARAM_PREFIX);
        }

       
        
        /// <summary>
        /// stellt eine connection her und öffnet sie
        /// </summary>
        /// <returns></returns>
        protected virtual SqlConnection GetConnection()
        {   
            // Returns an open connection that the caller must dispose, as ExecDataLoad does with
            // its using block.
            var cs = new SqlConnection(this.ConnectionString);
            cs.Open();
            return cs;
        }

        /// <summary>
        /// Goes through the columns in order and applies only the first matching branch to each.
        /// Example: columns PK_Auftrag (int, values 1 and 2), Name, Del (bool) give PK_Auftrag as
        /// auto-incrementing key, Name writable, and Del nullable with default false.
        /// </summary>
        protected virtual void setPK(DataTable dt)
        {
            // Once a key is set, later PK_ columns skip the first branch and fall through to the
            // others; a non-unique PK_ column leaves the key empty, so a later PK_ column can
            // still become it.
            foreach (System.Data.DataColumn col in dt.Columns)
            {
                //prüfen, ob das der Primary Key ist
                if (col.ColumnName.IndexOf("PK_") == 0 && dt.PrimaryKey.Length == 0)
                {
                    // A "PK_" column that is not unique is still turned into an auto-increment
                    // column, but it does not become the key. Fill loads no key info, so the
                    // loaded values decide: no null and no value twice.
                    var keys = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    bool unique = true;
                    // &= does not short-circuit, so keys.Add still runs after a failure; the
                    // case-insensitive comparer treats "A" and "a" as the same value, and an empty
                    // table counts as unique.
                    foreach (DataRow r in dt.Rows) unique &= !r.IsNull(col) && keys.Add(r[col].ToString());
                    if (col.Unique || unique)
                        dt.PrimaryKey = new DataColumn[] { col };

                    // Only short, int and long columns auto-increment; seed and step of -1 give
                    // new rows -1, -2 and so on.
                    if (col.DataType == typeof(short) || col.DataType == typeof(int) || col.DataType == typeof(Int64))
                    {
                        col.AutoIncrement = true;
                        col.AutoIncrementSeed = -1;
                        col.AutoIncrementStep = -1;
                        col.ReadOnly = true;
                    }
                }
                else if (col.Ordinal == 0 &&        //erste Spalte
                    col.ColumnName.EndsWith("ID", StringComparison.Ordinal) &&        //endet auf ID
                    dt.PrimaryKey.Length == 0)
                    dt.PrimaryKey = new DataColumn[] { col };
                else if (col.ColumnName == "TimeStamp" && col.DataType == typeof(DateTime)) //TimeStamp muss AllowDBNull nutzen dürfen
                {
                    col.AllowDBNull = true;
                    col.ReadOnly = false;
                }
                else if (col.ColumnName == "Visible" && col.DataType == typeof(bool))       //Sicherstellen, das leere Visible-Felder auf DB.NULL gesetzt werden dürfen.
                {
                    col.AllowDBNull = true;
                    col.DefaultValue = true;    //Wir gehen davon aus Visible=true ist, wenn keine Angabe.
                    col.ReadOnly = false;
                }
                else if (col.ColumnName == "Del" && col.DataType == typeof(bool))       //Sicherstellen, das leere Del-Felder auf DB.NULL gesetzt werden dürfen.
                {
                    col.AllowDBNull = true;
                    col.DefaultValue = false;    //Wir gehen davon aus Del = false ist, wenn kein Angabe.
                    col.ReadOnly = false;
                }
                else if (col.DataType == typeof(bool))
                {
                    col.AllowDBNull = true;
                    col.DefaultValue = false;    //Wir gehen davon aus einen leeren Wert = false ist.
                    col.ReadOnly = false;
                }
                else
                    col.ReadOnly = false;
            }

        }

        #endregion Private methods
    }
}
