/*
 * Keeps one DBConnectionBroker per connection string for the life of the process, creating it
 * under a lock on first request. Keys use the default ordinal comparer, so strings that differ
 * only in case or spacing get separate brokers, and a null string throws.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace IDataAccessLayerBase
{
    public static class DataAccessSettings
    {
        private static readonly Dictionary<string, DBConnectionBroker> brockers = new Dictionary<string, DBConnectionBroker>();

        public static IDbConnection GetDbConnection(string connectionString) => GetDBConnectionBroker(connectionString).getDbConnection();

        public static DBConnectionBroker GetDBConnectionBroker(string connectionString)
        {
            lock (brockers)
            {
                if (!brockers.ContainsKey(connectionString))
                {
                    DBConnectionBroker cb = new DBConnectionBroker(connectionString);
                    brockers.Add(connectionString, cb);
                    return cb;
                }
                return brockers[connectionString];
            }
        }
    }
}
