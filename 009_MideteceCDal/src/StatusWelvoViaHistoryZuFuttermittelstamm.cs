/*
 * Wires full create, update and delete for the Welvo status entries of one FK_Futtermittelstamm,
 * with every write parameter bound to a row column for DataAdapter.Update. All three write
 * commands send the key PK_StatusWelvoViaHistoryZuFuttermittelstamm. Only TimeStamp is
 * InputOutput, so it is the only value the procedures can hand back into a row. GetDaten loads the
 * entries for one parent record and applies SetPKConstraints to them.
 */
using System;
using System.Data;
using System.Windows.Forms;


namespace Midetec.eCDal {
	public class StatusWelvoViaHistoryZuFuttermittelstamm : Dal {
		public StatusWelvoViaHistoryZuFuttermittelstamm() { }

		protected override void InitUpdateCommands() {
			//InsertCommand
			DataAdapter.InsertCommand.Parameters.Clear();
			DataAdapter.InsertCommand.CommandText = "Ins_StatusWelvoViaHistoryZuFuttermittelstamm";
			DataAdapter.InsertCommand.CommandType = System.Data.CommandType.StoredProcedure;
			// The key is input only, so any key the insert procedure assigns is not copied back
			// into the row; the server receives whatever value the row holds.
			DataAdapter.InsertCommand.Parameters.Add("@PK_StatusWelvoViaHistoryZuFuttermittelstamm", SqlDbType.UniqueIdentifier, 0, "PK_StatusWelvoViaHistoryZuFuttermittelstamm");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Futtermittelstamm", SqlDbType.UniqueIdentifier, 0, "FK_Futtermittelstamm");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Status", SqlDbType.Int, 0, "FK_Status");
			DataAdapter.InsertCommand.Parameters.Add("@Datum", SqlDbType.SmallDateTime, 0, "Datum");
			DataAdapter.InsertCommand.Parameters.Add("@Anmerkung", SqlDbType.NVarChar, 0, "Anmerkung");
			DataAdapter.InsertCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
			// TimeStamp is InputOutput so the row can receive the value the procedure sets, and a
			// later update then sends that value.
			DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
			DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);

			//UpdateCommand
			DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText = "UP_StatusWelvoViaHistoryZuFuttermittelstamm";
			DataAdapter.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;
			DataAdapter.UpdateCommand.Parameters.Add("@PK_StatusWelvoViaHistoryZuFuttermittelstamm", SqlDbType.UniqueIdentifier, 0, "PK_StatusWelvoViaHistoryZuFuttermittelstamm");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Futtermittelstamm", SqlDbType.UniqueIdentifier, 0, "FK_Futtermittelstamm");
			DataAdapter.UpdateCommand.Parameters.Add("@Datum", SqlDbType.SmallDateTime, 0, "Datum");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Status", SqlDbType.Int, 0, "FK_Status");
			DataAdapter.UpdateCommand.Parameters.Add("@Anmerkung", SqlDbType.NVarChar, 0, "Anmerkung");
			// Every data column, Del included, is a plain input on update, so only TimeStamp
			// changes in the row after the call.
			DataAdapter.UpdateCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
			DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

			//DeleteCommand
			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_StatusWelvoViaHistoryZuFuttermittelstamm";
			DataAdapter.DeleteCommand.CommandType = System.Data.CommandType.StoredProcedure;
			DataAdapter.DeleteCommand.Parameters.Add("@PK_StatusWelvoViaHistoryZuFuttermittelstamm", SqlDbType.UniqueIdentifier, 0, "PK_StatusWelvoViaHistoryZuFuttermittelstamm");
			// User is captured when this method runs, so all deletes in one Update call send the
			// same value.
			DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User);
		}

		public override DataTable GetDaten(string[] param) {
			DataTable dt = new DataTable();
			try {
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_StatusWelvoViaHistoryZuFuttermittelstamm";
				// FK_Futtermittelstamm is the only filter; no Sprache is sent, so the procedure's
				// result does not depend on the current language.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Futtermittelstamm", param[0]);

				DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, dt);


				dt.TableName = "StatusWelvoViaHistoryZuFuttermittelstamm";

				// If the fill throws, SetPKConstraints is skipped while CleanUp still runs.
				SetPKConstraints(dt);
			} catch (Exception Exep) {
				throw Exep;
			} finally {
				CleanUp();
			}
			return dt;
		}
	}
}
