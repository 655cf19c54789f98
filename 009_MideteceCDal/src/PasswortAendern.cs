/*
 * Supports a password change through the adapter's update. The row passes the login, the current
 * password, its encrypted form and the new password to UP_PasswortAendern, which reports back
 * through @Erg and TimeStamp. Insert and delete point at dummy procedures. GetDaten fills the
 * table from Sel_PasswortAendern without parameters and without setting a key.
 */
using System;
using System.Windows.Forms;
using System.Data;
using DataAccessLayerBase;


namespace Midetec.eCDal
{
    public class PasswortAendern : Dal
    {
        public PasswortAendern()
        {
        }

        protected override void InitUpdateCommands()
        {
            //INSERT
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_Dummy";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;


            //UPDATE
            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_PasswortAendern";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.UpdateCommand.Parameters.Add("@Login",SqlDbType.NVarChar,0,"login");
            DataAdapter.UpdateCommand.Parameters.Add("@Password",SqlDbType.NVarChar,0,"Password");
            DataAdapter.UpdateCommand.Parameters.Add("@PasswordCrypt",SqlDbType.NVarChar,0,"PasswordCrypt");
            DataAdapter.UpdateCommand.Parameters.Add("@NeuesPassword",SqlDbType.NVarChar,0,"neuesPassword");
            // InputOutput lets the procedure return its result flag, which the adapter can write
            // into the row's erg column for the caller to read after the update.
            DataAdapter.UpdateCommand.Parameters.Add("@Erg",SqlDbType.Bit,0,"erg").Direction = ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime,0,"TimeStamp").Direction = ParameterDirection.InputOutput;
            // This value is fixed when the commands are built, so every row of one update carries
            // the same user.
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

            //DELETE
            // bei Vorgang müssen keine Datensätze gelöscht werden
            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_Dummy";

        }

        /// <summary>
        /// param is not read, so any array, including null, is accepted.
        /// </summary>
        public override DataTable GetDaten(string[] param)
        {
            DataTable table = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_PasswortAendern";
                DataAccessBaseObject.FillData(DataAdapter, table);
                table.TableName = "PasswortAendern";

            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                CleanUp();
            }
            return table;
        }
    }
}
