/*
 * Sends rows to configured SQL Server stored procedures as one XML document and returns what the
 * procedure selects as a list of column-name/value results. Items holds one
 * TableTransferServiceItem per configuration id, set by the builder named in the attribute, and
 * each row method finds its item through GetConfig. BeginBulkImport, BulkImportRows and
 * EndBulkImport use the "DefaultDBConnection" entry from the application configuration and pass an
 * import session id. The obsolete CheckRows and ImportRows use the item's own connection instead.
 * The check procedure runs in BulkImportRows and CheckRows, and the import procedure runs in
 * EndBulkImport and ImportRows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace Midetec.DataServices.TableTransfer
{
    /// <summary>
    /// TableTransferServiceBuilder throws if the configuration attribute is missing from this type.
    /// </summary>
    [DataServiceConfiguration(typeof(TableTransferConfiguration))]
    [DataServiceBuilder(typeof(TableTransferServiceBuilder))]
    public class TableTransferService : DataService
    {
        /// <summary>
        /// Set by TableTransferServiceBuilder.Build; until then it is null, and GetConfig's
        /// FirstOrDefault throws ArgumentNullException.
        /// </summary>
        public TableTransferServiceItem[] Items { get; set; }

        /// <summary>
        /// Runs the fixed begin procedure for the session on the default connection; it sends no
        /// rows and reads no result.
        /// </summary>
        public void BeginBulkImport(Guid sessionID)
        {
            var provider = System.Configuration.ConfigurationManager.ConnectionStrings["DefaultDBConnection"].ProviderName;
            var connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["DefaultDBConnection"].ConnectionString;

            using (var conn = ConnectionHelper.OpenConnection<SqlConnection>(provider, connectionString))
            {
                var cmd = conn.CreateCommand();
                cmd.CommandText = "eCert_XmlImportBegin@Upd";
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@ImportSessionID", sessionID);
                cmd.CommandTimeout = 900; // Import can take a while!

                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Sends all rows in one call to the item's import procedure, together with the session id,
        /// the config id and the rows as XML. It returns one DataRowResult for each row the
        /// procedure selects.
        /// </summary>
        public DataRowResult[] EndBulkImport(Guid sessionID, int configId, DataRow[] rows, Property[] additionalParameters)
        {
            var provider = System.Configuration.ConfigurationManager.ConnectionStrings["DefaultDBConnection"].ProviderName;
            var connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["DefaultDBConnection"].ConnectionString;

            // GetConfig returns null for an unknown configId, and the next use of
            // itemConfiguration then throws NullReferenceException.
            var itemConfiguration = GetConfig(configId);
            DataTable tableResult = new DataTable();
            var rowResults = new List<DataRowResult>();

            using (var conn = ConnectionHelper.OpenConnection<SqlConnection>(provider, connectionString))
            {
                // Building the XML throws NullReferenceException for a null rows array; an empty
                // array sends an empty Rows element.
                var xml = BuildXmlFromDataRows(rows, itemConfiguration.DefaultNamespace);

                var cmd = conn.CreateCommand();
                cmd.CommandText = itemConfiguration.ProcedureImportRow;
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.CommandTimeout = 900; // Import can take a while!

                cmd.Parameters.AddWithValue("@ImportSessionID", sessionID);
                cmd.Parameters.AddWithValue("@ConfigId", configId);
                // InnerXml is the whole serialized Rows element, passed as a single xml-typed
                // parameter.
                cmd.Parameters.Add("@Rows", SqlDbType.Xml).Value = xml.InnerXml;

                // Extra parameters are optional; null skips them, and each one is added with its
                // Name and Value as given.
                if (additionalParameters != null)
                    foreach (var item in additionalParameters)
                        cmd.Parameters.AddWithValue(item.Name, item.Value);

                // The results are copied into a DataTable so they can be read after the using
                // block closes the connection.
                tableResult.Load(cmd.ExecuteReader(), LoadOption.OverwriteChanges);
            }

            // Collect result
            foreach (System.Data.DataRow row in tableResult.Rows)
            {
                // Each result row becomes a DataRowResult keyed by column name, for example a
                // result with columns A and B and three rows gives three results of two entries
                // each; DBNull values are stored as DBNull.Value.
                var rowResult = new DataRowResult();

                foreach (DataColumn dc in row.Table.Columns)
                    rowResult.Add(dc.ColumnName, row[dc]);

                rowResults.Add(rowResult);
            }

            // Return
            return rowResults.ToArray();
        }

        /// <summary>
        /// Does the same as EndBulkImport, but with the item's check procedure in place of the
        /// import procedure.
        /// </summary>
        public DataRowResult[] BulkImportRows(Guid sessionID, int configId, DataRow[] rows, Property[] additionalParameters)
        {
            var provider = System.Configuration.ConfigurationManager.ConnectionStrings["DefaultDBConnection"].ProviderName;
            var connectionString = System.Configuration.ConfigurationManager.ConnectionStrings["DefaultDBConnection"].ConnectionString;

            var itemConfiguration = GetConfig(configId);
            DataTable tableResult = new DataTable();
            var rowResults = new List<DataRowResult>();

            using (var conn = ConnectionHelper.OpenConnection<SqlConnection>(provider, connectionString))
            {
                var xml = BuildXmlFromDataRows(rows, itemConfiguration.DefaultNamespace);

                var cmd = conn.CreateCommand();
                cmd.CommandText = itemConfiguration.ProcedureCheckRow;
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.CommandTimeout = 900; // Import can take a while!

                cmd.Parameters.AddWithValue("@ImportSessionID", sessionID);
                cmd.Parameters.AddWithValue("@ConfigId", configId);
                cmd.Parameters.Add("@Rows", SqlDbType.Xml).Value = xml.InnerXml;

                if (additionalParameters != null)
                    foreach (var item in additionalParameters)
                        cmd.Parameters.AddWithValue(item.Name, item.Value);

                tableResult.Load(cmd.ExecuteReader(), LoadOption.OverwriteChanges);
            }

            // Collect result
            foreach (System.Data.DataRow row in tableResult.Rows)
            {
                var rowResult = new DataRowResult();

                foreach (DataColumn dc in row.Table.Columns)
                    rowResult.Add(dc.ColumnName, row[dc]);

                rowResults.Add(rowResult);
            }

            // Return
            return rowResults.ToArray();
        }

        #region Only Silverlight

        [Obsolete("Only used by MSC Silverlight upload")]
        public DataRowResult[] CheckRows(int configId, DataRow[] rows, Property[] additionalParameters)
        {
            DataTable tableResult = new DataTable();

            var columnConfiguration = GetConfig(configId);

            using (var conn = ConnectionHelper.OpenConnection<SqlConnection>(columnConfiguration.Provider, columnConfiguration.ConnectionString))
            {
                var xml = BuildXmlFromDataRows(rows, columnConfiguration.DefaultNamespace);

                var cmd = conn.CreateCommand();
                cmd.CommandText = columnConfiguration.ProcedureCheckRow;
                cmd.CommandType = System.Data.CommandType.StoredProcedure;

                if (additionalParameters != null)
                    foreach (var item in additionalParameters)
                        cmd.Parameters.AddWithValue(item.Name, item.Value);

                cmd.Parameters.Add("@Rows", SqlDbType.Xml).Value = xml.InnerXml;
                // Setting the timeout after adding the parameters is enough, because it only needs
                // to be set before ExecuteReader.
                cmd.CommandTimeout = 900; // Import can take a while!

                tableResult.Load(cmd.ExecuteReader(), LoadOption.OverwriteChanges);
            }

            var rowResults = new List<DataRowResult>();
            foreach (System.Data.DataRow row in tableResult.Rows)
            {
                var rowResult = new DataRowResult();

                foreach (DataColumn dc in row.Table.Columns)
                    rowResult.Add(dc.ColumnName, row[dc]);

                rowResults.Add(rowResult);
            }

            return rowResults.ToArray();
        }

        public DataRowResult[] ExportRows(Guid importID, Property[] additionalParameters)
        {
            return null;
        }

        [Obsolete("Only used by MSC Silverlight upload")]
        public DataRowResult[] ImportRows(Guid importID, int configId, DataRow[] rows, Property[] additionalParameters)
        {
            DataTable tableResult = new DataTable();

            var columnConfiguration = GetConfig(configId);

            using (var conn = ConnectionHelper.OpenConnection<SqlConnection>(columnConfiguration.Provider, columnConfiguration.ConnectionString))
            {
                var xml = BuildXmlFromDataRows(rows, columnConfiguration.DefaultNamespace);

                var cmd = conn.CreateCommand();
                cmd.CommandText = columnConfiguration.ProcedureImportRow;
                cmd.CommandType = System.Data.CommandType.StoredProcedure;

                if (additionalParameters != null)
                    foreach (var item in additionalParameters)
                        cmd.Parameters.AddWithValue(item.Name, item.Value);

                cmd.Parameters.Add("@Rows", SqlDbType.Xml).Value = xml.InnerXml;
                cmd.CommandTimeout = 900; // Import can take a while!

                tableResult.Load(cmd.ExecuteReader(), LoadOption.OverwriteChanges);
            }

            var rowResults = new List<DataRowResult>();
            foreach (System.Data.DataRow row in tableResult.Rows)
            {
                var rowResult = new DataRowResult();

                foreach (DataColumn dc in row.Table.Columns)
                    rowResult.Add(dc.ColumnName, row[dc]);

                rowResults.Add(rowResult);
            }

            return rowResults.ToArray();
        }

        #endregion

        private void ValidateData(DataRow[] rows)
        {
        }

        /// <summary>
        /// Builds Rows, then one Row per input row, then one element per property name holding the
        /// value as text, all in defaultNamespace. For example, two rows with keys Name and Age
        /// give two Row children, each holding Name and Age elements.
        /// </summary>
        private XmlDocument BuildXmlFromDataRows(DataRow[] rows, string defaultNamespace)
        {
            var xmlDoc = new XmlDocument();

            // Null becomes the empty namespace, so the elements carry no namespace.
            if (defaultNamespace == null)
                defaultNamespace = "";

            xmlDoc.AppendChild(xmlDoc.CreateElement("Rows", defaultNamespace));

            foreach (var row in rows)
            {
                // Create row element
                var xmlRowEle = xmlDoc.CreateElement("Row", defaultNamespace);
                xmlDoc.DocumentElement.AppendChild(xmlRowEle);

                foreach (string key in row.PropertyNames)
                {
                    // Each key becomes an element name, so a key that is not a valid XML name
                    // makes CreateElement throw XmlException.
                    var xmlCellEle = xmlDoc.CreateElement(key, defaultNamespace);

                    // A null value still writes its element, just without text, so the procedure
                    // sees the column with no content.
                    if (row[key] != null)
                    {
                        var valueObject = row[key];
                        xmlCellEle.InnerText = XmlHelper.ToString(valueObject);
                    }

                    xmlRowEle.AppendChild(xmlCellEle);
                }
            }

            return xmlDoc;
        }

        /// <summary>
        /// Returns the first item whose ConfigId matches, or null if there is none; when ids are
        /// duplicated, the later items are never found.
        /// </summary>
        private TableTransferServiceItem GetConfig(int configId)
        {
            return Items.FirstOrDefault(i => i.ConfigId == configId);
        }
    }

    /// <summary>
    /// One configuration entry as built by TableTransferServiceBuilder; fields the configuration
    /// leaves empty stay null.
    /// </summary>
    public class TableTransferServiceItem
    {
        public int ConfigId { get; set; }
        /// <summary>
        /// Read only by CheckRows and ImportRows; the bulk methods use DefaultDBConnection instead.
        /// </summary>
        public string ConnectionString { get; set; }
        public string Provider { get; set; }
        public string DestinationTableName { get; set; }
        public string ProcedureCheckRow { get; set; }
        public string ProcedureImportRow { get; set; }
        public string DefaultNamespace { get; set; }
        public TableDefinition TableDefinition { get; set; }
    }
}
