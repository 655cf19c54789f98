/*
 * Reads and writes the training entries of one employee through stored procedures. GetDaten runs
 * Sel_AusbildungZuMitarbeiter for the employee key in param[0], names the table and calls SetPK.
 * InitUpdateCommands points the shared adapter's insert, update and delete commands at the
 * matching procedures. Insert and update send the same thirteen values, each read from the row
 * column of the same name. Those values include the row's own PK_AusbildungZuMitarbeiter, so the
 * key of a new row goes from the row to the procedure rather than coming back from it.
 */
using DataAccessLayerBase;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
	public class AusbildungZuMitarbeiter : Dal
	{
		public AusbildungZuMitarbeiter()
		{
		}

		protected override void InitUpdateCommands()
		{
			DataAdapter.InsertCommand.Parameters.Clear();
			DataAdapter.InsertCommand.CommandText = "Ins_AusbildungZuMitarbeiter";
			DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
			// The key is a plain input here, unlike TimeStamp, so the procedure receives whatever
			// the new row holds in PK_AusbildungZuMitarbeiter, DBNull included.
			DataAdapter.InsertCommand.Parameters.Add("@PK_AusbildungZuMitarbeiter", SqlDbType.UniqueIdentifier, 0, "PK_AusbildungZuMitarbeiter");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Mitarbeiter", SqlDbType.UniqueIdentifier, 0, "FK_Mitarbeiter");
			DataAdapter.InsertCommand.Parameters.Add("@Datum", SqlDbType.DateTime, 0, "Datum");
			DataAdapter.InsertCommand.Parameters.Add("@Schulung", SqlDbType.NVarChar, 0, "Schulung");
			// The two category keys are Int while the person and row keys are UniqueIdentifier, so
			// the column values must fit these types when the adapter sends them.
			DataAdapter.InsertCommand.Parameters.Add("@FK_Kategorie", SqlDbType.Int, 0, "FK_Kategorie");
			DataAdapter.InsertCommand.Parameters.Add("@SchulungBei", SqlDbType.NVarChar, 0, "SchulungBei");
			DataAdapter.InsertCommand.Parameters.Add("@FK_AusbildungsKategorie", SqlDbType.Int, 0, "FK_AusbildungsKategorie");
			DataAdapter.InsertCommand.Parameters.Add("@Kosten", SqlDbType.Money, 0, "Kosten");
			DataAdapter.InsertCommand.Parameters.Add("@Anmerkung", SqlDbType.NVarChar, 0, "Anmerkung");
            // ErlangtAm and GueltigBis go out as DateTime, and a DBNull in the row reaches the
            // procedure as SQL NULL.
            DataAdapter.InsertCommand.Parameters.Add("@ErlangtAm", SqlDbType.DateTime, 0, "ErlangtAm");
            DataAdapter.InsertCommand.Parameters.Add("@GueltigBis", SqlDbType.DateTime, 0, "GueltigBis");
			// The TimeStamp returned by the procedure can be copied back into the row, so the row
			// then holds the value the database now has.
			DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
			// The user value is fixed when this method runs and is the same for every inserted
			// row.
			DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);

			DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText = "UP_AusbildungZuMitarbeiter";
			DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
			DataAdapter.UpdateCommand.Parameters.Add("@PK_AusbildungZuMitarbeiter", SqlDbType.UniqueIdentifier, 0, "PK_AusbildungZuMitarbeiter");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Mitarbeiter", SqlDbType.UniqueIdentifier, 0, "FK_Mitarbeiter");
			DataAdapter.UpdateCommand.Parameters.Add("@Datum", SqlDbType.DateTime, 0, "Datum");
			DataAdapter.UpdateCommand.Parameters.Add("@Schulung", SqlDbType.NVarChar, 0, "Schulung");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Kategorie", SqlDbType.Int, 0, "FK_Kategorie");
			DataAdapter.UpdateCommand.Parameters.Add("@SchulungBei", SqlDbType.NVarChar, 0, "SchulungBei");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_AusbildungsKategorie", SqlDbType.Int, 0, "FK_AusbildungsKategorie");
			DataAdapter.UpdateCommand.Parameters.Add("@Kosten", SqlDbType.Money, 0, "Kosten");
			DataAdapter.UpdateCommand.Parameters.Add("@Anmerkung", SqlDbType.NVarChar, 0, "Anmerkung");
            DataAdapter.UpdateCommand.Parameters.Add("@ErlangtAm", SqlDbType.DateTime, 0, "ErlangtAm");
            DataAdapter.UpdateCommand.Parameters.Add("@GueltigBis", SqlDbType.DateTime, 0, "GueltigBis");
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
			DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_AusbildungZuMitarbeiter";
			DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
			// Delete sends only the row key; unlike insert and update, it passes no user
			// parameter.
			DataAdapter.DeleteCommand.Parameters.Add("@PK_AusbildungZuMitarbeiter", SqlDbType.UniqueIdentifier, 0, "PK_AusbildungZuMitarbeiter");
		}

		public override DataTable GetDaten(string[] param)
		{
			DataTable Dtbl = new DataTable();
			try
			{
				// Clearing keeps earlier @FK_Mitarbeiter values from piling up on the reused
				// select command.
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_AusbildungZuMitarbeiter";
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Mitarbeiter", param[0]);
				DataAccessBaseObject.FillData(DataAdapter, Dtbl);
				Dtbl.TableName = "AusbildungZuMitarbeiter";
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
