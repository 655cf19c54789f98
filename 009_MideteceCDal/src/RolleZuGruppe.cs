/*
 * Maps group-to-role rows between a DataTable and stored procedures. GetDaten fills the rows for
 * one group from Sel_RolleZuGruppe. InitUpdateCommands wires the insert to Ins_GruppeZuRolle and
 * the delete to Del_GruppeZuRolle, binding their parameters to row columns by name, and points the
 * update at UP_Dummy with no parameters. Both methods reuse the DataAdapter inherited from Dal, so
 * each one clears a command's parameters before adding its own.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
  public class RolleZuGruppe : Dal
  {
    public RolleZuGruppe()
    {

    }

    protected override void InitUpdateCommands()
    {
      DataAdapter.InsertCommand.Parameters.Clear();
      DataAdapter.InsertCommand.CommandText = "Ins_GruppeZuRolle";
      DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
      // Each Add binds a parameter to the row column named in its last argument, so the filled
      // table must contain PK_GruppeZuRolle, FK_Gruppe and FK_Rolle under exactly these names.
      DataAdapter.InsertCommand.Parameters.Add("@PK_GruppeZuRolle", SqlDbType.UniqueIdentifier, 0, "PK_GruppeZuRolle");
      DataAdapter.InsertCommand.Parameters.Add("@FK_Gruppe", SqlDbType.Int, 0, "FK_Gruppe");
      DataAdapter.InsertCommand.Parameters.Add("@FK_Rolle", SqlDbType.UniqueIdentifier, 0, "FK_Rolle");
      // AddWithValue takes the value of User when this method runs, not for each row, so every row
      // inserted through this command sends the same user.
      DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
      // InputOutput lets the procedure send back a TimeStamp, which the adapter writes into the
      // row's TimeStamp column after the insert.
      DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
      
      DataAdapter.UpdateCommand.Parameters.Clear();
      DataAdapter.UpdateCommand.CommandText = "UP_Dummy";
      DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

      DataAdapter.DeleteCommand.Parameters.Clear();
      DataAdapter.DeleteCommand.CommandText = "Del_GruppeZuRolle";
      DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
      DataAdapter.DeleteCommand.Parameters.Add("@PK_GruppeZuRolle", SqlDbType.UniqueIdentifier, 0, "PK_GruppeZuRolle");
    }

    public override DataTable GetDaten(string[] param)
    {
      DataTable data = new DataTable();
      try
      {
        DataAdapter.SelectCommand.Parameters.Clear();
        DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
        DataAdapter.SelectCommand.CommandText = "Sel_RolleZuGruppe";

        // param[0] is sent as the group key; a null or empty array throws before the fill, and the
        // catch rethrows that exception.
        DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Gruppe", param[0]);
        DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);

        DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, data);

        data.TableName = "RolleZuGruppe";
        SetPK(data);
      }
      catch (Exception exc)
      {
        throw exc;
      }
      finally
      {
        // CleanUp sits in finally, so it runs after a successful fill and after a failed one.
        CleanUp();
      }
      return data;
    }
  }
}
