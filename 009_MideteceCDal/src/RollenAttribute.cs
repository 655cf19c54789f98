/*
 * Reads and writes the attribute settings stored for one role. GetDaten fills a table from
 * Sel_RollenAttribute for the role key in param[0]. InitUpdateCommands sends changed rows to
 * InsUp_RollenAttribute with the key, role, attribute, object, Visible and Enabled flags,
 * TimeStamp and user. Insert and delete are set to Ins_Dummy and Del_Dummy with no parameters, so
 * only the update command carries row values.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
  public class RollenAttribute : Dal
  {
    public RollenAttribute()
    {

    }

    protected override void InitUpdateCommands()
    {
      DataAdapter.InsertCommand.Parameters.Clear();
      DataAdapter.InsertCommand.CommandText = "Ins_Dummy";
      DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

      DataAdapter.UpdateCommand.Parameters.Clear();
      DataAdapter.UpdateCommand.CommandText = "InsUp_RollenAttribute";
      DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
      
      // Parameters bind by source column, so each of these column names must exist in the table
      // GetDaten returns before DataAdapter.Update can fill them.
      DataAdapter.UpdateCommand.Parameters.Add("@PK_AttributeZuRolle", SqlDbType.UniqueIdentifier, 0, "PK_AttributeZuRolle");
      DataAdapter.UpdateCommand.Parameters.Add("@FK_Rolle", SqlDbType.UniqueIdentifier, 0, "FK_Rolle");
      DataAdapter.UpdateCommand.Parameters.Add("@FK_Attribute", SqlDbType.Int, 0, "FK_Attribute");
      DataAdapter.UpdateCommand.Parameters.Add("@FK_Objekt", SqlDbType.Int, 0, "FK_Objekt");
      DataAdapter.UpdateCommand.Parameters.Add("@Visible", SqlDbType.Bit, 0, "Visible");
      DataAdapter.UpdateCommand.Parameters.Add("@Enabled", SqlDbType.Bit, 0, "Enabled");
      // The procedure can return a new TimeStamp through this InputOutput parameter, and the
      // adapter copies it back into the updated row.
      DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
      // User is captured when this method runs, not when each row is sent.
      DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

      DataAdapter.DeleteCommand.Parameters.Clear();
      DataAdapter.DeleteCommand.CommandText = "Del_Dummy";
      DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;

    }

    public override DataTable GetDaten(string[] param)
    {
      DataTable data = new DataTable();
      try
      {
        DataAdapter.SelectCommand.Parameters.Clear();
        DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
        DataAdapter.SelectCommand.CommandText = "Sel_RollenAttribute";

        // Only the role key is passed here; this select gets no @Sprache parameter.
        DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Rolle", param[0]);

        DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, data);

        data.TableName = "RollenAttribute";
        SetPK(data);
      }
      catch (Exception exc)
      {
        throw exc;
      }
      finally
      {
        CleanUp();
      }
      return data;
    }
  }
}
