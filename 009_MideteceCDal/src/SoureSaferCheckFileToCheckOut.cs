/*
 * Runs Sel_SoureSaferCheckFileToCheckOut for the document and computer name in param[0] and
 * param[1] and the current user, and returns the result as a table named
 * SoureSaferCheckFileToCheckOut. InitUpdateCommands is empty, so no write procedures are
 * configured.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
  public class SoureSaferCheckFileToCheckOut : Dal
  {
    public SoureSaferCheckFileToCheckOut()
    {

    }

    protected override void InitUpdateCommands()
    {
    }

    public override DataTable GetDaten(string[] param)
    {
      DataTable data = new DataTable();
      try
      {

        DataAdapter.SelectCommand.Parameters.Clear();
        DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
        DataAdapter.SelectCommand.CommandText = "Sel_SoureSaferCheckFileToCheckOut";
        DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Document", param[0]);
        DataAdapter.SelectCommand.Parameters.AddWithValue("@Computername", param[1]);
        // new Guid(User) throws FormatException for a non-GUID User before the procedure runs; the
        // catch rethrows it and finally still calls CleanUp.
        DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_User", new System.Guid(User));
        DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, data);

        // SetPK is not called here, so the table receives no key from it.
        data.TableName = "SoureSaferCheckFileToCheckOut";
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
