/*
 * Returns a culture statistics table from one stored procedure, filtered only by the Sprache value
 * inherited from Dal. param is ignored and nothing is written back.
 */
using System;
using DataAccessLayerBase;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;


namespace Midetec.eCDal
{
	public class KontrollAuftragsKulturenStatistik : Dal
	{

		#region Constructors
		public KontrollAuftragsKulturenStatistik()
            : base()
		{
			
		}


		#endregion

		#region Private Methodes

		protected override void InitUpdateCommands()
		{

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
                DataAdapter.SelectCommand.CommandText="Sel_KontrollAuftragsKulturenStatistik";
				// Sprache is read on every call, so a change between calls changes the next
				// result.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache",Sprache);

				DataAccessBaseObject.FillData(DataAdapter, dt);
                dt.TableName = "KontrollAuftragsKulturenStatistik";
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
