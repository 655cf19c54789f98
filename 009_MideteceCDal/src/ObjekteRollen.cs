/*
 * Reads role settings for an object, attribute and mode through Sel_ObjekteRollen and writes
 * changed rows back through InsUp_RollenAttribute. GetDaten fills the table and unlocks the four
 * flag columns for editing. InitUpdateCommands binds those same columns, plus the keys, the mode
 * link and TimeStamp, to the update parameters, so edits made in the returned table reach the
 * procedure when the adapter updates. Only the update command is configured in this class.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
    public class ObjekteRollen : Dal
    {
        public ObjekteRollen()
        {

        }

        protected override void InitUpdateCommands()
        {

            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "InsUp_RollenAttribute";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.UpdateCommand.Parameters.Add("@PK_AttributeZuRolle", SqlDbType.UniqueIdentifier, 0, "PK_AttributeZuRolle");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Rolle", SqlDbType.UniqueIdentifier, 0, "FK_Rolle");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Attribute", SqlDbType.Int, 0, "FK_Attribute");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Objekt", SqlDbType.Int, 0, "FK_Objekt");
            DataAdapter.UpdateCommand.Parameters.Add("@Visible", SqlDbType.Bit, 0, "Visible");
            DataAdapter.UpdateCommand.Parameters.Add("@Enabled", SqlDbType.Bit, 0, "Enabled");
            DataAdapter.UpdateCommand.Parameters.Add("@Required", SqlDbType.Bit, 0, "Required");
            DataAdapter.UpdateCommand.Parameters.Add("@NotSet", SqlDbType.Bit, 0, "NotSet");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_ModusZuObjekt", SqlDbType.UniqueIdentifier, 0, "FK_ModusZuObjekt");
            // The procedure may return a new TimeStamp, which the adapter can store back in the
            // row so that the next update of that row sends the current value.
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            // This value is fixed when the commands are built, so all rows in one update share the
            // same user.
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);


        }

        public override DataTable GetDaten(string[] param)
        {
            DataTable table = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_ObjekteRollen";
                // Expects three entries in param, sent as strings in this order.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Objekt", param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Attribute", param[1]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Modus", param[2]);
                DataAccessBaseObject.FillData(DataAdapter,table);
                table.TableName = "ObjekteRollen";
                
                // Fill may leave these columns read-only. Clearing the flag lets callers change
                // the four flags. If the result lacks any of these columns, the indexer returns
                // null and a NullReferenceException is thrown, which is rethrown after CleanUp.
                table.Columns["Visible"].ReadOnly = false;
                table.Columns["Enabled"].ReadOnly = false;
                table.Columns["Required"].ReadOnly = false;
                table.Columns["NotSet"].ReadOnly = false;


            }
            catch (Exception ex)
            {

                throw ex;
            }
            finally
            {
                CleanUp();
            }
            return table;
        }
    }
}
