/*
 * Reads and writes menu data for an admin screen by calling SQL Server stored procedures, with
 * WinForms TreeNode objects carrying record keys in Tag and labels in Text. All methods are static
 * and share one connection plus a set of command and adapter fields created by the static
 * constructor, and most methods store a fresh SqlCommand in those fields before use. Read methods
 * hand a procedure to the shared SqlDataAdapter and return the filled DataTable or DataSet. Write
 * methods open the shared connection, run ExecuteScalar or ExecuteNonQuery, and close it in a
 * finally block. Several methods branch on whether a node has a parent: a root node's Tag is sent
 * as @PK_Menue, any other node's Tag as @PK_MenueEintrag.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using IDataAccessLayerBase;
using Midetec.Core;
using Midetec.eCDal;


namespace Midetec.eCDal
{
    /// <summary>
    /// Static data access for the menu tables; every member works on the shared static fields
    /// below, so all callers use the same connection and command objects.
    /// </summary>
    public class AdminMenue : Dal
    {
        /// <summary>
        /// Select command shared by the read methods; getMenue reuses whatever instance is stored
        /// here, while the Fill methods and checkSystemAdmin store a new one on each call.
        /// </summary>
        private static SqlCommand cmdSel;
        /// <summary>
        /// Single connection for every method; its connection string is read once, in the static
        /// constructor, so a later change to the configured string does not reach it.
        /// </summary>
        private static SqlConnection conn;
        /// <summary>
        /// Adapter shared by all read methods; each one sets SelectCommand before calling Fill.
        /// </summary>
        private static SqlDataAdapter adapt;
        /// <summary>
        /// The insert, delete and update commands are replaced with new instances on every write
        /// call, so the objects created in the static constructor only matter until the first call.
        /// </summary>
        private static SqlCommand cmdIns;
        private static SqlCommand cmdDel;
        private static SqlCommand cmdUp;

        /// <summary>
        /// Runs once before the first use of any static member, so getMenue can rely on cmdSel
        /// already being bound to the connection.
        /// </summary>
        static AdminMenue()
        {
            cmdSel = new SqlCommand();
            conn = new SqlConnection();
            adapt = new SqlDataAdapter();
            cmdIns = new SqlCommand();
            cmdDel = new SqlCommand();
            cmdUp = new SqlCommand();
            conn.ConnectionString = IDataAccessLayerBase.DBConnectionInfo.ConnectionString;
            cmdSel.Connection = conn;
        }

        public static DataSet getMenue(Boolean SystemAdmin)
        {
            try
            {
                DataSet ds = new DataSet("Menue");
                // Select Command vorbereiten DataAccessLayer
                cmdSel.CommandType = CommandType.StoredProcedure;
                cmdSel.CommandText = "Sel_AdminMenue";
                // Clear is needed because cmdSel may be the same instance a previous getMenue call
                // already filled with @SystemAdmin; without it a second call would add the
                // parameter twice.
                cmdSel.Parameters.Clear();
                cmdSel.Parameters.AddWithValue("@SystemAdmin", SystemAdmin);
                adapt.SelectCommand = cmdSel;
                // fuellt den Dataset
                adapt.Fill(ds);
                return ds;
            }
            catch (Exception E)
            {
                // Any exception ends here; the message is kept only in a local and the method
                // returns null, so callers must test for null rather than catch.
                string aa = E.Message;
                return null;
            }
        }

        /// <summary>
        /// Loads one menu entry through Sel_MenueEintrag, keyed by the node's Tag. Convert.ToInt32
        /// turns a null Tag into 0 and throws FormatException for non-numeric text before anything
        /// reaches the database. There is no try/catch, so database errors reach the caller.
        /// </summary>
        public static DataTable FillMenueEintragGrid(TreeNode tr)
        {
            DataTable dt = new DataTable("Menue");
            // The new command is stored in the shared field, so a following getMenue call reuses
            // this instance; its Parameters.Clear then removes @PK_MenueEintrag again.
            cmdSel = new SqlCommand();
            cmdSel.CommandText = "Sel_MenueEintrag";
            cmdSel.CommandType = CommandType.StoredProcedure;
            cmdSel.Parameters.Clear();
            cmdSel.Parameters.AddWithValue("@PK_MenueEintrag", Convert.ToInt32(tr.Tag));
            cmdSel.Connection = conn;
            adapt.SelectCommand = cmdSel;

            adapt.Fill(dt);

            return dt;
        }

        /// <summary>
        /// Same pattern as FillMenueEintragGrid, but calls Sel_MenueEintragBez and names the table
        /// "MenueBez".
        /// </summary>
        public static DataTable FillMenueEintragBezGrid(TreeNode tr)
        {
            DataTable dt = new DataTable("MenueBez");
            cmdSel = new SqlCommand();
            cmdSel.CommandText = "Sel_MenueEintragBez";
            cmdSel.CommandType = CommandType.StoredProcedure;
            cmdSel.Parameters.Clear();
            cmdSel.Parameters.AddWithValue("@PK_MenueEintrag", Convert.ToInt32(tr.Tag));
            cmdSel.Connection = conn;
            adapt.SelectCommand = cmdSel;

            adapt.Fill(dt);

            return dt;
        }

        /// <summary>
        /// Same pattern, calling Sel_MenueEintraegeZuGruppen; this table also carries the name
        /// "MenueBez".
        /// </summary>
        public static DataTable FillMenueEintragGruppenGrid(TreeNode tr)
        {
            DataTable dt = new DataTable("MenueBez");
            cmdSel = new SqlCommand();
            cmdSel.CommandText = "Sel_MenueEintraegeZuGruppen";
            cmdSel.CommandType = CommandType.StoredProcedure;
            cmdSel.Parameters.Clear();
            cmdSel.Parameters.AddWithValue("@PK_MenueEintrag", Convert.ToInt32(tr.Tag));
            cmdSel.Connection = conn;
            adapt.SelectCommand = cmdSel;

            adapt.Fill(dt);

            return dt;
        }

        /// <summary>
        /// Same pattern, calling Sel_MenueEintragZuRollen, again into a table named "MenueBez".
        /// </summary>
        public static DataTable FillMenueEintragAlleRolleGrid(TreeNode tr)
        {
            DataTable dt = new DataTable("MenueBez");
            cmdSel = new SqlCommand();
            cmdSel.CommandText = "Sel_MenueEintragZuRollen";
            cmdSel.CommandType = CommandType.StoredProcedure;
            cmdSel.Parameters.Clear();
            cmdSel.Parameters.AddWithValue("@PK_MenueEintrag", Convert.ToInt32(tr.Tag));
            cmdSel.Connection = conn;
            adapt.SelectCommand = cmdSel;

            adapt.Fill(dt);

            return dt;
        }


        public static string AddMeneuEintrag(TreeNode tr)
        {
            string strNewID = "";

            try
            {
                // The connection is opened explicitly because ExecuteScalar, unlike Fill, does not
                // open it; finally closes it on success and on failure.
                conn.Open();
                cmdIns = new SqlCommand();
                cmdIns.CommandText = "Ins_MenueEintrag";
                cmdIns.CommandType = CommandType.StoredProcedure;
                cmdIns.Parameters.AddWithValue("@PK_MenueEintrag", Convert.ToInt32(tr.Tag));
                cmdIns.Parameters.AddWithValue("@Bezeichnung", "Neuer Eintrag");
                cmdIns.Connection = conn;
                strNewID = Convert.ToString(cmdIns.ExecuteScalar());
            }
            catch (Exception E)
            {
                // Rethrowing passes every error on to the caller; the finally block still closes
                // the connection first.
                throw E;
            }
            finally
            {
                conn.Close();
            }
            return strNewID;
        }

        /// <summary>
        /// Creates a top-level menu through Ins_Menue with only the fixed label, so no node is
        /// needed. The result is returned as in AddMeneuEintrag; for example, a scalar result of 42
        /// comes back as "42".
        /// </summary>
        public static string AddMenue()
        {
            string strNewID = "";

            try
            {
                conn.Open();
                cmdIns = new SqlCommand();
                cmdIns.CommandText = "Ins_Menue";
                cmdIns.CommandType = CommandType.StoredProcedure;
                cmdIns.Parameters.AddWithValue("@Bezeichnung", "Neuer Eintrag");
                cmdIns.Connection = conn;
                strNewID = Convert.ToString(cmdIns.ExecuteScalar());
            }
            catch (Exception E)
            {
                throw E;
            }
            finally
            {
                conn.Close();
            }
            return strNewID;
        }

        /// <summary>
        /// Runs Sel_SystemAdmin for one user and returns the rows in a table named "SystemAdmin";
        /// the caller decides from those rows what the result means.
        /// </summary>
        public static DataTable checkSystemAdmin(string FK_User)
        {
            DataTable dt = new DataTable("SystemAdmin");
            try
            {
                // Because the connection is already open when Fill runs, the adapter leaves it
                // open, and closing is left to the finally block.
                conn.Open();
                //Select Command vorbereiten DataAccessLayer
                cmdSel = new SqlCommand();
                cmdSel.CommandText = "Sel_SystemAdmin";
                cmdSel.CommandType = CommandType.StoredProcedure;
                // FK_User must be GUID text. new Guid throws FormatException for other text and
                // ArgumentNullException for null, and both are rethrown after the connection is
                // closed.
                cmdSel.Parameters.AddWithValue("@FK_User", new Guid(FK_User));
                cmdSel.Connection = conn;
                adapt.SelectCommand = cmdSel;
                adapt.Fill(dt);
            }
            catch (Exception E)
            {
                throw E;
            }
            finally
            {
                conn.Close();
            }
            return dt;
        }


        public static string AddUnterMeneuEintrag(TreeNode tr)
        {
            try
            {
                string strNewID;
                if (tr.Parent != null)
                {
                    strNewID = "";
                    conn.Open();
                    cmdIns = new SqlCommand();
                    cmdIns.CommandText = "Ins_UnterMenueEintrag";
                    cmdIns.CommandType = CommandType.StoredProcedure;
                    cmdIns.Parameters.AddWithValue("@PK_MenueEintrag", Convert.ToInt32(tr.Tag));
                    cmdIns.Parameters.AddWithValue("@Bezeichnung", "Neuer Eintrag");
                    cmdIns.Connection = conn;
                    strNewID = Convert.ToString(cmdIns.ExecuteScalar());
                    // Returning from inside try still runs finally, so the connection is closed
                    // before the caller receives the value.
                    return strNewID;
                }
                else
                {
                    string newID = "";
                    {
                        newID = "";
                        conn.Open();
                        cmdIns = new SqlCommand();
                        cmdIns.CommandText = "Ins_UnterHauptMenueEintrag";
                        cmdIns.CommandType = CommandType.StoredProcedure;
                        // Unlike the other branch, no @Bezeichnung is sent here.
                        cmdIns.Parameters.AddWithValue("@PK_Menue", Convert.ToInt32(tr.Tag));
                        cmdIns.Connection = conn;
                        newID = Convert.ToString(cmdIns.ExecuteScalar());
                        return newID;
                    }
                }
            }
            catch (Exception E)
            {
                throw E;
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Deletes the record behind a node with the same parent test as AddUnterMeneuEintrag: a
        /// child node goes through Del_MenueEintrag and a root node through Del_Menue. The TreeNode
        /// itself is not removed here.
        /// </summary>
        public static void DelMenue(TreeNode tr)
        {
            try
            {
                if (tr.Parent != null)
                {
                    conn.Open();
                    cmdDel = new SqlCommand();
                    cmdDel.CommandText = "Del_MenueEintrag";
                    cmdDel.CommandType = CommandType.StoredProcedure;
                    cmdDel.Parameters.AddWithValue("@PK_MenueEintrag", Convert.ToInt32(tr.Tag));
                    cmdDel.Connection = conn;
                    cmdDel.ExecuteNonQuery();
                }
                else
                {
                    conn.Open();
                    cmdDel = new SqlCommand();
                    cmdDel.CommandText = "Del_Menue";
                    cmdDel.CommandType = CommandType.StoredProcedure;
                    cmdDel.Parameters.AddWithValue("@PK_Menue", Convert.ToInt32(tr.Tag));
                    cmdDel.Connection = conn;
                    cmdDel.ExecuteNonQuery();
                }
            }
            catch (Exception E)
            {
                throw E;
            }
            finally
            {
                conn.Close();
            }
        }


        /// <summary>
        /// Renames the record behind a node to whatever its Text holds at call time. Child nodes
        /// use Up_MenueEintragName and root nodes use Up_Menue, each keyed by the Tag.
        /// </summary>
        public static void UpMenueEintrag(TreeNode tr)
        {
            try
            {
                if (tr.Parent != null)
                {
                    conn.Open();
                    cmdUp = new SqlCommand();
                    cmdUp.Parameters.Clear();
                    cmdUp.CommandText = "Up_MenueEintragName";
                    cmdUp.CommandType = CommandType.StoredProcedure;
                    cmdUp.Parameters.AddWithValue("@PK_MenueEintrag", Convert.ToInt32(tr.Tag));
                    cmdUp.Parameters.AddWithValue("@Bezeichnung", Convert.ToString(tr.Text));
                    cmdUp.Connection = conn;
                    cmdUp.ExecuteNonQuery();
                }
                else
                {
                    conn.Open();
                    cmdUp = new SqlCommand();
                    cmdUp.Parameters.Clear();
                    cmdUp.CommandText = "Up_Menue";
                    cmdUp.CommandType = CommandType.StoredProcedure;
                    cmdUp.Parameters.AddWithValue("@PK_Menue", Convert.ToInt32(tr.Tag));
                    cmdUp.Parameters.AddWithValue("@Bezeichnung", Convert.ToString(tr.Text));
                    cmdUp.Connection = conn;
                    cmdUp.ExecuteNonQuery();
                }
            }
            catch (Exception E)
            {
                throw E;
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Overload that writes all properties of one entry through Up_MenueEintrag, keyed by the
        /// integer key instead of a node.
        /// </summary>
        public static void UpMenueEintrag(int PK_MenueEintrag, string bezeichnung, string fk_page, bool Checked,
            bool enabled, bool mdiList, int shortcut, bool visible, int iconIndex, bool showAsExplorerBar,
            bool showInWeb, bool allowedAsStartPage)
        {
            try
            {
                conn.Open();
                cmdUp = new SqlCommand();
                cmdUp.Parameters.Clear();
                cmdUp.CommandText = "Up_MenueEintrag";
                cmdUp.CommandType = CommandType.StoredProcedure;
                cmdUp.Parameters.AddWithValue("@PK_MenueEintrag", PK_MenueEintrag);
                cmdUp.Parameters.AddWithValue("@Bezeichnung", bezeichnung);
                // An empty fk_page sends no @FK_Page at all, so the procedure uses its declared
                // default or fails if it has none. A null fk_page passes this test and makes new
                // Guid throw ArgumentNullException, while non-GUID text throws FormatException.
                if (fk_page != "")
                    cmdUp.Parameters.AddWithValue("@FK_Page", new Guid(fk_page));
                cmdUp.Parameters.AddWithValue("@Checked", Checked);
                cmdUp.Parameters.AddWithValue("@Enabled", enabled);
                cmdUp.Parameters.AddWithValue("@MdiList", mdiList);
                cmdUp.Parameters.AddWithValue("@Shortcut", shortcut);
                cmdUp.Parameters.AddWithValue("@Visible", visible);
                cmdUp.Parameters.AddWithValue("@IconIndex", iconIndex);
                cmdUp.Parameters.AddWithValue("@ShowAsExplorerBar", showAsExplorerBar);
                // Stored procedure parameters are bound by name, so this order, with
                // AllowedAsStartPage before ShowInWeb, can differ from the method signature
                // without effect.
                cmdUp.Parameters.AddWithValue("@AllowedAsStartPage", allowedAsStartPage);
                cmdUp.Parameters.AddWithValue("@ShowInWeb", showInWeb);
                cmdUp.Connection = conn;
                cmdUp.ExecuteNonQuery();
            }
            catch (Exception E)
            {
                throw E;
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Sets the visible and enabled flags of one entry for one group through
        /// Up_MenueEintragZuGruppe.
        /// </summary>
        public static void UpMenueEintragZuGruppe(int PK_MenueEintrag, int PK_Gruppe, bool visible, bool enabled)
        {
            try
            {
                conn.Open();
                cmdUp = new SqlCommand();
                cmdUp.Parameters.Clear();
                cmdUp.CommandText = "Up_MenueEintragZuGruppe";
                cmdUp.CommandType = CommandType.StoredProcedure;
                cmdUp.Parameters.AddWithValue("@PK_MenueEintrag", PK_MenueEintrag);
                cmdUp.Parameters.AddWithValue("@PK_Gruppe", PK_Gruppe);
                cmdUp.Parameters.AddWithValue("@Visible", visible);
                cmdUp.Parameters.AddWithValue("@Enabled", enabled);
                cmdUp.Connection = conn;
                cmdUp.ExecuteNonQuery();
            }
            catch (Exception E)
            {
                throw E;
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Writes an entry's flags for one role through InsUp_MenueEintragZuRolle, together with
        /// notSet and the user key. PK_Rolle and fk_user are sent as plain strings, unlike
        /// checkSystemAdmin, which builds a Guid, so any conversion happens on the server.
        /// </summary>
        public static void UpMenueEintragZuRolle(int PK_MenueEintrag, string PK_Rolle, bool visible, bool enabled,
            Boolean notSet, string fk_user)
        {
            try
            {
                conn.Open();
                cmdUp = new SqlCommand();
                cmdUp.Parameters.Clear();
                cmdUp.CommandText = "InsUp_MenueEintragZuRolle";
                cmdUp.CommandType = CommandType.StoredProcedure;
                cmdUp.Parameters.AddWithValue("@PK_MenueEintrag", PK_MenueEintrag);
                cmdUp.Parameters.AddWithValue("@PK_Rolle", PK_Rolle);
                cmdUp.Parameters.AddWithValue("@Visible", visible);
                cmdUp.Parameters.AddWithValue("@Enabled", enabled);
                cmdUp.Parameters.AddWithValue("@NotSet", notSet);
                cmdUp.Parameters.AddWithValue("@FK_User", fk_user);
                cmdUp.Connection = conn;
                cmdUp.ExecuteNonQuery();
            }
            catch (Exception E)
            {
                throw E;
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Writes the label, tooltip and locked flag for one language of an entry through
        /// Up_MenueEintragBez and returns the procedure's scalar result as an int. For example, a
        /// returned 17 gives 17. Convert.ToInt32 gives 0 when no row comes back and throws
        /// InvalidCastException for a NULL value.
        /// </summary>
        public static int UpMenueEintragBez(int PK_MenueEintraegeLoc, int FK_MenueEintrag, string sprache,
            string bezeichnung, string tooltip, bool locked)
        {
            // Assigned only inside try, and the catch always rethrows, so the return below is
            // reached only after a successful call.
            int PK_MenueEintraegeLocOut;
            try
            {
                conn.Open();
                cmdUp = new SqlCommand();
                cmdUp.Parameters.Clear();
                cmdUp.CommandText = "Up_MenueEintragBez";
                cmdUp.CommandType = CommandType.StoredProcedure;
                cmdUp.Parameters.AddWithValue("@PK_MenueEintraegeLoc", PK_MenueEintraegeLoc);
                cmdUp.Parameters.AddWithValue("@FK_MenueEintrag", FK_MenueEintrag);
                cmdUp.Parameters.AddWithValue("@Sprache", sprache);
                cmdUp.Parameters.AddWithValue("@Bezeichnung", bezeichnung);
                cmdUp.Parameters.AddWithValue("@ToolTip", tooltip);
                cmdUp.Parameters.AddWithValue("@Locked", locked);
                cmdUp.Connection = conn;
                PK_MenueEintraegeLocOut = Convert.ToInt32(cmdUp.ExecuteScalar());
            }
            catch (Exception E)
            {
                throw E;
            }
            finally
            {
                conn.Close();
            }
            return PK_MenueEintraegeLocOut;
        }

        public static void UpIndexEintrag(TreeNode tr, int Art)
        {
            try
            {
                conn.Open();
                cmdUp = new SqlCommand();
                cmdUp.CommandText = "Up_IndexEintrag";
                cmdUp.CommandType = CommandType.StoredProcedure;
                cmdUp.Parameters.Clear();
                cmdUp.Parameters.AddWithValue("@Art", Convert.ToInt32(Art));
                cmdUp.Parameters.AddWithValue("@PK_MenueEintrag", Convert.ToInt32(tr.Tag));
                cmdUp.Connection = conn;
                cmdUp.ExecuteNonQuery();
            }
            catch (Exception E)
            {
                // Unlike the other write methods, errors are caught and not rethrown, so the
                // method returns normally whether or not the update ran; the connection is still
                // closed in finally.
                String SystemMessage = E.Message;
            }
            finally
            {
                conn.Close();
            }
        }
    }
}
