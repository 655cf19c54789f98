using System;
using System.Data;
using Midetec.Core;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
	/// <summary>
	/// Dal-Klasse um Daten aus der Tabelle [PersonNrKreisKst] zu holen.
	/// </summary>
	public class AlleNrKreisArt: Dal
	{
		public AlleNrKreisArt() { }

		/// <summary>
		/// Initialisiert die Kommandos für Insert, Update und Delete
		/// und korrigiert die Parameter wo nötig
		/// </summary>
		protected override void InitUpdateCommands()
		{
		}

		/// <summary>
		/// Lädt die Daten von Dataset in eine neue Table. 
		/// </summary>
		/// <returns>Die befüllte Datatable. Name der Tabelle=AlleNrKreisArt</returns>
		public override DataTable GetDaten(string[] param)
		{
			DataTable dt = new DataTable();
			try
			{
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText = "Sel_AlleNrKreisArt";
				// param[0] chooses the kind of number range. It is required.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Art", param[0]);

				DataAccessBaseObject.FillData(DataAdapter, dt);
				dt.TableName = "AlleNrKreisArt";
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
