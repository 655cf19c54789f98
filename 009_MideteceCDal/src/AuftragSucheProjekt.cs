/*
 * Runs an order search that passes twelve filter values by position to one stored procedure and
 * returns the result as a new table named AuftragSucheProjekt. No write commands are set up.
 */
using System;


namespace Midetec.eCDal
{
	public class AuftragSucheProjekt : Dal
	{
		public AuftragSucheProjekt() : base() { }

		protected override void InitUpdateCommands()
		{
			//kein update in der view
		}
		/// <summary>
		/// param needs at least twelve entries in the order of the parameters below. Each is passed
		/// to AddWithValue as a string, so date and flag values reach the procedure as text for it
		/// to convert.
		/// </summary>
		public override System.Data.DataTable GetDaten(string[] param)
		{
			System.Data.DataTable tb = new System.Data.DataTable();
			try
			{	
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_AuftragSucheProjekt";
				DataAdapter.SelectCommand.Parameters.AddWithValue("@filterText", param[0]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@kundenText", param[1]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@filterHauptauftrag", param[2]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@filterPrioritaet", param[3]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@filterAuftragsstatust", param[4]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@filterVerrechnungsstatus", param[5]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@filterProduktfehler", param[6]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@filterReklamation", param[7]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@filterAuftragsart", param[8]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@DatumVon", param[9]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@DatumBis", param[10]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@filterNurVonBis", param[11]);
				// A short array fails on the first missing index, before FillData is reached, and
				// CleanUp still runs.
				DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, tb);
				tb.TableName = "AuftragSucheProjekt";
                    // SetPK receives the table only after it has been filled and named.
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
