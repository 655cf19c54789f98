using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace Midetec.Core.Data.SqlClient
{
    /// <summary>
    /// Cache der Parameter gespeicherter Prozeduren je Datenbank und Prozedur
    /// (SqlCommandBuilder.DeriveParameters wird einmal ausgeführt).
    /// </summary>
    public static class SqlProcedureParamCache
    {
        private static readonly ConcurrentDictionary<string, SqlParameter[]> s_cache =
            new ConcurrentDictionary<string, SqlParameter[]>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Kopien der Parameter der Prozedur procedureName (mit dem Rückgabewert, wie DeriveParameters). Die Verbindung wird bei
        /// Bedarf geöffnet und bleibt dann offen (der Aufrufer räumt sie auf).
        /// </summary>
        public static IEnumerable<SqlParameter> GetSqlParameters(SqlConnection connection, string procedureName)
        {
            string key = connection.DataSource + "|" + connection.Database + "|" + procedureName;
            SqlParameter[] parameters = s_cache.GetOrAdd(key, k => DeriveParameters(connection, procedureName));
            return parameters.Select(p => (SqlParameter)((ICloneable)p).Clone()).ToArray();
        }

        private static SqlParameter[] DeriveParameters(SqlConnection connection, string procedureName)
        {
            if (connection.State != ConnectionState.Open)
                connection.Open();
            using (SqlCommand cmd = new SqlCommand(procedureName, connection))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                SqlCommandBuilder.DeriveParameters(cmd);
                SqlParameter[] parameters = cmd.Parameters.Cast<SqlParameter>().ToArray();
                cmd.Parameters.Clear();
                return parameters;
            }
        }
    }
}
