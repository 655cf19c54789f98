/*
 * Moves rows of binary image data keyed by PK_Icon16 between a DataTable and stored procedures.
 * InitUpdateCommands sets up the insert, update and delete procedures for the adapter's Update.
 * GetDaten loads the whole table with no filter parameters, names it and passes it to SetPK.
 */
using System;
using System.Data;
using Midetec.eCDal;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
    public class Icon16 : Dal
    {
       

        #region abstract impements


  

        protected override void InitUpdateCommands()
        {

            // insertcommand
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_Icon16";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.InsertCommand.Parameters.Add("@PK_Icon16", SqlDbType.UniqueIdentifier, 0, "PK_Icon16");
            // SqlDbType.Image carries the bytes in the row's Icon16 column. Size 0 lets the length
            // follow each value.
            DataAdapter.InsertCommand.Parameters.Add("@Icon16", SqlDbType.Image, 0, "Icon16");
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
            // The returned TimeStamp is written back into the inserted row.
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            DataAdapter.InsertCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");

            // updatecommand
            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_Icon16";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.UpdateCommand.Parameters.Add("@PK_Icon16", SqlDbType.UniqueIdentifier, 0, "PK_Icon16");
            DataAdapter.UpdateCommand.Parameters.Add("@Icon16", SqlDbType.Image, 0, "Icon16");
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");

            // deletecommand
            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_Icon16";
            DataAdapter.DeleteCommand.CommandType = System.Data.CommandType.StoredProcedure;
            DataAdapter.DeleteCommand.Parameters.Add("@PK_Icon16", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_Icon16");
            // Here @FK_User is read from each row's FK_User column, whereas the insert and update
            // set it once from User.
            DataAdapter.DeleteCommand.Parameters.Add("@FK_User", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_User");

        }



        /// <summary>
        /// param is never read, so any array, including null, is accepted.
        /// </summary>
        public override DataTable GetDaten(string[] param)
        {

            DataTable MyTable = new DataTable();

            try{

                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                // No parameters are added, so the procedure runs without a filter.
                DataAdapter.SelectCommand.CommandText = "Sel_Icon16";
                FillData(DataAdapter, MyTable);

                MyTable.TableName = "Icon16";
                // Runs only after FillData has returned without throwing.
                SetPK(MyTable);

            }catch (Exception ex){
            
                throw ex;
            
            } finally {
            
                 // Runs whether the fill succeeds or throws.
                 CleanUp();
            
            }
            

            

            return MyTable;
        
        }

        #endregion
    
        
    }
}
