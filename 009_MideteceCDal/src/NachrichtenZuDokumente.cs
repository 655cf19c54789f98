/*
 * Moves rows linking FK_Nachrichten to FK_Document, with a Del flag, between a DataTable and
 * stored procedures. InitUpdateCommands binds the insert and update to the same six parameters,
 * with @FK_User taken from User and @TimeStamp returned into the row, and binds the delete to the
 * key and User. GetDaten loads the rows for one FK_Nachrichten, sending the current User and the
 * local machine's host name as extra inputs, then names the table and calls SetPK.
 */
using System;
using System.Data;
using Midetec.eCDal;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
    public class NachrichtenZuDokumente : Dal
    {
      
        #region abstract impements


        /// <summary>
        /// Clear runs before each region, so repeated calls rebuild the lists instead of extending
        /// them.
        /// </summary>
        protected override void InitUpdateCommands()
        {
            #region INSERT

            this.DataAdapter.InsertCommand.Parameters.Clear();
            this.DataAdapter.InsertCommand.CommandText = "Ins_NachrichtenZuDokumente";
            this.DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
            this.DataAdapter.InsertCommand.Parameters.Add("@PK_NachrichtenZuDokumente", SqlDbType.UniqueIdentifier, 0, "PK_NachrichtenZuDokumente");
            this.DataAdapter.InsertCommand.Parameters.Add("@FK_Nachrichten", SqlDbType.UniqueIdentifier, 0, "FK_Nachrichten");
            this.DataAdapter.InsertCommand.Parameters.Add("@FK_Document", SqlDbType.UniqueIdentifier, 0, "FK_Document");
            this.DataAdapter.InsertCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
            this.DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
            // The TimeStamp column receives the procedure's output after each insert.
            this.DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            #endregion

            #region UPDATE
            this.DataAdapter.UpdateCommand.Parameters.Clear();
            this.DataAdapter.UpdateCommand.CommandText = "UP_NachrichtenZuDokumente";
            this.DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            this.DataAdapter.UpdateCommand.Parameters.Add("@PK_NachrichtenZuDokumente", SqlDbType.UniqueIdentifier, 0, "PK_NachrichtenZuDokumente");
            this.DataAdapter.UpdateCommand.Parameters.Add("@FK_Nachrichten", SqlDbType.UniqueIdentifier, 0, "FK_Nachrichten");
            this.DataAdapter.UpdateCommand.Parameters.Add("@FK_Document", SqlDbType.UniqueIdentifier, 0, "FK_Document");
            this.DataAdapter.UpdateCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
            this.DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
            // The update likewise writes the returned TimeStamp back into the changed row.
            this.DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;

            #endregion

            #region DELETE
            this.DataAdapter.DeleteCommand.Parameters.Clear();
            this.DataAdapter.DeleteCommand.CommandText = "Del_NachrichtenZuDokumente";
            this.DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
            this.DataAdapter.DeleteCommand.Parameters.Add("@PK_NachrichtenZuDokumente", SqlDbType.UniqueIdentifier, 0, "PK_NachrichtenZuDokumente");
            // The delete takes only the key from the row. @FK_User is the User value from the time
            // this method ran.
            DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User);
            #endregion
        }



        /// <summary>
        /// param[0] must be present. If it is missing, the method throws and CleanUp still runs.
        /// </summary>
        public override DataTable GetDaten(string[] param)
        {
            DataTable MyTable = new DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_NachrichtenZuDokumente";
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Nachrichten", param[0]);
                // Read when GetDaten runs, so a change to User takes effect on the next load.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_User", User);
                // System.Net.Dns.GetHostName returns the host name of the machine running this
                // code, and that name is passed to the procedure.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@CheckedOutUserComputername", System.Net.Dns.GetHostName());
                FillData(DataAdapter, MyTable);
                MyTable.TableName = "NachrichtenZuDokumente";
                SetPK(MyTable);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CleanUp();
            }

         

            return MyTable;

        }
        #endregion
    }
}
