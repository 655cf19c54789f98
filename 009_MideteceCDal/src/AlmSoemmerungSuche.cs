/*
 * Runs a search procedure for one Alm, Konzertsaison and language, and returns the result as a
 * table named AlmSoemmerungSuche. The write commands name dummy procedures and bind no row
 * columns, so an adapter update sends no row data.
 */
using System;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;

namespace Midetec.eCDal
{
	public class AlmSoemmerungSuche : Dal
	{
		public AlmSoemmerungSuche(){}

		protected override void InitUpdateCommands()
		{
			// The commands are still set, so an update call finds procedures to run, but none of
			// them carries a parameter.
			DataAdapter.InsertCommand.Parameters.Clear();
			DataAdapter.InsertCommand.CommandText = "Ins_Dummy";
			DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
			DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText = "UP_Dummy";
			DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_Dummy";
			DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
		}

		public override DataTable GetDaten(string[] param)
		{
			DataTable o = new DataTable();
			try
			{
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Get_AlmSoemmerungSuche";
				// param must hold at least three strings, in the order Alm, season, language. With
				// fewer, the indexing throws before the query runs.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Alm", param[0]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Konzertsaison", param[1]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", param[2]);
				DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter,o);

				o.TableName = "AlmSoemmerungSuche";
				SetPK(o);
			}
			catch(Exception e)
			{
				throw e;
			}
			finally
			{
				CleanUp();
			}
			return o;
		}
	}
}
