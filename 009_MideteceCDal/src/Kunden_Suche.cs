/*
 * Runs Sel_Kunden_Suche with the single text filter param[0] and returns the rows in a DataTable
 * named KundenSuche, the same table name the KundenSuche class uses. It calls no SetPK, so no key
 * is set on the table here, and no update commands are defined.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.Services;
using System.Resources;

namespace Midetec.eCDal
{
	public class Kunden_Suche : Dal
	{
		public Kunden_Suche()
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
				// hol den Kunden
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_Kunden_Suche";
				DataAdapter.SelectCommand.Parameters.AddWithValue("@filterText", param[0]);
			 				
				DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, dtDaten);
				dtDaten.TableName = "KundenSuche";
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
