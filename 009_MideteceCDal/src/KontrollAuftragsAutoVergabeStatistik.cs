/*
 * Fetches a statistics result from a stored procedure that takes no parameters and returns it as a
 * DataTable. param is never read, and no write commands are configured.
 */
using System;
using DataAccessLayerBase;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;


namespace Midetec.eCDal
{
	public class KontrollAuftragsAutoVergabeStatistik : Dal
	{

		#region Constructors
        public KontrollAuftragsAutoVergabeStatistik()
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
                DataAdapter.SelectCommand.CommandText = "Sel_KontrollAuftragsDienstleistungsStatistik";
				DataAccessBaseObject.FillData(DataAdapter, dt);
                // The table name differs from the procedure name, so callers find this data under
                // KontrollAuftragsAutoVergabeStatistik.
                dt.TableName = "KontrollAuftragsAutoVergabeStatistik";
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
