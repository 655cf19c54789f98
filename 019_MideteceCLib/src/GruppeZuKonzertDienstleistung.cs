/*
 * Reads group-to-concert-service link rows through the data access object and returns that table
 * directly, without merging it into DsDaten. The meta dataset is static and shared by all
 * instances. Update begins and commits a transaction with no writes in between; on failure it
 * rolls back and rethrows.
 */
using Midetec.ActiveDirectoryAccess;
using Midetec.ActiveDirectoryAccessClient;
using ValnoVio.eCInterfaces;
using Midetec.ProzedurAdapter;
using System;
using System.Data;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Midetec.eCLib
{
	public class GruppeZuKonzertDienstleistung : eCDataLib, IDataLib
	{
		private static DataSet _dsMeta;
		protected override DataSet _DsMeta
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}

		public GruppeZuKonzertDienstleistung() : base() { }

		public override void GetMetaDaten()
		{
			DsMeta = new DataSet();
		}

		public DataTable DtGruppeZuKonzertDienstleistung(string fk_gruppe, string fk_kdl)
		{
			IDataAccessLayerBase.IDataAccessObject adapter = getDataAccessObject("GruppeZuKonzertDienstleistung");
			// fk_gruppe and fk_kdl are passed to the adapter in this order as its query
			// parameters.
			DataTable dtGZKD = adapter.GetDaten(fk_gruppe, fk_kdl);
			return dtGZKD;
		}

		public void GetDaten(string[] param)
		{
		}

		public void Update()
		{
			try
			{
				BeginnTran();
				CommitTran();
			}
			catch (Exception ex)
			{
				RollBackTran();
				throw ex;
			}
		}
	}
}
