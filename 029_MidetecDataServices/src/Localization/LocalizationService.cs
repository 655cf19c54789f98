/*
 * Reads localized texts for one or more object names and a culture string from a SQL Server stored
 * procedure. A single connection and command are reused. The language, mode and user parameters
 * are set once, then @Objekt is rewritten for each name and the procedure runs once per name. Each
 * result set becomes one LocalizationBag, in the same order as the input names. The single-name
 * overload passes a one-element array to the array overload and returns the rows of its only bag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Xml.Serialization;
using Midetec.DataServices;

namespace Midetec.DataServices.Localization
{
    public class LocalizationService : DataService
    {
        #region Properties

        public string ConnectionString { get; set; }
        public string Provider { get; set; }

        #endregion

        public LocalizationRow[] GetLocalization(string objectName, string cultureInfo)
        {
            // Index 0 always exists because exactly one name is passed in; a name with no matching
            // rows gives an empty array, not null.
            return GetLocalization(new string[] { objectName }, cultureInfo)[0].Rows;
        }

        public LocalizationBag[] GetLocalization(string[] objectNames, string cultureInfo)
        {
            List<LocalizationBag> retVal = new List<LocalizationBag>();

            // The connection is opened before the loop, so an empty objectNames array still
            // connects and then returns an empty array.
            using (var conn = ConnectionHelper.OpenConnection<SqlConnection>(Provider, ConnectionString))
            {
                var cmd = conn.CreateCommand();
                cmd.CommandText = "Base_Lokalisierung@Sel";
                cmd.CommandType = System.Data.CommandType.StoredProcedure;

                cmd.Parameters.Add("@Objekt", SqlDbType.NVarChar);
                cmd.Parameters.Add("@Mode", SqlDbType.NVarChar);
                cmd.Parameters.Add("@Sprache", SqlDbType.NVarChar);
                cmd.Parameters.Add("@PK_User", SqlDbType.UniqueIdentifier);

                // These values are the same for every name; only @Objekt changes inside the loop.
                cmd.Parameters["@Mode"].Value = DBNull.Value;
                cmd.Parameters["@Sprache"].Value = cultureInfo;
                cmd.Parameters["@PK_User"].Value = DBNull.Value;

                foreach (var objectName in objectNames)
                {
                    cmd.Parameters["@Objekt"].Value = objectName;

                    DataTable t = new DataTable();
                    t.Load(cmd.ExecuteReader());

                    List<LocalizationRow> rowsForThisObjectName = new List<LocalizationRow>();
                    foreach (System.Data.DataRow row in t.Rows)
                    {
                        LocalizationRow r = new LocalizationRow();
                        // Bezeichnung fills the row's ObjectName while the bag keeps the requested
                        // name; a DBNull in either column becomes an empty string through
                        // ToString, and ToolTip is left null.
                        r.ObjectName = row["Bezeichnung"].ToString();
                        r.Text = row["Text"].ToString();
                        rowsForThisObjectName.Add(r);
                    }

                    LocalizationBag b = new LocalizationBag();
                    // Duplicate names in objectNames each run their own query and yield separate
                    // bags.
                    b.ObjectName = objectName;
                    b.Rows = rowsForThisObjectName.ToArray();

                    retVal.Add(b);
                }
            }

            return retVal.ToArray();
        }
    }
}
