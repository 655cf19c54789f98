/*
 * Maps the activities assigned to one order. Insert and delete call stored procedures bound to the
 * row's Guid columns, and update goes to a dummy procedure. GetDaten fills a new table for one
 * order and passes it to SetPK.
 */
using System;


namespace Midetec.eCDal
{
	public class AuftragZuTaetigkeit : Dal
	{
		public AuftragZuTaetigkeit() : base() { }

		protected override void InitUpdateCommands()
		{
			DataAdapter.InsertCommand.Parameters.Clear();
			DataAdapter.InsertCommand.CommandText = "Ins_Taetigkeit";
			DataAdapter.InsertCommand.CommandType = System.Data.CommandType.StoredProcedure;
			// The key is input only, so each row must hold its Guid before it is inserted.
			DataAdapter.InsertCommand.Parameters.Add("@PK_AuftragZuTaetigkeit", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_AuftragZuTaetigkeit");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Auftrag", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Auftrag");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Taetigkeit", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Taetigkeit");
			// The timestamp is InputOutput, so the value the procedure returns is written back
			// into the new row.
			DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", System.Data.SqlDbType.DateTime, 0, "TimeStamp").Direction = System.Data.ParameterDirection.InputOutput;
			DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);

			DataAdapter.UpdateCommand.Parameters.Clear();
			// An edited row is sent to this dummy procedure without any of its values, so an
			// existing link has no update path.
			DataAdapter.UpdateCommand.CommandText = "UP_Dummy";
			DataAdapter.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;

			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_Taetigkeit";
			DataAdapter.DeleteCommand.CommandType = System.Data.CommandType.StoredProcedure;
			// Delete is identified by the key alone; unlike insert, no user is sent.
			DataAdapter.DeleteCommand.Parameters.Add("@PK_AuftragZuTaetigkeit", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_AuftragZuTaetigkeit");
		}
		public override System.Data.DataTable GetDaten(string[] param)
		{
			System.Data.DataTable tb = new System.Data.DataTable();
			try
			{
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_AuftragZuTaetigkeit";
				// param[0] is the order key; an empty array throws before FillData, and CleanUp
				// still runs.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Auftrag", param[0]);
				DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, tb);
				tb.TableName = "AuftragZuTaetigkeit";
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
