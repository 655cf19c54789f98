/*
 * Loads and saves the main-output rows tied to one COC product through the COCProductToMainOutput
 * data access object: GetDaten replaces the rows in DsDaten, and Update writes them back inside a
 * transaction.
 */
using System;
using IDataAccessLayerBase;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
	public class COCProductToMainOutput : eCDataLib, IDataLib
	{
		private static DataSet _dsMeta;
		protected override DataSet _DsMeta
		{ 
			get
			{ return _dsMeta; }
			set
			{ _dsMeta = value; }
		}

		public DataSet DsHistory = new DataSet();

		public COCProductToMainOutput()
		{
			
		}

		public override void GetMetaDaten()
		{
			// Builds an empty metadata DataSet; no tables are added to it here.
			DsMeta = new DataSet();
			DataSet ds = DsMeta;
			try
			{
				
            }
			catch(Exception ex)
			{
				throw ex;
			}
		}

		public void GetDaten(string fk_COCToProduct)
		{
			GetDaten( new string[] { fk_COCToProduct });
		}
		
		public void GetDaten(string[] param)
		{
			DataSet ds = new DataSet();
			try
			{
				IDataAccessObject dao;
				dao = getDataAccessObject("COCProductToMainOutput");
				ds.Tables.Add( dao.GetDaten(param) );
				// Old rows are cleared before the merge, so a load for another product replaces
				// them instead of adding to them.
				DsDaten.Clear();
				DsDaten.Merge(ds);
				DsDaten.Merge(DsMetaDaten);
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}
		
		public void Update()
		{
			try
			{
				IDataAccessObject dao = getDataAccessObject("COCProductToMainOutput", true);
				
				BeginnTran();
				dao.Update(DsDaten.Tables["COCProductToMainOutput"]);
				CommitTran();
			}
			catch(Exception ex)
			{
				RollBackTran();
				throw ex;
			}
		}
	}
}
