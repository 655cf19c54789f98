/*
 * Reads the control result workflow rows of a collective order. The workflow and service filters
 * are sent only when given, and the order, Art and Sprache are always sent.
 */
using System;
using DataAccessLayerBase;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;


namespace Midetec.eCDal
{
	public class KontrollErgebnisWorkFlow : Dal
	{

		#region Constructors
        public KontrollErgebnisWorkFlow()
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
                DataAdapter.SelectCommand.CommandText="Sel_KontrollErgebnisWorkFlow";
				// An empty param[0] leaves @FK_KonzertWorkFlow out of the call. For example, {"",
				// id, "", art} sends only @FK_KonzertSammelauftrag, @Art and @Sprache. A null
				// entry is not equal to "" and is still added.
				if (param[0] != "")
					DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_KonzertWorkFlow",param[0]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_KonzertSammelauftrag",param[1]);
				// The same rule applies to param[2] and @FK_KonzertDienstleistung.
				if (param[2] != "")
					DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_KonzertDienstleistung",param[2]);
				// param[3] is always read, so param must hold four entries even when the optional
				// ones are empty.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Art",param[3]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache",Sprache);
				DataAccessBaseObject.FillData(DataAdapter, dt);
				dt.TableName="KontrollErgebnisWorkFlow";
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
	}
}
