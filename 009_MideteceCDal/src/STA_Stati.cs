/*
 * Maintains the Stati lookup table. GetDaten loads all rows, and InitUpdateCommands binds the
 * insert, update and delete procedures to the PK_Status and Status columns, so added, changed and
 * deleted rows each go to their own procedure.
 */
using System;
using DataAccessLayerBase;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;


namespace Midetec.eCDal
{
	public class STA_Stati : Dal
	{

		#region Constructors
		public STA_Stati(): base()
		{
			
		}
		

		#endregion

		#region Private Methodes

		protected override void InitUpdateCommands()
		{
            // Clearing first keeps one parameter set per command when this runs again.
            DataAdapter.InsertCommand.Parameters.Clear();
			DataAdapter.InsertCommand.CommandText="Ins_STA_Stati";
			DataAdapter.InsertCommand.CommandType=CommandType.StoredProcedure;
            // InputOutput lets Ins_STA_Stati return the key it assigns, which the adapter can
            // write into the new row's PK_Status.
            DataAdapter.InsertCommand.Parameters.Add("@PK_Status", SqlDbType.Int, 0, "PK_Status").Direction = ParameterDirection.InputOutput;
            DataAdapter.InsertCommand.Parameters.Add("@Status", SqlDbType.VarChar, 0, "Status");




            DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText="UP_STA_Stati";
			DataAdapter.UpdateCommand.CommandType=CommandType.StoredProcedure;
            // Update marks the key InputOutput as well, so the procedure can pass a value back for
            // a modified row.
            DataAdapter.UpdateCommand.Parameters.Add("@PK_Status", SqlDbType.Int, 0, "PK_Status").Direction = ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.Add("@Status", SqlDbType.VarChar, 0, "Status");


            DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText="Del_STA_Stati";
			DataAdapter.DeleteCommand.CommandType=CommandType.StoredProcedure;
            // A delete is identified by PK_Status alone.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_Status", SqlDbType.Int, 0, "PK_Status");
		}



		#endregion

		#region Methodes



		public override DataTable GetDaten(string[] param)
		{
			DataTable dt=new DataTable();
			try
			{
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType=CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText="Sel_STA_Stati";
				// param is not read; each call loads the full table.
				DataAccessBaseObject.FillData(DataAdapter, dt);
				// After the fill, only the table name is set before the table is returned.
				dt.TableName="STA_Stati";
			}
			catch(Exception ex)
			{
				throw ex;
			}
			finally
			{
				// Runs whether the fill succeeded or threw.
				CleanUp();
			}
			return dt;
		}





		#endregion

		#region Properties
		#endregion

		#region Events
		#endregion
	}

}
