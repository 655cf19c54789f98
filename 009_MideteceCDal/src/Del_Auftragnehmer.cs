/*
 * Maps the persons assigned to one order to stored procedures. Insert and delete are bound to the
 * row's Guid columns and the current user, and update goes to a dummy procedure. GetDaten fills a
 * new table named Auftragnehmer for one order and passes it to SetPK.
 */
using System;


namespace Midetec.eCDal
{
	public class Del_Auftragnehmer : Dal
	{
		public Del_Auftragnehmer() : base() { }

		protected override void InitUpdateCommands()
		{
			DataAdapter.InsertCommand.Parameters.Clear();
			DataAdapter.InsertCommand.CommandText = "Ins_Auftragnehmer";
			DataAdapter.InsertCommand.CommandType = System.Data.CommandType.StoredProcedure;
			// The key is input only, so each row must already carry its Guid when it is inserted.
			DataAdapter.InsertCommand.Parameters.Add("@PK_Auftragnehmer", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_Auftragnehmer");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Auftrag", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Auftrag");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Person", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Person");
			DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
			// The timestamp the procedure returns is written back into the inserted row.
			DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", System.Data.SqlDbType.DateTime, 0, "TimeStamp").Direction = System.Data.ParameterDirection.InputOutput;
			// Del is sent from the row on insert, so the flag's value in a new row reaches the
			// procedure.
			DataAdapter.InsertCommand.Parameters.Add("@Del", System.Data.SqlDbType.Bit, 0, "Del");
			DataAdapter.UpdateCommand.Parameters.Clear();
			// An edited row is sent to this dummy procedure without any values.
			DataAdapter.UpdateCommand.CommandText = "UP_Dummy";
			DataAdapter.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;

			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_Auftragnehmer";
			DataAdapter.DeleteCommand.CommandType = System.Data.CommandType.StoredProcedure;
			DataAdapter.DeleteCommand.Parameters.Add("@PK_Auftragnehmer", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_Auftragnehmer");
			// Delete sends the key and the user that was captured when these commands were built.
			DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User); 
		}
		public override System.Data.DataTable GetDaten(string[] param)
		{
			System.Data.DataTable tb = new System.Data.DataTable();
			try
			{
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_Auftragnehmer";
				// param[0] is the order key, sent as @PK_Auftrag.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_Auftrag", param[0]);
				DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, tb);
				// The table name is fixed to Auftragnehmer, not taken from the class name.
				tb.TableName = "Auftragnehmer";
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
