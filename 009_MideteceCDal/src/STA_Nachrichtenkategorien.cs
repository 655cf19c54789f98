/*
 * Maintains the Nachrichtenkategorien lookup table. GetDaten loads every row with no filter, and
 * InitUpdateCommands binds the insert, update and delete procedures to the PK_Nachrichtenkategorie
 * and Nachrichtenkategorie columns, so the adapter can save added, edited and removed rows in one
 * update pass.
 */
using System;
using DataAccessLayerBase;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;


namespace Midetec.eCDal
{
	public class STA_Nachrichtenkategorien : Dal
	{

		#region Constructors
        public STA_Nachrichtenkategorien()
            : base()
		{
			
		}
		

		#endregion

		#region Private Methodes

		protected override void InitUpdateCommands()
		{
            // Each command's list is cleared first, so a repeated call does not add the same
            // parameters twice.
            DataAdapter.InsertCommand.Parameters.Clear();
			DataAdapter.InsertCommand.CommandText="Ins_STA_Nachrichtenkategorien";
			DataAdapter.InsertCommand.CommandType=CommandType.StoredProcedure;
            // InputOutput lets the insert procedure return the key it assigns, which the adapter
            // can place in the new row's PK_Nachrichtenkategorie.
            DataAdapter.InsertCommand.Parameters.Add("@PK_Nachrichtenkategorie", SqlDbType.Int, 0, "PK_Nachrichtenkategorie").Direction = ParameterDirection.InputOutput;
            DataAdapter.InsertCommand.Parameters.Add("@Nachrichtenkategorie", SqlDbType.VarChar, 0, "Nachrichtenkategorie");




            DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText="UP_STA_Nachrichtenkategorien";
			DataAdapter.UpdateCommand.CommandType=CommandType.StoredProcedure;
            // The key is InputOutput on update as well, so the procedure can also send a value
            // back for a modified row.
            DataAdapter.UpdateCommand.Parameters.Add("@PK_Nachrichtenkategorie", SqlDbType.Int, 0, "PK_Nachrichtenkategorie").Direction = ParameterDirection.InputOutput;
            DataAdapter.UpdateCommand.Parameters.Add("@Nachrichtenkategorie", SqlDbType.VarChar, 0, "Nachrichtenkategorie");


            DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText="Del_STA_Nachrichtenkategorien";
			DataAdapter.DeleteCommand.CommandType=CommandType.StoredProcedure;
            // Only the key is passed for a delete.
            DataAdapter.DeleteCommand.Parameters.Add("@PK_Nachrichtenkategorie", SqlDbType.Int, 0, "PK_Nachrichtenkategorie");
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
                DataAdapter.SelectCommand.CommandText="Sel_STA_Nachrichtenkategorien";
				// param is not read; every call returns the whole table.
				DataAccessBaseObject.FillData(DataAdapter, dt);
				dt.TableName="STA_Nachrichtenkategorien";
                SetPK(dt);
			}
			catch(Exception ex)
			{
				throw ex;
			}
			finally
			{
				// Runs after success or failure.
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
