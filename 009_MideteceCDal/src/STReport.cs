/*
 * Reads report header and footer settings through one stored procedure that takes no parameters,
 * and sets up insert and update procedures that send the same column-bound parameter list.
 * GetDaten rebuilds the adapter's select command on every call and then hands the adapter to
 * FillData. Any earlier select text or parameters on that adapter are overwritten each time.
 */
using System;
using System.Data;
using System.Windows.Forms;


namespace Midetec.eCDal {
	public class STReport : Dal {
		public STReport() { }

		protected override void InitUpdateCommands() {
			//InsertCommand
			DataAdapter.InsertCommand.Parameters.Clear();
			DataAdapter.InsertCommand.CommandText = "Ins_STReport";
			DataAdapter.InsertCommand.CommandType = System.Data.CommandType.StoredProcedure;

			// Each Add binds the parameter to the row column of the same name, so
			// DataAdapter.Update fills it from every inserted row. Pk_Bericht and TimeStamp are
			// InputOutput, so values the procedure sets on them can flow back into the row.
			DataAdapter.InsertCommand.Parameters.Add("@Pk_Bericht", SqlDbType.UniqueIdentifier, 0, "Pk_Bericht").Direction = ParameterDirection.InputOutput;
			DataAdapter.InsertCommand.Parameters.Add("@Logo", SqlDbType.Image, 0, "Logo");
			DataAdapter.InsertCommand.Parameters.Add("@FussZeile", SqlDbType.NText, 0, "FussZeile");
			DataAdapter.InsertCommand.Parameters.Add("@KopfzeileLinks", SqlDbType.NText, 0, "KopfzeileLinks");
			DataAdapter.InsertCommand.Parameters.Add("@FusszeileLinks", SqlDbType.NText, 0, "FusszeileLinks");
			DataAdapter.InsertCommand.Parameters.Add("@FusszeileMitte", SqlDbType.NText, 0, "FusszeileMitte");
			DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
			// AddWithValue fixes User's value when this method runs. It is the same for every row
			// and does not follow later changes to User.
			DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
			DataAdapter.InsertCommand.Parameters.Add("@Kopf", SqlDbType.NText, 0, "Kopf");

			//UpdateCommand
			DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText = "UP_STReport";
			DataAdapter.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;
			DataAdapter.UpdateCommand.Parameters.Add("@Pk_Bericht", SqlDbType.UniqueIdentifier, 0, "Pk_Bericht").Direction = ParameterDirection.InputOutput;
			DataAdapter.UpdateCommand.Parameters.Add("@Logo", SqlDbType.Image, 0, "Logo");
			DataAdapter.UpdateCommand.Parameters.Add("@FussZeile", SqlDbType.NText, 0, "FussZeile");
			DataAdapter.UpdateCommand.Parameters.Add("@KopfzeileLinks", SqlDbType.NText, 0, "KopfzeileLinks");
			DataAdapter.UpdateCommand.Parameters.Add("@FusszeileLinks", SqlDbType.NText, 0, "FusszeileLinks");
			DataAdapter.UpdateCommand.Parameters.Add("@FusszeileMitte", SqlDbType.NText, 0, "FusszeileMitte");
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
			DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
			DataAdapter.UpdateCommand.Parameters.Add("@Kopf", SqlDbType.NText, 0, "Kopf");

			//DeleteCommand
			DataAdapter.DeleteCommand.Parameters.Clear();
			// The delete procedure gets no parameters, so a deleted row passes none of its values
			// to the server.
			DataAdapter.DeleteCommand.CommandText = "Del_Dummy";
			DataAdapter.DeleteCommand.CommandType = System.Data.CommandType.StoredProcedure;
		}

		public override DataTable GetDaten(string[] param) {
			DataTable dt = new DataTable();
			try {
				// param is never read, so any array, even null, is accepted.
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_STReport";

				DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, dt);

				dt.TableName = "STReport";
			} catch (Exception Exep) {
				throw Exep;
			} finally {
				// CleanUp runs in finally, so it runs after a failed fill as well as a successful
				// one, before the exception reaches the caller.
				CleanUp();
			}
			return dt;
		}
	}
}
