/*
 * Reads the visit rows for a ticket, and binds insert, update and delete stored procedures so that
 * changed rows can be written back through the shared adapter. GetDaten fills a table named
 * VisitZuTicket. InitUpdateCommands binds each command's parameters to the table's columns, so an
 * adapter Update routes added, modified and deleted rows to the matching procedure. TimeStamp
 * travels both ways on insert and update.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace DataAccessLayerBase.Authentication
{
    public class VisitZuTicket : DataAccessBaseObject
    {
        #region GetMethods
        public override DataTable GetDaten(string[] param)
        {
            DataTable tabVisitZuTicket = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Base_Sel_VisitZuTicket";
                // Only param[0] is read and any extra entries are ignored; an empty array throws
                // before Fill, and CleanUp still runs.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@TicketID", convert(param[0]));
                DataAdapter.Fill(tabVisitZuTicket);
                tabVisitZuTicket.TableName = "VisitZuTicket";
                setPK(tabVisitZuTicket);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CleanUp();
            }
            return (tabVisitZuTicket);
        }
        /// <summary>
        /// Insert writes new visit rows; update and delete bind the row values and key they need.
        /// </summary>
        protected override void InitUpdateCommands()
        {
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Base_Ins_VisitZuTicket";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.InsertCommand.Parameters.Add("@PK_VisitZuTicket", SqlDbType.UniqueIdentifier, 0, "PK_VisitZuTicket");
            DataAdapter.InsertCommand.Parameters.Add("@TicketID", SqlDbType.UniqueIdentifier, 0, "TicketID");
            DataAdapter.InsertCommand.Parameters.Add("@scope", SqlDbType.NVarChar, 0, "scope");
            DataAdapter.InsertCommand.Parameters.Add("@VisitTime", SqlDbType.DateTime, 0, "VisitTime");
            // InputOutput sends the row's TimeStamp and also takes the value the procedure
            // returns. Because the parameter is bound to the TimeStamp column, the adapter writes
            // that value back into the row after the insert.
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;

            // Modified rows reach the procedure with their row values bound.
            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "Base_Upd_VisitZuTicket";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.UpdateCommand.Parameters.Add("@PK_VisitZuTicket", SqlDbType.UniqueIdentifier, 0, "PK_VisitZuTicket");
            DataAdapter.UpdateCommand.Parameters.Add("@TicketID", SqlDbType.UniqueIdentifier, 0, "TicketID");
            DataAdapter.UpdateCommand.Parameters.Add("@scope", SqlDbType.NVarChar, 0, "scope");
            DataAdapter.UpdateCommand.Parameters.Add("@VisitTime", SqlDbType.DateTime, 0, "VisitTime");
            // The same round trip applies on update, so after each save the row holds whatever
            // TimeStamp the procedure returned.
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;

            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Base_Del_VisitZuTicket";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
            // A deleted row has no current version to read, so the key is taken from
            // DataRowVersion.Original; reading the current value of a deleted row would throw.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_VisitZuTicket", SqlDbType.UniqueIdentifier, 0, "PK_VisitZuTicket").SourceVersion = DataRowVersion.Original;
        }
        #endregion
    }
}
