/*
 * Loads and saves the list of Serienbrief views through one data access object. GetDaten replaces
 * the rows in DsDaten with the query result and merges in the metadata set. Update writes the
 * first table of DsDaten back in a transaction.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
	/// <summary>
	/// SerienbriefViews
	/// </summary>
	public class SerienbriefViews : eCDataLib, IDataLib
	{
		#region Attribute
		
		private static DataSet _dsMeta = null;
        protected override DataSet _DsMeta
        {
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}

		#endregion
		#region Kontruktoren
		public SerienbriefViews()
		{

		}
		#endregion
		#region Metadaten
		public override void GetMetaDaten()
		{
			DsMeta = new DataSet();
			DataSet dsHeader = DsMeta;
			try
			{

			}
			catch (Exception theException)
			{
				throw theException;
			}
		}
        #endregion
        #region Daten
        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessObject daSerienbriefViews = getDataAccessObject("SerienbriefViews");
                ds.Tables.Add(daSerienbriefViews.GetDaten(param));
                DsDaten.Clear();
                DsDaten.Merge(ds);
                // DsMetaDaten is merged after the data so any lookup tables sit beside the result
                // in DsDaten.
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception theException)
            {
                throw theException;
            }
        }

        #endregion
        #region Update
        public void Update()
        {
            IDataAccessObject daVorlagenZusatzTexteListe = getDataAccessObject("SerienbriefViews", true);
			try 
			{
				BeginnTran();
                // Tables[0] is expected to be the view list loaded by GetDaten. A failed update
                // rolls back the transaction and rethrows the exception.
                daVorlagenZusatzTexteListe.Update(DsDaten.Tables[0]);
				CommitTran();
			}
			catch(Exception theException)
			{
				RollBackTran();
				throw theException;
			}
		}
		#endregion
    }
}
