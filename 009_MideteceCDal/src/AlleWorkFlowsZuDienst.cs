using System;
using System.Data;
using Midetec.Core;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
	/// <summary>
	/// Dal-Klasse um Daten über alle möglichen Workflows je Dienstleistung für ein Dropdown zu holen.
	/// </summary>
	public class AlleWorkFlowsZuDienst: Dal
	{
		public AlleWorkFlowsZuDienst() { }

		/// <summary>
		/// Leere Mathode mit InitUpdateCommands() da es für diese Klasse nicht nötig ist Updates per Dal zu machen
		/// </summary>
		protected override void InitUpdateCommands()
		{
		}
		
		/// <summary>
		/// Lädt die Daten von Dataset in eine neue Table. 
		/// </summary>
		/// <param name="param">param[0]: ID der KonZert-Dienstleistung</param>
		/// <returns>Die befüllte Datatable. Name der Tabelle=AlleWorkFlowsZuDienst</returns>
		public override DataTable GetDaten(string[] param)
		{
			DataTable dt = new DataTable();
			try
			{
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_AlleWorkFlowsZuDienst";
				// param[0] is the service ID. An empty array throws here. The result is filtered
				// by Sprache as well.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_KonZertDienstleistung", param[0]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);

				DataAccessBaseObject.FillData(DataAdapter, dt);
				dt.TableName = "AlleWorkFlowsZuDienst";

			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				CleanUp();
			}
			return dt;
		}
	}
}
