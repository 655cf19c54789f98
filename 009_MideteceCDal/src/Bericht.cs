/*
 * Reads and maintains report rows through stored procedures. GetDaten chooses one of two filters
 * depending on whether param[0] is null. InitUpdateCommands binds insert, update and delete to
 * Ins_, UP_ and Del_Bericht. On insert and update both PK_Bericht and TimeStamp are InputOutput,
 * so values produced by the procedure can flow back into the saved row.
 */
using DataAccessLayerBase;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
    public class Bericht : Dal
    {
        public Bericht()
        {
        }

        protected override void InitUpdateCommands()
        {
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_Bericht";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
            // The row's PK_Bericht is sent, and the procedure can return a key that the adapter
            // writes back, so later updates and deletes of that row use it.
            DataAdapter.InsertCommand.Parameters.Add("@PK_Bericht", SqlDbType.UniqueIdentifier, 0, "PK_Bericht").Direction = ParameterDirection.InputOutput;
            DataAdapter.InsertCommand.Parameters.Add("@Bezeichnung", SqlDbType.NVarChar, 0, "Bezeichnung");
            DataAdapter.InsertCommand.Parameters.Add("@Dateiname", SqlDbType.NVarChar, 0, "Dateiname");
            DataAdapter.InsertCommand.Parameters.Add("@StandardDrucker", SqlDbType.NVarChar, 0, "StandardDrucker");
            DataAdapter.InsertCommand.Parameters.Add("@StandardSchacht", SqlDbType.NVarChar, 0, "StandardSchacht");
            DataAdapter.InsertCommand.Parameters.Add("@ExportFormat", SqlDbType.NVarChar, 0, "ExportFormat");
            DataAdapter.InsertCommand.Parameters.Add("@AnzahlAusdruecke", SqlDbType.Int, 0, "AnzahlAusdruecke");
            DataAdapter.InsertCommand.Parameters.Add("@FK_BerichtArt", SqlDbType.UniqueIdentifier, 0, "FK_BerichtArt");
            DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            // The user value is fixed when this method runs and is the same for every row saved.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);

            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "UP_Bericht";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.UpdateCommand.Parameters.Add("@PK_Bericht", SqlDbType.UniqueIdentifier, 0, "PK_Bericht").Direction = ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.Add("@Bezeichnung", SqlDbType.NVarChar, 0, "Bezeichnung");
            DataAdapter.UpdateCommand.Parameters.Add("@Dateiname", SqlDbType.NVarChar, 0, "Dateiname");
            DataAdapter.UpdateCommand.Parameters.Add("@StandardDrucker", SqlDbType.NVarChar, 0, "StandardDrucker");
            DataAdapter.UpdateCommand.Parameters.Add("@StandardSchacht", SqlDbType.NVarChar, 0, "StandardSchacht");
            DataAdapter.UpdateCommand.Parameters.Add("@ExportFormat", SqlDbType.NVarChar, 0, "ExportFormat");
            DataAdapter.UpdateCommand.Parameters.Add("@AnzahlAusdruecke", SqlDbType.Int, 0, "AnzahlAusdruecke");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_BerichtArt", SqlDbType.UniqueIdentifier, 0, "FK_BerichtArt");
            // As on insert, the TimeStamp returned by UP_Bericht can replace the row's value.
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_Bericht";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
            // Delete sends only the report key, with no user and no TimeStamp.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_Bericht", SqlDbType.UniqueIdentifier, 0, "PK_Bericht");
        }

        public override DataTable GetDaten(string[] param)
        {
            DataTable Dtbl = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_Bericht";
                // With a report name in param[0], the select is filtered by that name and by the
                // current User rather than by a value from param.
                if (param.Length > 0 && param[0] != null)
                {
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Person", User);
                    DataAdapter.SelectCommand.Parameters.AddWithValue("@RptBezeichnung", param[0]);
                }
                // With param[0] null, only the report type in param[1] is sent. For example, {
                // null, t } gives just @FK_BerichtArt = t, while { "name" } gives @FK_Person and
                // @RptBezeichnung and skips this line.
                if (param[0] == null) DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_BerichtArt", param[1]);
                DataAccessBaseObject.FillData(DataAdapter, Dtbl);
                Dtbl.TableName = "Bericht";
                SetPK(Dtbl);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            finally
            {
                CleanUp();
            }
            return Dtbl;
        }
    }
}
