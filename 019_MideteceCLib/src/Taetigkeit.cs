/*
 * Loads the Taetigkeit rows straight into DsDaten and writes DsDaten's first table back in a
 * transaction. Unlike the neighbouring classes, it keeps no meta set of its own and merges no meta
 * tables into DsDaten.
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
	/// Zusammenfassende Beschreibung für Taetigkeit.
	/// </summary>
    public class Taetigkeit : eCDataLib, IDataLib
	{
		public Taetigkeit()
		{
		}

        public override void  GetMetaDaten()
		{
			DataSet ds = DsMetaDaten;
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
			// Cleared first so that a second load replaces the earlier rows instead of adding to
			// them.
			DsDaten.Clear();
            IDataAccessObject doTaetigkeit = getDataAccessObject("Taetigkeit");
			//Merge den Daten Set
            DsDaten.Merge(doTaetigkeit.GetDaten(param));
        }


		public void Update()
		{
			try 
			{			
                IDataAccessObject doTaetigkeit = getDataAccessObject("Taetigkeit", true);
                BeginnTran();

              
                doTaetigkeit.Update(DsDaten.Tables[0]);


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
