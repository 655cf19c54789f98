/*
 * Maps one person's address rows between a DataTable and stored procedures through the inherited
 * DataAdapter. GetDaten fills a table from Sel_Adresse. InitUpdateCommands binds the adapter's
 * insert, update and delete commands to Ins_Adresse, UP_Adresse and Del_Adresse by column name.
 * GetAdressHilfeDaten runs a separate lookup procedure into its own keyed table. All of them reuse
 * the same adapter, so each clears the parameters of the command it sets before adding its own,
 * and SetAdressePK prepares a filled table for editing.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Midetec.Core;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
	/// <summary>
	/// Dal-Klasse um Daten aus der Tabelle [Adresse] zu holen.
	/// Die Tabelle enthält die Stammdaten zu Benutzern und Adressen
	/// Ist nur für Benutzeranlage, nicht für Empfängeradressen
	/// 
	/// namespace Midetec.eCDal
	/// </summary>
	public class Adresse: Dal
	{
		public Adresse() { }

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
			DataAdapter.InsertCommand.CommandText = "Ins_Adresse";
			DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
			// Each column-bound parameter takes its value from the named column of the row being
			// saved; size 0 lets the size be inferred from the value, so strings are not cut to a
			// fixed length.
			DataAdapter.InsertCommand.Parameters.Add("@PK_Adresse", SqlDbType.UniqueIdentifier, 0, "PK_Adresse");
			// Only this parameter is set to read the row's Original version; every other parameter
			// in this file keeps the default Current version.
			DataAdapter.InsertCommand.Parameters[0].SourceVersion = DataRowVersion.Original;
			DataAdapter.InsertCommand.Parameters.Add("@FK_Person", SqlDbType.UniqueIdentifier, 0, "FK_Person");
			// FK_AdresseFremd and FK_PersonFremd are sent on insert only; the update command has
			// no parameters for them, so later changes to these columns are not passed to
			// UP_Adresse.
			DataAdapter.InsertCommand.Parameters.Add("@FK_AdresseFremd", SqlDbType.UniqueIdentifier, 0, "FK_AdresseFremd");
			DataAdapter.InsertCommand.Parameters.Add("@FK_PersonFremd", SqlDbType.UniqueIdentifier, 0, "FK_PersonFremd");
			DataAdapter.InsertCommand.Parameters.Add("@Bezeichnung", SqlDbType.NVarChar, 0, "Bezeichnung");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Adressart", SqlDbType.Int, 0, "FK_Adressart");
			DataAdapter.InsertCommand.Parameters.Add("@FK_ZustellService", SqlDbType.Int, 0, "FK_ZustellService");
			DataAdapter.InsertCommand.Parameters.Add("@Strasse", SqlDbType.NVarChar, 0, "Strasse");
			DataAdapter.InsertCommand.Parameters.Add("@Strasse2", SqlDbType.NVarChar, 0, "Strasse2");
			DataAdapter.InsertCommand.Parameters.Add("@PK_PLZ", SqlDbType.Int, 0, "PK_PLZ");
			DataAdapter.InsertCommand.Parameters.Add("@PLZ", SqlDbType.NVarChar, 0, "PLZ");
			DataAdapter.InsertCommand.Parameters.Add("@INECode", SqlDbType.Int, 0, "INECode");
			DataAdapter.InsertCommand.Parameters.Add("@Ort", SqlDbType.NVarChar, 0, "Ort");
			DataAdapter.InsertCommand.Parameters.Add("@Gemeinde", SqlDbType.NVarChar, 0, "Gemeinde");
			DataAdapter.InsertCommand.Parameters.Add("@Bezirk", SqlDbType.NVarChar, 0, "Bezirk");
			DataAdapter.InsertCommand.Parameters.Add("@Bundesland", SqlDbType.NVarChar, 0, "Bundesland");
			DataAdapter.InsertCommand.Parameters.Add("@Land", SqlDbType.NVarChar, 0, "Land");
			DataAdapter.InsertCommand.Parameters.Add("@Wegbeschreibung", SqlDbType.NText, 0, "Wegbeschreibung");
			DataAdapter.InsertCommand.Parameters.Add("@GpsXGrad", SqlDbType.Int, 0, "GpsXGrad");
			DataAdapter.InsertCommand.Parameters.Add("@GpsXMin", SqlDbType.Int, 0, "GpsXMin");
			DataAdapter.InsertCommand.Parameters.Add("@GpsXSec", SqlDbType.Int, 0, "GpsXSec");
			DataAdapter.InsertCommand.Parameters.Add("@GpsYGrad", SqlDbType.Int, 0, "GpsYGrad");
			DataAdapter.InsertCommand.Parameters.Add("@GpsYMin", SqlDbType.Int, 0, "GpsYMin");
			DataAdapter.InsertCommand.Parameters.Add("@GpsYSec", SqlDbType.Int, 0, "GpsYSec");
			DataAdapter.InsertCommand.Parameters.Add("@GisXGrad", SqlDbType.Int, 0, "GisXGrad");
			DataAdapter.InsertCommand.Parameters.Add("@GisXMin", SqlDbType.Int, 0, "GisXMin");
			DataAdapter.InsertCommand.Parameters.Add("@GisXSec", SqlDbType.Int, 0, "GisXSec");
			DataAdapter.InsertCommand.Parameters.Add("@GisYGrad", SqlDbType.Int, 0, "GisYGrad");
			DataAdapter.InsertCommand.Parameters.Add("@GisYMin", SqlDbType.Int, 0, "GisYMin");
			DataAdapter.InsertCommand.Parameters.Add("@GisYSec", SqlDbType.Int, 0, "GisYSec");
			DataAdapter.InsertCommand.Parameters.Add("@Standard", SqlDbType.Bit, 0, "Standard");
			DataAdapter.InsertCommand.Parameters.Add("@ZuHanden", SqlDbType.NVarChar, 0, "ZuHanden");
			DataAdapter.InsertCommand.Parameters.Add("@ZH", SqlDbType.Bit, 0, "ZH");
			DataAdapter.InsertCommand.Parameters.Add("@FK_STRegion", SqlDbType.Int, 0, "FK_STRegion");
			DataAdapter.InsertCommand.Parameters.Add("@Latitude", SqlDbType.Decimal, 0, "Latitude");
			DataAdapter.InsertCommand.Parameters.Add("@Longitude", SqlDbType.Decimal, 0, "Longitude");
			DataAdapter.InsertCommand.Parameters.Add("@Accuracy", SqlDbType.Decimal, 0, "Accuracy");
			DataAdapter.InsertCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
			// InputOutput sends the row's TimeStamp and lets the procedure return a new one, which
			// the adapter can copy back into the row after the insert.
			DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
			// Not bound to a column: it holds the value User has when this method runs, and that
			// same value goes with every row saved until the commands are set up again.
			DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);

			DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText = "UP_Adresse";
			DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
			// The update list follows the insert list in the same order, without the two Fremd
			// columns, and here the key uses the default Current row version.
			DataAdapter.UpdateCommand.Parameters.Add("@PK_Adresse", SqlDbType.UniqueIdentifier, 0, "PK_Adresse");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Person", SqlDbType.UniqueIdentifier, 0, "FK_Person");
			DataAdapter.UpdateCommand.Parameters.Add("@Bezeichnung", SqlDbType.NVarChar, 0, "Bezeichnung");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Adressart", SqlDbType.Int, 0, "FK_Adressart");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_ZustellService", SqlDbType.Int, 0, "FK_ZustellService");
			DataAdapter.UpdateCommand.Parameters.Add("@Strasse", SqlDbType.NVarChar, 0, "Strasse");
			DataAdapter.UpdateCommand.Parameters.Add("@Strasse2", SqlDbType.NVarChar, 0, "Strasse2");
			DataAdapter.UpdateCommand.Parameters.Add("@PK_PLZ", SqlDbType.Int, 0, "PK_PLZ");
			DataAdapter.UpdateCommand.Parameters.Add("@PLZ", SqlDbType.NVarChar, 0, "PLZ");
			DataAdapter.UpdateCommand.Parameters.Add("@INECode", SqlDbType.Int, 0, "INECode");
			DataAdapter.UpdateCommand.Parameters.Add("@Ort", SqlDbType.NVarChar, 0, "Ort");
			DataAdapter.UpdateCommand.Parameters.Add("@Gemeinde", SqlDbType.NVarChar, 0, "Gemeinde");
			DataAdapter.UpdateCommand.Parameters.Add("@Bezirk", SqlDbType.NVarChar, 0, "Bezirk");
			DataAdapter.UpdateCommand.Parameters.Add("@Bundesland", SqlDbType.NVarChar, 0, "Bundesland");
			DataAdapter.UpdateCommand.Parameters.Add("@Land", SqlDbType.NVarChar, 0, "Land");
			DataAdapter.UpdateCommand.Parameters.Add("@Wegbeschreibung", SqlDbType.NText, 0, "Wegbeschreibung");
			DataAdapter.UpdateCommand.Parameters.Add("@GpsXGrad", SqlDbType.Int, 0, "GpsXGrad");
			DataAdapter.UpdateCommand.Parameters.Add("@GpsXMin", SqlDbType.Int, 0, "GpsXMin");
			DataAdapter.UpdateCommand.Parameters.Add("@GpsXSec", SqlDbType.Int, 0, "GpsXSec");
			DataAdapter.UpdateCommand.Parameters.Add("@GpsYGrad", SqlDbType.Int, 0, "GpsYGrad");
			DataAdapter.UpdateCommand.Parameters.Add("@GpsYMin", SqlDbType.Int, 0, "GpsYMin");
			DataAdapter.UpdateCommand.Parameters.Add("@GpsYSec", SqlDbType.Int, 0, "GpsYSec");
			DataAdapter.UpdateCommand.Parameters.Add("@GisXGrad", SqlDbType.Int, 0, "GisXGrad");
			DataAdapter.UpdateCommand.Parameters.Add("@GisXMin", SqlDbType.Int, 0, "GisXMin");
			DataAdapter.UpdateCommand.Parameters.Add("@GisXSec", SqlDbType.Int, 0, "GisXSec");
			DataAdapter.UpdateCommand.Parameters.Add("@GisYGrad", SqlDbType.Int, 0, "GisYGrad");
			DataAdapter.UpdateCommand.Parameters.Add("@GisYMin", SqlDbType.Int, 0, "GisYMin");
			DataAdapter.UpdateCommand.Parameters.Add("@GisYSec", SqlDbType.Int, 0, "GisYSec");
			DataAdapter.UpdateCommand.Parameters.Add("@Standard", SqlDbType.Bit, 0, "Standard");
			DataAdapter.UpdateCommand.Parameters.Add("@ZuHanden", SqlDbType.NVarChar, 0, "ZuHanden");
			DataAdapter.UpdateCommand.Parameters.Add("@ZH", SqlDbType.Bit, 0, "ZH");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_STRegion", SqlDbType.Int, 0, "FK_STRegion");
			DataAdapter.UpdateCommand.Parameters.Add("@Latitude", SqlDbType.Decimal, 0, "Latitude");
			DataAdapter.UpdateCommand.Parameters.Add("@Longitude", SqlDbType.Decimal, 0, "Longitude");
			DataAdapter.UpdateCommand.Parameters.Add("@Accuracy", SqlDbType.Decimal, 0, "Accuracy");
			DataAdapter.UpdateCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
			DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_Adresse";
			DataAdapter.DeleteCommand.Parameters.Add("@PK_Adresse", SqlDbType.UniqueIdentifier, 0, "PK_Adresse");
			DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User);
		}

		/// <summary>
		/// Lädt die Daten von Dataset in eine neue Table. 
		/// </summary>
		/// <returns>Die befüllte Datatable. Name der Tabelle=Adresse</returns>
		public override DataTable GetDaten(string[] param)
		{
			DataTable dt = new DataTable();
			try
			{
				// The select command is shared with GetAdressHilfeDaten, so parameters from the
				// previous query are removed first.
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_Adresse";
				// param must hold at least one entry; a null or empty array throws here, inside
				// the try, so CleanUp is still reached.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Person", param[0]);
				// The second entry is optional: with one entry the procedure gets three
				// parameters, with two it also gets @SpracheRechnung, and entries past the second
				// are ignored.
				if (param.Length > 1)
					DataAdapter.SelectCommand.Parameters.AddWithValue("@SpracheRechnung", param[1]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_User", User);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);

				DataAccessBaseObject.FillData(DataAdapter, dt);
				// Key constraints are applied only after the fill, once the table has its columns.
				SetPKConstraints(dt);
				dt.TableName = "Adresse";

				// Bundesland muss änderbar sein
				dt.Columns["Bundesland"].ReadOnly = false;
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				// Runs after a successful load and after an exception alike, so CleanUp is reached
				// on both paths.
				CleanUp();
			}
			return dt;
		}

		/// <summary>
		/// Macht alle Spalten außer der ersten beschreibbar und setzt Standardwerte
		/// für Text- und Datumsspalten
		/// </summary>
		public void SetAdressePK(DataTable dt)
		{
			// An empty table throws here, because column 0 is read before the loop starts.
			string dataType = dt.Columns[0].DataType.ToString();
			// Starting at 1 leaves the first column as it was: it keeps its ReadOnly setting and
			// gets no default.
			for (int i = 1; i < dt.Columns.Count; i++)
			{
				dataType = dt.Columns[i].DataType.ToString();
				dt.Columns[i].ReadOnly = false;
				// Types are matched by full type name; for example, with a Guid key, a string
				// Strasse and a bool Standard, Strasse becomes writable with default "", Standard
				// becomes writable with no default, and the key is unchanged.
				switch (dataType)
				{
					case "System.String":
						dt.Columns[i].DefaultValue = "";
						break;
					case "System.DateTime":
						// DateTime.Today is read once at this call, so rows added on a later day
						// still default to this call's date at midnight.
						dt.Columns[i].DefaultValue = DateTime.Today;
						break;
				}
			}
		}

		/// <summary>
		/// Returns the lookup result as table AdressHilfe keyed on its first column; a null string
		/// argument leaves its parameter without a value, so SQL Server treats it as not supplied.
		/// </summary>
		public DataTable GetAdressHilfeDaten(string land, string plz, string ort, string gemeinde, string bezirk, int region)
		{
			// Clearing is needed because GetDaten puts different parameters on the same select
			// command.
			DataAdapter.SelectCommand.Parameters.Clear();
			DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
			DataAdapter.SelectCommand.CommandText = "eCert_AdressHilfe@Sel";
			DataAdapter.SelectCommand.Parameters.AddWithValue("@Land", land);
			DataAdapter.SelectCommand.Parameters.AddWithValue("@PLZ", plz);
			DataAdapter.SelectCommand.Parameters.AddWithValue("@Ort", ort);
			DataAdapter.SelectCommand.Parameters.AddWithValue("@gemeinde", gemeinde);
			DataAdapter.SelectCommand.Parameters.AddWithValue("@bezirk", bezirk);
			DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_STRegion", region);
			DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_User", User);
			DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);

			DataTable dt = new DataTable();
			DataAccessBaseObject.FillData(DataAdapter, dt);
			dt.TableName = "AdressHilfe";
			// Setting the key throws if the result has no columns or its first column holds
			// duplicates or nulls; an empty result is accepted.
			dt.PrimaryKey = new DataColumn[] { dt.Columns[0] };

			return dt;
		}

		private void da_RowUpdating(object sender, System.Data.SqlClient.SqlRowUpdatingEventArgs e)
		{
		}

		private void da_RowUpdated(object sender, System.Data.SqlClient.SqlRowUpdatedEventArgs e)
		{
		}
	}
}
