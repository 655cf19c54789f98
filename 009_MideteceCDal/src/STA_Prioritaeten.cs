/*
 * Maintains the Prioritaeten lookup table. GetDaten loads all rows, and InitUpdateCommands binds
 * the insert, update and delete procedures to the PK_Prioritaet and Prioritaet columns, so each
 * row is saved through the procedure that matches its state.
 */
using System;
using DataAccessLayerBase;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;


namespace Midetec.eCDal
{
	public class STA_Prioritaeten : Dal
	{

		#region Constructors
		public STA_Prioritaeten()  : base()
		{
			
		}
		

		#endregion

		#region Private Methodes

		protected override void InitUpdateCommands()
		{
            // Clearing first keeps one parameter set per command if this method runs again.
            DataAdapter.InsertCommand.Parameters.Clear();
			DataAdapter.InsertCommand.CommandText="Ins_STA_Prioritaeten";
			DataAdapter.InsertCommand.CommandType=CommandType.StoredProcedure;
            // InputOutput lets Ins_STA_Prioritaeten return the key it assigns, which the adapter
            // can write into the new row's PK_Prioritaet.
            DataAdapter.InsertCommand.Parameters.Add("@PK_Prioritaet", SqlDbType.Int, 0, "PK_Prioritaet").Direction = ParameterDirection.InputOutput;
            DataAdapter.InsertCommand.Parameters.Add("@Prioritaet", SqlDbType.VarChar, 0, "Prioritaet");




            DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText="UP_STA_Prioritaeten";
			DataAdapter.UpdateCommand.CommandType=CommandType.StoredProcedure;
            // The update also marks the key InputOutput, so the procedure can pass a value back
            // for an edited row.
            DataAdapter.UpdateCommand.Parameters.Add("@PK_Prioritaet", SqlDbType.Int, 0, "PK_Prioritaet").Direction = ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.Add("@Prioritaet", SqlDbType.VarChar, 0, "Prioritaet");


            DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText="Del_STA_Prioritaeten";
			DataAdapter.DeleteCommand.CommandType=CommandType.StoredProcedure;
            // A delete is matched by PK_Prioritaet alone.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_Prioritaet", SqlDbType.Int, 0, "PK_Prioritaet");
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
                DataAdapter.SelectCommand.CommandText="Sel_STA_Prioritaeten";
				// param is ignored; the full table is loaded.
				DataAccessBaseObject.FillData(DataAdapter, dt);
				dt.TableName="STA_Prioritaeten";
                SetPK(dt);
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
