/*
 * Runs Sel_CheckRestrictedAreaCountry for the @FK_Kontrollor and @FK_Person values in param[0] and
 * param[1]. It returns the rows as a DataTable named CheckRestrictedAreaCountry and then calls
 * SetPK on it. The inherited adapter's parameters are cleared before binding, and CleanUp runs in
 * finally on both success and failure.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.Services;
using System.Resources;

namespace Midetec.eCDal
{
	public class CheckRestrictedAreaCountry : Dal
	{
		public CheckRestrictedAreaCountry()
		{
		}

		#region Methoden
		protected override void InitUpdateCommands()
		{
		}
		
		public override DataTable GetDaten(string[] param)
		{
			DataTable dtDaten = new DataTable();

			try
			{
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                DataAdapter.SelectCommand.CommandText = "Sel_CheckRestrictedAreaCountry";
				// A param array with fewer than two elements throws IndexOutOfRangeException here.
				// The exception is rethrown to the caller.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Kontrollor", param[0]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Person", param[1]);
				
				DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, dtDaten);
				dtDaten.TableName = "CheckRestrictedAreaCountry";
				SetPK(dtDaten);
			}
			catch(Exception ex)
			{
				throw ex; //hier wird die Exception bis zum DAL-Konsument geworfen.
			}

			finally
			{
				CleanUp(); // cleanup resources
			}
			
			return dtDaten;
		}
		#endregion
    }
}
