/*
 * Loads and saves discount tiers. GetDaten fetches the "Rabattstaffel" rows for the given
 * parameters using the instance's language and user. Update writes the first table in DsDaten back
 * in a transaction and rolls back on failure. No lookup tables are loaded.
 */
using System;
using System.Data;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
	public class Rabattstaffel : eCDataLib, IDataLib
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

		public Rabattstaffel()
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
				IDataAccessObject doRabattstaffel = getDataAccessObject("Rabattstaffel");
				doRabattstaffel.Sprache = this.Sprache;
				doRabattstaffel.User = this.User;
				ds.Tables.Add(doRabattstaffel.GetDaten(param));
				DsDaten.Clear();
				DsDaten.Merge(ds);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public void Update()
		{
			IDataAccessObject doMTChanging = getDataAccessObject("Rabattstaffel", true);
			try
			{
				BeginnTran();
				// Relies on the discount table being the first table in DsDaten, which holds while
				// GetDaten is the only loader.
				doMTChanging.Update(DsDaten.Tables[0]);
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
