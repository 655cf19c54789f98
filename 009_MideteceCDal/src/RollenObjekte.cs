/*
 * Loads all rows of Sel_RollenObjekte, with no filter parameters, into a table named RollenObjekte
 * and runs SetPK on it. InitUpdateCommands is overridden empty, so no insert, update or delete
 * procedures are configured here.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
  public class RollenObjekte : Dal
  {
    public RollenObjekte()
    {

    }

    protected override void InitUpdateCommands()
    {
    }

    /// <summary>
    /// param is never read, so its length and content do not matter.
    /// </summary>
    public override DataTable GetDaten(string[] param)
    {
      DataTable data = new DataTable();
      try
      {
        DataAdapter.SelectCommand.Parameters.Clear();
        DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
        DataAdapter.SelectCommand.CommandText = "Sel_RollenObjekte";

        DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, data);

        data.TableName = "RollenObjekte";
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
