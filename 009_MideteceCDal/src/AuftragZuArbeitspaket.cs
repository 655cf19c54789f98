using System;


namespace Midetec.eCDal
{
	/// <summary>
	/// Maps the work packages linked to one order between the database and a DataTable.
	/// InitUpdateCommands binds the insert and update procedures to the same fifteen row columns
	/// plus the current user, and binds the delete procedure to the key and user. GetDaten fills a
	/// new table for one order, filtered by the UI language, and passes it to SetPK. The commands
	/// live on the shared adapter, so InitUpdateCommands must have run before rows are saved.
	/// </summary>
	public class AuftragZuArbeitspaket : Dal
	{
		public AuftragZuArbeitspaket() : base() { }

		protected override void InitUpdateCommands()
		{
			DataAdapter.InsertCommand.Parameters.Clear();
			DataAdapter.InsertCommand.CommandText = "Ins_AuftragZuArbeitspaket";
			DataAdapter.InsertCommand.CommandType = System.Data.CommandType.StoredProcedure;
			// The Guid key is input only, so each row must already hold its key before the insert
			// runs; the procedure cannot return a new key through this parameter.
			DataAdapter.InsertCommand.Parameters.Add("@PK_AuftragZuArbeitspaket", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_AuftragZuArbeitspaket");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Auftrag", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Auftrag");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Arbeitspaket", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Arbeitspaket");
			DataAdapter.InsertCommand.Parameters.Add("@Anfang", System.Data.SqlDbType.DateTime, 0, "Anfang");
			DataAdapter.InsertCommand.Parameters.Add("@Ende", System.Data.SqlDbType.DateTime, 0, "Ende");
			// The duration and the two hour values are sent as SQL float, the double type, read
			// from the row's columns.
			DataAdapter.InsertCommand.Parameters.Add("@GepDauerTage", System.Data.SqlDbType.Float, 0, "GepDauerTage");
			DataAdapter.InsertCommand.Parameters.Add("@GepArbeitH", System.Data.SqlDbType.Float, 0, "GepArbeitH");
			DataAdapter.InsertCommand.Parameters.Add("@AktArbeitH", System.Data.SqlDbType.Float, 0, "AktArbeitH");
			DataAdapter.InsertCommand.Parameters.Add("@FK_ArbeitspaketKategorie", System.Data.SqlDbType.Int, 0, "FK_ArbeitspaketKategorie");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Vorgaenger", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Vorgaenger");
			DataAdapter.InsertCommand.Parameters.Add("@AP_Abgeschlossen", System.Data.SqlDbType.Bit, 0, "AP_Abgeschlossen");
			// Version is an int taken from the row like any other column; these commands do
			// nothing more with it.
			DataAdapter.InsertCommand.Parameters.Add("@Version", System.Data.SqlDbType.Int, 0, "Version");
			DataAdapter.InsertCommand.Parameters.Add("@HDNo", System.Data.SqlDbType.NVarChar, 0, "HDNo");
			// User is captured here once, not read per row.
			DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
			// The timestamp is sent and the value the procedure returns is written back into the
			// row.
			DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", System.Data.SqlDbType.DateTime, 0, "TimeStamp").Direction = System.Data.ParameterDirection.InputOutput;
			// Del is sent on both insert and update, so the row's flag reaches the procedure on
			// every write, not only on delete.
			DataAdapter.InsertCommand.Parameters.Add("@Del", System.Data.SqlDbType.Bit, 0, "Del");

			// The update list repeats the insert list in the same order with the same columns. A
			// column added to one list must also be added to the other, or only one write path
			// will send it.
			DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText = "Up_AuftragZuArbeitspaket";
			DataAdapter.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;
			DataAdapter.UpdateCommand.Parameters.Add("@PK_AuftragZuArbeitspaket", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_AuftragZuArbeitspaket");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Auftrag", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Auftrag");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Arbeitspaket", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Arbeitspaket");
			DataAdapter.UpdateCommand.Parameters.Add("@Anfang", System.Data.SqlDbType.DateTime, 0, "Anfang");
			DataAdapter.UpdateCommand.Parameters.Add("@Ende", System.Data.SqlDbType.DateTime, 0, "Ende");
			DataAdapter.UpdateCommand.Parameters.Add("@GepDauerTage", System.Data.SqlDbType.Float, 0, "GepDauerTage");
			DataAdapter.UpdateCommand.Parameters.Add("@GepArbeitH", System.Data.SqlDbType.Float, 0, "GepArbeitH");
			DataAdapter.UpdateCommand.Parameters.Add("@AktArbeitH", System.Data.SqlDbType.Float, 0, "AktArbeitH");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_ArbeitspaketKategorie", System.Data.SqlDbType.Int, 0, "FK_ArbeitspaketKategorie");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Vorgaenger", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Vorgaenger");
			DataAdapter.UpdateCommand.Parameters.Add("@AP_Abgeschlossen", System.Data.SqlDbType.Bit, 0, "AP_Abgeschlossen");
			DataAdapter.UpdateCommand.Parameters.Add("@Version", System.Data.SqlDbType.Int, 0, "Version");
			DataAdapter.UpdateCommand.Parameters.Add("@HDNo", System.Data.SqlDbType.NVarChar, 0, "HDNo");
			DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", System.Data.SqlDbType.DateTime, 0, "TimeStamp").Direction = System.Data.ParameterDirection.InputOutput;
			DataAdapter.UpdateCommand.Parameters.Add("@Del", System.Data.SqlDbType.Bit, 0, "Del");

			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_AuftragZuArbeitspaket";
			DataAdapter.DeleteCommand.CommandType = System.Data.CommandType.StoredProcedure;
			DataAdapter.DeleteCommand.Parameters.Add("@PK_AuftragZuArbeitspaket", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_AuftragZuArbeitspaket");
			// Delete sends the key together with the user captured when these commands were built.
			DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User);
		}
		public override System.Data.DataTable GetDaten(string[] param)
		{
			System.Data.DataTable tb = new System.Data.DataTable();
			try
			{
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_AuftragZuArbeitspaket";
				// param[0] is the order key; any further entries are ignored.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Auftrag", param[0]);
				// SpracheUI is read at call time, so the result depends on the language set on
				// this object when GetDaten runs.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", SpracheUI);
				DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, tb);
				tb.TableName = "AuftragZuArbeitspaket";
                    SetPK(tb);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				CleanUp();
			}
			return tb;
		}
	}
}
