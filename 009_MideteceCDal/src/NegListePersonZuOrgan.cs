/*
 * Reads and writes NegListePersonZuOrgan rows through stored procedures. InitUpdateCommands binds
 * insert and update to the same nine parameters: eight from row columns, including the Del flag,
 * and one from the current User. Delete is bound to the key and User. GetDaten selects the rows
 * for one FK_Organ value, fills a new table, names it and passes it to SetPKConstraints, with
 * CleanUp in finally.
 */
using Midetec.Core;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
    public class NegListePersonZuOrgan : Dal
    {

        public NegListePersonZuOrgan()
        {
        }

        protected override void InitUpdateCommands()
        {
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_NegListePersonZuOrgan";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
            // The Guid key is input only, so new rows need their PK_NegListePersonZuOrgan set
            // before the adapter inserts them.
            DataAdapter.InsertCommand.Parameters.Add("@PK_NegListePersonZuOrgan", SqlDbType.UniqueIdentifier, 0, "PK_NegListePersonZuOrgan");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Organ", SqlDbType.UniqueIdentifier, 0, "FK_Organ");
            DataAdapter.InsertCommand.Parameters.Add("@FK_Person", SqlDbType.UniqueIdentifier, 0, "FK_Person");
            DataAdapter.InsertCommand.Parameters.Add("@FK_NegativerKontrollgrund", SqlDbType.Int, 0, "FK_NegativerKontrollgrund");
            DataAdapter.InsertCommand.Parameters.Add("@Beginn", SqlDbType.DateTime, 0, "Beginn");
            DataAdapter.InsertCommand.Parameters.Add("@Ende", SqlDbType.DateTime, 0, "Ende");
            // Del is sent as an ordinary bit column. Which procedure runs depends on the row's
            // state, so a row with Del set still goes through the insert or update procedure, not
            // Del_NegListePersonZuOrgan.
            DataAdapter.InsertCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
            // Here @FK_User comes before @TimeStamp. Stored-procedure parameters are bound by
            // name, so their order in this list does not change the call.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
            // The procedure's returned TimeStamp is written back into the row after the insert.
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;

            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_NegListePersonZuOrgan";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.UpdateCommand.Parameters.Add("@PK_NegListePersonZuOrgan", SqlDbType.UniqueIdentifier, 0, "PK_NegListePersonZuOrgan");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Organ", SqlDbType.UniqueIdentifier, 0, "FK_Organ");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Person", SqlDbType.UniqueIdentifier, 0, "FK_Person");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_NegativerKontrollgrund", SqlDbType.Int, 0, "FK_NegativerKontrollgrund");
            DataAdapter.UpdateCommand.Parameters.Add("@Beginn", SqlDbType.DateTime, 0, "Beginn");
            DataAdapter.UpdateCommand.Parameters.Add("@Ende", SqlDbType.DateTime, 0, "Ende");
            DataAdapter.UpdateCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;

            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_NegListePersonZuOrgan";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.DeleteCommand.Parameters.Add("@PK_NegListePersonZuOrgan", SqlDbType.UniqueIdentifier, 0, "PK_NegListePersonZuOrgan");
            DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User);
        }


        public override DataTable GetDaten(string[] param)
        {
            DataTable result = new DataTable();

            try
            {
                // Any parameters already on the select command, such as those from an earlier
                // call, are dropped before @FK_Organ is added.
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_NegListePersonZuOrgan";
                // An empty param array makes this index throw; the exception propagates after
                // CleanUp has run.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Organ", param[0]);

                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, result);
                result.TableName = "NegListePersonZuOrgan";

                SetPKConstraints(result);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                this.CleanUp();
            }

            return result;
        }
    }
}
