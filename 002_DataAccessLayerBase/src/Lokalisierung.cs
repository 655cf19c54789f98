using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using Midetec.Core.Diagnostics;

namespace DataAccessLayerBase
{
    /// <summary>
    /// Lokalisierungstexte eines Objekts (Zeilen mit Bezeichnung und Text) in der Sprache Sprache,
    /// gelesen über die Basisprozedur "Base_Lokalisierung@Sel". MetaDaten.GetLanguage (eCDal)
    /// erzeugt es über die DAOBaseFactory.
    /// </summary>
    public class Lokalisierung : DataAccessBaseObject
    {
        /// <summary>
        /// param[0] ist der Objektname, param[1] (optional) der Modus. Der Aufruf wird wie beim
        /// generischen Objekt auch aufgezeichnet, wenn schon die Verbindung scheitert.
        /// </summary>
        public override DataTable GetDaten(params string[] param)
        {
            DataTable table = new DataTable("Lokalisierung");
            SqlConnection con = null;
            Stopwatch sw = Stopwatch.StartNew();
            using (SqlCommand cmd = new SqlCommand("Base_Lokalisierung@Sel"))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandTimeout = SelCommandTimeout;
                cmd.Parameters.AddWithValue("@Objekt", convert(param[0]));
                cmd.Parameters.AddWithValue("@Mode", convert(param.Length > 1 ? param[1] : null));
                cmd.Parameters.AddWithValue("@Sprache", convert(Sprache));
                cmd.Parameters.AddWithValue("@PK_User", convert(PK_User));
                try
                {
                    con = getSqlConnection();
                    cmd.Connection = con;
                    if (IsInTransaction)
                        cmd.Transaction = (SqlTransaction)Trans.getTransaction(con);
                    using (SqlDataAdapter da = new SqlDataAdapter(cmd))
                        da.Fill(table);
                    if (RuntimeTracing.IsEnabled)
                        RuntimeTracing.TraceDbCall(cmd, sw.Elapsed, null);
                }
                catch (Exception ex)
                {
                    if (RuntimeTracing.IsEnabled)
                        RuntimeTracing.TraceDbCall(cmd, sw.Elapsed, ex);
                    throw;
                }
                finally
                {
                    CleanUp(con);
                }
            }
            return table;
        }
    }
}
