/*
 * Loads one result set into DsDaten, with the current language and user handed to its data access
 * object.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
	public class Resultset : eCDataLib, IDataLib
	{
		private static DataSet _dsMeta;

		protected override DataSet _DsMeta 
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}	
		
		public Resultset()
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

			// GetDaten replaces the static meta set, which every Resultset instance shares, with
			// the DataSet that receives the query result. DsDaten is cleared and then gets the
			// result merged into it.
			DsMeta = new DataSet();
			ds = DsMeta;

			try
			{
                IDataAccessObject resultSetDAO;
                resultSetDAO = getDataAccessObject("Resultset");
                resultSetDAO.Sprache = Sprache;
                resultSetDAO.User = User;

                ds.Tables.Add(resultSetDAO.GetDaten(param));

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
