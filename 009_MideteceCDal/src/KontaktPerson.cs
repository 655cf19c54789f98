/*
 * Looks up contact persons that match one filter text through a stored procedure and returns them
 * as a DataTable; no write commands are set up.
 */
using System;
using DataAccessLayerBase;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;


namespace Midetec.eCDal
{
	public class KontaktPerson : Dal
	{

		#region Constructors
        public KontaktPerson()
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
                DataAdapter.SelectCommand.CommandText="Sel_KontaktPerson";
                // Only param[0] is read and is passed as given, so an empty string is sent as an
                // empty filter rather than being left out.
                DataAdapter.SelectCommand.Parameters.AddWithValue("@filterText",param[0]);
				DataAccessBaseObject.FillData(DataAdapter, dt);
				dt.TableName="KontaktPerson";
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
