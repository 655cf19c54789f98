using System;
using System.Data;
using Midetec.Core;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
	/// <summary>
	/// Dal-Klasse um Daten aus der Sicht vAdresseSuche zu holen.
	/// </summary>
	public class AdresseSuche_OLD : Dal
	{
		public AdresseSuche_OLD() { }

		/// <summary>
		/// Initialisiert die Kommandos für Insert, Update und Delete
		/// und korrigiert die Parameter wo nötig
		/// </summary>
		protected override void InitUpdateCommands()
		{	}

		/// <summary>
		/// Lädt die Daten von Dataset in eine neue Table. 
		/// </summary>
		/// <returns>Die befüllte Datatable. Name der Tabelle=AdresseSuche</returns>
		public override DataTable GetDaten(string[] param)
		{
			DataTable dt = new DataTable();
			try
			{
				// Search procedure. param[0] (filter text) and param[1] (group) are required.
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_AdresseSuche";
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FilterText", param[0]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_User", User);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Gruppe", param[1]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);
				// Optional filters are added only when the caller passes that many elements. A
				// later one cannot be given without the ones before it.
				if (param.Length > 2)
					DataAdapter.SelectCommand.Parameters.AddWithValue("@FilterCB", param[2]);
				if (param.Length > 3)
					DataAdapter.SelectCommand.Parameters.AddWithValue("@MandantSel", param[3]);
				if (param.Length > 4)
					DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_PersonSameKst", param[4]);

				DataAccessBaseObject.FillData(DataAdapter, dt);
				dt.TableName = "AdresseSuche";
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
