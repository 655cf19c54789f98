/*
 * Keeps alternative codes for one Kulturstamm record. GetDaten fills a table of those codes for
 * one FK_Kulturstamm key. InitUpdateCommands points the inherited adapter's insert, update and
 * delete commands at the matching stored procedures, with their parameters bound to the row
 * columns. Insert and update send the same values and read back TimeStamp; delete sends only the
 * primary key.
 */
using System;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;

namespace Midetec.eCDal
{
	public class AlterNativerCodeZuKulturstamm : Dal
	{
		public AlterNativerCodeZuKulturstamm(){}

		protected override void InitUpdateCommands()
		{
			// Clear before Add, so a second call does not leave duplicate parameters on the
			// command.
			DataAdapter.InsertCommand.Parameters.Clear();
			DataAdapter.InsertCommand.CommandText = "Ins_AlterNativerCodeZuKulturstamm";
			DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
			// Binding by source column lets one command serve every added row, each supplying its
			// own values.
			DataAdapter.InsertCommand.Parameters.Add("@PK_AlterNativerCodeZuKulturstamm", SqlDbType.UniqueIdentifier, 0, "PK_AlterNativerCodeZuKulturstamm");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Kulturstamm", SqlDbType.UniqueIdentifier, 0, "FK_Kulturstamm");
			DataAdapter.InsertCommand.Parameters.Add("@FK_CodeArt", SqlDbType.Int, 0, "FK_CodeArt");
			DataAdapter.InsertCommand.Parameters.Add("@Code", SqlDbType.NVarChar, 0, "Code");
			// InputOutput makes the procedure's TimeStamp replace the row's value once the insert
			// has run.
			DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
			// The User value is taken once, at setup, not from the row.
			DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);

			DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText = "UP_AlterNativerCodeZuKulturstamm";
			DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
			DataAdapter.UpdateCommand.Parameters.Add("@PK_AlterNativerCodeZuKulturstamm", SqlDbType.UniqueIdentifier, 0, "PK_AlterNativerCodeZuKulturstamm");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Kulturstamm", SqlDbType.UniqueIdentifier, 0, "FK_Kulturstamm");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_CodeArt", SqlDbType.Int, 0, "FK_CodeArt");
			DataAdapter.UpdateCommand.Parameters.Add("@Code", SqlDbType.NVarChar, 0, "Code");
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
			DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_AlterNativerCodeZuKulturstamm";
			DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
			DataAdapter.DeleteCommand.Parameters.Add("@PK_AlterNativerCodeZuKulturstamm", SqlDbType.UniqueIdentifier, 0, "PK_AlterNativerCodeZuKulturstamm");
		}

		public override DataTable GetDaten(string[] param)
		{
			DataTable Tabelle = new DataTable();
			try
			{
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_AlterNativerCodeZuKulturstamm";
				// param[0] becomes an NVarChar parameter, because AddWithValue infers the type
				// from the string. An empty array throws IndexOutOfRangeException.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Kulturstamm", param[0]);
				DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, Tabelle);
				
				Tabelle.TableName = "AlterNativerCodeZuKulturstamm";
				SetPK(Tabelle);
			}
			catch(Exception e)
			{
				throw e;
			}
			finally
			{
				// Runs on both the success and the failure path.
				CleanUp();
			}
			return Tabelle;

		}
	}
}
