/*
 * Loads the rows of Sel_SourceSaferLocalDataSet, with no filter, into a table named
 * FileEigenschaften and runs SetPK on it. InitUpdateCommands names insert, update and delete
 * procedures for the same data but binds no parameters, so DataAdapter.Update calls them without
 * any column values.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
  public class SourceSaferLocalDataSet : Dal
  {
    public SourceSaferLocalDataSet()
    {

    }

    protected override void InitUpdateCommands()
    {
     DataAdapter.InsertCommand.Parameters.Clear();
     DataAdapter.InsertCommand.CommandText = "Ins_SourceSaferLocalDataSet";
     DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

     DataAdapter.UpdateCommand.Parameters.Clear();
     DataAdapter.UpdateCommand.CommandText = "UP_SourceSaferLocalDataSet";
     DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

     DataAdapter.DeleteCommand.Parameters.Clear();
     DataAdapter.DeleteCommand.CommandText = "Del_SourceSaferLocalDataSet";
     DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;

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
        DataAdapter.SelectCommand.CommandText = "Sel_SourceSaferLocalDataSet";
        DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, data);

        // Callers must look this table up as FileEigenschaften, which differs from the class and
        // procedure names.
        data.TableName = "FileEigenschaften";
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
