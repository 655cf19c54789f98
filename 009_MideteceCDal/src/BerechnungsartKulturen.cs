/*
 * Lists the culture stems for one article and saves which of them are selected. GetDaten selects
 * with the article key in param[0] and makes Selected writable. InitUpdateCommands points only the
 * update command at InsUp_BerechnungsartKulturen, which receives the link key, article, culture
 * stem, Selected, TimeStamp and user of each modified row.
 */
using DataAccessLayerBase;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
	public class BerechnungsartKulturen : Dal
	{
		public BerechnungsartKulturen()
		{
		}

        protected override void InitUpdateCommands()
        {
            DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "InsUp_BerechnungsartKulturen";
            DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
            DataAdapter.UpdateCommand.Parameters.Add("@PK_ArtikelZuKulturstamm", SqlDbType.UniqueIdentifier, 0, "PK_ArtikelZuKulturstamm");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Artikel", SqlDbType.UniqueIdentifier, 0, "FK_Artikel");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Kulturstamm", SqlDbType.UniqueIdentifier, 0, "FK_Kulturstamm");
            // Selected is sent as Bit, so the row value must be a boolean or DBNull.
            DataAdapter.UpdateCommand.Parameters.Add("@Selected", SqlDbType.Bit, 0, "Selected");
            DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
        }

		public override DataTable GetDaten(string[] param)
		{
			DataTable Dtbl = new DataTable();
			try
			{
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_BerechnungsartKulturen";
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Artikel", param[0]);
				DataAccessBaseObject.FillData(DataAdapter, Dtbl);
				Dtbl.TableName = "BerechnungsartKulturen";
				// Without this line, setting Selected on a returned row would throw
				// ReadOnlyException. No primary key is set on this table, so Rows.Find on it
				// throws MissingPrimaryKeyException.
				Dtbl.Columns["Selected"].ReadOnly = false;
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
