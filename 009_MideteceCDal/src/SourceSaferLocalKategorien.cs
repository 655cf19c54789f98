/*
 * Reads and writes SourceSaferLocalKategorien rows, kept in a table named Kategorien. GetDaten
 * fills it from Sel_SourceSaferLocalKategorien without filters. InitUpdateCommands sends new and
 * changed rows to Ins_SourceSaferLocalKategorien and UP_SourceSaferLocalKategorien with the same
 * three column-bound parameters, PK_Document, checked and PK_ST, plus the user; delete points at
 * Del_SourceSaferLocalKategorien with no parameters.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
  public class SourceSaferLocalKategorien : Dal
  {
    public SourceSaferLocalKategorien()
    {

    }

    protected override void InitUpdateCommands()
    {
      DataAdapter.InsertCommand.Parameters.Clear();
      DataAdapter.InsertCommand.CommandText = "Ins_SourceSaferLocalKategorien";
      DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
      DataAdapter.InsertCommand.Parameters.Add("@PK_Document", SqlDbType.UniqueIdentifier, 0, "PK_Document");
      DataAdapter.InsertCommand.Parameters.Add("@checked", SqlDbType.Int, 0, "checked");
      DataAdapter.InsertCommand.Parameters.Add("@PK_ST", SqlDbType.Int, 0, "PK_ST");
      // The insert passes User as it is, while the update converts it to a Guid first, so the two
      // commands may send @FK_User with different SQL types.
      DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);

      DataAdapter.UpdateCommand.Parameters.Clear();
      DataAdapter.UpdateCommand.CommandText = "UP_SourceSaferLocalKategorien";
      DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
      DataAdapter.UpdateCommand.Parameters.Add("@PK_Document", SqlDbType.UniqueIdentifier, 0, "PK_Document");
      DataAdapter.UpdateCommand.Parameters.Add("@checked", SqlDbType.Int, 0, "checked");
      DataAdapter.UpdateCommand.Parameters.Add("@PK_ST", SqlDbType.Int, 0, "PK_ST");
      // new Guid(User) throws FormatException if User is not a valid GUID string and
      // ArgumentNullException if it is null, and it does so while the commands are being set up,
      // before any row is sent.
      DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", new System.Guid(User));

      DataAdapter.DeleteCommand.Parameters.Clear();
      DataAdapter.DeleteCommand.CommandText = "Del_SourceSaferLocalKategorien";
      DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;

    }

    public override DataTable GetDaten(string[] param)
    {
      DataTable data = new DataTable();
      try
      {

        DataAdapter.SelectCommand.Parameters.Clear();
        DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
        // No parameter is added, so every row the procedure returns lands in the table.
        DataAdapter.SelectCommand.CommandText = "Sel_SourceSaferLocalKategorien";
        DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, data);

        data.TableName = "Kategorien";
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
