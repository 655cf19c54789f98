/*
 * Loads and saves rows that link an order-to-work-package record with an order-to-activity record,
 * using stored procedures. InitUpdateCommands points the inherited adapter's insert, update and
 * delete commands at their procedures and binds most parameters to like-named row columns, so the
 * adapter fills them from each changed row. GetDaten reuses the same adapter's select command to
 * fill a new table for one FK_Auftrag value. It then names the table and passes it to SetPK, and
 * it calls CleanUp in a finally block whether the fill succeeds or throws.
 */
using System;
using System.Data;
using Midetec.Core;

namespace Midetec.eCDal
{
    public class ArbeitspaketZuTaetigkeit : Dal
    {
        public ArbeitspaketZuTaetigkeit() { }

        protected override void InitUpdateCommands()
        {
            // Each command's parameters are cleared before they are added, so a repeated call
            // rebuilds the list instead of adding every name a second time.
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_ArbeitspaketZuTaetigkeit";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.InsertCommand.Parameters.Add("@PK_ArbeitspaketZuTaetigkeit", SqlDbType.UniqueIdentifier, 0, "PK_ArbeitspaketZuTaetigkeit");
            DataAdapter.InsertCommand.Parameters.Add("@FK_AuftragZuArbeitspaket", SqlDbType.UniqueIdentifier, 0, "FK_AuftragZuArbeitspaket");
            DataAdapter.InsertCommand.Parameters.Add("@FK_AuftragZuTaetigkeit", SqlDbType.UniqueIdentifier, 0, "FK_AuftragZuTaetigkeit");
            // InputOutput sends the row's TimeStamp and lets the adapter write the value the
            // procedure returns back into that column after the insert.
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            // @FK_User takes the User value instead of a row column, so every row sent with this
            // command carries the same user.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
            DataAdapter.InsertCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");

            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "Up_ArbeitspaketZuTaetigkeit";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.UpdateCommand.Parameters.Add("@PK_ArbeitspaketZuTaetigkeit", SqlDbType.UniqueIdentifier, 0, "PK_ArbeitspaketZuTaetigkeit");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_AuftragZuArbeitspaket", SqlDbType.UniqueIdentifier, 0, "FK_AuftragZuArbeitspaket");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_AuftragZuTaetigkeit", SqlDbType.UniqueIdentifier, 0, "FK_AuftragZuTaetigkeit");
            // TaetAbgeschlossen is sent only on update; the insert command has no parameter for
            // it.
            DataAdapter.UpdateCommand.Parameters.Add("@TaetAbgeschlossen", SqlDbType.Bit, 0, "TaetAbgeschlossen");
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");

            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_ArbeitspaketZuTaetigkeit";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
            // A delete passes only the key and the user; no TimeStamp or Del value is sent.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_ArbeitspaketZuTaetigkeit", SqlDbType.UniqueIdentifier, 0, "PK_ArbeitspaketZuTaetigkeit");
            DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User);
        }
        
        public override DataTable GetDaten(string[] param)
        {
            var tbl = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_ArbeitspaketZuTaetigkeit";

                // param must hold at least one element, and param[0] is sent as a string; if it is
                // null, the parameter value is null rather than DBNull.Value.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Auftrag", param[0]);

                // The table is named and passed to SetPK only after FillData returns; if FillData
                // throws, the exception is rethrown and the finally block still runs CleanUp.
                DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, tbl);
                tbl.TableName = "ArbeitspaketZuTaetigkeit";
                SetPK(tbl);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CleanUp();
            }
            return tbl;
        }
    }
}
