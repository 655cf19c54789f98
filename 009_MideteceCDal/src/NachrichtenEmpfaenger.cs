/*
 * Moves rows that pair an FK_Nachrichten key with an FK_Empfaenger key between a DataTable and
 * stored procedures. The insert sends only these two keys, the update adds the
 * PK_NachrichtenEmpfaenger key, and the delete sends the key plus the current User. GetDaten loads
 * the rows for one FK_Nachrichten and sets the table's primary key itself, from the first returned
 * column, instead of calling a helper.
 */
using System;
using System.Data;
using Midetec.eCDal;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
    public class NachrichtenEmpfaenger : Dal
    {
       

        #region abstract impements


        protected override void InitUpdateCommands()
        {
            #region INSERT
            this.DataAdapter.InsertCommand.Parameters.Clear();
            this.DataAdapter.InsertCommand.CommandText = "Ins_NachrichtenEmpfaenger";
            this.DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
            // The insert has no primary key parameter, no @FK_User and no @TimeStamp, so only the
            // two foreign keys reach the procedure.
            this.DataAdapter.InsertCommand.Parameters.Add("@FK_Nachrichten", SqlDbType.UniqueIdentifier, 0, "FK_Nachrichten");
            this.DataAdapter.InsertCommand.Parameters.Add("@FK_Empfaenger", SqlDbType.UniqueIdentifier, 0, "FK_Empfaenger");
            #endregion

            #region UPDATE
            this.DataAdapter.UpdateCommand.Parameters.Clear();
            this.DataAdapter.UpdateCommand.CommandText = "UP_NachrichtenEmpfaenger";
            this.DataAdapter.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;
            // The update carries the key in addition to the two foreign keys, with no user or
            // TimeStamp parameter.
            this.DataAdapter.UpdateCommand.Parameters.Add("@PK_NachrichtenEmpfaenger", SqlDbType.UniqueIdentifier, 0, "PK_NachrichtenEmpfaenger");
            this.DataAdapter.UpdateCommand.Parameters.Add("@FK_Nachrichten", SqlDbType.UniqueIdentifier, 0, "FK_Nachrichten");
            this.DataAdapter.UpdateCommand.Parameters.Add("@FK_Empfaenger", SqlDbType.UniqueIdentifier, 0, "FK_Empfaenger");
            #endregion

            #region DELETE
            this.DataAdapter.DeleteCommand.Parameters.Clear();
            this.DataAdapter.DeleteCommand.CommandText = "Del_NachrichtenEmpfaenger";
            this.DataAdapter.DeleteCommand.CommandType = System.Data.CommandType.StoredProcedure;
            this.DataAdapter.DeleteCommand.Parameters.Add("@PK_NachrichtenEmpfaenger", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_NachrichtenEmpfaenger");
            // Set once from User when this method runs.
            this.DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User);
            #endregion
        }



        /// <summary>
        /// param[0] is required. A missing entry throws and is rethrown after CleanUp.
        /// </summary>
        public override DataTable GetDaten(string[] param)
        {
            DataTable MyTable = new DataTable();

            try
            {
                this.DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_NachrichtenEmpfaenger";
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Nachrichten", param[0]);
                FillData(DataAdapter, MyTable);

                MyTable.TableName = "NachrichtenEmpfaenger";
                // The first column of the result becomes the key, so the procedure's column order
                // matters. The assignment throws if that column holds duplicates or nulls, and
                // Columns[0] throws if the result has no columns.
                MyTable.PrimaryKey = new DataColumn[] { MyTable.Columns[0] };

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
    }
    #endregion
}
