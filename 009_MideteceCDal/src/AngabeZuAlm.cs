/*
 * Stores per-Alm Angaben, each row linking an Alm to an Angabe number. Insert works by the row's
 * own primary key. Update instead matches the FK_Alm and FK_Angabe pair, sends JaNein and Del, and
 * reads back both TimeStamp and Del. Deleted rows go to a dummy procedure with no parameters.
 * GetDaten loads one Alm's rows in the language held by the inherited Sprache member.
 */
using System;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;

namespace Midetec.eCDal
{
	public class AngabeZuAlm : Dal
	{
		public AngabeZuAlm(){}

		protected override void InitUpdateCommands()
		{
			DataAdapter.InsertCommand.Parameters.Clear();
			DataAdapter.InsertCommand.CommandText = "Ins_AngabeZuAlm";
			DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
			DataAdapter.InsertCommand.Parameters.Add("@PK_AngabeZuAlm", SqlDbType.UniqueIdentifier, 0, "PK_AngabeZuAlm");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Alm", SqlDbType.UniqueIdentifier, 0, "FK_Alm");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Angabe", SqlDbType.Int, 0, "FK_Angabe");
			// On insert, Del is sent as input only, and only TimeStamp comes back.
			DataAdapter.InsertCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
			DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
			DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;


			DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText = "UP_AngabeZuAlm";
			DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
			// No PK_AngabeZuAlm is sent. The FK_Alm and FK_Angabe pair is all that identifies the
			// row to the procedure.
			DataAdapter.UpdateCommand.Parameters.Add("@JaNein", SqlDbType.Bit, 0, "JaNein");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Alm", SqlDbType.UniqueIdentifier, 0, "FK_Alm");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Angabe", SqlDbType.Int, 0, "FK_Angabe");
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
			// Del is InputOutput on update, so the value the procedure returns replaces the row's
			// Del, just as TimeStamp does.
			DataAdapter.UpdateCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del").Direction = ParameterDirection.InputOutput;
			DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

			DataAdapter.DeleteCommand.Parameters.Clear();
			// Deleted rows reach a dummy procedure with no parameters, so no key is passed.
			DataAdapter.DeleteCommand.CommandText = "Del_Dummy";
			DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
		}

		public override DataTable GetDaten(string[] param)
		{
			DataTable Tabelle = new DataTable();
			try
			{
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_AngabeZuAlm";
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Alm", param[0]);
				// The language comes from the inherited Sprache, not from param, so param needs
				// only the Alm key at index 0.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);
				DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter,Tabelle);

				Tabelle.TableName = "AngabeZuAlm";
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
