/*
 * Moves rows that pair an FK_Tierstamm key with an FK_HaltungsSystem key and a text Wert between a
 * DataTable and stored procedures. InitUpdateCommands sets up the insert, update and delete
 * procedures with parameters bound to those row columns, for use by a later adapter Update.
 * GetDaten loads all rows for one FK_Tierstamm, names the table and passes it to SetPKConstraints.
 * Each parameter list is cleared before it is filled, so repeated calls rebuild the lists rather
 * than extend them.
 */
using System;
using System.Data;
using Midetec.eCDal;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
    public class HaltungsSystemZuTierstamm : Dal
    {
       
     
        #region implements abstracts
       
    

        protected override void InitUpdateCommands()
        {
            #region InsertCommand
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_HaltungsSystemZuTierstamm";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.InsertCommand.Parameters.Add("@PK_HaltungsSystemZuTierstamm", SqlDbType.UniqueIdentifier, 0, "PK_HaltungsSystemZuTierstamm");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Tierstamm", SqlDbType.UniqueIdentifier, 0, "FK_Tierstamm");
            DataAdapter.InsertCommand.Parameters.Add("@FK_HaltungsSystem", SqlDbType.Int, 0, "FK_HaltungsSystem");
            // NVarChar with size 0 takes its length from the value in each row.
            DataAdapter.InsertCommand.Parameters.Add("@Wert", SqlDbType.NVarChar, 0, "Wert");
            // Set once from User when this method runs, not read from the row.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            #endregion

            #region UpdateCommand
            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_HaltungsSystemZuTierstamm";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.UpdateCommand.Parameters.Add("@PK_HaltungsSystemZuTierstamm", SqlDbType.UniqueIdentifier, 0, "PK_HaltungsSystemZuTierstamm");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Tierstamm", SqlDbType.UniqueIdentifier, 0, "FK_Tierstamm");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_HaltungsSystem", SqlDbType.Int, 0, "FK_HaltungsSystem");
            DataAdapter.UpdateCommand.Parameters.Add("@Wert", SqlDbType.NVarChar, 0, "Wert");
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            #endregion

            #region DeleteCommand
            // Unlike the insert and update, the delete sends only the key column, with no @FK_User
            // and no @TimeStamp.
            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_HaltungsSystemZuTierstamm";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
            // The parameter and source column names here are spelled "Haltungssystem" with a
            // lowercase s, unlike the key name used by the insert and update.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_HaltungssystemZuTierstamm", SqlDbType.UniqueIdentifier, 0, "PK_HaltungssystemZuTierstamm");
            #endregion
        }



        /// <summary>
        /// Only param[0] is read, as the FK_Tierstamm filter. An empty array throws before the
        /// select is executed, and the exception passes up after CleanUp.
        /// </summary>
        public override DataTable GetDaten(string[] param)
        {
            DataTable MyTable = new DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_HaltungsSystemZuTierstamm";
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Tierstamm", param[0]);
                FillData(DataAdapter, MyTable);
                MyTable.TableName = "HaltungsSystemZuTierstamm";
                // Calls SetPKConstraints, where most of the other loaders call SetPK.
                SetPKConstraints(MyTable);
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
