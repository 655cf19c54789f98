/*
 * Searches pages by title and module, and binds insert, update and delete stored procedures that
 * write page rows back. The search adds the inherited PK_User to the caller's values. In the write
 * commands, row values are bound by column name, while Sprache and PK_User are bound as fixed
 * values when InitUpdateCommands runs.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DataAccessLayerBase.BaseModule
{
    public class Page : DataAccessBaseObject
    {	
        public override DataTable GetDatenSuche(params string[] param)
        {
            DataTable tab = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Galrolix_Sel_Page_Suche";
                string strModule;
                // With a single value the module defaults to "0": GetDatenSuche("Home") searches
                // title Home in module "0", while ("Home", "3") uses module "3". An empty call
                // takes the default and then throws on param[0].
                if (param.Length < 2) strModule = "0"; else strModule = param[1];
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Titel", convert(param[0]));
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Module", convert(strModule));
                // The user key comes from the inherited member, not from param, so callers cannot
                // pass it.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_User", convert(PK_User));
                DataAdapter.Fill(tab);
                tab.TableName = "Page";
                // The result is named Page and passed to setPK before it is returned.
                setPK(tab);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CleanUp();
            }
            return (tab);
        }
        #region UpdateMethods
        protected override void InitUpdateCommands()
        {
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Galrolix_Ins_Page";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.InsertCommand.Parameters.Add("@PK_Page", SqlDbType.UniqueIdentifier, 0, "PK_Page");
            // The sizes 100 and 50 are the declared NVarChar lengths of these parameters, and
            // Authorization is sent as a one-bit flag.
            DataAdapter.InsertCommand.Parameters.Add("@Fullname", SqlDbType.NVarChar, 100, "Fullname");
            DataAdapter.InsertCommand.Parameters.Add("@Titel", SqlDbType.NVarChar, 50, "Titel");
            DataAdapter.InsertCommand.Parameters.Add("@Authorization", SqlDbType.Bit, 1, "Authorization");
            // Sprache and PK_User are fixed parameter values rather than bindings to row columns,
            // so every row saved through this command in one Update shares them.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@Sprache", Sprache);
            DataAdapter.InsertCommand.Parameters.AddWithValue("@PK_User", PK_User);

            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "Galrolix_Upd_Page";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.UpdateCommand.Parameters.Add("@PK_Page", SqlDbType.UniqueIdentifier, 0, "PK_Page");
            DataAdapter.UpdateCommand.Parameters.Add("@Fullname", SqlDbType.NVarChar, 100, "Fullname");
            DataAdapter.UpdateCommand.Parameters.Add("@Titel", SqlDbType.NVarChar, 50, "Titel");
            DataAdapter.UpdateCommand.Parameters.Add("@Authorization", SqlDbType.Bit, 1, "Authorization");
            // The update mirrors the insert's bindings, including the same fixed language and user
            // values.
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@Sprache", Sprache);
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@PK_User", PK_User);

            // A delete sends only the page key and the user key.
            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Galrolix_Del_Page";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.DeleteCommand.Parameters.Add("@PK_Page", SqlDbType.UniqueIdentifier, 0, "PK_Page");
            DataAdapter.DeleteCommand.Parameters.AddWithValue("@PK_User", PK_User);
        }
        #endregion
    }
}
