/*
 * Keeps alternative codes, each a code type and a code text, for one Futtermittelstamm record.
 * GetDaten loads the codes of one FK_Futtermittelstamm key into a table named after the class.
 * InitUpdateCommands binds the stored procedures for insert, update and delete to the row columns
 * of the same shared DataAdapter, so a filled table can be edited and written back.
 */
using System;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;

namespace Midetec.eCDal
{
	public class AlterNativerCodeZuFuttermittelstamm : Dal
	{
		public AlterNativerCodeZuFuttermittelstamm(){}

		protected override void InitUpdateCommands()
		{
			// Clearing first stops repeated calls from adding duplicate parameter names.
			DataAdapter.InsertCommand.Parameters.Clear();
			DataAdapter.InsertCommand.CommandText = "Ins_AlterNativerCodeZuFuttermittelstamm";
			DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
			// Source-column bindings make the adapter read PK, FK_Futtermittelstamm, FK_CodeArt
			// and Code from each row it writes.
			DataAdapter.InsertCommand.Parameters.Add("@PK_AlterNativerCodeZuFuttermittelstamm", SqlDbType.UniqueIdentifier, 0, "PK_AlterNativerCodeZuFuttermittelstamm");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Futtermittelstamm", SqlDbType.UniqueIdentifier, 0, "FK_Futtermittelstamm");
			DataAdapter.InsertCommand.Parameters.Add("@FK_CodeArt", SqlDbType.Int, 0, "FK_CodeArt");
			DataAdapter.InsertCommand.Parameters.Add("@Code", SqlDbType.NVarChar, 0, "Code");
			// TimeStamp is listed before FK_User here. For a StoredProcedure command, SqlClient
			// passes parameters by name, so their order does not matter.
			DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
			// The user value is stored at setup time and is the same for every row in one update.
			DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);

			DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText = "UP_AlterNativerCodeZuFuttermittelstamm";
			DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
			DataAdapter.UpdateCommand.Parameters.Add("@PK_AlterNativerCodeZuFuttermittelstamm", SqlDbType.UniqueIdentifier, 0, "PK_AlterNativerCodeZuFuttermittelstamm");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Futtermittelstamm", SqlDbType.UniqueIdentifier, 0, "FK_Futtermittelstamm");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_CodeArt", SqlDbType.Int, 0, "FK_CodeArt");
			DataAdapter.UpdateCommand.Parameters.Add("@Code", SqlDbType.NVarChar, 0, "Code");
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
			DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_AlterNativerCodeZuFuttermittelstamm";
			DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
			// A deleted row sends only its primary key.
			DataAdapter.DeleteCommand.Parameters.Add("@PK_AlterNativerCodeZuFuttermittelstamm", SqlDbType.UniqueIdentifier, 0, "PK_AlterNativerCodeZuFuttermittelstamm");
		}

		public override DataTable GetDaten(string[] param)
		{
			DataTable Tabelle = new DataTable();
			try
			{
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_AlterNativerCodeZuFuttermittelstamm";
				// The key is passed as a string, and the procedure's parameter type decides its
				// conversion. A missing param[0] throws IndexOutOfRangeException.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Futtermittelstamm", param[0]);
				DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, Tabelle);
					
				Tabelle.TableName = "AlterNativerCodeZuFuttermittelstamm";
				SetPK(Tabelle);
			}
			catch(Exception e)
			{
				throw e;
			}
			finally
			{
				// In finally, so it runs whether the fill succeeded or threw.
				CleanUp();
			}
			return Tabelle;

		}
	}
}
