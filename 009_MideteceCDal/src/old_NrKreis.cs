/*
 * Reads and writes NrKreis rows through stored procedures. InitUpdateCommands binds insert and
 * update to the same eleven row columns plus the current User, and binds delete to the key plus
 * User. GetDaten runs Sel_NrKreis without parameters, so param is ignored and every row the
 * procedure returns lands in a table named NrKreis. That table then goes to SetPK, with CleanUp in
 * finally.
 */
using Midetec.Core;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
    public class old_NrKreis : Dal
    {

        public old_NrKreis()
        {
        }

        protected override void InitUpdateCommands()
        {
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_NrKreis";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
            // PK_NrKreis is an input Guid, so a row needs its key before insertion. NextNr, Len
            // and the other columns are sent as the row holds them, and only TimeStamp is bound to
            // flow back.
            DataAdapter.InsertCommand.Parameters.Add("@PK_NrKreis", SqlDbType.UniqueIdentifier, 0, "PK_NrKreis");
            DataAdapter.InsertCommand.Parameters.Add("@Bezeichnung", SqlDbType.NVarChar, 0, "Bezeichnung");
            // Vor, Nach, FuellChar and Verb are bound as VarChar, while Bezeichnung and Art use
            // NVarChar.
            DataAdapter.InsertCommand.Parameters.Add("@Vor", SqlDbType.VarChar, 0, "Vor");
            DataAdapter.InsertCommand.Parameters.Add("@Nach", SqlDbType.VarChar, 0, "Nach");
            DataAdapter.InsertCommand.Parameters.Add("@NextNr", SqlDbType.Int, 0, "NextNr");
            DataAdapter.InsertCommand.Parameters.Add("@Len", SqlDbType.Int, 0, "Len");
            DataAdapter.InsertCommand.Parameters.Add("@FuellChar", SqlDbType.VarChar, 0, "FuellChar");
            DataAdapter.InsertCommand.Parameters.Add("@Verb", SqlDbType.VarChar, 0, "Verb");
            DataAdapter.InsertCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            // @Art follows @TimeStamp in this list; procedure parameters are matched by name, so
            // its position does not affect the call.
            DataAdapter.InsertCommand.Parameters.Add("@Art", SqlDbType.NVarChar, 0, "Art");

            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_NrKreis";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.UpdateCommand.Parameters.Add("@PK_NrKreis", SqlDbType.UniqueIdentifier, 0, "PK_NrKreis");
            DataAdapter.UpdateCommand.Parameters.Add("@Bezeichnung", SqlDbType.NVarChar, 0, "Bezeichnung");
            DataAdapter.UpdateCommand.Parameters.Add("@Vor", SqlDbType.VarChar, 0, "Vor");
            DataAdapter.UpdateCommand.Parameters.Add("@Nach", SqlDbType.VarChar, 0, "Nach");
            DataAdapter.UpdateCommand.Parameters.Add("@NextNr", SqlDbType.Int, 0, "NextNr");
            DataAdapter.UpdateCommand.Parameters.Add("@Len", SqlDbType.Int, 0, "Len");
            DataAdapter.UpdateCommand.Parameters.Add("@FuellChar", SqlDbType.VarChar, 0, "FuellChar");
            DataAdapter.UpdateCommand.Parameters.Add("@Verb", SqlDbType.VarChar, 0, "Verb");
            DataAdapter.UpdateCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.Add("@Art", SqlDbType.NVarChar, 0, "Art");

            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_NrKreis";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
            // Deletes send only the key and the current User.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_NrKreis", SqlDbType.UniqueIdentifier, 0, "PK_NrKreis");
            DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User);
        }


        public override DataTable GetDaten(string[] param)
        {
            DataTable result = new DataTable();

            try
            {
                // Clearing is needed even though nothing is added afterwards: otherwise any
                // parameters left on the select command by an earlier call would be sent to
                // Sel_NrKreis.
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_NrKreis";

                // TableName is set only after FillData returns, on the same line. If FillData
                // throws, the name is never set and the exception is rethrown.
                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, result); result.TableName = "NrKreis";

                SetPK(result);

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
