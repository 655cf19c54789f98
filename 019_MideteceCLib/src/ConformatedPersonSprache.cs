/*
 * Reads the ConformatedPersonSprache table into DsDaten and writes it back. GetDaten fetches the
 * table into a temporary DataSet, empties DsDaten, merges the result and then merges the metadata
 * set. Update saves the table within BeginnTran and CommitTran and calls RollBackTran if anything
 * throws.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
	public class ConformatedPersonSprache : eCDataLib, IDataLib
	{
		public ConformatedPersonSprache() { }

		#region MetaDaten
            
			/// <summary>
			/// Static backing field, so the metadata DataSet is shared by all instances of this
			/// class.
			/// </summary>
			private static DataSet _dsMeta;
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
			public override void GetMetaDaten()
			{
				DsMeta = new DataSet();

				try
				{
				}
				catch (Exception)
				{
					throw;
				}
			}
			#endregion
			
			#region Daten holen
			public void GetDaten(string[] param)
			{
				try
				{
					DataSet tmp = new DataSet();
					IDataAccessLayerBase.IDataAccessObject doAccess = 
						getDataAccessObject("ConformatedPersonSprache");
					tmp.Tables.Add(doAccess.GetDaten(param));
					DsDaten.Clear();
					DsDaten.Merge(tmp);
					DsDaten.Merge(DsMetaDaten);
				}
				catch (Exception)
				{
					throw;
				}
			}
			#endregion
			#region
			public void Update()
			{
				try
				{
					IDataAccessLayerBase.IDataAccessObject doAccess = 
						getDataAccessObject("ConformatedPersonSprache");
					BeginnTran();
					// The table is found by name, so GetDaten must have loaded it first, or the
					// indexer yields null.
					doAccess.Update(DsDaten.Tables["ConformatedPersonSprache"]);
					CommitTran();
				}
				catch (Exception)
				{
					RollBackTran();
					throw;
				}
			}
			#endregion
	}
}
