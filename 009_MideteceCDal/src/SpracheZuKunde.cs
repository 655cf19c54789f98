/*
 * Loads the language rows for one customer in the current Sprache, and sets up procedures that
 * write added and changed rows back. Insert sends the row's own key. Update sends no key column;
 * it carries the JaNein and Del flags together with FK_Kunde and Sprache. After the fill, GetDaten
 * names the table and applies SetPKConstraints to it.
 */
using System;
using System.Data;
using System.Windows.Forms;


namespace Midetec.eCDal {
	public class SpracheZuKunde : Dal {

		public SpracheZuKunde() {
		}

		protected override void InitUpdateCommands() {
			DataAdapter.InsertCommand.Parameters.Clear();
			DataAdapter.InsertCommand.CommandText = "Ins_SpracheZuKunde";
			DataAdapter.InsertCommand.CommandType = System.Data.CommandType.StoredProcedure;
			DataAdapter.InsertCommand.Parameters.Add("@PK_SpracheZuKunde", SqlDbType.UniqueIdentifier, 0, "PK_SpracheZuKunde");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Kunde", SqlDbType.UniqueIdentifier, 0, "FK_Kunde");
			DataAdapter.InsertCommand.Parameters.Add("@Sprache", SqlDbType.NVarChar, 0, "Sprache");
			DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
			DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);

			DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText = "UP_SpracheZuKunde";
			DataAdapter.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;
			// The update parameter set differs from insert: there is no PK_SpracheZuKunde, and
			// @JaNein comes from a column the insert never sends.
			DataAdapter.UpdateCommand.Parameters.Add("@JaNein", SqlDbType.Bit, 0, "JaNein");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Kunde", SqlDbType.UniqueIdentifier, 0, "FK_Kunde");
			DataAdapter.UpdateCommand.Parameters.Add("@Sprache", SqlDbType.NVarChar, 0, "Sprache");
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
			// @Del is InputOutput here but absent from insert, so only updates can receive a Del
			// value set by the procedure.
			DataAdapter.UpdateCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del").Direction = ParameterDirection.InputOutput;
			DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText = "Del_Dummy";
			DataAdapter.DeleteCommand.CommandType = System.Data.CommandType.StoredProcedure;
		}

		public override DataTable GetDaten(string[] param) {
			DataTable dt = new DataTable();

			try {
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_SpracheZuKunde";
				// param must hold at least one element; a null or empty array throws before
				// FillData, and the finally block still calls CleanUp. The string goes through
				// AddWithValue, which types it as nvarchar.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Kunde", param[0]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);

				DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, dt);


				dt.TableName = "SpracheZuKunde";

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
