/*
 * Runs Sel_LeitfadenReihungSuche with the text in param[0] as @filterText and returns the rows in
 * a DataTable named LeitfadenReihungSuche, with SetPK applied. No write commands are defined. The
 * inherited adapter's parameters are cleared before each call, so none from an earlier search
 * remain.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.Services;
using System.Resources;

namespace Midetec.eCDal
{
	/// <summary>
	/// Summary description for LeitfadenReihungSuche.
	/// </summary>
	public class LeitfadenReihungSuche : Dal
	{
		public LeitfadenReihungSuche()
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
                DataAdapter.SelectCommand.CommandText = "Sel_LeitfadenReihungSuche";
				DataAdapter.SelectCommand.Parameters.AddWithValue("@filterText", param[0]);
				
				DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, dtDaten);
				dtDaten.TableName = "LeitfadenReihungSuche";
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
