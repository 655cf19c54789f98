/*
 * Fills DsDaten from the data access object named EinstellungZuModulWert. The old rows are cleared
 * before the new table is merged, and the metadata set is merged afterwards.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
	public class EinstellungZuModul : eCDataLib, IDataLib
	{
		public EinstellungZuModul() { }

		#region MetaDaten
            
			/// <summary>
			/// Static, so one metadata DataSet serves every instance of this class.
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
					// The access object name differs from the class name, so this is the source of
					// the loaded table.
					IDataAccessLayerBase.IDataAccessObject doAccess = 
						getDataAccessObject("EinstellungZuModulWert");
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
