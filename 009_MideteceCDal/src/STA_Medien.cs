/*
 * Maintains the Medien lookup table. GetDaten loads all rows, and InitUpdateCommands sends added,
 * modified and deleted rows to the matching insert, update and delete procedures, bound to the
 * PK_Medium and Medium columns.
 */
using System;
using System.Data;
using DataAccessLayerBase;
using System.Data.SqlClient;
using System.Windows.Forms;


namespace Midetec.eCDal
{
	public class STA_Medien : Dal
	{

		#region Constructors
        public STA_Medien(): base()
		{
			
		}
		

		#endregion

		#region Private Methodes

		protected override void InitUpdateCommands()
		{
            // Clearing before binding keeps one set of parameters per command if this runs more
            // than once.
            DataAdapter.InsertCommand.Parameters.Clear();
			DataAdapter.InsertCommand.CommandText="Ins_STA_Medien";
			DataAdapter.InsertCommand.CommandType=CommandType.StoredProcedure;
            // InputOutput lets Ins_STA_Medien return the key it gives a new row, which the adapter
            // can write into that row's PK_Medium.
            DataAdapter.InsertCommand.Parameters.Add("@PK_Medium", SqlDbType.Int, 0, "PK_Medium").Direction = ParameterDirection.InputOutput;
            DataAdapter.InsertCommand.Parameters.Add("@Medium", SqlDbType.VarChar, 0, "Medium");




            DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText="UP_STA_Medien";
			DataAdapter.UpdateCommand.CommandType=CommandType.StoredProcedure;
            DataAdapter.UpdateCommand.Parameters.Add("@PK_Medium", SqlDbType.Int, 0, "PK_Medium").Direction = ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.Add("@Medium", SqlDbType.VarChar, 0, "Medium");


            DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText="Del_STA_Medien";
			DataAdapter.DeleteCommand.CommandType=CommandType.StoredProcedure;
            // Delete needs the key alone; Medium is not sent.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_Medium", SqlDbType.Int, 0, "PK_Medium");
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
                DataAdapter.SelectCommand.CommandText="Sel_STA_Medien";
				// param is ignored; the full table is read each time.
				DataAccessBaseObject.FillData(DataAdapter, dt);
				dt.TableName="STA_Medien";
                SetPK(dt);
			}
			catch(Exception ex)
			{
				throw ex;
			}
			finally
			{
				// Runs whether or not the fill threw.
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
