/*
 * Reads category-to-FK rows for a Kategorie and Sprache into a DataTable and saves changes to
 * them, with the update as the only write that carries row data. InitUpdateCommands sends inserts
 * and deletes to parameterless procedures and binds the update to the key, FK_ST, Menge and
 * TimeStamp columns plus the current User.
 */
using System;
using DataAccessLayerBase;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;


namespace Midetec.eCDal
{
	public class KategorieZuFK : Dal
	{

		#region Constructors
		public KategorieZuFK(): base()
		{
			
		}
		

		#endregion

		#region Private Methodes

		protected override void InitUpdateCommands()
        {
            DataAdapter.InsertCommand.Parameters.Clear();
			// No parameters are bound, so an added row reaches Ins_Dummy without any column
			// values; the same holds for deleted rows and Del_Dummy.
			DataAdapter.InsertCommand.CommandText="Ins_Dummy";
			DataAdapter.InsertCommand.CommandType=CommandType.StoredProcedure;


			DataAdapter.UpdateCommand.Parameters.Clear();
			DataAdapter.UpdateCommand.CommandText="UP_KategorieZuFK";
			DataAdapter.UpdateCommand.CommandType=CommandType.StoredProcedure;
            DataAdapter.UpdateCommand.Parameters.Add("@PK_KategorieZuFK", SqlDbType.UniqueIdentifier, 0, "PK_KategorieZuFK");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_ST", SqlDbType.Int, 0, "FK_ST");
            DataAdapter.UpdateCommand.Parameters.Add("@Menge", SqlDbType.Int, 0, "Menge");
			// User is read once, when this method runs, and the same value goes with every updated
			// row.
			DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);
			// InputOutput lets UP_KategorieZuFK pass a TimeStamp back, which the adapter can place
			// in the row's column after each update.
			DataAdapter.UpdateCommand.Parameters.Add("@TimeStamp", SqlDbType.DateTime, 0, "TimeStamp").Direction = ParameterDirection.InputOutput;


			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText="Del_Dummy";
			DataAdapter.DeleteCommand.CommandType=CommandType.StoredProcedure;
		}



		#endregion

		#region Methodes



		public override DataTable GetDaten(string[] param)
		{
			DataTable dt=new DataTable();
			try
			{
                DataAdapter.SelectCommand.Parameters.Clear();
                DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText="Sel_KategorieZuFK";
				// param[0] is the category and param[1] the language; an array with fewer than two
				// entries throws before the query runs.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Kategorie", param[0]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", param[1]);
				DataAccessBaseObject.FillData(DataAdapter, dt);
				dt.TableName="KategorieZuFK";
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
