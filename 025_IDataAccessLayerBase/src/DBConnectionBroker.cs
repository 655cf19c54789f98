using System;
using System.Data;
using System.Data.SqlClient;

namespace IDataAccessLayerBase
{

    /// <summary>
    /// Hands out connections but keeps none itself. Every connection from getDbConnection belongs
    /// to the caller, who passes it back to freeDbConnection.
    /// </summary>
    public class DBConnectionBroker : IDisposable
    {
        #region Private Members


    
        public readonly string ConnectionString;

        public DBConnectionBroker(string connectionString)
        {
            ConnectionString = connectionString;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Public Dispose() method to support C# "using" construct.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Implementation of a "protected virtual void Dispose" method to support proper
        /// Dispose() behavior for subclasses.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        #endregion


        #region Connection Utilities

        /// <summary>
        /// Private utility method to create connection.
        /// </summary>
        /// <param name="open">If TRUE, opens and returns an open connection.
        /// If FALSE, returns a closed connection.</param>
        /// <returns>IDbConnection instance.</returns>
        private IDbConnection CreateConnection(bool open)
        {
            var connection = new SqlConnection(ConnectionString);

            if (open)
            {
                connection.Open();
            }

            return connection;
        }



        /// <summary>
        /// Returns an opened Connection
        /// </summary>
        /// <returns>IDbConnection instance.</returns>
        public IDbConnection getDbConnection()
        {
            // Opens at once, so a bad connection string or an unreachable server throws here
            // rather than at the first command.
            return CreateConnection(true);
        }

        
        /// <summary>
        /// Close the Connection
        /// </summary>
        public void freeDbConnection(IDbConnection dbConnection)
        {
            if (dbConnection == null)
            {
                return;
            }
            // Closes but does not dispose, so the same object can be opened again. A null argument
            // is ignored.
            dbConnection.Close();
        }
        #endregion

        

    }
}
