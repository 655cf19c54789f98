/*
 * Loads three statistics tables, one each from the KontrollAuftragsAutoVergabeStatistik,
 * KontrollAuftragsKulturenStatistik and KontrollAuftragsTierkategorienStatistik data access
 * objects, all queried with the same param array. The three tables are collected in a separate
 * DataSet. Only then is DsDaten emptied and refilled, so a failing query leaves the previous data
 * in place. GetMetaDaten just installs an empty meta DataSet, which is shared by all instances
 * through the static field. Update saves DsDaten.Tables[0] in a transaction and rolls back before
 * rethrowing on failure.
 */
namespace Midetec.eCLib
{
    using System;
    using System.Data;
	using IDataAccessLayerBase;
	using ValnoVio.eCInterfaces;
    using Midetec.Core;

    /// <summary>	
    /// </summary>
    public class KontrollAuftragsAutoVergabeStatistik : eCDataLib, IDataLib
	{
		private static DataSet _dsMeta;

		/// <summary>
		/// 
		/// </summary>
		protected override DataSet _DsMeta
		{
			get { return eCLib.KontrollAuftragsAutoVergabeStatistik._dsMeta; }
			set
			{
				eCLib.KontrollAuftragsAutoVergabeStatistik._dsMeta = value;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public KontrollAuftragsAutoVergabeStatistik()
			: base()
		{
		}

		#region IDataLib Members
		/// <summary>
		/// 
		/// </summary>
		public override void GetMetaDaten() 
		{
            DsMeta = new DataSet();
            DataSet ds = DsMeta;

            try
            {
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
 		}
		public void GetDaten(string[] param)
        {
            // The new tables are collected here first, so DsDaten is only changed after all three
            // queries have succeeded.
            DataSet dsNew = new DataSet();

            try
            {
                IDataAccessObject dataAccessLayerForKontrollAuftragsAutoVergabe = this.getDataAccessObject("KontrollAuftragsAutoVergabeStatistik");
                // Each data access object gets this instance's Sprache and User before it is
                // queried.
                dataAccessLayerForKontrollAuftragsAutoVergabe.Sprache = this.Sprache;
                dataAccessLayerForKontrollAuftragsAutoVergabe.User = this.User;

                IDataAccessObject dataAccessLayerForAutoVergabeArtikelKultur = this.getDataAccessObject("KontrollAuftragsKulturenStatistik");
                dataAccessLayerForAutoVergabeArtikelKultur.Sprache = this.Sprache;
                dataAccessLayerForAutoVergabeArtikelKultur.User = this.User;

                IDataAccessObject dataAccessLayerForAutoVergabeArtikelTierkategorien = this.getDataAccessObject("KontrollAuftragsTierkategorienStatistik");
                dataAccessLayerForAutoVergabeArtikelTierkategorien.Sprache = this.Sprache;
                dataAccessLayerForAutoVergabeArtikelTierkategorien.User = this.User;

                dsNew.Tables.Add(dataAccessLayerForKontrollAuftragsAutoVergabe.GetDaten(param));
                dsNew.Tables.Add(dataAccessLayerForAutoVergabeArtikelKultur.GetDaten(param));
                dsNew.Tables.Add(dataAccessLayerForAutoVergabeArtikelTierkategorien.GetDaten(param));

                // DataSet.Clear removes the rows but keeps the tables. The Merge calls then refill
                // the existing tables and add any that are missing.
                DsDaten.Clear();
                DsDaten.Merge(dsNew);
                // Merges the metadata tables into DsDaten alongside the query results.
                DsDaten.Merge(DsMetaDaten);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }
		#endregion

		public void Update() 
		{
            IDataAccessObject dataAccessLayerForKontrollAuftragsAutoVergabeStatistik = this.getDataAccessObject("KontrollAuftragsAutoVergabeStatistik", true);

			try  
			{
				this.BeginnTran();
			
				// Only the first table in DsDaten is written; the other two statistics tables are
				// not saved by this method.
				dataAccessLayerForKontrollAuftragsAutoVergabeStatistik.Update(this.DsDaten.Tables[0]);
			
				this.CommitTran();
			}
			catch (System.Exception ex)
			{
				this.RollBackTran();

                throw ex;
			}
		}
	}
}
