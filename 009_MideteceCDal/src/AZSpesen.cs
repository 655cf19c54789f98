/*
 * Loads and saves the expense lines of one AZ record through stored procedures. GetDaten fills a
 * new table from Sel_AZSpesen, filtered by the FK_AZ key in param[0]. It then names the table and
 * hands it to SetPK. InitUpdateCommands binds the adapter's insert, update and delete commands to
 * Ins_, Up_ and Del_AZSpesen, and maps each parameter to the row column of the same name. Both
 * methods prepare the one DataAdapter inherited from Dal, so each clears the parameters of the
 * command it sets up before adding new ones.
 */
using DataAccessLayerBase;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
	public class AZSpesen : Dal
	{
		public AZSpesen()
		{
		}

		protected override void InitUpdateCommands()
		{            
			// Clearing first means that running this method again does not add every parameter a
			// second time.
			DataAdapter.InsertCommand.Parameters.Clear();
			DataAdapter.InsertCommand.CommandText = "Ins_AZSpesen";
			DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;
			DataAdapter.InsertCommand.Parameters.Add("@FK_AZ", SqlDbType.UniqueIdentifier, 0, "FK_AZ");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Spesenart", SqlDbType.UniqueIdentifier, 0, "FK_Spesenart");
			DataAdapter.InsertCommand.Parameters.Add("@PreisProEinheit", SqlDbType.Money, 0, "PreisProEinheit");
			DataAdapter.InsertCommand.Parameters.Add("@Einheiten", SqlDbType.Float, 0, "Einheiten");
			DataAdapter.InsertCommand.Parameters.Add("@Anmerkung", SqlDbType.NVarChar, 0, "Anmerkung");
			// InputOutput lets the procedure return a new TimeStamp, which the adapter can write
			// back into the row's TimeStamp column after the insert.
			DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            // AddWithValue stores the value User has when this method runs, not a per-row column,
            // so every row saved through these commands carries that same user.
            DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
			DataAdapter.InsertCommand.Parameters.Add("@PreisProEinheitVer", SqlDbType.Money, 0, "PreisProEinheitVer");
			DataAdapter.InsertCommand.Parameters.Add("@EinheitenVer", SqlDbType.Float, 0, "EinheitenVer");

			DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText = "Up_AZSpesen";
			DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
			DataAdapter.UpdateCommand.Parameters.Add("@PK_AZZuSpesenart", SqlDbType.UniqueIdentifier, 0, "PK_AZZuSpesenart");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_AZ", SqlDbType.UniqueIdentifier, 0, "FK_AZ");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Spesenart", SqlDbType.UniqueIdentifier, 0, "FK_Spesenart");
			DataAdapter.UpdateCommand.Parameters.Add("@PreisProEinheit", SqlDbType.Money, 0, "PreisProEinheit");
			DataAdapter.UpdateCommand.Parameters.Add("@Einheiten", SqlDbType.Float, 0, "Einheiten");
			DataAdapter.UpdateCommand.Parameters.Add("@Anmerkung", SqlDbType.NVarChar, 0, "Anmerkung");
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
			DataAdapter.UpdateCommand.Parameters.Add("@PreisProEinheitVer", SqlDbType.Money, 0, "PreisProEinheitVer");
			DataAdapter.UpdateCommand.Parameters.Add("@EinheitenVer", SqlDbType.Float, 0, "EinheitenVer");

			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_AZSpesen";
			DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
			DataAdapter.DeleteCommand.Parameters.Add("@PK_AZZuSpesenart", SqlDbType.UniqueIdentifier, 0, "PK_AZZuSpesenArt");
			DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User);
		}

		public override DataTable GetDaten(string[] param)
		{
			DataTable Dtbl = new DataTable();
			try
			{
				// The select command is reused across calls, so the previous @FK_AZ is removed
				// before it is added again; otherwise a second call would send it twice.
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_AZSpesen";
				// param[0] must be present; it is passed as a string, so AddWithValue types the
				// parameter NVarChar and the procedure's declared type decides the conversion.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_AZ", param[0]);
				DataAccessBaseObject.FillData(DataAdapter, Dtbl);
				Dtbl.TableName = "AZSpesen";
				SetPK(Dtbl);
			}
			catch (Exception Ex)
			{
				throw Ex;
			}
			finally
			{
				// Runs both after a successful fill and after the exception is rethrown.
				CleanUp();
			}
			return Dtbl;
		}
	}
}
