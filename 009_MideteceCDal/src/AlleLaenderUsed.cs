using System;
using System.Data;
using Midetec.Core;
using DataAccessLayerBase;

namespace Midetec.eCDal
{
	/// <summary>
	/// Dal-Klasse um Daten über alle im System verwendeten Länder und die dazugehörigen 
	/// Ländercodes für ein Dropdown zu holen.
	/// </summary>
	public class AlleLaenderUsed : Dal
	{
		public AlleLaenderUsed() { }

		/// <summary>
		/// Leere Mathode mit InitUpdateCommands() da es für diese Klasse nicht nötig ist Updates per Dal zu machen
		/// </summary>
		protected override void InitUpdateCommands()
		{
		}
		
		/// <summary>
		/// Lädt die Daten von Dataset in eine neue Table. 
		/// </summary>
		/// <param name="param"></param>
		/// <returns></returns>
		public override DataTable GetDaten(string[] param)
		{
			DataTable dt = new DataTable();
			try
			{
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
				// Only the language is passed. The list is the same for every user of one
				// language.
				DataAdapter.SelectCommand.CommandText = "Sel_AlleLaenderUsed";
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);

				DataAccessBaseObject.FillData(DataAdapter, dt);
				dt.TableName = "AlleLaenderUsed";
				// The key set here lets a dropdown look up an entry by its code.
				SetPK(dt);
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
