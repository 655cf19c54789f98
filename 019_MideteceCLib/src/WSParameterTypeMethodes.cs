/*
 * Loads web service parameter types into DsDaten, replacing earlier rows. The
 * WSParameterTypeMethodes table is written back inside a transaction that rolls back and rethrows
 * on failure. The meta DataSet is empty.
 */
using System;
using System.Data;


namespace Midetec.eCLib
{
	/// <summary>
	/// Summary description for WSParameterTypeMethodes.
	/// </summary>
	public class WSParameterTypeMethodes : eCDataLib,ValnoVio.eCInterfaces.IDataLib
	{
		private static DataSet _dsMeta;

		/// <summary>
		/// Meta Dataset
		/// </summary>
		protected override DataSet _DsMeta
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public WSParameterTypeMethodes()
		{
		}

		override public void GetMetaDaten()
		{
			this.DsMeta = new DataSet();
			DataSet dsMeta = this.DsMeta;
			try
			{
			}
			catch ( Exception ex ) 
			{ 
				throw ex; 
			}
		}

		public void GetDaten(string[] param)
		{
			DataSet dsDaten = new DataSet();
			try
			{
				IDataAccessLayerBase.IDataAccessObject wsParameterTypeMethodes = getDataAccessObject("WSParameterTypeMethodes");

				// Update finds this table by the name WSParameterTypeMethodes, so the loaded table
				// is expected under that name.
				dsDaten.Tables.Add(wsParameterTypeMethodes.GetDaten(param));
				DsDaten.Clear();
				DsDaten.Merge(dsDaten);
			}
			catch ( Exception ex ) { throw ex; }
		}

		public void Update()
		{
			IDataAccessLayerBase.IDataAccessObject dai = this.getDataAccessObject("WSParameterTypeMethodes", true);
			try 
			{
				this.BeginnTran();

				// Update
				dai.Update(DsDaten.Tables["WSParameterTypeMethodes"]);

				this.CommitTran();
			} 
			catch ( Exception ex ) 
			{
				this.RollBackTran();
				throw ex;
			}
		}
	}
}
