/*
 * Lists system file types with per-role flags for one role, and writes the Visible, Read and Edit
 * settings back. Added and modified rows both go to InsUp_SystemFileArtZuRollen with identical
 * parameters, so the procedure gets one shape of call whether a row is new or changed. Deleted
 * rows go to a procedure that receives no values. GetDaten does not set a primary key on the
 * filled table.
 */
using System;
using System.Data;
using System.Windows.Forms;


namespace Midetec.eCDal {
	public class SystemFileArten : Dal {
		public SystemFileArten() { }

		protected override void InitUpdateCommands() {
			//InsertCommand
			DataAdapter.InsertCommand.Parameters.Clear();
			DataAdapter.InsertCommand.CommandText = "InsUp_SystemFileArtZuRollen";
			DataAdapter.InsertCommand.CommandType = System.Data.CommandType.StoredProcedure;
			// PK_SystemfileartZuRollen is an int input taken from the row; a row whose value is
			// DBNull sends DBNull.
			DataAdapter.InsertCommand.Parameters.Add("@PK_SystemfileartZuRollen", SqlDbType.Int, 0, "PK_SystemfileartZuRollen");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Rolle", SqlDbType.UniqueIdentifier, 0, "FK_Rolle");
			// @FK_ST is filled from the PK_ST column, not from an FK_ST column, so the row's own
			// file type key becomes the foreign key sent to the procedure.
			DataAdapter.InsertCommand.Parameters.Add("@FK_ST", SqlDbType.Int, 0, "PK_ST");
			DataAdapter.InsertCommand.Parameters.Add("@Visible", SqlDbType.Bit, 0, "Visible");
			DataAdapter.InsertCommand.Parameters.Add("@Read", SqlDbType.Bit, 0, "Read");
			DataAdapter.InsertCommand.Parameters.Add("@Edit", SqlDbType.Bit, 0, "Edit");
			DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
			DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);


			//UpdateCommand
			DataAdapter.UpdateCommand.Parameters.Clear();
			// Same procedure and same parameter list as insert; a change to one list needs the
			// matching change here.
			DataAdapter.UpdateCommand.CommandText = "InsUp_SystemFileArtZuRollen";
			DataAdapter.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;
			DataAdapter.UpdateCommand.Parameters.Add("@PK_SystemfileartZuRollen", SqlDbType.Int, 0, "PK_SystemfileartZuRollen");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Rolle", SqlDbType.UniqueIdentifier, 0, "FK_Rolle");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_ST", SqlDbType.Int, 0, "PK_ST");
			DataAdapter.UpdateCommand.Parameters.Add("@Visible", SqlDbType.Bit, 0, "Visible");
			DataAdapter.UpdateCommand.Parameters.Add("@Read", SqlDbType.Bit, 0, "Read");
			DataAdapter.UpdateCommand.Parameters.Add("@Edit", SqlDbType.Bit, 0, "Edit");
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
			DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);


			//DeleteCommand
			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_SystemFileArten";
			DataAdapter.DeleteCommand.CommandType = System.Data.CommandType.StoredProcedure;

		}

		public override DataTable GetDaten(string[] param) {
			DataTable dt = new DataTable();
			try {
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_SystemFileArten";
				// param[0] is the role key that picks which flag values come back; a null or empty
				// array throws before the fill.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Rolle", param[0]);

				DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, dt);

				dt.TableName = "SystemFileArten";

			} catch (Exception Exep) {
				throw Exep;
			} finally {
				CleanUp();
			}
			return dt;
		}
	}
}
