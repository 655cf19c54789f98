/*
 * Loads and writes Arbeitspaket rows, each with a number, a name, a category and four bit flags.
 * GetDaten fills a table with the Arbeitspakete for one FK_Auftrag key. InitUpdateCommands binds
 * the inherited adapter's write commands to the row columns. Insert and update run the same
 * InsUp_Arbeitspaket procedure with identical parameters. Delete sends the key together with a
 * user value read from the row itself.
 */
using System;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;

namespace Midetec.eCDal
{
	public class Arbeitspaket : Dal
	{
		public Arbeitspaket(){}

		protected override void InitUpdateCommands()
		{
			DataAdapter.InsertCommand.Parameters.Clear();
			// Added and modified rows both run this procedure with the same parameter list, so
			// nothing in the call tells an insert from an update.
			DataAdapter.InsertCommand.CommandText = "InsUp_Arbeitspaket";
			DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
			DataAdapter.InsertCommand.Parameters.Add("@PK_Arbeitspaket", SqlDbType.UniqueIdentifier, 0, "PK_Arbeitspaket");
			DataAdapter.InsertCommand.Parameters.Add("@Nummer", SqlDbType.NVarChar, 0, "Nummer");
			DataAdapter.InsertCommand.Parameters.Add("@Arbeitspaket", SqlDbType.NVarChar, 0, "Arbeitspaket");
			DataAdapter.InsertCommand.Parameters.Add("@FK_ArbeitspaketKategorie", SqlDbType.Int, 0, "FK_ArbeitspaketKategorie");
			// Insert and update both send and return TimeStamp, so the row takes the new value
			// after either.
			DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
			// The four flags are sent as Bit values from the row columns of the same name.
			DataAdapter.InsertCommand.Parameters.Add("@DurationZero", SqlDbType.Bit, 0, "DurationZero");
			DataAdapter.InsertCommand.Parameters.Add("@IsInspectionDateRelated", SqlDbType.Bit, 0, "IsInspectionDateRelated");
			DataAdapter.InsertCommand.Parameters.Add("@IsConsideredInDuration", SqlDbType.Bit, 0, "IsConsideredInDuration");
			DataAdapter.InsertCommand.Parameters.Add("@IsRequired", SqlDbType.Bit, 0, "IsRequired");
			// User is stored when this method runs and is sent with every insert and update after
			// that.
			DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);

			DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText = "InsUp_Arbeitspaket";
			DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
			DataAdapter.UpdateCommand.Parameters.Add("@PK_Arbeitspaket", SqlDbType.UniqueIdentifier, 0, "PK_Arbeitspaket");
			DataAdapter.UpdateCommand.Parameters.Add("@Nummer", SqlDbType.NVarChar, 0, "Nummer");
			DataAdapter.UpdateCommand.Parameters.Add("@Arbeitspaket", SqlDbType.NVarChar, 0, "Arbeitspaket");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_ArbeitspaketKategorie", SqlDbType.Int, 0, "FK_ArbeitspaketKategorie");
			// The update mirrors the insert parameter for parameter, so a new column must be added
			// to both lists.
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
			DataAdapter.UpdateCommand.Parameters.Add("@DurationZero", SqlDbType.Bit, 0, "DurationZero");
			DataAdapter.UpdateCommand.Parameters.Add("@IsInspectionDateRelated", SqlDbType.Bit, 0, "IsInspectionDateRelated");
			DataAdapter.UpdateCommand.Parameters.Add("@IsConsideredInDuration", SqlDbType.Bit, 0, "IsConsideredInDuration");
			DataAdapter.UpdateCommand.Parameters.Add("@IsRequired", SqlDbType.Bit, 0, "IsRequired");
			DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_Arbeitspaket";
			DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
			DataAdapter.DeleteCommand.Parameters.Add("@PK_Arbeitspaket", SqlDbType.UniqueIdentifier, 0, "PK_Arbeitspaket");
			// Unlike insert and update, delete takes FK_User from the row's FK_User column, not
			// from the User member. A deleted row therefore sends whatever that column holds.
			DataAdapter.DeleteCommand.Parameters.Add("@FK_User", SqlDbType.UniqueIdentifier, 0, "FK_User");
		}

		public override DataTable GetDaten(string[] param)
		{
			DataTable Tabelle = new DataTable();
			try
			{
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_Arbeitspaket";
				// Rows are selected by FK_Auftrag, passed as a string in param[0]. An empty array
				// throws before the fill.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Auftrag", param[0]);
				DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, Tabelle);
				
				Tabelle.TableName = "Arbeitspaket";
				SetPK(Tabelle);
			}
			catch(Exception e)
			{
				throw e;
			}
			finally
			{
				// CleanUp runs after the fill whether it succeeded or threw.
				CleanUp();
			}
			return Tabelle;

		}
	}
}
