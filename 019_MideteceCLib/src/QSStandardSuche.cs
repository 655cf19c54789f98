/*
 * Searches quality-assurance standards. The metadata has the same two lookups as QSStandard.
 * GetDaten passes language and user to the search query, clears DsDaten, and merges in the result
 * followed by the lookups.
 */
using System;
using System.Data;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
	public class QSStandardSuche : eCDataLib, IDataLib
	{
		#region Eigenschaften

		private static DataSet _dsMeta;
		protected override DataSet _DsMeta
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}
		#endregion
		#region Konstruktor

		public QSStandardSuche()
			: base()
		{
		}
		#endregion
		#region IDataLib Mitglieder

		public override void GetMetaDaten()
		{
			DsMeta = new DataSet();
			DataSet ds = DsMeta;
			try
			{
				ds.Tables.Add(GetHilfsDaten("QSKategorie", eCDataLib.StDeletedRow.Show));
				ds.Tables.Add(GetHilfsDaten("AkkreditierungsArt", eCDataLib.StDeletedRow.Show));
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public void GetDaten(string[] param)
		{
			DataSet ds = new DataSet();
			try
			{
				IDataAccessObject doQSStandardSuche = getDataAccessObject("QSStandardSuche");
				doQSStandardSuche.Sprache = this.Sprache;
				doQSStandardSuche.User = this.User;
				ds.Tables.Add(doQSStandardSuche.GetDaten(param));
				DsDaten.Clear();
				DsDaten.Merge(ds);
				// Clear has already emptied the rows of every table in DsDaten, lookups included,
				// so the lookup rows come only from this merge.
				DsDaten.Merge(DsMetaDaten);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public void Update()
		{
			try
			{
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		#endregion
	}
}
