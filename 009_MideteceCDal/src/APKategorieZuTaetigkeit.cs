/*
 * Reads and writes the links between an Arbeitspaket category and a Tätigkeit through stored
 * procedures. GetDaten fills a DataTable with the links for one FK_ArbeitspaketKategorie key.
 * InitUpdateCommands fills the insert, update and delete commands of the same inherited
 * DataAdapter, so a later adapter update can write added, changed and deleted rows back. Insert
 * and update send the same five values, and delete sends only the key.
 */
using System;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;

namespace Midetec.eCDal
{
	public class APKategorieZuTaetigkeit : Dal
	{
		public APKategorieZuTaetigkeit(){}

		protected override void InitUpdateCommands()
		{
			// Clearing first keeps a repeated call from stacking a second set of same-named
			// parameters on the command.
			DataAdapter.InsertCommand.Parameters.Clear();
			DataAdapter.InsertCommand.CommandText = "Ins_APKategorieZuTaetigkeit";
			DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
			// Each Add binds the parameter to the row column of the same name, so the adapter
			// takes the value from every row it writes. Size 0 leaves the size to be inferred from
			// the value.
			DataAdapter.InsertCommand.Parameters.Add("@PK_APKategorieZuTaetigkeit", SqlDbType.UniqueIdentifier, 0, "PK_APKategorieZuTaetigkeit");
			DataAdapter.InsertCommand.Parameters.Add("@FK_ArbeitspaketKategorie", SqlDbType.Int, 0, "FK_ArbeitspaketKategorie");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Taetigkeit", SqlDbType.UniqueIdentifier, 0, "FK_Taetigkeit");
			// AddWithValue stores User's value as it is when this method runs, not per row. A
			// later change of User reaches the commands only if this method runs again.
			DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
			// With InputOutput, the TimeStamp the procedure hands back is written into the row
			// after the insert.
			DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;

			DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText = "UP_APKategorieZuTaetigkeit";
			DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
			DataAdapter.UpdateCommand.Parameters.Add("@PK_APKategorieZuTaetigkeit", SqlDbType.UniqueIdentifier, 0, "PK_APKategorieZuTaetigkeit");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_ArbeitspaketKategorie", SqlDbType.Int, 0, "FK_ArbeitspaketKategorie");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Taetigkeit", SqlDbType.UniqueIdentifier, 0, "FK_Taetigkeit");
			DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;

			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_APKategorieZuTaetigkeit";
			DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
			DataAdapter.DeleteCommand.Parameters.Add("@PK_APKategorieZuTaetigkeit", SqlDbType.UniqueIdentifier, 0, "PK_APKategorieZuTaetigkeit");
		}

		public override DataTable GetDaten(string[] param)
		{
			DataTable Tabelle = new DataTable();
			try
			{
				// param[0] is sent as a string, so AddWithValue types it NVarChar and the
				// procedure's parameter must convert it. An empty array throws
				// IndexOutOfRangeException, and CleanUp still runs.
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_APKategorieZuTaetigkeit";
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_ArbeitspaketKategorie", param[0]);
				DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, Tabelle);
				
				Tabelle.TableName = "APKategorieZuTaetigkeit";
				SetPK(Tabelle);
			}
			catch(Exception e)
			{
				throw e;
			}
			finally
			{
				CleanUp();
			}
			return Tabelle;
		}
	}
}
