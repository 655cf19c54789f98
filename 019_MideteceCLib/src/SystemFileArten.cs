/*
 * Reads and writes the SystemFileArten table through a single data access object. GetDaten
 * replaces the contents of DsDaten with the fetched rows plus DsMetaDaten. Update writes DsDaten's
 * first table back inside a transaction that is rolled back on any error.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
	/// <summary>
	/// Zusammenfassende Beschreibung für SystemFileArten.
	/// </summary>
	public class SystemFileArten : eCDataLib, IDataLib
	{
		#region private

		private static DataSet _dsMeta;
		protected override DataSet _DsMeta
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}		
		#endregion private

		public SystemFileArten()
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
			DataSet dsAllgemein = new DataSet();
			try
			{
				//selektieren der Beschreibung 
                IDataAccessObject doSystemFile = getDataAccessObject("SystemFileArten");
				doSystemFile.Sprache = this.Sprache;
				doSystemFile.User = base.User;
				//getDaten 
				dsAllgemein.Tables.Add(doSystemFile.GetDaten(param));
				// Clearing before the merge drops rows from any earlier load, so DsDaten holds
				// only this call's result and the meta tables.
				DsDaten.Clear();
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
				IDataAccessObject doSystemFile = getDataAccessObject("SystemFileArten", true);
				BeginnTran();

				doSystemFile.Update(DsDaten.Tables[0]);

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
