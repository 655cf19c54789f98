using System;
using System.Data;
using System.Data.SqlClient;
using Midetec.Core;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
	/// <summary>
	/// Dal-Klasse um Daten aus der Tabelle [Aktenlauf] zu holen.
	/// Die Tabelle enthält die gesetzlich vorgeschriebene Registrierung 
	/// aller Bewegungen/Kontaktaufnahmen mit dem Konsumenten
	/// 
	/// namespace Midetec.eCDal
	/// </summary>
	public class Aktenlauf : Dal
	{
		public Aktenlauf() { }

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
			// Aktenlauf records the legally required contact log. Rows are written only through
			// these three procedures.
			DataAdapter.InsertCommand.CommandText = "Ins_Aktenlauf";
			DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
			DataAdapter.InsertCommand.Parameters.Add("@PK_Aktenlauf", SqlDbType.UniqueIdentifier, 0, "PK_Aktenlauf");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Person", SqlDbType.UniqueIdentifier, 0, "FK_Person");
			DataAdapter.InsertCommand.Parameters.Add("@Datum", SqlDbType.DateTime, 0, "Datum");
			DataAdapter.InsertCommand.Parameters.Add("@FK_PersonStandort", SqlDbType.UniqueIdentifier, 0, "FK_PersonStandort");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Taetigkeit", SqlDbType.Int, 0, "FK_Taetigkeit");
			DataAdapter.InsertCommand.Parameters.Add("@Anmerkung", SqlDbType.VarChar, 0, "Anmerkung");
			DataAdapter.InsertCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
			DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
			// Parameters are bound by name for stored procedures, so placing TimeStamp after
			// FK_User does not matter. It is still returned into the row after each save.
			DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;

			DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText = "UP_Aktenlauf";
			DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
			DataAdapter.UpdateCommand.Parameters.Add("@PK_Aktenlauf", SqlDbType.UniqueIdentifier, 0, "PK_Aktenlauf");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Person", SqlDbType.UniqueIdentifier, 0, "FK_Person");
			DataAdapter.UpdateCommand.Parameters.Add("@Datum", SqlDbType.DateTime, 0, "Datum");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_PersonStandort", SqlDbType.UniqueIdentifier, 0, "FK_PersonStandort");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Taetigkeit", SqlDbType.Int, 0, "FK_Taetigkeit");
			DataAdapter.UpdateCommand.Parameters.Add("@Anmerkung", SqlDbType.VarChar, 0, "Anmerkung");
			DataAdapter.UpdateCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
			DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;

			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_Aktenlauf";
			DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
			// Deleting sends only the key and the user, so the procedure decides whether the row
			// is removed or only marked.
			DataAdapter.DeleteCommand.Parameters.Add("@PK_Aktenlauf", SqlDbType.UniqueIdentifier, 0, "PK_Aktenlauf");
			DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User);
		}

		/// <summary>
		/// Lädt die Aktenlauf-Einträge einer Person für das gewählte Jahr in eine neue Table. 
		/// </summary>
		/// <returns>Die befüllte Datatable. Name der Tabelle=Aktenlauf</returns>
		public override DataTable GetDaten(string[] param)
		{
			DataTable dt = new DataTable();
			try
			{
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_Aktenlauf";
				// param[0] is the person and param[1] the selected year. Both are required, or the
				// array index throws.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Person", param[0]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@SelJahr", param[1]);
				DataAccessBaseObject.FillData(DataAdapter, dt);
				dt.TableName = "Aktenlauf";

				// The primary key is set after the fill so rows can be found by key and saved
				// back.
				SetPK(dt);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				CleanUp();
			}
			return dt;
		}
	}
}
