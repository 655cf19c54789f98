/*
 * Maps SourceSaferCopy document rows to stored procedures. GetDaten fills the whole table from
 * Sel_SourceSaferCopy with no filter. InitUpdateCommands binds Ins_SourceSaferCopy to the row's
 * columns, from key and file data to checkout state and icon, and points update and delete at
 * UP_SourceSaferCopy and Del_SourceSaferCopy without adding parameters. Both methods work on the
 * shared DataAdapter, so each clears a command's parameters before configuring it.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
  public class SourceSaferCopy : Dal
  {
    public SourceSaferCopy()
    {

    }

    protected override void InitUpdateCommands()
    {
      DataAdapter.InsertCommand.Parameters.Clear();
      DataAdapter.InsertCommand.CommandText = "Ins_SourceSaferCopy";
      DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
      DataAdapter.InsertCommand.Parameters.Add("@PK_Document", SqlDbType.UniqueIdentifier, 0, "PK_Document");
      DataAdapter.InsertCommand.Parameters.Add("@FK_Objekt", SqlDbType.UniqueIdentifier, 0, "FK_Objekt");
      DataAdapter.InsertCommand.Parameters.Add("@FK_Person", SqlDbType.UniqueIdentifier, 0, "FK_Person");
      // Size 0 on these NVarChar parameters fixes no length, so SqlClient infers the size from
      // each value it sends.
      DataAdapter.InsertCommand.Parameters.Add("@Filename", SqlDbType.NVarChar, 0, "Filename");
      DataAdapter.InsertCommand.Parameters.Add("@UNCPfad", SqlDbType.NVarChar, 0, "UNCPfad");
      DataAdapter.InsertCommand.Parameters.Add("@FileSize", SqlDbType.Int, 0, "FileSize");
      DataAdapter.InsertCommand.Parameters.Add("@ContentType", SqlDbType.NVarChar, 0, "ContentType");
      DataAdapter.InsertCommand.Parameters.Add("@Anmerkung", SqlDbType.NVarChar, 0, "Anmerkung");
      DataAdapter.InsertCommand.Parameters.Add("@CheckedOut", SqlDbType.Int, 0, "CheckedOut");
      DataAdapter.InsertCommand.Parameters.Add("@FK_PersonCheckedOutUser", SqlDbType.UniqueIdentifier, 0, "FK_PersonCheckedOutUser");
      DataAdapter.InsertCommand.Parameters.Add("@CheckedOutUserComputername", SqlDbType.NVarChar, 0, "CheckedOutUserComputername");
      DataAdapter.InsertCommand.Parameters.Add("@DigitalerAkt", SqlDbType.Bit, 0, "DigitalerAkt");
      DataAdapter.InsertCommand.Parameters.Add("@Aenderungsdatum", SqlDbType.DateTime, 0, "Aenderungsdatum");
      DataAdapter.InsertCommand.Parameters.Add("@Systemfileart", SqlDbType.Int, 0, "Systemfileart");
      // User is captured once when this method runs, so every inserted row sends the same user.
      DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
      // The TimeStamp returned by the insert procedure is written back into the row, so after
      // Update the table holds the stored value.
      DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
      // @FK_Icon16 follows @TimeStamp, but for a stored procedure SqlClient passes parameters by
      // name, so their order does not matter.
      DataAdapter.InsertCommand.Parameters.Add("@FK_Icon16", SqlDbType.UniqueIdentifier, 0, "FK_Icon16");

      // Update and delete get a procedure name but no parameters, so those procedures are called
      // without any row values.
      DataAdapter.UpdateCommand.Parameters.Clear();
      DataAdapter.UpdateCommand.CommandText = "UP_SourceSaferCopy";
      DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

      DataAdapter.DeleteCommand.Parameters.Clear();
      DataAdapter.DeleteCommand.CommandText = "Del_SourceSaferCopy";
      DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;

    }

    public override DataTable GetDaten(string[] param)
    {
      DataTable data = new DataTable();
      try
      {
        DataAdapter.SelectCommand.Parameters.Clear();
        DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
        DataAdapter.SelectCommand.CommandText = "Sel_SourceSaferCopy";
        // No parameter is added, so the table receives every row the procedure returns.
        DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, data);

        data.TableName = "SourceSaferCopy";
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
