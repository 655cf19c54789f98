/*
 * Loads the attributes of one object and maps inserts, updates and deletes of those rows onto
 * stored procedures. InitUpdateCommands prepares the three write commands on the shared adapter.
 * GetDaten clears and refills the select command, fills a new table, names it after the runtime
 * type and hands it to SetPK before returning it.
 */
using System;


namespace Midetec.eCDal
{
	public class Attribute : Dal
	{
		public Attribute() : base() { }

		protected override void InitUpdateCommands()
		{
			DataAdapter.InsertCommand.Parameters.Clear();
			DataAdapter.InsertCommand.CommandText = "Ins_Attribute";

			DataAdapter.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;
			// The key is InputOutput, so a key the insert procedure returns is written back into
			// the new row's PK_Attribut column; the timestamp below is handled the same way.
			DataAdapter.InsertCommand.Parameters.Add("@PK_Attribut", System.Data.SqlDbType.Int, 0, "PK_Attribut").Direction = System.Data.ParameterDirection.InputOutput;
			DataAdapter.InsertCommand.Parameters.Add("@FK_Objekt", System.Data.SqlDbType.Int, 0, "FK_Objekt");
			DataAdapter.InsertCommand.Parameters.Add("@Bezeichnung", System.Data.SqlDbType.NVarChar, 0, "Bezeichnung");
			DataAdapter.InsertCommand.Parameters.Add("@Art", System.Data.SqlDbType.NVarChar, 0, "Art");
            // Default and VisibleForSysadmin are sent as bits read from the row columns of the
            // same names.
            DataAdapter.InsertCommand.Parameters.Add("@Default", System.Data.SqlDbType.Bit, 0, "Default");
            DataAdapter.InsertCommand.Parameters.Add("@VisibleForSysadmin", System.Data.SqlDbType.Bit, 0, "VisibleForSysadmin");
			// User is read once, here, so every row inserted later through this command carries
			// the user that was set when the commands were built.
			DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
			DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", System.Data.SqlDbType.DateTime,0,"TimeStamp").Direction = System.Data.ParameterDirection.InputOutput;
		

			DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText = "UP_Attribute";
			DataAdapter.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;
			DataAdapter.UpdateCommand.Parameters.Add("@PK_Attribut", System.Data.SqlDbType.Int, 0, "PK_Attribut");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Objekt", System.Data.SqlDbType.Int, 0, "FK_Objekt");
			DataAdapter.UpdateCommand.Parameters.Add("@Bezeichnung", System.Data.SqlDbType.NVarChar, 0, "Bezeichnung");
			DataAdapter.UpdateCommand.Parameters.Add("@Art", System.Data.SqlDbType.NVarChar, 0, "Art");
            DataAdapter.UpdateCommand.Parameters.Add("@Default", System.Data.SqlDbType.Bit, 0, "Default");
            DataAdapter.UpdateCommand.Parameters.Add("@VisibleForSysadmin", System.Data.SqlDbType.Bit, 0, "VisibleForSysadmin");
			// As on insert, the row's timestamp is sent and the value the procedure returns
			// replaces it, which keeps the row in step for its next update.
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", System.Data.SqlDbType.DateTime, 0, "TimeStamp").Direction = System.Data.ParameterDirection.InputOutput;
			DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
		

			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_Attribute";
			// Delete sends only the key, with no user or timestamp.
			DataAdapter.DeleteCommand.Parameters.Add("@PK_Attribut", System.Data.SqlDbType.Int, 0, "PK_Attribut");
		}
		/// <summary>
		/// Only param[0], the object key, is read and any further entries are ignored. An empty
		/// array throws before FillData, and CleanUp still runs.
		/// </summary>
		public override System.Data.DataTable GetDaten(string[] param)
		{
			System.Data.DataTable tb = new System.Data.DataTable();
			try
			{	
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_Attribut";
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Objekt", param[0]);
				DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, tb);
				tb.TableName = this.GetType().Name;
                    // SetPK runs only after the table has been filled and named.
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
