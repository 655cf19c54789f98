/*
 * Loads the Textbausteine rows into DsDaten together with the meta tables and writes the first
 * table back in a transaction. The meta set holds the TextbausteinKategorie helper table and is
 * shared by all instances through a static field.
 */
using System;
using System.Data;

using ValnoVio.eCInterfaces;
using DataAccessLayerBase;
using IDataAccessLayerBase;
using Midetec.eCDal;

namespace Midetec.eCLib
{
	/// <summary>
	/// Zusammenfassende Beschreibung für Textbausteine.
	/// </summary>
    public class Textbausteine : eCDataLib, IDataLib
	{
		#region private
		private static DataSet _dsMeta;
		protected override DataSet _DsMeta
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}
		#endregion

		public Textbausteine()
		{
		}

        public override void GetMetaDaten()
		{
			DsMeta = new DataSet();
			DataSet ds = DsMeta;
			try
			{
                ds.Tables.Add(GetHilfsDaten("TextbausteinKategorie", StDeletedRow.Show));
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		public void GetDaten(string[] param)
		{
			DataSet dsAllgemein = new DataSet();
			try
			{
                //selektieren Textbausteine
                IDataAccessObject doTextbausteine = getDataAccessObject("Textbausteine");
 
				//getDaten 
                dsAllgemein.Tables.Add(doTextbausteine.GetDaten(param));

				//Übernahme in den Allgemeinen DataSet
				DsDaten.Clear();
				// Clearing first drops rows from an earlier load; DsMetaDaten is merged after the
				// data, so the data table stays first, where Update looks for it.
				DsDaten.Merge(dsAllgemein);
				DsDaten.Merge(DsMetaDaten);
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
                IDataAccessObject doTextbausteine = getDataAccessObject("Textbausteine", true);
                BeginnTran();

              
                doTextbausteine.Update(DsDaten.Tables[0]);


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
