/*
 * Saves and loads AlmSoemmerungNeu rows through the inherited DataAdapter. InitUpdateCommands
 * binds the insert, update and delete commands to stored procedures by column name. GetDaten fills
 * a new table from Sel_AlmSoemmerungNeu for one pair of keys. Insert and update carry the same
 * parameters in the same order, while delete sends only the key and the user.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Midetec.Core;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
  /// <summary>
  /// Dal-Klasse um Daten aus der Tabelle [AlmSoemmerungNeu] zu holen.
	/// 
	/// namespace Midetec.eCDal
  /// </summary>
  public class AlmSoemmerungNeu : Dal
  {
    public AlmSoemmerungNeu() { }

    /// <summary>
    /// Initialisiert die Kommandos für Insert, Update und Delete
    /// und korrigiert die Parameter wo nötig
    /// </summary>
    protected override void InitUpdateCommands()
    {
      // Damit die Prozedure einen korrekten return-Wert liefern 
      // muss als erstes Statement "SET NOCOUNT OFF" gesetzt werden
      // Ist so nötig damit das TableAdapter-Update korrekt ausgeführt werden kann

      DataAdapter.InsertCommand.Parameters.Clear();
			// The parameters were cleared just before this, so a repeated call replaces the
			// earlier set instead of adding to it.
			DataAdapter.InsertCommand.CommandText = "Ins_AlmSoemmerungNeu";
      DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
      // Each parameter reads the same-named column of the row being saved, with size 0 so the size
      // follows the value.
      DataAdapter.InsertCommand.Parameters.Add("@PK_AlmSoemmerungNeu", SqlDbType.UniqueIdentifier, 0, "PK_AlmSoemmerungNeu");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Tiergruppe", SqlDbType.UniqueIdentifier, 0, "FK_Tiergruppe");
			DataAdapter.InsertCommand.Parameters.Add("@Almauftrieb", SqlDbType.DateTime, 0, "Almauftrieb");
			DataAdapter.InsertCommand.Parameters.Add("@Almabtrieb", SqlDbType.DateTime, 0, "Almabtrieb");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Alm", SqlDbType.UniqueIdentifier, 0, "FK_Alm");
			DataAdapter.InsertCommand.Parameters.Add("@Anmerkung", SqlDbType.NVarChar, 0, "Anmerkung");
			DataAdapter.InsertCommand.Parameters.Add("@Tage", SqlDbType.Int, 0, "Tage");
			// AnzahlTiere is sent as Decimal and the next four values as Float, so the row's
			// values in these columns must convert to those types or the save throws.
			DataAdapter.InsertCommand.Parameters.Add("@AnzahlTiere", SqlDbType.Decimal, 0, "AnzahlTiere");
			DataAdapter.InsertCommand.Parameters.Add("@NGesamt", SqlDbType.Float, 0, "NGesamt");
			DataAdapter.InsertCommand.Parameters.Add("@GVE", SqlDbType.Float, 0, "GVE");
			DataAdapter.InsertCommand.Parameters.Add("@DGVE", SqlDbType.Float, 0, "DGVE");
			DataAdapter.InsertCommand.Parameters.Add("@FutterbedarfInDtTS", SqlDbType.Float, 0, "FutterbedarfInDtTS");
			DataAdapter.InsertCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
			// Not bound to a column: it carries the value User has when this method runs, and
			// every row saved gets that value.
			DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
			// The procedure may return a new TimeStamp, which the adapter can write back into the
			// row.
			DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
			// For a stored procedure SqlClient passes parameters by name, so FK_KonzertSaison
			// coming last needs no matching position in the procedure.
			DataAdapter.InsertCommand.Parameters.Add("@FK_KonzertSaison", SqlDbType.UniqueIdentifier, 0, "FK_KonzertSaison");

			DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText = "UP_AlmSoemmerungNeu";
			DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
			DataAdapter.UpdateCommand.Parameters.Add("@PK_AlmSoemmerungNeu", SqlDbType.UniqueIdentifier, 0, "PK_AlmSoemmerungNeu");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Tiergruppe", SqlDbType.UniqueIdentifier, 0, "FK_Tiergruppe");
			DataAdapter.UpdateCommand.Parameters.Add("@Almauftrieb", SqlDbType.DateTime, 0, "Almauftrieb");
			DataAdapter.UpdateCommand.Parameters.Add("@Almabtrieb", SqlDbType.DateTime, 0, "Almabtrieb");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Alm", SqlDbType.UniqueIdentifier, 0, "FK_Alm");
			DataAdapter.UpdateCommand.Parameters.Add("@Anmerkung", SqlDbType.NVarChar, 0, "Anmerkung");
			DataAdapter.UpdateCommand.Parameters.Add("@Tage", SqlDbType.Int, 0, "Tage");
			DataAdapter.UpdateCommand.Parameters.Add("@AnzahlTiere", SqlDbType.Decimal, 0, "AnzahlTiere");
			DataAdapter.UpdateCommand.Parameters.Add("@NGesamt", SqlDbType.Float, 0, "NGesamt");
			DataAdapter.UpdateCommand.Parameters.Add("@GVE", SqlDbType.Float, 0, "GVE");
			DataAdapter.UpdateCommand.Parameters.Add("@DGVE", SqlDbType.Float, 0, "DGVE");
			DataAdapter.UpdateCommand.Parameters.Add("@FutterbedarfInDtTS", SqlDbType.Float, 0, "FutterbedarfInDtTS");
			DataAdapter.UpdateCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
			DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
			DataAdapter.UpdateCommand.Parameters.Add("@FK_KonzertSaison", SqlDbType.UniqueIdentifier, 0, "FK_KonzertSaison");

			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_AlmSoemmerungNeu";
			DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
			// Delete identifies the row only by its key; the user value is added as on insert and
			// update.
			DataAdapter.DeleteCommand.Parameters.Add("@PK_AlmSoemmerungNeu", SqlDbType.UniqueIdentifier, 0, "PK_AlmSoemmerungNeu");
			DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User);
		}

    /// <summary>
    /// Daten aus der Prozedur holen
    /// </summary>
    public override DataTable GetDaten(string[] param)
    {
      DataTable dt = new DataTable();
      try
      {
        // Removes parameters left on the shared select command by an earlier query.
        DataAdapter.SelectCommand.Parameters.Clear();
        DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
        DataAdapter.SelectCommand.CommandText = "Sel_AlmSoemmerungNeu";
      	// Both param entries are required: an array shorter than two throws inside the try, and
      	// CleanUp still runs in the finally.
      	DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Landwirt", param[0]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Konzertsaison", param[1]);

      	DataAccessBaseObject.FillData(DataAdapter, dt);              
        dt.TableName = "AlmSoemmerungNeu";
				// Key constraints are set only after the fill, when the table has its columns.
				SetPKConstraints(dt);        
      }
      catch (Exception ex)
      {
        throw ex;
      }
      finally
      {
        // Reached whether the fill succeeds or throws.
        CleanUp();
      }
      return dt;
    }
  }
}
