/*
 * Reads the localized texts of attributes through one stored procedure and writes edited rows back
 * through another. InitUpdateCommands sets up the shared adapter's write commands, and GetDaten
 * fills a new table on each call. Inserts and deletes go to dummy procedures that take no
 * parameters, so only rows that already exist have a real write path.
 */
using System;


namespace Midetec.eCDal
{
	public class AttributLocalisierung : Dal
	{
		public AttributLocalisierung() : base()
		{
		}

		protected override void InitUpdateCommands()
		{
			DataAdapter.InsertCommand.Parameters.Clear();

			// Dummy ins InsertCommand ... davon gibt es ja momentan vom Modul kein DataTable
			DataAdapter.InsertCommand.Parameters.Clear();
			DataAdapter.InsertCommand.CommandText = "Ins_Dummy";
			
			DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText = "Up_AttributLocalisierung";
			// Each parameter names a source column, so DataAdapter.Update reads its value from
			// that column of each modified row.
			DataAdapter.UpdateCommand.Parameters.Add("@PK", System.Data.SqlDbType.Int, 0, "PK");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Attribut", System.Data.SqlDbType.Int, 0, "FK_Attribut");
			DataAdapter.UpdateCommand.Parameters.Add("@Sprache", System.Data.SqlDbType.NVarChar, 0, "Sprache");
			DataAdapter.UpdateCommand.Parameters.Add("@Bezeichnung", System.Data.SqlDbType.NVarChar, 0, "Bezeichnung");
			DataAdapter.UpdateCommand.Parameters.Add("@ToolTip", System.Data.SqlDbType.NVarChar, 0, "ToolTip");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_ModusZuObjekt", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_ModusZuObjekt");
			DataAdapter.UpdateCommand.Parameters.Add("@Locked", System.Data.SqlDbType.Bit, 0, "Locked");
			DataAdapter.UpdateCommand.Parameters.Add("@HilfeText", System.Data.SqlDbType.NVarChar, 0, "HilfeText");
			// InputOutput sends the row's timestamp and writes the value the procedure returns
			// back into that row, so a later update of the same row sends the new value.
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", System.Data.SqlDbType.DateTime, 0, "TimeStamp").Direction = System.Data.ParameterDirection.InputOutput;
			// @FK_User takes User as it is when this method runs, not from a row column, so every
			// row updated through this command carries that same user.
			DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
		

			DataAdapter.DeleteCommand.Parameters.Clear();

			// Dummy ins DeleteCommand ... davon gibt es ja momentan vom Modul kein DataTable
			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_Dummy";
		}
		/// <summary>
		/// param must hold at least three entries: object key, attribute key and mode, in that
		/// order. With fewer, IndexOutOfRangeException reaches the caller after CleanUp has run.
		/// </summary>
		public override System.Data.DataTable GetDaten(string[] param)
		{
			System.Data.DataTable tb = new System.Data.DataTable();
			try
			{
				// The select command is reused across calls, so it is cleared first; without this
				// a second call would add a second @FK_Objekt to it.
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_AttributLocalisierung";
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Objekt", param[0]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Attribute", param[1]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Modus", param[2]);
				DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, tb);
				// The table is named after the runtime type, which here gives
				// AttributLocalisierung.
				tb.TableName = this.GetType().Name;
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
