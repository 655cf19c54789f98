/*
 * Groups one pooled connection per connection string into a unit of work that several data access
 * objects can share, plus one transaction per connection once BeginnTran has been called.
 * Connections come from the DataAccessSettings broker for their string on first request. If a
 * transaction is already running, a newly fetched connection gets its own transaction at once, at
 * the stored isolation level. CommitTran, RollBackTran and Dispose all end in clear, which hands
 * every connection back to its broker and empties both maps. Every access to the two dictionaries
 * locks the connections dictionary.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace IDataAccessLayerBase
{
    public class BusinessTransaction : IDisposable
    {
        public bool isRunning { get { return beginnTran; } }

        public bool IsInTransaction { get { return beginnTran; } }

        /// <summary>
        /// Used for connections fetched after BeginnTran; BeginnTran overwrites it, so later
        /// connections join at the same level as earlier ones.
        /// </summary>
        private IsolationLevel isolationLevel = IsolationLevel.Serializable;
        private bool beginnTran = false;
        private readonly Dictionary<string, IDbConnection> connections = new Dictionary<string, IDbConnection>();
        private readonly Dictionary<IDbConnection, IDbTransaction> transactions = new Dictionary<IDbConnection, IDbTransaction>();

        public IDbConnection GetDbConnection(string connectionString)
        {
            lock (connections)
            {
                if (!connections.ContainsKey(connectionString))
                {
                    IDbConnection con = DataAccessSettings.GetDBConnectionBroker(connectionString).getDbConnection();
                    if (con != null)
                    {
                        connections.Add(connectionString, con);
                        // Lets a connection requested mid-transaction enlist automatically, so
                        // callers need not know whether BeginnTran came before or after their
                        // first GetDbConnection.
                        if (beginnTran == true && !transactions.ContainsKey(con))
                        {
                            var tr = con.BeginTransaction(isolationLevel);
                            transactions.Add(con, tr);
                        }
                    }
                }
                // The same connection object is returned for repeated requests with the same
                // string until clear runs.
                return connections[connectionString];
            }
        }

        public IDbTransaction getTransaction(IDbConnection con)
        {
            lock (connections)
            {
                if (transactions.ContainsKey(con))
                    return transactions[con];
                return null;
            }
        }

        public void BeginnTran(IsolationLevel lev)
        {
            if (beginnTran)
            {
                // A second BeginnTran without a commit or rollback in between throws instead of
                // nesting.
                throw new Exception("Transaktion muss vor Neustart abgeschlossen werden!");
            }
            isolationLevel = lev;
            lock (connections)
            {
                foreach (IDbConnection con in connections.Values)
                {
                    if (!transactions.ContainsKey(con))
                    {
                        var tr = con.BeginTransaction(lev);
                        transactions.Add(con, tr);
                    }
                }
                beginnTran = true;
            }
        }

        public void CommitTran()
        {
            lock (connections)
            {
                // If a Commit throws, the exception leaves before beginnTran is reset and before
                // clear runs, so the connections stay held until Dispose rolls back and frees
                // them.
                foreach (IDbTransaction con in transactions.Values)
                {
                    con.Commit();
                }
                beginnTran = false;
                clear();
            }
        }

        public void RollBackTran()
        {
            lock (connections)
            {
                foreach (IDbTransaction con in transactions.Values)
                {
                    // Each failure is swallowed so that every remaining transaction still gets a
                    // rollback attempt and the connections are still freed.
                    try
                    {
                        con.Rollback();
                    }
                    catch (Exception)
                    {
                    }
                }
                beginnTran = false;
                clear();
            }
        }

        private void clear()
        {
            // Reached with beginnTran true only through Dispose, since CommitTran and RollBackTran
            // reset the flag first; disposing during a running transaction therefore rolls it
            // back.
            if (beginnTran)
            {
                foreach (IDbTransaction con in transactions.Values)
                {
                    try
                    {
                        con.Rollback();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            beginnTran = false;
            foreach (string cs in connections.Keys)
            {
                // Each connection goes back to the broker for the same string it was taken from.
                DataAccessSettings.GetDBConnectionBroker(cs).freeDbConnection(connections[cs]);
            }
            transactions.Clear();
            connections.Clear();
        }

        public void Dispose()
        {
            lock (connections)
            {
                clear();
            }
        }
    }
}
