/*
 * Read-only search: GetDaten passes param[0] as @filterText to one procedure, names the table and
 * applies SetPK to it; InitUpdateCommands configures no write commands.
 */
using System;
using System.Data;
using System.Windows.Forms;


namespace Midetec.eCDal {
	public class TaetigkeitSelect : Dal {
		public TaetigkeitSelect() {
		}

		protected override void InitUpdateCommands() { }

		public override DataTable GetDaten(string[] param) {
			DataTable dt = new DataTable();
			try {
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_TaetigkeitSelect";
				// A null or empty param throws here, before FillData, and CleanUp still runs.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@filterText", param[0]);
				DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, dt);

				dt.TableName = "TaetigkeitSelect";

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
