/*
 * Loads rows from Sel_AutoVerrechnung, filtered by the key in param[0], and binds the adapter's
 * save commands to the Ins_, UP_ and Del_AutoVerrechnung procedures. The three save commands get a
 * name and type but no parameters, so running them passes none of the row's column values.
 */
using DataAccessLayerBase;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
	public class AutoVerrechnung : Dal
	{
		public AutoVerrechnung()
		{
		}

		protected override void InitUpdateCommands()
		{
			// Each save command is cleared and nothing is added afterwards, so it ends up with an
			// empty parameter list.
			this.DataAdapter.InsertCommand.Parameters.Clear();
			this.DataAdapter.InsertCommand.CommandText = "Ins_AutoVerrechnung";
			this.DataAdapter.InsertCommand.CommandType = CommandType.StoredProcedure;

			this.DataAdapter.UpdateCommand.Parameters.Clear();
			this.DataAdapter.UpdateCommand.CommandText = "UP_AutoVerrechnung";
			this.DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;

			this.DataAdapter.DeleteCommand.Parameters.Clear();
			this.DataAdapter.DeleteCommand.CommandText = "Del_AutoVerrechnung";
			this.DataAdapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
		}
        public override DataTable GetDaten(string[] param)
        {
            DataTable Dtbl = new DataTable();
            try
            {
                // Only the select command is cleared and refilled on each call.
                this.DataAdapter.SelectCommand.Parameters.Clear();
                this.DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                this.DataAdapter.SelectCommand.CommandText = "Sel_AutoVerrechnung";
                this.DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_AutoVerrechnung", (object)param[0]);
                DataAccessBaseObject.FillData(DataAdapter, Dtbl);
                Dtbl.TableName = "AutoVerrechnung";
                SetPK(Dtbl);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
            finally
            {
                CleanUp();
            }
            return Dtbl;
        }
	}
}
