/*
 * Runs the TierstammSuche query and places its result, plus the TierGattung and TierAusgabe
 * lookups, in DsDaten; Update writes nothing back.
 */
using System;
using System.Data;  
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
	/// <summary>
	/// eCLib-Tierstamm Klasse für Suche der Tiere nach Codenummer
	/// </summary>
	public class TierstammSuche: eCDataLib, IDataLib
	{
		#region EigenschaftenDeklaration

        /// <summary>
        /// Static, so one metadata set is shared by all instances.
        /// </summary>
        private static DataSet _dsMeta;

		#endregion
	
		#region Konstanten

		#endregion
	
		#region Variablen

		#endregion

        
		protected override DataSet _DsMeta
		{
			get
			{
				return _dsMeta;
			}
			set
			{
				_dsMeta = value;
			}
		}
		#region Methodenaufrufe

		public override void GetMetaDaten() 
		{	
			DsMeta = new DataSet();
			DataSet doDataSet = DsMeta;

			try 
			{
				doDataSet.Tables.Add(GetHilfsDaten("TierGattung", true, eCDataLib.StDeletedRow.Show));
				doDataSet.Tables.Add(GetHilfsDaten("TierAusgabe", true, eCDataLib.StDeletedRow.Show));
			}
			catch(Exception ex) 
			{
			throw (ex);			
			}
		
			return;
		}

		public void GetDaten(string[] param) 
		{
			try 
			{
				IDataAccessLayerBase.IDataAccessObject doDataAccessObject = getDataAccessObject("TierstammSuche");
				// Rows of a previous search are cleared so that Merge does not keep them beside
				// the new result.
				DsDaten.Clear();
				DsDaten.Merge(doDataAccessObject.GetDaten(param));
				DsDaten.Merge(DsMetaDaten);

			}
			catch(Exception ex) 
			{
				throw (ex);			
			}
		}

		public void Update()
		{
		}
		#endregion
	}
};
