/*
 * Saves ticket log rows by binding the adapter's insert and update commands to stored procedures
 * and then calling DataAdapter.Update. Update sends each added row to the insert procedure and
 * each modified row to the update procedure. Parameters are cleared before they are added, so
 * bindings left on the shared adapter by an earlier call do not pile up.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;

namespace DataAccessLayerBase.Authentication
{
    public class LogTicket : DataAccessBaseObject
    {
        public override void Update(DataTable daten)
        {
            try
            {
                DataAdapter.InsertCommand.Parameters.Clear();
                DataAdapter.InsertCommand.CommandText = "Base_Ins_LogTicket";
                DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.InsertCommand.Parameters.Add("@TicketID", SqlDbType.UniqueIdentifier, 0, "TicketID");
                DataAdapter.InsertCommand.Parameters.Add("@UserName", SqlDbType.NVarChar, 0, "UserName");
                DataAdapter.InsertCommand.Parameters.Add("@UserHostAddress", SqlDbType.NVarChar, 0, "UserHostAddress");
                DataAdapter.InsertCommand.Parameters.Add("@FK_Mandant", SqlDbType.Int, 0, "FK_Mandant");
                // The three optional parameters are added only when the table has the matching
                // column, so a table without Browser or SessionId still saves; the parameter is
                // simply absent from the call.
                if (daten.Columns.Contains("FK_LogUserLogin"))
                    DataAdapter.InsertCommand.Parameters.Add("@FK_LogUserLogin", SqlDbType.Int, 0, "FK_LogUserLogin");
                if (daten.Columns.Contains("Browser"))
                    DataAdapter.InsertCommand.Parameters.Add("@Browser", SqlDbType.NVarChar, 0, "Browser");
                if (daten.Columns.Contains("SessionId"))
                    DataAdapter.InsertCommand.Parameters.Add("@SessionId", SqlDbType.NVarChar, 0, "SessionId");

                // Updates bind only the ticket id and FK_Mandant, so changes to any other column
                // of a modified row are not sent.
                DataAdapter.UpdateCommand.Parameters.Clear();
                DataAdapter.UpdateCommand.CommandText = "Base_Upd_LogTicket";
                DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.UpdateCommand.Parameters.Add("@TicketID", SqlDbType.UniqueIdentifier, 0, "TicketID");
                DataAdapter.UpdateCommand.Parameters.Add("@FK_Mandant", SqlDbType.Int, 0, "FK_Mandant");

                // Rows are routed by RowState, so unchanged rows issue no command.
                DataAdapter.Update(daten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CleanUp();
            }
        }
    }
}
