/*
 * Loads a person's rows from Sel_PersonZuFachbereich, keyed by person and FK_ST, and saves changes
 * to them through UP_PersonZuFachbereich. That procedure receives FK_Person, FK_ST, JaNein and
 * TimeStamp from each changed row, plus the current user. Insert and delete point at Ins_Dummy and
 * Del_Dummy. GetDaten passes the person key from param[0] together with the language.
 */
using System;

using System.Data;
using System.Data.SqlClient;

using DataAccessLayerBase;

namespace Midetec.eCDal 
{
    public class PersonZuFachbereich:Dal
    {
        public PersonZuFachbereich()
            : base()
        { }


        protected override void InitUpdateCommands()
        {


            // The insert and delete commands get a procedure name but no parameters, so rows added
            // or deleted in the table reach those procedures without any column values.
            DataAdapter.InsertCommand.Parameters.Clear();

            DataAdapter.InsertCommand.CommandText = "Ins_Dummy";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

            DataAdapter.UpdateCommand.Parameters.Clear();

            DataAdapter.UpdateCommand.CommandText = "UP_PersonZuFachbereich";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

            DataAdapter.UpdateCommand.Parameters.Add("@FK_Person", SqlDbType.UniqueIdentifier, 0, "FK_Person");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_ST", SqlDbType.Int , 0, "FK_ST");
            DataAdapter.UpdateCommand.Parameters.Add("@JaNein", SqlDbType.Bit , 0, "JaNein");
            // TimeStamp goes in with the row and comes back from the procedure, so the row can
            // carry the returned value into its next save.
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            
            // Bound to no column, so every updated row sends the same User value.
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

            DataAdapter.DeleteCommand.Parameters.Clear();

            DataAdapter.DeleteCommand.CommandText = "Del_Dummy";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;

        }



        public override System.Data.DataTable GetDaten(string[] param)
        {
            DataTable dt = new DataTable();

            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_PersonZuFachbereich";
                // param[0] must exist; any further elements are ignored.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Person", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);

                DataAccessBaseObject.FillData(DataAdapter, dt);

                dt.TableName = "PersonZuFachbereich";

                this.SetPK(dt);

            }
            catch (System.Exception e)
            {
                throw e;
            }
            finally
            {
                this.CleanUp();
            }

            return dt;
        }


    }
}
