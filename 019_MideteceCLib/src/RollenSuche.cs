/*
 * Runs the role search with the given parameters and replaces the contents of DsDaten with the
 * result; the meta set stays empty.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
	public class RollenSuche : eCDataLib, IDataLib
	{
		private static DataSet _dsMeta;

		protected override DataSet _DsMeta 
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}	
		
		public RollenSuche()
		{
		}

		public override void GetMetaDaten()
		{
			DataSet       ds;

			try
			{
				DsMeta = new DataSet();
				ds = DsMeta;
			}
			catch (Exception err)
			{
				throw err;
			}
		}

		public void GetDaten(string[] param)
		{
			DataSet ds = new DataSet();

			try
			{
				IDataAccessObject resultSetDAO;
				resultSetDAO = getDataAccessObject("RollenSuche");

				ds.Tables.Add(resultSetDAO.GetDaten(param));

				// Clear removes the rows of the previous search before the new result is merged
				// in.
				DsDaten.Clear();
				DsDaten.Merge(ds);

			}
			catch (Exception err)
			{
				throw err;
			}

		}

		public void Update()
		{
			IDataAccessObject addrDAO;
			addrDAO = getDataAccessObject("RollenSuche", true);

			try
			{
				BeginnTran();

				CommitTran();
			}
			catch (Exception err)
			{
				RollBackTran();
				throw err;
			}
		}
	}
}
