/*
 * Maps PK_DocumentZuPerson rows, loaded into a table named FileEigenschaftenPerson. GetDaten fills
 * it from Sel_SourceSaferLocalPersonen with no filter. InitUpdateCommands sends new rows to
 * Ins_SourceSaferLocalPersonen with key, FK_Document, PK_Person and Beziehungsart; changed rows go
 * to UP_SourceSaferLocalPersonen with only the key and Beziehungsart; deleted rows go to
 * Del_SourceSaferLocalPersonen with only the key.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
  public class SourceSaferLocalPersonen : Dal
  {
    public SourceSaferLocalPersonen()
    {

    }

    protected override void InitUpdateCommands()
    {
     DataAdapter.InsertCommand.Parameters.Clear();
     DataAdapter.InsertCommand.CommandText = "Ins_SourceSaferLocalPersonen";
     DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
     DataAdapter.InsertCommand.Parameters.Add("@PK_DocumentZuPerson", SqlDbType.UniqueIdentifier, 0, "PK_DocumentZuPerson");
     DataAdapter.InsertCommand.Parameters.Add("@FK_Document", SqlDbType.UniqueIdentifier, 0, "FK_Document");
     DataAdapter.InsertCommand.Parameters.Add("@PK_Person", SqlDbType.UniqueIdentifier, 0, "PK_Person");
     // @FK_ST reads the Beziehungsart column, so the table needs a Beziehungsart column and no
     // FK_ST column.
     DataAdapter.InsertCommand.Parameters.Add("@FK_ST", SqlDbType.Int, 0, "Beziehungsart");
     DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
     // Insert and update both return TimeStamp through InputOutput parameters, so after each the
     // row holds the value the procedure sent back.
     DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;

     DataAdapter.UpdateCommand.Parameters.Clear();
     DataAdapter.UpdateCommand.CommandText = "UP_SourceSaferLocalPersonen";
     DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
     // The update sends just the key and Beziehungsart, so changes to FK_Document or PK_Person in
     // a row never reach the procedure.
     DataAdapter.UpdateCommand.Parameters.Add("@PK_DocumentZuPerson", SqlDbType.UniqueIdentifier, 0, "PK_DocumentZuPerson");
     DataAdapter.UpdateCommand.Parameters.Add("@FK_ST", SqlDbType.Int, 0, "Beziehungsart");
     DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
     DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;

     DataAdapter.DeleteCommand.Parameters.Clear();
     DataAdapter.DeleteCommand.CommandText = "Del_SourceSaferLocalPersonen";
     DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
     // The delete needs only PK_DocumentZuPerson to address the row.
     DataAdapter.DeleteCommand.Parameters.Add("@PK_DocumentZuPerson", SqlDbType.UniqueIdentifier, 0, "PK_DocumentZuPerson");
    }

    public override DataTable GetDaten(string[] param)
    {
      DataTable data = new DataTable();
      try
      {

        DataAdapter.SelectCommand.Parameters.Clear();
        DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
        DataAdapter.SelectCommand.CommandText = "Sel_SourceSaferLocalPersonen";
        DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, data);

        data.TableName = "FileEigenschaftenPerson";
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
