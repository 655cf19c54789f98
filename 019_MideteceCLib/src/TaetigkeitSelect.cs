/*
 * Loads the TaetigkeitSelect rows for the current language and user and writes them back in a
 * transaction. Its meta data is a single helper table of the same name, fetched by GetHilfsDaten
 * with StDeletedRow.Show and kept in a set shared by all instances. GetDaten does not merge that
 * meta table into DsDaten.
 */
using System;
using System.Data;

using ValnoVio.eCInterfaces;
using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
	/// <summary>
	/// Summary description for TaetigkeitSelect.
	/// </summary>
	public class TaetigkeitSelect : eCDataLib, IDataLib
	{
		#region private
		/// <summary>
		/// Static, so every GetMetaDaten call replaces the set seen by all instances of this class.
		/// </summary>
		private static DataSet _dsMeta;
		protected override DataSet _DsMeta
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}
		#endregion

		public TaetigkeitSelect()
		{
		}
		public override void GetMetaDaten()
		{
			DsMeta = new DataSet();
			DataSet ds = DsMeta;
			try
			{
                DsMeta.Tables.Add(GetHilfsDaten("TaetigkeitSelect", StDeletedRow.Show));
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public void GetDaten(string[] param)
		{
            DataSet dsAllgemein = new DataSet();
            try
            {
                IDataAccessObject doTaetigkeitSelect = getDataAccessObject("TaetigkeitSelect");
                doTaetigkeitSelect.Sprache = this.Sprache;
                doTaetigkeitSelect.User = base.User;

                dsAllgemein.Tables.Clear();
                dsAllgemein.Tables.Add(doTaetigkeitSelect.GetDaten(param));

                DsDaten.Clear();
                DsDaten.Merge(dsAllgemein);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

		public void Update()
		{
			try 
			{			
                IDataAccessObject doTaetigkeitSelect = getDataAccessObject("TaetigkeitSelect", true);

                BeginnTran();

                // Writes the first table of DsDaten, which is the only table GetDaten places
                // there.
                doTaetigkeitSelect.Update(DsDaten.Tables[0]);

                CommitTran();
			}
			catch (Exception e)
			{
                RollBackTran();
                throw e;
			}

		}
	}
}
