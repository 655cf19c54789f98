/*
 * Loads the language rows for one FK_Organ in the current Sprache, and configures insert and
 * update procedures bound to row columns. Insert sends the row key, FK_Organ, sprache and Del as
 * plain inputs. Update drops the key, adds the JaNein flag, and returns both TimeStamp and Del
 * through InputOutput parameters.
 */
using System;
using System.Data;
using System.Windows.Forms;


namespace Midetec.eCDal {
	public class SpracheZuOrgan : Dal {

		public SpracheZuOrgan() {
		}

		protected override void InitUpdateCommands() {
			DataAdapter.InsertCommand.Parameters.Clear();
			DataAdapter.InsertCommand.CommandText = "Ins_SpracheZuOrgan";
			DataAdapter.InsertCommand.CommandType = System.Data.CommandType.StoredProcedure;
			DataAdapter.InsertCommand.Parameters.Add("@PK_SpracheZuOrgan", SqlDbType.UniqueIdentifier, 0, "PK_SpracheZuOrgan");
			DataAdapter.InsertCommand.Parameters.Add("@FK_Organ", SqlDbType.UniqueIdentifier, 0, "FK_Organ");
			DataAdapter.InsertCommand.Parameters.Add("@sprache", SqlDbType.NVarChar, 0, "sprache");
			// @Del is input only on insert, so a Del value changed by the insert procedure is not
			// copied back; the update command below can copy it back.
			DataAdapter.InsertCommand.Parameters.Add("@Del", SqlDbType.Bit, 0, "Del");
			DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
			DataAdapter.InsertCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;

			DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText = "UP_SpracheZuOrgan";
			DataAdapter.UpdateCommand.CommandType = System.Data.CommandType.StoredProcedure;
			// Update omits PK_SpracheZuOrgan and instead sends FK_Organ and sprache alongside the
			// JaNein flag.
			DataAdapter.UpdateCommand.Parameters.Add("@JaNein", SqlDbType.Bit, 0, "JaNein");
			DataAdapter.UpdateCommand.Parameters.Add("@FK_Organ", SqlDbType.UniqueIdentifier, 0, "FK_Organ");
			DataAdapter.UpdateCommand.Parameters.Add("@sprache", SqlDbType.NVarChar, 0, "sprache");
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;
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
				DataAdapter.SelectCommand.CommandText = "Sel_SpracheZuOrgan";
				// param[0] is the organ key. An array with fewer than one element throws here, and
				// the catch rethrows it after CleanUp has run in finally.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Organ", param[0]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);

				DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, dt);

				dt.TableName = "SpracheZuOrgan";

				// SetPKConstraints is applied only after the fill succeeds, to the table already
				// named SpracheZuOrgan.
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
