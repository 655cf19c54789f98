/*
 * Keeps alternative codes for one Tierstamm record, following the same pattern as the
 * Futtermittelstamm and Kulturstamm classes. GetDaten loads the codes for one FK_Tierstamm key and
 * then calls SetPKConstraints rather than SetPK on the table. InitUpdateCommands readies the
 * inherited adapter's three write commands, with their parameters bound to the row columns, so
 * edits to that table can be sent back.
 */
using System;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;

namespace Midetec.eCDal
{
	public class AlterNativerCodeZuTierstamm : Dal
	{
		public AlterNativerCodeZuTierstamm(){}

		protected override void InitUpdateCommands()
		{
			// Clearing first keeps repeated setup from adding the parameters twice.
			DataAdapter.InsertCommand.Parameters.Clear();
			DataAdapter.InsertCommand.CommandText = "Ins_AlterNativerCodeZuTierstamm";
			DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
			// Each row's PK, FK_Tierstamm, FK_CodeArt and Code are read through these column
			// bindings.
			DataAdapter.InsertCommand.Parameters.Add("@PK_AlterNativerCodeZuTierstamm", SqlDbType.UniqueIdentifier, 0, "PK_AlterNativerCodeZuTierstamm");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Tierstamm", SqlDbType.UniqueIdentifier, 0, "FK_Tierstamm");
			DataAdapter.InsertCommand.Parameters.Add("@FK_CodeArt", SqlDbType.Int, 0, "FK_CodeArt");
			DataAdapter.InsertCommand.Parameters.Add("@Code", SqlDbType.NVarChar, 0, "Code");
			// The procedure's returned TimeStamp is copied into the row, because the direction is
			// InputOutput.
			DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
			// User is read once, here, and the same value goes to every insert until this method
			// runs again.
			DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);

			DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText = "UP_AlterNativerCodeZuTierstamm";
			DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
			DataAdapter.UpdateCommand.Parameters.Add("@PK_AlterNativerCodeZuTierstamm", SqlDbType.UniqueIdentifier, 0, "PK_AlterNativerCodeZuTierstamm");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Tierstamm", SqlDbType.UniqueIdentifier, 0, "FK_Tierstamm");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_CodeArt", SqlDbType.Int, 0, "FK_CodeArt");
			DataAdapter.UpdateCommand.Parameters.Add("@Code", SqlDbType.NVarChar, 0, "Code");
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
			DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_AlterNativerCodeZuTierstamm";
			DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
			// Delete identifies the row by its primary key alone.
			DataAdapter.DeleteCommand.Parameters.Add("@PK_AlterNativerCodeZuTierstamm", SqlDbType.UniqueIdentifier, 0, "PK_AlterNativerCodeZuTierstamm");
		}

		public override DataTable GetDaten(string[] param)
		{
			DataTable Tabelle = new DataTable();
			try
			{
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_AlterNativerCodeZuTierstamm";
				// Sent as a string parameter; with no element in param, this throws
				// IndexOutOfRangeException.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Tierstamm", param[0]);
				DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, Tabelle);
				
				Tabelle.TableName = "AlterNativerCodeZuTierstamm";
				// This class calls SetPKConstraints instead of SetPK.
				SetPKConstraints(Tabelle);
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
