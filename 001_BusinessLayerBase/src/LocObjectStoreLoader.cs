/*
 * Runs the stored procedure base_Security@Sel for one page, mode, language, user and client. Each
 * returned row becomes a LocAttribute of a new LocObject named after the page and mode. Required
 * columns are resolved by name before reading, while DeriveRights is read only when the result set
 * contains it. When RuntimeTracing is enabled, the call is timed and traced both on success and on
 * failure; exceptions are traced and then rethrown.
 */
using DataAccessLayerBase;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using IBusinessLayerBase;
using Midetec.Core.Diagnostics;

namespace BusinessLayerBase
{
    public class LocObjectStoreLoader : DataAccessBaseObject
    {
        public ILocObject Load(string name, string mode, string lang, string user, bool showOriginalTranslations, int fk_Client)
        {
            using (SqlConnection conn = getSqlConnection())
            {
                SqlCommand cmd = conn.CreateCommand();
                cmd.CommandText = "base_Security@Sel";
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.AddWithValue("@PageName", name);
                // A null mode is passed as DBNull, because a parameter whose value is null is not
                // sent to the procedure at all.
                cmd.Parameters.AddWithValue("@Mode", (mode != null) ? (object)mode : DBNull.Value);
                // The same language value fills both @Sprache and @SpracheUI.
                cmd.Parameters.AddWithValue("@Sprache", lang);
                cmd.Parameters.AddWithValue("@SpracheUI", lang);
                cmd.Parameters.AddWithValue("@PK_User", user);
                cmd.Parameters.AddWithValue("@ShowOriginalTranslations", showOriginalTranslations);
                cmd.Parameters.AddWithValue("@FK_Client", fk_Client);
                cmd.Parameters.AddWithValue("@isWeb", IDataAccessLayerBase.ApplicationSettings.IsWebApp);

                Stopwatch sw = null;
                if (RuntimeTracing.IsEnabled)
                    sw = Stopwatch.StartNew();

                try
                {
                    using (var reader = cmd.ExecuteReader())
                    {
                        var obj = new LocObject();
                        obj.Name = name;
                        obj.Mode = mode;
                        DataTable tbl = reader.GetSchemaTable();
                        // GetOrdinal throws when a column is missing, so all ten of these columns
                        // must be in the result set.
                        int iNameCol = reader.GetOrdinal("Bezeichnung");
                        int iTextCol = reader.GetOrdinal("Text");
                        int iToolCol = reader.GetOrdinal("Tooltip");
                        int iVisibleCol = reader.GetOrdinal("Visible");
                        int iEnableCol = reader.GetOrdinal("Enabled");
                        int iRequiredCol = reader.GetOrdinal("Required");
                        int iSortCol = reader.GetOrdinal("AlphaNumSort");
                        int iHilfeCol = reader.GetOrdinal("Hilfe");
                        int iHelpExistsCol = reader.GetOrdinal("HelpExist");
                        int iLocEnteredCol = reader.GetOrdinal("LocEntered");
                        int deriveRightsIndex = -1;
                        // The schema table has one row per result column, so this tells whether
                        // the optional DeriveRights column exists.
                        if (tbl.Select("ColumnName = 'DeriveRights'").Length > 0)
                            deriveRightsIndex = reader.GetOrdinal("DeriveRights");

                        while (reader.Read())
                        {
                            var attr = new LocAttribute();
                            attr.Name = reader[iNameCol].ToString();
                            attr.Text = reader[iTextCol].ToString();
                            attr.ToolTip = reader[iToolCol].ToString();
                            // These casts expect non-null bit values; a DBNull in Visible,
                            // Enabled, Required, AlphaNumSort, HelpExist or LocEntered makes the
                            // cast throw.
                            attr.Visible = (bool)reader[iVisibleCol];
                            attr.Enabled = (bool)reader[iEnableCol];
                            attr.Required = (bool)reader[iRequiredCol];
                            attr.AlphaNumSort = (bool)reader[iSortCol];
                            attr.HelpExists = (bool)reader[iHelpExistsCol];
                            attr.Hilfe = reader[iHilfeCol].ToString();
                            attr.LocEntered = (bool)reader[iLocEnteredCol];

                            if (deriveRightsIndex >= 0)
                            {
                                var result = reader[deriveRightsIndex];
                                // A NULL DeriveRights leaves the attribute's default value
                                // unchanged.
                                if (result != DBNull.Value)
                                    attr.DeriveRights = (bool)reader[deriveRightsIndex];
                            }

                            // Add keeps the first attribute per lowercased name, so later
                            // duplicate rows are dropped.
                            obj.Add(attr);
                        }

                        // The stopwatch exists only if tracing was on when the call began, so only
                        // then is the call traced.
                        if (sw != null)
                            RuntimeTracing.TraceDbCall(cmd, sw.Elapsed, null);

                        return obj;
                    }
                }
                catch (Exception ex)
                {
                    if (sw != null)
                        RuntimeTracing.TraceDbCall(cmd, sw.Elapsed, ex);
                    throw ex;
                }
            }
        }
    }
}
