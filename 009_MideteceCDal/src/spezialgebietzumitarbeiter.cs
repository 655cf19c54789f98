/*
 * Loads the specialties of one employee in the current Sprache, and writes back changes to
 * existing rows. The insert and delete procedures receive no parameters. Update sends the JaNein
 * flag with FK_Mitarbeiter and FK_ST, so its only key-like values are that pair. After the fill,
 * GetDaten applies SetPK to the table.
 */
using System;
using System.Data;
using System.Windows.Forms;


namespace Midetec.eCDal {
	public class SpezialgebietZuMitarbeiter : Dal {
		public SpezialgebietZuMitarbeiter() { }

		protected override void InitUpdateCommands() {
			//InsertCommand
			DataAdapter.InsertCommand.Parameters.Clear();
			// No parameters are added, so an added row sends none of its values to this procedure.
			DataAdapter.InsertCommand.CommandText = "Ins_dummy";
			DataAdapter.InsertCommand.CommandType = System.Data.CommandType.StoredProcedure;

			//UpdateCommand
			DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText = "UP_SpezialgebietZuMitarbeiter";
			DataAdapter.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;
			// JaNein is the only data column sent. TimeStamp is InputOutput, so the procedure's
			// value can come back into the row.
			DataAdapter.UpdateCommand.Parameters.Add("@JaNein", SqlDbType.Bit, 0, "JaNein");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Mitarbeiter", SqlDbType.UniqueIdentifier, 0, "FK_Mitarbeiter");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_ST", SqlDbType.Int, 0, "FK_ST");
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
			DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

			//DeleteCommand
			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_dummy";
			DataAdapter.DeleteCommand.CommandType = System.Data.CommandType.StoredProcedure;
		}

		public override DataTable GetDaten(string[] param) {
			DataTable dt = new DataTable();
			try {
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_SpezialgebietZuMitarbeiter";
				// param[0] is the employee key; an empty or null array throws before the fill, and
				// CleanUp runs in finally.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Mitarbeiter", param[0]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);

				DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, dt);

				dt.TableName = "SpezialgebietZuMitarbeiter";

				SetPK(dt);
			} catch (Exception Exep) {
				throw Exep;
			} finally {
				CleanUp();
			}
			return dt;
		}
	}
}
