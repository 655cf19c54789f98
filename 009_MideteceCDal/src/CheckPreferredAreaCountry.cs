/*
 * Runs the stored procedure Sel_CheckPreferredAreaCountry for the two keys in param and returns
 * its rows as a DataTable named CheckPreferredAreaCountry, with SetPK applied. GetDaten reuses the
 * inherited DataAdapter's SelectCommand and clears its parameters first. CleanUp sits in the
 * finally block, so it runs whether the fill succeeds or throws.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.Services;
using System.Resources;

namespace Midetec.eCDal
{
	public class CheckPreferredAreaCountry : Dal
	{
		public CheckPreferredAreaCountry()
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
                DataAdapter.SelectCommand.CommandText = "Sel_CheckPreferredAreaCountry";
				// param must hold at least two elements. A shorter array throws
				// IndexOutOfRangeException, which is rethrown after CleanUp has run.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Kontrollor", param[0]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Person", param[1]);
				
				DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, dtDaten);
				dtDaten.TableName = "CheckPreferredAreaCountry";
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
