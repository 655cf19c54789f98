/*
 * Holds SQL Server connection settings and keeps a SqlConnectionStringBuilder in step with them,
 * so ConnectionString reflects the settings. Each property setter writes both its backing field
 * and the builder. The constructors fill the fields directly: one parses an existing connection
 * string, the other takes the separate parts and pushes them to the builder in one step.
 */
using System.Data.SqlClient;
using System.Xml.Serialization;

namespace DataAccessLayerBase
{
    public class DataSource
    {
        private string server;
        public string Server
        {
            get
            {
                return server;
            }

            set
            {
                server = value;
                // The builder is given the value just stored in the field, so the field and the
                // builder agree after each assignment.
                sqlConnectionStringBuilder.DataSource = Server;
            }
        }
        
        private string database;
        public string Database
        {
            get
            {
                return database;
            }

            set
            {
                database = value;
                sqlConnectionStringBuilder.InitialCatalog = Database;
            }
        }

        private string username;
        public string Username
        {
            get
            {
                return username;
            }

            set
            {
                username = value;
                sqlConnectionStringBuilder.UserID = Username;
            }
        }

        private string password;
        public string Password
        {
            get
            {
                return password;
            }

            set
            {
                password = value;
                sqlConnectionStringBuilder.Password = Password;
            }
        }

        private bool useIntegratedSecurity;
        /// <summary>
        /// The setter passes the flag to the builder's IntegratedSecurity, which decides whether
        /// the connection string asks for Windows authentication.
        /// </summary>
        public bool UseIntegretedSecurity
        {
            get
            {
                return useIntegratedSecurity;
            }

            set
            {
                useIntegratedSecurity = value;
                sqlConnectionStringBuilder.IntegratedSecurity = UseIntegretedSecurity;
            }
        }

        public string ConnectionString
        {
            get
            {
                // The string is built from the builder's current keys each time it is read, so a
                // setter call shows up at once.
                return sqlConnectionStringBuilder.ConnectionString;                
            }
        }

        #region Constructors

        /// <summary>
        /// Leaves every setting unset, so ConnectionString stays empty until properties are
        /// assigned.
        /// </summary>
        public DataSource()
        {

        }

        /// <summary>
        /// The field initializer runs before any constructor body, so the builder exists in all
        /// three constructors; the string constructor then replaces it with a parsed one.
        /// </summary>
        private SqlConnectionStringBuilder sqlConnectionStringBuilder = new SqlConnectionStringBuilder();

        public DataSource(string connectionString)
        {
            // A null or empty string keeps the empty builder and leaves every field at its
            // default.
            if (!string.IsNullOrEmpty(connectionString))
            {
                sqlConnectionStringBuilder = new SqlConnectionStringBuilder(connectionString);

                // The fields are set directly rather than through the setters, because the builder
                // already holds these values.
                server = sqlConnectionStringBuilder.DataSource;
                database = sqlConnectionStringBuilder.InitialCatalog;
                username = sqlConnectionStringBuilder.UserID;
                password = sqlConnectionStringBuilder.Password;
                useIntegratedSecurity = sqlConnectionStringBuilder.IntegratedSecurity;
            }
        }

        public DataSource(string server, string database, string username, string password,
            bool useIntegratedSecurity = false)
        {
            this.server = server;
            this.database = database;
            this.username = username;
            this.password = password;
            this.useIntegratedSecurity = useIntegratedSecurity;

            // The fields were assigned without going through the setters, so this one call writes
            // them all to the builder.
            UpdateConnectionString();
        }

        #endregion

        private void UpdateConnectionString()
        {
            // Null parts become empty strings here, so a null server, database, user or password
            // leaves that key empty in the builder.
            sqlConnectionStringBuilder.DataSource = Server ?? string.Empty;
            sqlConnectionStringBuilder.InitialCatalog = Database ?? string.Empty;
            sqlConnectionStringBuilder.UserID = Username ?? string.Empty;
            sqlConnectionStringBuilder.Password = Password ?? string.Empty;
            sqlConnectionStringBuilder.IntegratedSecurity = UseIntegretedSecurity;
        }
    }
}
