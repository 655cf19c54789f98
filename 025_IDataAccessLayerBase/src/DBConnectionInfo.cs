/*
 * Resolves a named connection setting from configuration into an immutable record holding the
 * connection string, database name, caption and database mode. It also tracks a "current" record:
 * for web apps this lives per session or request, otherwise in one process-wide field. The
 * constructor looks the name up in ConnectionStrings and then in AppSettings. It can swap in
 * another database name, adds pooling when none is given, and derives the mode. The static
 * constructor builds Default from the DefaultDBConnection entry, so outside design mode that entry
 * must exist before the type is first used. SetConnection is the only way to change the current
 * record.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Web;

namespace IDataAccessLayerBase
{
    public enum DatabaseModeEnum { Productiv, Release, Test };

    public class DBConnectionInfo : IComparable<DBConnectionInfo>
    {
        public const string DefaultDBConnection = "DefaultDBConnection";
        public const string DefaultSignalRDBConnection = "DefaultSignalRDBConnection";
        public static readonly DBConnectionInfo Default;

        readonly internal string Name;
        public readonly string ConnString;
        public readonly string DataBase;
        public readonly string Caption;
        public readonly DatabaseModeEnum DbMode;
        private static DBConnectionInfo _clientSetting;

        private DBConnectionInfo(string connectionName, string databaseName)
        {
            Name = connectionName;
            if (ApplicationSettings.IsDesignMode)
            {
                ConnString = string.Empty;
                DataBase = databaseName;
                Caption = connectionName;
                return;
            }

            // A null name falls back to the default entry for the lookup, but the Name field keeps
            // the null.
            string connName = connectionName ?? DefaultDBConnection;
            string connString;

            if (ConfigurationManager.ConnectionStrings[connName] != null)
                connString = ConfigurationManager.ConnectionStrings[connName].ConnectionString;
            else
                connString = ConfigurationManager.AppSettings[connName];

            // Covers both a missing entry and an empty value; thrown from the static constructor,
            // this surfaces as a TypeInitializationException.
            if (string.IsNullOrEmpty(connString))
                throw new ArgumentException("database connection not valid");

            string[] parts = connString.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            bool hasNameToWrite = !string.IsNullOrEmpty(databaseName);

            for (int i = 0; i < parts.Length; i++)
            {
                string p = parts[i].Trim();
                // Handles both the Database= and the Initial Catalog= spellings; an entry whose
                // value contains a further '=' is left untouched because it does not split into
                // exactly two pieces.
                if (p.StartsWith("database", StringComparison.InvariantCultureIgnoreCase) ||
                    p.StartsWith("initial catalog", StringComparison.InvariantCultureIgnoreCase))
                {
                    string[] pair = p.Split('=');
                    if (pair.Length == 2)
                    {
                        if (hasNameToWrite)
                        {
                            // Example: "Server=s;Initial Catalog=Foo" with databaseName "Bar"
                            // becomes "Server=s;Initial Catalog=Bar". Without a name, DataBase is
                            // read out as "Foo" instead, and stays null if no such entry exists.
                            parts[i] = pair[0] + "=" + databaseName;
                        }
                        else
                        {
                            databaseName = pair[1].Trim();
                        }
                    }
                }
            }

            if (hasNameToWrite)
            {
                // Empty segments were dropped by the split, so a doubled ";;" in the configured
                // value is collapsed here.
                connString = string.Join(";", parts);
                Caption = databaseName;
            }
            else
            {
                // Example: a setting named "DB_Sales" gets the caption "Sales".
                Caption = connName.Replace("DB_", string.Empty);
            }

            // Any occurrence of "Pooling", including "Pooling=false", counts as present and blocks
            // the appended defaults.
            if (connString.IndexOf("Pooling", StringComparison.InvariantCultureIgnoreCase) < 0)
                connString += ";Pooling=true;Max Pool Size=300";

            DbMode = GetDatabaseMode(connString);
            DataBase = databaseName;
            ConnString = connString;
        }

        static DBConnectionInfo()
        {
            Default = new DBConnectionInfo(DefaultDBConnection, null);
            _clientSetting = Default;
        }

        /// <summary>
        /// Only segments containing "catalog" are inspected, so a Database= entry never changes the
        /// mode. The first catalog segment that matches decides. Example: "Initial
        /// Catalog=ShopTest" gives Test, "Initial Catalog=Release_Shop" gives Release, and anything
        /// else gives Productiv.
        /// </summary>
        public static DatabaseModeEnum GetDatabaseMode(string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString))
                return DatabaseModeEnum.Productiv;
            string[] parts = connectionString.Split(';');
            foreach (string p in parts)
            {
                if (p.ToLower().Contains("catalog"))
                {
                    if (p.ToLower().Contains("release"))
                        return DatabaseModeEnum.Release;
                    else if (p.ToLower().Contains("test") || p.ToLower().Contains("demo"))
                        return DatabaseModeEnum.Test;
                }
            }
            return DatabaseModeEnum.Productiv;
        }

        public static DBConnectionInfo CurrentConnection
        {
            get
            {
                DBConnectionInfo rv = null;
                // For web apps the lookup order is the session entry; when there is no session,
                // the request item for SignalR; then the request item under the default key, which
                // is copied back into the session; and finally Default.
                if(ApplicationSettings.IsWebApp)
                {
                    HttpContext c = HttpContext.Current;
                    if (c != null)
                    {
                        var session = c.Session;
                        if (session != null)
                        {
                            rv = session[DefaultDBConnection] as DBConnectionInfo;
                        }
                        else
                        {
                            if (c.Items.Contains(DefaultSignalRDBConnection))
                                rv = c.Items[DefaultSignalRDBConnection] as DBConnectionInfo;
                        }

                        if (rv == null)
                        {
                            var items = c.Items;
                            if (items.Contains(DefaultDBConnection))
                            {
                                // Unlike the session read above, this is a hard cast and throws if
                                // the item holds another type.
                                rv = (DBConnectionInfo)items[DefaultDBConnection];
                                if (rv != null && session != null)
                                    session[DefaultDBConnection] = rv;
                            }
                        }
                    }
                    if (rv == null)
                        rv = Default;
                }
                else
                {
                    // Shared by all threads of a client or service process, so a SetConnection
                    // call switches the database for the whole process.
                    rv = _clientSetting;
                }
                return rv;
            }
            private set
            {
                if (ApplicationSettings.IsWebApp)
                {
                    var c = HttpContext.Current;
                    // Outside a request there is no HttpContext, so in web mode the value is
                    // dropped and later reads return Default.
                    if (c != null)
                    {
                        var session = c.Session;
                        if (session != null)
                            session[DefaultDBConnection] = value;
                        c.Items[DefaultDBConnection] = value;
                    }
                }
                else
                {
                    _clientSetting = value;
                }
            }
        }

        /// <summary>
        /// Liefert den Anzeigenamen der aktuellen Datenbank.
        /// </summary>
        public static string DisplayName => CurrentConnection.Caption;
        /// <summary>
        /// Liefert den Datenbank-Namen der aktuellen Datenbank.
        /// </summary>
        public static string DataBaseName => CurrentConnection.DataBase;
        /// <summary>
        /// Liefert den Vorlagennamen der aktuellen verbindung.
        /// </summary>
        public static string ConnectionName => CurrentConnection.Name;
        /// <summary>
        /// Liefert den Verbindungsstring der aktuellen Datenbank.
        /// </summary>
        public static string ConnectionString => CurrentConnection.ConnString;
        /// <summary>
        /// Liefert den Datenbank-Modus der aktuellen Datenbank.
        /// </summary>
        public static DatabaseModeEnum DatabaseMode => CurrentConnection.DbMode;


        /// <summary>
        /// Legt die angegebene Datenbank zum Zugriff fest.
        /// </summary>
        /// <param name="settingName">Name des ConnectionStrings oder AppSettings-Eintrags</param>
        /// <param name="dbName">optionaler Parameter des Datenbank Namens</param>
        public static DBConnectionInfo SetConnection(string settingName, string dbName = null)
        {
            // Each call reads configuration again and builds a fresh instance. In design mode that
            // instance has an empty ConnString.
            DBConnectionInfo rv = new DBConnectionInfo(settingName, dbName);
            CurrentConnection = rv;
            return rv;
        }

        /// <summary>
        /// Orders by connection string, ignoring case; a null argument throws when its ConnString
        /// is read.
        /// </summary>
        public int CompareTo(DBConnectionInfo other) => string.Compare(ConnString, other.ConnString, StringComparison.InvariantCultureIgnoreCase);
    }
}
