/*
 * Reads and writes rows linking FK_Person to FK_Mandant. New rows go through Ins_PersonZuMandant
 * with their own key, both foreign keys and the Del flag. Changed rows go through
 * UP_PersonZuMandant, which can hand back both TimeStamp and Del. Deletions point at Del_dummy
 * with no parameters. GetDaten loads by person key, sending NULL instead when given Guid.Empty.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using DataAccessLayerBase;

namespace Midetec.eCDal
{
    public class PersonZuMandant : Dal
    {
        public PersonZuMandant()
            : base()
        { }

        protected override void InitUpdateCommands()
        {
            DataAdapter.InsertCommand.Parameters.Clear();

            DataAdapter.InsertCommand.CommandText = "Ins_PersonZuMandant";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

            DataAdapter.InsertCommand.Parameters.Add("@PK_PersonZuMandant", SqlDbType.UniqueIdentifier, 0, "PK_PersonZuMandant");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Person", SqlDbType.UniqueIdentifier, 0, "FK_Person");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Mandant", SqlDbType.UniqueIdentifier, 0, "FK_Mandant");
            DataAdapter.InsertCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
            // InputOutput lets the TimeStamp returned by the insert procedure be copied back into
            // the row.
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);

            DataAdapter.UpdateCommand.Parameters.Clear(); 


            DataAdapter.UpdateCommand.CommandText = "UP_PersonZuMandant";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

            // The parameter order differs from the insert list, which does not matter because
            // SqlClient binds stored procedure parameters by name.
            DataAdapter.UpdateCommand.Parameters.Add("@JaNein", SqlDbType.Bit, 0, "JaNein");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Person", SqlDbType.UniqueIdentifier , 0, "FK_Person");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Mandant", SqlDbType.UniqueIdentifier, 0, "FK_Mandant");
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            // Del is read back on update too, so the procedure's returned value can replace the
            // row's Del column as part of saving.
            DataAdapter.UpdateCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del").Direction = ParameterDirection.InputOutput;

            DataAdapter.DeleteCommand.Parameters.Clear(); 

            // Deleted rows reach a procedure with no parameters, so none of their column values
            // are sent.
            DataAdapter.DeleteCommand.CommandText = "Del_dummy";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;

        }


        public override System.Data.DataTable GetDaten(string[] param)
        {
            DataTable dt = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_PersonZuMandant";


                // Only the exact text that Guid.Empty.ToString() produces is replaced by DBNull.
                // Any other string, including a braced form of the same GUID, is passed through
                // unchanged as the person key.
                if ( param[0] == Guid.Empty.ToString())
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Person", DBNull.Value);
                else
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Person", param[0]);

                DataAccessBaseObject.FillData(DataAdapter, dt);
                dt.TableName = "PersonZuMandant";
                this.SetPKConstraints(dt);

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
