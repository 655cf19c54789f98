/*
 * Maps the activities assigned to one order template. Insert and delete call stored procedures,
 * and update goes to a dummy procedure. GetDaten fills a new table for one template and passes it
 * to SetPK. The table uses the same column names as the non-template activity table.
 */
using System;


namespace Midetec.eCDal
{
	public class AuftragZuTaetigkeitVorlage : Dal
	{
		public AuftragZuTaetigkeitVorlage() : base() { }

		protected override void InitUpdateCommands()
		{
			DataAdapter.InsertCommand.Parameters.Clear();
			DataAdapter.InsertCommand.CommandText = "Ins_TaetigkeitVorlage";
			DataAdapter.InsertCommand.CommandType = System.Data.CommandType.StoredProcedure;
			// The parameters have template names, but their source columns are
			// PK_AuftragZuTaetigkeit and FK_Auftrag, so rows written here must use those column
			// names.
			DataAdapter.InsertCommand.Parameters.Add("@PK_AuftragZuTaetigkeitVorlage", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_AuftragZuTaetigkeit");
			DataAdapter.InsertCommand.Parameters.Add("@FK_AuftragVorlage", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Auftrag");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Taetigkeit", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Taetigkeit");
			// The timestamp the insert procedure returns is written back into the row.
			DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", System.Data.SqlDbType.DateTime, 0, "TimeStamp").Direction = System.Data.ParameterDirection.InputOutput;
			DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);

			DataAdapter.UpdateCommand.Parameters.Clear();
			// An edited row reaches this dummy procedure without any values.
			DataAdapter.UpdateCommand.CommandText = "UP_Dummy";
			DataAdapter.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;

			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_TaetigkeitVorlage";
			DataAdapter.DeleteCommand.CommandType = System.Data.CommandType.StoredProcedure;
			// Delete sends only the key, again read from the PK_AuftragZuTaetigkeit column.
			DataAdapter.DeleteCommand.Parameters.Add("@PK_AuftragZuTaetigkeitVorlage", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_AuftragZuTaetigkeit");
		}
		public override System.Data.DataTable GetDaten(string[] param)
		{
			System.Data.DataTable tb = new System.Data.DataTable();
			try
			{
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_AuftragZuTaetigkeitVorlage";
				// param[0] is the template key.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_AuftragVorlage", param[0]);
				DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, tb);
				tb.TableName = "AuftragZuTaetigkeitVorlage";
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
