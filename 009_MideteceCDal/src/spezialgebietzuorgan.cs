/*
 * Loads the specialties of one organ in the current Sprache, with an optional client key. Update
 * sends JaNein with FK_Organ and FK_ST. The insert and delete procedures receive no parameters, so
 * only changes to existing rows carry data to the server.
 */
using System;
using System.Data;
using System.Windows.Forms;


namespace Midetec.eCDal {
	public class SpezialgebietZuOrgan : Dal {
		public SpezialgebietZuOrgan() { }

		protected override void InitUpdateCommands() {
			//InsertCommand
			DataAdapter.InsertCommand.Parameters.Clear();
			DataAdapter.InsertCommand.CommandText = "Ins_Dummy";
			DataAdapter.InsertCommand.CommandType = System.Data.CommandType.StoredProcedure;

			//UpdateCommand
			DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText = "UP_SpezialgebietZuOrgan";
			DataAdapter.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;
			DataAdapter.UpdateCommand.Parameters.Add("@JaNein", SqlDbType.Bit, 0, "JaNein");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Organ", SqlDbType.UniqueIdentifier, 0, "FK_Organ");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_ST", SqlDbType.Int, 0, "FK_ST");
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
			DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

			//DeleteCommand
			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_Dummy";
			DataAdapter.DeleteCommand.CommandType = System.Data.CommandType.StoredProcedure;
		}

		public override DataTable GetDaten(string[] param) {
			DataTable dt = new DataTable();
			try {
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_SpezialgebietZuOrgan";
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Organ", param[0]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);
				// The client key is read only when param has exactly three elements, and param[1]
				// is never read. For {organ, x, client} three parameters are sent. For {organ} or
				// {organ, x}, only @FK_Organ and @Sprache are sent, and a four-element array also
				// leaves the client out.
				if (param.Length == 3) {
					DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Client", param[2]);
				}

				DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, dt);


				dt.TableName = "SpezialgebietZuOrgan";

				// Unlike the employee variant, this table gets SetPKConstraints rather than SetPK.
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
