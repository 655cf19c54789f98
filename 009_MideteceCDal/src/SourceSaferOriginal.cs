/*
 * Loads the SourceSaferOriginal rows for one document from Sel_SourceSaferOriginal, keyed by the
 * string in param[0] passed as @PK_Document, and runs SetPK on the table. InitUpdateCommands only
 * names the insert, update and delete procedures and binds no parameters.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
  public class SourceSaferOriginal : Dal
  {
    public SourceSaferOriginal()
    {

    }

    protected override void InitUpdateCommands()
    {
      DataAdapter.InsertCommand.Parameters.Clear();
      DataAdapter.InsertCommand.CommandText = "Ins_SourceSaferOriginal";
      DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
      
      DataAdapter.UpdateCommand.Parameters.Clear();
      DataAdapter.UpdateCommand.CommandText = "UP_SourceSaferOriginal";
      DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
      
      DataAdapter.DeleteCommand.Parameters.Clear();
      DataAdapter.DeleteCommand.CommandText = "Del_SourceSaferOriginal";
      DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
         
    }

    public override DataTable GetDaten(string[] param)
    {
      DataTable data = new DataTable();
      try
      {
        DataAdapter.SelectCommand.Parameters.Clear();
        DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
        DataAdapter.SelectCommand.CommandText = "Sel_SourceSaferOriginal";
        // param[0] is a string, so AddWithValue sends it as NVarChar and SQL Server converts it to
        // the procedure's parameter type; a value it cannot convert fails in the call and is
        // rethrown.
        DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Document", param[0]);
        DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, data);

        data.TableName = "SourceSaferOriginal";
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
