/*
 * Reads the total values for one order through a stored procedure into a new table.
 * InitUpdateCommands adds no write commands, so rows in this table have nothing to be saved
 * through.
 */
using System;


namespace Midetec.eCDal
{
	public class AuftragGesamtWerte : Dal
	{
		public AuftragGesamtWerte() : base() { }

		protected override void InitUpdateCommands()
		{
			//kein update in der view
		}
		public override System.Data.DataTable GetDaten(string[] param)
		{
			System.Data.DataTable tb = new System.Data.DataTable();
			try
			{
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_AuftragGesamtWerte";
				// Only param[0], the order key, is read.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Auftrag", param[0]);
				DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, tb);
				tb.TableName = "AuftragGesamtWerte";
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
