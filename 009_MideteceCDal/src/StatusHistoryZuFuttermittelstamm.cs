/*
 * Keeps the status history of one Futtermittelstamm record. GetDaten loads its entries, and
 * InitUpdateCommands wires the insert, update and delete procedures that DataAdapter.Update calls
 * for added, modified and deleted rows. Insert and update both send every data column plus the row
 * key; delete sends only the key. Each write command also carries the User value captured when the
 * commands were set up.
 */
using System;
using System.Data;
using System.Windows.Forms;


namespace Midetec.eCDal {
	public class StatusHistoryZuFuttermittelstamm : Dal {
		public StatusHistoryZuFuttermittelstamm() { }

		protected override void InitUpdateCommands() {
			//InsertCommand
			DataAdapter.InsertCommand.Parameters.Clear();
			DataAdapter.InsertCommand.CommandText = "Ins_StatusHistoryZuFuttermittelstamm";
			DataAdapter.InsertCommand.CommandType = System.Data.CommandType.StoredProcedure;
			DataAdapter.InsertCommand.Parameters.Add("@PK_StatusHistoryZuFuttermittelstamm", SqlDbType.UniqueIdentifier, 0, "PK_StatusHistoryZuFuttermittelstamm");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Futtermittelstamm", SqlDbType.UniqueIdentifier, 0, "FK_Futtermittelstamm");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Status", SqlDbType.Int, 0, "FK_Status");
			// Datum is SmallDateTime, which SQL Server stores to the minute; for example 10:15:29
			// is stored as 10:15 and 10:15:30 as 10:16.
			DataAdapter.InsertCommand.Parameters.Add("@Datum", SqlDbType.SmallDateTime, 0, "Datum");
			DataAdapter.InsertCommand.Parameters.Add("@Anmerkung", SqlDbType.NVarChar, 0, "Anmerkung");
			DataAdapter.InsertCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
			// TimeStamp is the only InputOutput parameter, so it is the only value the insert
			// procedure can hand back into the row.
			DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
			DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);

			//UpdateCommand
			DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText = "UP_StatusHistoryZuFuttermittelstamm";
			DataAdapter.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;
			DataAdapter.UpdateCommand.Parameters.Add("@PK_StatusHistoryZuFuttermittelstamm", SqlDbType.UniqueIdentifier, 0, "PK_StatusHistoryZuFuttermittelstamm");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Futtermittelstamm", SqlDbType.UniqueIdentifier, 0, "FK_Futtermittelstamm");
			// Datum and FK_Status are added in the reverse order from insert. With
			// CommandType.StoredProcedure, SqlClient passes parameters by name, so the order does
			// not matter.
			DataAdapter.UpdateCommand.Parameters.Add("@Datum", SqlDbType.SmallDateTime, 0, "Datum");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Status", SqlDbType.Int, 0, "FK_Status");
			DataAdapter.UpdateCommand.Parameters.Add("@Anmerkung", SqlDbType.NVarChar, 0, "Anmerkung");
			DataAdapter.UpdateCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
			DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

			//DeleteCommand
			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_StatusHistoryZuFuttermittelstamm";
			DataAdapter.DeleteCommand.CommandType = System.Data.CommandType.StoredProcedure;
			// Delete sends only the key and User, so no other column of a deleted row reaches the
			// procedure.
			DataAdapter.DeleteCommand.Parameters.Add("@PK_StatusHistoryZuFuttermittelstamm", SqlDbType.UniqueIdentifier, 0, "PK_StatusHistoryZuFuttermittelstamm");
			DataAdapter.DeleteCommand.Parameters.AddWithValue("@FK_User", User);
		}

		public override DataTable GetDaten(string[] param) {
			DataTable dt = new DataTable();
			try {
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_StatusHistoryZuFuttermittelstamm";
				// param[0] selects the parent record and is sent as nvarchar by AddWithValue; a
				// null or empty param throws before any query runs.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Futtermittelstamm", param[0]);

				DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, dt);


				dt.TableName = "StatusHistoryZuFuttermittelstamm";

				// SetPKConstraints runs only when the fill succeeded; CleanUp in finally runs
				// either way.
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
