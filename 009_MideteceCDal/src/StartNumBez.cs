/*
 * Read-only lookup: InitUpdateCommands configures nothing, and GetDaten fills a table from one
 * procedure filtered only by the current Sprache.
 */
using System;
using System.Data;
using System.Windows.Forms;


namespace Midetec.eCDal {
	public class StartNumBez : Dal {
		public StartNumBez() { }

		protected override void InitUpdateCommands() { }

		public override DataTable GetDaten(string[] param) {
			DataTable dt = new DataTable();
			try {
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_StartNumBez";
				// param is never read, so callers may pass any array, including null.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);

				DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, dt);

				dt.TableName = "StartNumBez";

			} catch (Exception Exep) {
				throw Exep;
			} finally {
				CleanUp();
			}
			return dt;
		}
	}
}
