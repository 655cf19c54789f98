/*
 * Maintains the Referenz_Aktionsart lookup table. GetDaten loads every row, and InitUpdateCommands
 * binds insert, update and delete procedures to the PK_Referenz_Aktionsart and Referenz_Aktionsart
 * columns, so the adapter can send each added, modified or deleted row to the procedure for its
 * state.
 */
using System;
using DataAccessLayerBase;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;


namespace Midetec.eCDal
{
	public class STA_Referenz_Aktionsart : Dal
	{

		#region Constructors
		public STA_Referenz_Aktionsart()  : base()
		{
			
		}
		

		#endregion

		#region Private Methodes

		protected override void InitUpdateCommands()
		{
            // Parameters are cleared before binding, so repeated calls do not duplicate them.
            DataAdapter.InsertCommand.Parameters.Clear();
			DataAdapter.InsertCommand.CommandText="Ins_STA_Referenz_Aktionsart";
			DataAdapter.InsertCommand.CommandType=CommandType.StoredProcedure;
            // InputOutput lets the insert procedure return the key it gives a new row, which the
            // adapter can write into PK_Referenz_Aktionsart.
            DataAdapter.InsertCommand.Parameters.Add("@PK_Referenz_Aktionsart", SqlDbType.Int, 0, "PK_Referenz_Aktionsart").Direction = ParameterDirection.InputOutput;
            DataAdapter.InsertCommand.Parameters.Add("@Referenz_Aktionsart", SqlDbType.VarChar, 0, "Referenz_Aktionsart");




            DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText="UP_STA_Referenz_Aktionsart";
			DataAdapter.UpdateCommand.CommandType=CommandType.StoredProcedure;
            // Update marks the key InputOutput too, so the procedure can send a value back for a
            // changed row.
            DataAdapter.UpdateCommand.Parameters.Add("@PK_Referenz_Aktionsart", SqlDbType.Int, 0, "PK_Referenz_Aktionsart").Direction = ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.Add("@Referenz_Aktionsart", SqlDbType.VarChar, 0, "Referenz_Aktionsart");


            DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText="Del_STA_Referenz_Aktionsart";
			DataAdapter.DeleteCommand.CommandType=CommandType.StoredProcedure;
            // Delete sends only the key; the text column is not passed.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_Referenz_Aktionsart", SqlDbType.Int, 0, "PK_Referenz_Aktionsart");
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
                DataAdapter.SelectCommand.CommandText="Sel_STA_Referenz_Aktionsart";
				// param is not read; the whole table is returned.
				DataAccessBaseObject.FillData(DataAdapter, dt);
				dt.TableName="STA_Referenz_Aktionsart";
                SetPK(dt);
			}
			catch(Exception ex)
			{
				throw ex;
			}
			finally
			{
				// Runs after both success and failure.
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
