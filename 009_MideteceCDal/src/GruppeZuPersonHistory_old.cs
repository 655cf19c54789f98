/*
 * Moves rows of a group-to-person history table between a DataTable and SQL Server stored
 * procedures through the DataAdapter provided by Dal. InitUpdateCommands binds the insert, update
 * and delete procedures to named row columns, so a later adapter Update sends each added, changed
 * or deleted row through the matching procedure. GetDaten fills a new table for one person through
 * the select procedure, names it and passes it to SetPK before returning it. Both methods clear
 * their parameter lists before adding to them, so either can run again on the same adapter.
 */
using System;
using System.Data;
using Midetec.eCDal;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
    public class GruppeZuPersonHistory_old : Dal
    {
        
     
        #region implements abstracts
       
    


        /// <summary>
        /// Each column-bound parameter has size 0, so SqlClient sizes it from the row value when it
        /// is sent. The source column names must match the columns returned by
        /// Sel_GruppeZuPersonHistory, because the adapter reads row values by those names.
        /// </summary>
        protected override void InitUpdateCommands()
        {
            #region InsertCommand
            // Cleared first so that a second call does not append another set of parameters with
            // the same names.
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_GruppeZuPersonHistory";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.InsertCommand.Parameters.Add("@PK_GruppeZuPersonHistory", SqlDbType.UniqueIdentifier, 0, "PK_GruppeZuPersonHistory");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Gruppe", SqlDbType.Int, 0, "FK_Gruppe");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Person", SqlDbType.UniqueIdentifier, 0, "FK_Person");
            DataAdapter.InsertCommand.Parameters.Add("@ErstelltAm", SqlDbType.DateTime, 0, "ErstelltAm");
            DataAdapter.InsertCommand.Parameters.Add("@GeloeschtAm", SqlDbType.DateTime, 0, "GeloeschtAm");
            DataAdapter.InsertCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
            // This parameter is not bound to a column. It takes the value of User when this method
            // runs, and every inserted row is sent with that same value.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
            // InputOutput sends the row's current TimeStamp. After the procedure runs, the adapter
            // writes the returned value back into the row's TimeStamp column.
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            #endregion

            #region UpdateCommand
            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_GruppeZuPersonHistory";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.UpdateCommand.Parameters.Add("@PK_GruppeZuPersonHistory", SqlDbType.UniqueIdentifier, 0, "PK_GruppeZuPersonHistory");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Gruppe", SqlDbType.Int, 0, "FK_Gruppe");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Person", SqlDbType.UniqueIdentifier, 0, "FK_Person");
            DataAdapter.UpdateCommand.Parameters.Add("@ErstelltAm", SqlDbType.DateTime, 0, "ErstelltAm");
            DataAdapter.UpdateCommand.Parameters.Add("@GeloeschtAm", SqlDbType.DateTime, 0, "GeloeschtAm");
            DataAdapter.UpdateCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            #endregion

            #region DeleteCommand
            // The delete identifies the row only by its key column and sends no other column
            // values.
            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_GruppeZuPersonHistory";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.DeleteCommand.Parameters.Add("@PK_GruppeZuPersonHistory", SqlDbType.UniqueIdentifier, 0, "PK_GruppeZuPersonHistory");
            DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User);

            #endregion
        }



        /// <summary>
        /// param[0] is the person key. An empty array throws IndexOutOfRangeException, which is
        /// rethrown after CleanUp has run in the finally block.
        /// </summary>
        public override DataTable GetDaten(string[] param)
        {
            DataTable MyTable = new DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_GruppeZuPersonHistory";
                // A string is sent as nvarchar, so the server converts it to the type the
                // procedure declares. A null entry leaves the parameter without a value, which
                // SqlClient treats as not supplied.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Person", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_User", User);
                // The columns and the row order of the table come from the result of the
                // procedure.
                FillData(DataAdapter, MyTable);
                MyTable.TableName = "GruppeZuPersonHistory";
                SetPK(MyTable);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs on success and on failure, before the table is returned or the exception
                // leaves the method.
                CleanUp();
            }

          
            return MyTable;
        }

        #endregion
    
        
    }
}
