/*
 * Links work packages to order templates. New links go through an insert procedure, while update
 * and delete go to dummy procedures that take no parameters. GetDaten reads the links of one
 * template into a new table and passes it to SetPK.
 */
using System;


namespace Midetec.eCDal
{
	public class AuftragZuArbeitspaketVorlage : Dal
	{
		public AuftragZuArbeitspaketVorlage() : base() { }

		protected override void InitUpdateCommands()
		{
			DataAdapter.InsertCommand.Parameters.Clear();
			DataAdapter.InsertCommand.CommandText = "Ins_AuftragZuArbeitspaketVorlage";
			DataAdapter.InsertCommand.CommandType = System.Data.CommandType.StoredProcedure;
			// The procedure parameters carry template names, but their source columns are the
			// non-template PK_AuftragZuArbeitspaket and FK_Auftrag, so rows inserted here must use
			// those column names.
			DataAdapter.InsertCommand.Parameters.Add("@PK_AuftragZuArbeitspaketVorlage", System.Data.SqlDbType.UniqueIdentifier, 0, "PK_AuftragZuArbeitspaket");
			DataAdapter.InsertCommand.Parameters.Add("@FK_AuftragVorlage", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Auftrag");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Arbeitspaket", System.Data.SqlDbType.UniqueIdentifier, 0, "FK_Arbeitspaket");
			// The duration is sent as decimal here, unlike the float used for order work packages.
			DataAdapter.InsertCommand.Parameters.Add("@GepDauerTage", System.Data.SqlDbType.Decimal, 0, "GepDauerTage");
			// The timestamp returned by the insert is written back into the row.
			DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", System.Data.SqlDbType.DateTime, 0, "TimeStamp").Direction = System.Data.ParameterDirection.InputOutput;
			DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);

			DataAdapter.UpdateCommand.Parameters.Clear();
			// An edited row is sent to this dummy procedure without any of its values.
			DataAdapter.UpdateCommand.CommandText = "UP_Dummy";
			DataAdapter.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;

			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_Dummy";
			DataAdapter.DeleteCommand.CommandType = System.Data.CommandType.StoredProcedure;
		}
		public override System.Data.DataTable GetDaten(string[] param)
		{
			System.Data.DataTable tb = new System.Data.DataTable();
			try
			{	
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_AuftragZuArbeitspaketVorlage";
				// param[0] is the template key; no language parameter is passed here.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_AuftragVorlage", param[0]);
				DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, tb);
				tb.TableName = "AuftragZuArbeitspaketVorlage";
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
