/*
 * Read-only lookup for one article: GetDaten fills the table from Sel_BerechnungsartErtragsmenge
 * using the article key in param[0] and Art in param[1], and InitUpdateCommands prepares no save
 * commands.
 */
using DataAccessLayerBase;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
	public class BerechnungsartErtragsmenge : Dal
	{
		public BerechnungsartErtragsmenge()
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
				DataAdapter.SelectCommand.CommandText = "Sel_BerechnungsartErtragsmenge";
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Artikel", param[0]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Art", param[1]);
				DataAccessBaseObject.FillData(DataAdapter, Dtbl);
				Dtbl.TableName = "BerechnungsartErtragsmenge";
				// Any write to a read-only column throws ReadOnlyException, so Selected is opened
				// for editing before the table is returned; the result must contain that column.
				Dtbl.Columns["Selected"].ReadOnly = false;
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
