/*
 * Maps SpezialgebietZuKunde rows for one FK_Kunde value. GetDaten fills them from
 * Sel_SpezialgebietZuKunde using param[0] as @FK_Kunde, the instance's Sprache and param[1] as
 * @FK_Client, then calls SetPKConstraints. Inserts go to Ins_SpezialgebietZuKunde with key,
 * FK_Kunde, FK_ST and user; updates go to UP_SpezialgebietZuKunde with the JaNein and Del flags;
 * the delete command is Del_Dummy with no parameters.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
  public class SpezialgebietZuKunde : Dal
  {
    public SpezialgebietZuKunde()
    {

    }

    protected override void InitUpdateCommands()
    {
      DataAdapter.InsertCommand.Parameters.Clear();
      DataAdapter.InsertCommand.CommandText = "Ins_SpezialgebietZuKunde";
      DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
      DataAdapter.InsertCommand.Parameters.Add("@PK_SpezialgebietZuKunde", SqlDbType.UniqueIdentifier, 0, "PK_SpezialgebietZuKunde");
      DataAdapter.InsertCommand.Parameters.Add("@FK_Kunde", SqlDbType.UniqueIdentifier, 0, "FK_Kunde");
      DataAdapter.InsertCommand.Parameters.Add("@FK_ST", SqlDbType.Int, 0, "FK_ST");
      DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
      DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);

      DataAdapter.UpdateCommand.Parameters.Clear();
      DataAdapter.UpdateCommand.CommandText = "UP_SpezialgebietZuKunde";
      DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
      // The update sends FK_Kunde and FK_ST but not PK_SpezialgebietZuKunde, so the procedure only
      // sees that key pair together with the JaNein flag.
      DataAdapter.UpdateCommand.Parameters.Add("@JaNein", SqlDbType.Bit, 0, "JaNein");
      DataAdapter.UpdateCommand.Parameters.Add("@FK_Kunde", SqlDbType.UniqueIdentifier, 0, "FK_Kunde");
      DataAdapter.UpdateCommand.Parameters.Add("@FK_ST", SqlDbType.Int, 0, "FK_ST");
      DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
      DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
      // Del is InputOutput, so whatever the procedure returns in it is written back into the row's
      // Del column after the update, as TimeStamp is.
      DataAdapter.UpdateCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del").Direction = ParameterDirection.InputOutput;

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
        DataAdapter.SelectCommand.CommandText = "Sel_SpezialgebietZuKunde";

        // Both param[0] and param[1] are read, so the array needs at least two entries.
        DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Kunde", param[0]);
        DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);
        DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Client", param[1]);



        DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, data);

        data.TableName = "SpezialgebietZuKunde";
        // SetPKConstraints is called here where the other loaders call SetPK.
        SetPKConstraints(data);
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
