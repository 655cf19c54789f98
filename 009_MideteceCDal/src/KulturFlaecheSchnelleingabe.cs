/*
 * Loads the rows of Sel_KulturFlaecheSchnelleingabe for the @FK_Landwirt and @Jahr given in
 * param[0] and param[1] into a DataTable named KulturFlaecheSchnelleingabe. It calls
 * SetPKConstraints rather than SetPK. InitUpdateCommands is empty, so no write procedures are set
 * up.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.Services;
using System.Resources;

namespace Midetec.eCDal
{
	public class KulturFlaecheSchnelleingabe : Dal
	{
		public KulturFlaecheSchnelleingabe()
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
                DataAdapter.SelectCommand.CommandText = "Sel_KulturFlaecheSchnelleingabe";
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Landwirt", param[0]);
				// @Jahr is passed as a string, so converting it to the procedure's declared type
				// is left to SQL Server.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Jahr", param[1]);
				DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, dtDaten);
				dtDaten.TableName = "KulturFlaecheSchnelleingabe";
				SetPKConstraints(dtDaten); //FK-Constraints haben wir hier leider nicht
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
