/*
 * Read-only customer selection list: GetDaten runs Sel_AuswahlKunde without parameters, names the
 * table AuswahlKunde and calls SetPK, and InitUpdateCommands is empty, so no save commands are
 * prepared here.
 */
using DataAccessLayerBase;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
	public class AuswahlKunde : Dal
	{
		public AuswahlKunde()
		{
		}

		protected override void InitUpdateCommands()
		{
		}

		public override DataTable GetDaten(string[] param)
		{
			DataTable Dtbl = new DataTable();
			try
			{
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_AuswahlKunde";
				DataAccessBaseObject.FillData(DataAdapter, Dtbl);
				Dtbl.TableName = "AuswahlKunde";
				SetPK(Dtbl);
			}
			catch (Exception Ex)
			{
				throw Ex;
			}
			finally
			{
				CleanUp();
			}
			return Dtbl;
		}
	}
}
