/*
 * Maps the persons assigned to one order template. The insert, update and delete procedures are
 * bound to the row's Guid columns, and GetDaten fills a new table for one template and passes it
 * to SetPK. The row columns use the names of the non-template assignee table.
 */
using System;


namespace Midetec.eCDal
{
	public class AuftragnehmerVorlage : Dal
	{
		public AuftragnehmerVorlage() : base() { }

		protected override void InitUpdateCommands()
		{
			DataAdapter.InsertCommand.Parameters.Clear();
			DataAdapter.InsertCommand.CommandText = "Ins_AuftragnehmerVorlage";

			DataAdapter.InsertCommand.CommandType = System.Data.CommandType.StoredProcedure;
			// @PK_AuftragnehmerVorlage reads PK_Auftragnehmer, and @FK_AuftragVorlage reads
			// FK_Auftrag. The key is input only, so each row must hold its key before insert.
			DataAdapter.InsertCommand.Parameters.Add("@PK_AuftragnehmerVorlage", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_Auftragnehmer");
			DataAdapter.InsertCommand.Parameters.Add("@FK_AuftragVorlage", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Auftrag");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Person", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Person");
			// The timestamp is InputOutput, so the value the insert returns is written back into
			// the row.
			DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", System.Data.SqlDbType.DateTime, 0, "TimeStamp").Direction = System.Data.ParameterDirection.InputOutput;
			DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);

			// The update command sends the key, person, timestamp and user.
			DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText = "UP_AuftragnehmerVorlage";
			DataAdapter.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;
			// Update sends no template key, so an update cannot move a row to another template;
			// only the person can change.
			DataAdapter.UpdateCommand.Parameters.Add("@PK_AuftragnehmerVorlage", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_Auftragnehmer");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Person", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Person");
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", System.Data.SqlDbType.DateTime, 0, "TimeStamp").Direction = System.Data.ParameterDirection.InputOutput;
			DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_AuftragnehmerVorlage";
			DataAdapter.DeleteCommand.CommandType = System.Data.CommandType.StoredProcedure;
			// Delete sends only the key, with no user.
			DataAdapter.DeleteCommand.Parameters.Add("@PK_AuftragnehmerVorlage", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_Auftragnehmer");
		}
		public override System.Data.DataTable GetDaten(string[] param)
		{
			System.Data.DataTable tb = new System.Data.DataTable();
			try
			{ 	
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_AuftragnehmerVorlage";
				// param[0] goes to @PK_AuftragVorlage, the template's key; any further entries are
				// ignored.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_AuftragVorlage", param[0]);
				DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, tb);
				tb.TableName = "AuftragnehmerVorlage";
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
