/*
 * Lists the raw products for an article and Art, and writes the selection back through a single
 * upsert procedure. GetDaten selects with param[0] and param[1]. Only UpdateCommand is configured;
 * it calls InsUp_BerechnungsartErtragsmenge with the link key, article, Art, the row's PK, the
 * Selected flag, TimeStamp and user. The adapter sends only modified rows through it, since this
 * method leaves the insert and delete commands untouched.
 */
using DataAccessLayerBase;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
	public class BerechnungsartErtragsmengeRohprodukte : Dal
	{
		public BerechnungsartErtragsmengeRohprodukte()
		{
		}

		protected override void InitUpdateCommands()
		{
			DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText = "InsUp_BerechnungsartErtragsmenge";
			DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
			DataAdapter.UpdateCommand.Parameters.Add("@PK_ArtikelZuRohprodukt", SqlDbType.UniqueIdentifier, 0, "PK_ArtikelZuRohprodukt");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Artikel", SqlDbType.UniqueIdentifier, 0, "FK_Artikel");
			// @Art is Char and carries the same Art value the select received in param[1].
			DataAdapter.UpdateCommand.Parameters.Add("@Art", SqlDbType.Char, 0, "Art");
			DataAdapter.UpdateCommand.Parameters.Add("@PK", SqlDbType.UniqueIdentifier, 0, "PK");
			DataAdapter.UpdateCommand.Parameters.Add("@Selected", SqlDbType.Bit, 0, "Selected");
			// The TimeStamp returned by the upsert can be written back into the row.
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
			// The user value is captured once, when the commands are prepared.
			DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
		}

		public override DataTable GetDaten(string[] param)
		{
			DataTable Dtbl = new DataTable();
			try
			{
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_BerechnungsartErtragsmengeRohprodukte";
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Artikel", param[0]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Art", param[1]);
				DataAccessBaseObject.FillData(DataAdapter, Dtbl);
				Dtbl.TableName = "BerechnungsartErtragsmengeRohprodukte";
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
