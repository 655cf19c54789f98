/*
 * Loads the herd-stem entries for one article, each with five bit flags, and saves them through
 * the upsert procedure InsUp_BerechnungsartTierStamm. GetDaten selects by the article key in
 * param[0] and makes the five flag columns writable. InitUpdateCommands configures only the update
 * command, which sends the link key, article, herd stem, the five flags, TimeStamp and user of
 * each modified row. GetDaten sets no primary key on the table.
 */
using DataAccessLayerBase;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
	public class BerechnungsartTierStamm_obsolete : Dal
	{
		public BerechnungsartTierStamm_obsolete()
		{
		}

		protected override void InitUpdateCommands()
		{
			DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText = "InsUp_BerechnungsartTierStamm";
			DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
			DataAdapter.UpdateCommand.Parameters.Add("@PK_ArtikelZuTierStamm", SqlDbType.UniqueIdentifier, 0, "PK_ArtikelZuTierStamm");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Artikel", SqlDbType.UniqueIdentifier, 0, "FK_Artikel");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Tierstamm", SqlDbType.UniqueIdentifier, 0, "FK_Tierstamm");
			// The five flags go out as Bit, so their row values must be booleans or DBNull.
			DataAdapter.UpdateCommand.Parameters.Add("@Stueck", SqlDbType.Bit, 0, "Stueck");
			DataAdapter.UpdateCommand.Parameters.Add("@GVE", SqlDbType.Bit, 0, "GVE");
			DataAdapter.UpdateCommand.Parameters.Add("@DGVE", SqlDbType.Bit, 0, "DGVE");
			DataAdapter.UpdateCommand.Parameters.Add("@TSVerzehr", SqlDbType.Bit, 0, "TSVerzehr");
			DataAdapter.UpdateCommand.Parameters.Add("@NAnfall", SqlDbType.Bit, 0, "NAnfall");
			// InputOutput lets the upsert return a TimeStamp for the adapter to copy into the row.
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
				DataAdapter.SelectCommand.CommandText = "Sel_BerechnungsartTierStamm";
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Artikel", param[0]);
				DataAccessBaseObject.FillData(DataAdapter, Dtbl);
				Dtbl.TableName = "BerechnungsartTierStamm";
				// Each flag column must be writable before callers change it, because assigning to
				// a read-only column throws ReadOnlyException; if the result lacks the column,
				// this line throws NullReferenceException.
				Dtbl.Columns["Stueck"].ReadOnly = false;
				Dtbl.Columns["GVE"].ReadOnly = false;
				Dtbl.Columns["DGVE"].ReadOnly = false;
				Dtbl.Columns["TSVerzehr"].ReadOnly = false;
				Dtbl.Columns["NAnfall"].ReadOnly = false;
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
