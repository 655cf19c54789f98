/*
 * Edit-mode counterpart of the role settings. It loads rows for an object, attribute and mode from
 * Sel_ObjekteRollenEdit, sets a key on the result, and points insert, update and delete at their
 * own stored procedures. Only the update passes row values, bound column by column, so the select
 * must return PK_AttributeZuRolle, FK_Rolle, FK_Attribute, FK_Objekt, the four flags,
 * FK_ModusZuObjekt and TimeStamp.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
    public class ObjekteRollenEdit : Dal
    {
        public ObjekteRollenEdit()
        {

        }

        /// <summary>
        /// Insert and delete are cleared and left without parameters, so their procedures are
        /// called with no values from the row.
        /// </summary>
        protected override void InitUpdateCommands()
        {
            //InsertCommand
            DataAdapter.InsertCommand.Parameters.Clear();
            DataAdapter.InsertCommand.CommandText = "Ins_ObjekteRollenEdit";
            DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

            //UpdateCommand
            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "InsUp_RollenAttributeEdit";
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
            // InputOutput lets InsUp_RollenAttributeEdit hand back a new TimeStamp, which can be
            // written into the row for later updates.
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            // This value is read once here, so the same user goes with every row of one update.
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

            //DeleteCommand
            DataAdapter.DeleteCommand.Parameters.Clear();
            DataAdapter.DeleteCommand.CommandText = "Del_ObjekteRollenEdit";
            DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;

        }

        public override DataTable GetDaten(string[] param)
        {
            DataTable table = new DataTable();
            try
            {
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_ObjekteRollenEdit";
                // param must have at least three entries. A shorter array throws, and the
                // exception reaches the caller after CleanUp.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Object",param[0]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Attribut", param[1]);
                DataAdapter.SelectCommand.Parameters.AddWithValue("@Modus", param[2]);
                DataAccessBaseObject.FillData(DataAdapter,table);
                table.TableName = "ObjekteRollenEdit";
                // SetPK runs on the result. The flag columns are not unlocked as they are in
                // ObjekteRollen, so they stay as Fill left them.
                SetPK(table);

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
