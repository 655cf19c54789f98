/*
 * Loads the TaetigkeitVorlage rows for the current language and user into DsDaten and writes them
 * back in a transaction. GetDaten builds its intermediate set in DsMeta, so each load also
 * replaces the class-wide meta set with the fetched table.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
	/// <summary>
	/// Zusammenfassende Beschreibung für TaetigkeitVorlage.
	/// </summary>
	public class TaetigkeitVorlage : eCDataLib, IDataLib
	{
		
		#region private
		/// <summary>
		/// Static, so GetMetaDaten and GetDaten on any instance replace the set that all instances
		/// see.
		/// </summary>
		private static DataSet _dsMeta;
		protected override DataSet _DsMeta
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}
		#endregion

		public TaetigkeitVorlage()
		{
		}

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
			DsMeta = new DataSet();
			DataSet ds = DsMeta;
			try
			{
                //selektieren TaetigkeitVorlage
                IDataAccessObject doTaetigkeitVorlage = getDataAccessObject("TaetigkeitVorlage");
                doTaetigkeitVorlage.Sprache = this.Sprache;
                doTaetigkeitVorlage.User = base.User;
                //Merge den Daten Set
                ds.Tables.Add(doTaetigkeitVorlage.GetDaten(param));

                // DsDaten is cleared and then receives the fetched rows by merge, while DsMeta
                // keeps the table it was built with.
                DsDaten.Clear();
                DsDaten.Merge(ds);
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
                // Because the access object is obtained inside the open transaction, an error
                // while obtaining it also reaches RollBackTran.
                BeginnTran();
                IDataAccessObject doTaetigkeitVorlage = getDataAccessObject("TaetigkeitVorlage", true);
                // BeginnTran is called first here, as in the other Update methods.
                doTaetigkeitVorlage.Update(DsDaten.Tables[0]);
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
