/*
 * Loads FristManagementHist rows from Sel_FristManagementHist, filtered by the converted param[0]
 * as @FK_ID, the converted param[1] as @Modus and the instance's Sprache, and returns them as a
 * table named FristManagementHist after SetPK.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
  public class SanktionUndFristHist : Dal
  {
    public SanktionUndFristHist()
    {

    }

    public override DataTable GetDaten(string[] param)
    {
      DataTable data = new DataTable();
      try
      {
        DataAdapter.SelectCommand.Parameters.Clear();
        DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
        DataAdapter.SelectCommand.CommandText = "Sel_FristManagementHist";

        DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_ID", convert(param[0]));
        DataAdapter.SelectCommand.Parameters.AddWithValue("@Modus", convert(param[1]));
        DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);

        DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, data);

        data.TableName = "FristManagementHist";
        SetPK(data);
      }
      catch (Exception exc)
      {
        throw exc;
      }
      finally
      {
        // CleanUp sits in finally, so it runs even when the procedure call throws.
        CleanUp();
      }
      return data;
    }
  }
}
