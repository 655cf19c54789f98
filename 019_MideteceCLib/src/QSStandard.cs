/*
 * Maintains a quality-assurance standard together with its levels. GetDaten loads the standard and
 * its level table with the same parameters, clears DsDaten, and merges in both tables plus the
 * metadata lookups for categories and accreditation types. Update saves the tables by position, in
 * one transaction.
 */
using System;
using System.Data;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
	public class QSStandard : eCDataLib, IDataLib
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

		public QSStandard()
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
				IDataAccessObject doQSStandard = getDataAccessObject("QSStandard");
				IDataAccessObject doNiveauZuQSStandard = getDataAccessObject("NiveauZuQSStandard");
				ds.Tables.Add(doQSStandard.GetDaten(param));
				ds.Tables.Add(doNiveauZuQSStandard.GetDaten(param));
				DsDaten.Clear();
				DsDaten.Merge(ds);
				DsDaten.Merge(DsMetaDaten);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public void Update()
		{
			IDataAccessObject doMTChanging1 = getDataAccessObject("QSStandard", true);
			IDataAccessObject doMTChanging2 = getDataAccessObject("NiveauZuQSStandard", true);
			try
			{
				BeginnTran();
				// Uses positions: table 0 must be the standard and table 1 the levels, as GetDaten
				// adds them. This holds only if DsDaten held no tables before the first load.
				doMTChanging1.Update(DsDaten.Tables[0]);
				doMTChanging2.Update(DsDaten.Tables[1]);
				CommitTran();
			}
			catch (Exception ex)
			{
				RollBackTran();
				throw ex;
			}
		}

		#endregion
	}
}
