/*
 * Loads the rows of Sel_Plaene for the @FK_Landwirt in param[0] and the inherited User into a
 * DataTable named Plaene, then calls SetPK on it. InitUpdateCommands is empty, so no write
 * procedures are set up here.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.Services;
using System.Resources;
using System.Windows.Forms;

namespace Midetec.eCDal
{
	/// <summary>
	/// Summary description for LandwirtPlaene.
	/// </summary>
	public class LandwirtPlaene : Dal
	{
		public LandwirtPlaene()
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
                DataAdapter.SelectCommand.CommandText = "Sel_Plaene";
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Landwirt", param[0]);
				// @FK_User comes from the inherited User rather than from param, so only param[0]
				// is required.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_User", User);
				DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, dtDaten);
				dtDaten.TableName = "Plaene";
				SetPK(dtDaten); //FK-Constraints haben wir hier leider nicht
			}
			catch(Exception ex)
			{
				throw ex;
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
