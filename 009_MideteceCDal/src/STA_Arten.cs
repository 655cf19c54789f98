/*
 * Maintains the Arten lookup table. GetDaten loads the whole table, and InitUpdateCommands sends
 * added, modified and deleted rows to their own stored procedures, matched by the PK_Art and Art
 * columns.
 */
using System;
using DataAccessLayerBase;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;


namespace Midetec.eCDal
{
	public class STA_Arten : Dal
	{

		#region Constructors
		public STA_Arten(): base()
		{
			
		}
		

		#endregion

		#region Private Methodes

		protected override void InitUpdateCommands()
		{
            // Each command is cleared before binding, so calling this again leaves one set of
            // parameters per command.
            DataAdapter.InsertCommand.Parameters.Clear();
			DataAdapter.InsertCommand.CommandText="Ins_STA_Arten";
			DataAdapter.InsertCommand.CommandType=CommandType.StoredProcedure;
            // InputOutput lets the insert procedure return the key it assigns, which the adapter
            // can write into the new row's PK_Art.
            DataAdapter.InsertCommand.Parameters.Add("@PK_Art", SqlDbType.Int, 0, "PK_Art").Direction = ParameterDirection.InputOutput;
            DataAdapter.InsertCommand.Parameters.Add("@Art", SqlDbType.VarChar, 0, "Art");




			DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText="UP_STA_Arten";
			DataAdapter.UpdateCommand.CommandType=CommandType.StoredProcedure;
            DataAdapter.UpdateCommand.Parameters.Add("@PK_Art", SqlDbType.Int, 0, "PK_Art").Direction = ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.Add("@Art", SqlDbType.VarChar, 0, "Art");


            DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText="Del_STA_Arten";
			DataAdapter.DeleteCommand.CommandType=CommandType.StoredProcedure;
            // Deletion passes only the key, so a row is identified for deletion by PK_Art alone.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_Art", SqlDbType.Int, 0, "PK_Art");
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
                DataAdapter.SelectCommand.CommandText="Sel_STA_Arten";
				// param is not read; each call reloads the whole table.
				DataAccessBaseObject.FillData(DataAdapter, dt);
				dt.TableName="STA_Arten";
                SetPK(dt);
			}
			catch(Exception ex)
			{
				throw ex;
			}
			finally
			{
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
