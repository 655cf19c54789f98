/*
 * Runs stored procedures named by convention from a namespace and a type, so one generic object
 * reads and writes where no dedicated data access class exists. Both PerformDataLoad overloads end
 * in Load, which builds the command, adds the procedure's cached parameters and lets a callback
 * set their values. It then fills a DataTable and hands timing and errors to RuntimeTracing.
 * Writes first call PrepareUpdate, which records the columns and the row states being written;
 * InitUpdateCommands then reads that state to prepare only the Ins, Upd and Del commands that are
 * needed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using DataAccessLayerBase;
using IDataAccessLayerBase;
using Midetec.Core.Diagnostics;

namespace BusinessLayerBase
{
    /// <summary>
    /// Generisches Datenzugriffsobjekt nach Namenskonvention: die Prozeduren heißen
    /// "{Namespace}_{Type}@Sel", "@SelSuche", "@Ins", "@Upd" und "@Del". Ihre Parameter werden von
    /// der Datenbank gelesen; die Systemparameter (@Sprache, @PK_User, ...) kommen aus dem Objekt,
    /// die übrigen der Reihe nach aus den übergebenen Werten bzw. beim Schreiben aus den gleichnamigen
    /// Spalten.
    /// </summary>
    public class DataBaseObjectWrapper : DataAccessBaseObject
    {
        /// <summary>
        /// Instance state shared between PrepareUpdate and InitUpdateCommands; it describes only
        /// the rows of the Update call in progress.
        /// </summary>
        private DataColumnCollection updateColumns;
        private bool updateAdded, updateModified, updateDeleted;

        public DataBaseObjectWrapper(string connectionString, string nameSpace, string type)
            : base(type, nameSpace, connectionString)
        {
        }

        #region Lesen
        public override DataTable GetDaten()
        {
            return PerformDataLoad(new string[0], "Sel", false);
        }

        public override DataTable GetDaten(params string[] param)
        {
            return PerformDataLoad(param, "Sel", false);
        }

        public override DataTable GetDaten(string[] param, string TableName)
        {
            // The table is renamed only for a non-empty name, so null or "" keeps the name Load
            // gave it, which is Type.
            DataTable dt = PerformDataLoad(param, "Sel", false);
            if (!string.IsNullOrEmpty(TableName))
                dt.TableName = TableName;
            return dt;
        }

        public override DataTable GetDaten(ProzedurParameter[] param)
        {
            // Named parameters go to the overload that binds by name; a null table name falls back
            // to Type there.
            return PerformDataLoad(param, "Sel", null);
        }

        public override DataTable GetDaten(ProzedurParameter[] param, string TableName)
        {
            return PerformDataLoad(param, "Sel", TableName);
        }

        public override DataTable GetDaten(ProzedurParameterCollection param)
        {
            return GetDaten(param, null);
        }

        public override DataTable GetDaten(ProzedurParameterCollection param, string TableName)
        {
            // The collection is copied by index into a list the named overload can enumerate; a
            // null collection gives an empty list, so every parameter gets a system value or
            // DBNull.
            var list = new List<ProzedurParameter>();
            if (param != null)
                for (int i = 0; i < param.Count; i++)
                    list.Add(param[i]);
            return PerformDataLoad(list, "Sel", TableName);
        }

        public override DataTable GetDatenSuche(string[] param)
        {
            return PerformDataLoad(param, "SelSuche", false);
        }

        public override DataTable GetDatenSuche(string[] param, bool loc)
        {
            return PerformDataLoad(param, "SelSuche", false, loc);
        }

        /// <summary>
        /// Parameter der Prozedur (Kopien aus dem Cache, beim ersten Mal von der Datenbank gelesen).
        /// </summary>
        protected IEnumerable<SqlParameter> GetProcedureParam(SqlConnection con, string procedureName)
        {
            return Midetec.Core.Data.SqlClient.SqlProcedureParamCache.GetSqlParameters(con, procedureName);
        }

        /// <summary>
        /// Positionelle Werte: jeder Parameter, der kein Systemparameter ist, nimmt den nächsten Wert;
        /// mit forceArgumentValidation sind mehr Werte als Parameter ein Fehler.
        /// </summary>
        protected virtual DataTable PerformDataLoad(string[] args, string postFix, bool forceArgumentValidation, bool loc = false)
        {
            return Load(postFix, Type, (cmd, con) =>
            {
                // Every caller in this class passes false, so this check runs only for derived
                // classes that pass true.
                if (forceArgumentValidation && args != null)
                {
                    // Only the parameters that take positional values are counted: with four
                    // parameters of which IsSpecialParam marks two, count is 2, and three values
                    // throw.
                    int count = cmd.Parameters.Cast<SqlParameter>().Count(p => !IsSpecialParam(p));
                    if (args.Length > count)
                        throw new ArgumentException(string.Format("{0}: {1} Werte für {2} Parameter", cmd.CommandText, args.Length, count));
                }
                CheckCommandParameters(cmd, args, loc);
            });
        }

        /// <summary>
        /// Werte nach Namen (ohne '@', Groß-/Kleinschreibung egal); ein genannter Wert geht einem
        /// Systemwert vor, fehlende Parameter werden DBNull.
        /// </summary>
        protected virtual DataTable PerformDataLoad(IEnumerable<ProzedurParameter> args, string postFix, string tableName)
        {
            // Names are normalized so "@Name" and "NAME" become the same key; a later argument
            // with the same normalized name overwrites an earlier one.
            var values = new Dictionary<string, object>();
            if (args != null)
                foreach (ProzedurParameter p in args)
                    values[p.Name.TrimStart('@').ToLowerInvariant()] = p.Value;

            return Load(postFix, tableName ?? Type, (cmd, con) =>
            {
                foreach (SqlParameter param in cmd.Parameters)
                {
                    // The return value parameter is not given a value.
                    if (param.Direction == ParameterDirection.ReturnValue)
                        continue;
                    object value;
                    // The explicit value is checked first, so a caller who passes "@Sprache"
                    // overrides the system value.
                    if (values.TryGetValue(param.ParameterName.TrimStart('@').ToLowerInvariant(), out value))
                        param.Value = SafeConvertValue(param, value);
                    else if (getSpecialParamValue(false, param, out value))
                        param.Value = value;
                    else
                        param.Value = DBNull.Value;
                }
            });
        }

        /// <summary>
        /// Führt "{Namespace}_{Type}@{postFix}" aus; Aufruf und Fehler (auch beim Öffnen der
        /// Verbindung) gehen an RuntimeTracing.
        /// </summary>
        private DataTable Load(string postFix, string tableName, Action<SqlCommand, SqlConnection> fillParameters)
        {
            // The table is named before Fill, so the rows land in a table that already carries the
            // requested name.
            DataTable table = new DataTable(tableName);
            SqlConnection con = null;
            // The stopwatch exists only while tracing is enabled; later, a null sw means no trace
            // call is made.
            Stopwatch sw = RuntimeTracing.IsEnabled ? Stopwatch.StartNew() : null;
            using (SqlCommand cmd = new SqlCommand(BuildSpName(postFix)))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandTimeout = SelCommandTimeout;
                try
                {
                    con = getSqlConnection();
                    cmd.Connection = con;
                    // Inside a running transaction the command joins it on this connection;
                    // otherwise it runs without one.
                    if (IsInTransaction)
                        cmd.Transaction = (SqlTransaction)Trans.getTransaction(con);
                    // The parameters must be on the command before fillParameters runs, because
                    // the callback sets the values of cmd.Parameters.
                    foreach (SqlParameter param in GetProcedureParam(con, cmd.CommandText))
                        cmd.Parameters.Add(param);
                    fillParameters(cmd, con);

                    using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                    {
                        da.MissingSchemaAction = missingSchemaAction;
                        da.Fill(table);
                    }
                    if (sw != null)
                        RuntimeTracing.TraceDbCall(cmd, sw.Elapsed, null);
                }
                catch (Exception ex)
                {
                    if (sw != null)
                        RuntimeTracing.TraceDbCall(cmd, sw.Elapsed, ex);
                    // After tracing, the original exception is rethrown unchanged, and finally
                    // still releases the connection.
                    throw;
                }
                finally
                {
                    CleanUp(con);
                }
            }
            // The primary key is set only after the connection has been released, and only on a
            // successful load.
            setPK(table);
            return table;
        }

        /// <summary>
        /// Parameter der Prozedur zu Sel, Ins, Upd oder Del.
        /// </summary>
        public override IEnumerable<SqlParameter> GetParametersName(ParameterCommandType commandType)
        {
            string postFix;
            switch (commandType)
            {
                case ParameterCommandType.Insert: postFix = "Ins"; break;
                case ParameterCommandType.Update: postFix = "Upd"; break;
                case ParameterCommandType.Delete: postFix = "Del"; break;
                default: postFix = "Sel"; break;
            }
            SqlConnection con = getSqlConnection();
            try
            {
                // ToList reads the parameters while the connection is still open, before CleanUp
                // in finally runs.
                return GetProcedureParam(con, BuildSpName(postFix)).ToList();
            }
            finally
            {
                CleanUp(con);
            }
        }
        #endregion

        #region Schreiben
        public override void Update(DataTable daten)
        {
            // All rows are scanned, unchanged ones too; they set no flag.
            PrepareUpdate(daten.Columns, daten.Rows.Cast<DataRow>());
            base.Update(daten);
        }

        public override void Update(DataRow[] daten)
        {
            // With an empty array there is no row to reach the columns through, so nothing is
            // prepared and the base update is not called.
            if (daten.Length == 0)
                return;
            PrepareUpdate(daten[0].Table.Columns, daten);
            base.Update(daten);
        }

        private void PrepareUpdate(DataColumnCollection columns, IEnumerable<DataRow> rows)
        {
            updateColumns = columns;
            // Flags are reset on each call so that states from an earlier update do not prepare
            // commands the current rows do not need.
            updateAdded = updateModified = updateDeleted = false;
            foreach (DataRow row in rows)
            {
                // The flags add up over all rows: rows that are Added, Unchanged and Deleted give
                // added true, modified false and deleted true.
                updateAdded |= row.RowState == DataRowState.Added;
                updateModified |= row.RowState == DataRowState.Modified;
                updateDeleted |= row.RowState == DataRowState.Deleted;
            }
        }

        /// <summary>
        /// Nur die Prozeduren der vorkommenden Zeilenzustände werden vorbereitet.
        /// </summary>
        protected override void InitUpdateCommands()
        {
            SqlDataAdapter da = DataAdapter;
            if (updateAdded)
                InitUpdateCommand(da.InsertCommand, "Ins", DataRowVersion.Current);
            if (updateModified)
                InitUpdateCommand(da.UpdateCommand, "Upd", DataRowVersion.Current);
            if (updateDeleted)
                InitUpdateCommand(da.DeleteCommand, "Del", DataRowVersion.Original);
        }

        /// <summary>
        /// Ein Parameter mit gleichnamiger Spalte nimmt deren Wert (Ausgabeparameter schreiben zurück),
        /// sonst der Systemwert; ein Parameter ohne beides wird nicht gesendet (Vorgabewert der Prozedur).
        /// </summary>
        private void InitUpdateCommand(SqlCommand cmd, string postFix, DataRowVersion version)
        {
            // Parameters from an earlier preparation of the same command are removed, so none is
            // added twice.
            cmd.Parameters.Clear();
            cmd.CommandText = BuildSpName(postFix);
            foreach (SqlParameter param in GetProcedureParam(connection, cmd.CommandText))
            {
                if (param.Direction == ParameterDirection.ReturnValue)
                    continue;
                // Column names are matched without the '@'. Taking ColumnName from the collection
                // gives SourceColumn the column's exact spelling, even when the parameter is
                // spelled differently.
                string column = param.ParameterName.TrimStart('@');
                object value;
                if (updateColumns != null && updateColumns.Contains(column))
                {
                    param.SourceColumn = updateColumns[column].ColumnName;
                    param.SourceVersion = version;
                }
                else if (getSpecialParamValue(false, param, out value))
                    param.Value = value;
                cmd.Parameters.Add(param);
            }
        }
        #endregion
    }
}
