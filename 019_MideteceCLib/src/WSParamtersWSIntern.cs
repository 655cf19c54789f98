/*
 * Loads internal web service parameters from one data access object into DsDaten; the meta DataSet
 * stays empty.
 */
using System;
using System.Data;
using System.Windows.Forms;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
	/// <summary>
	/// Summary description for WSParameterWSIntern.
	/// </summary>
	public class WSParamtersWSIntern : eCDataLib, ValnoVio.eCInterfaces.IDataLib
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
		public WSParamtersWSIntern()
		{
		}

		public override void GetMetaDaten()
		{
			this.DsMeta = new System.Data.DataSet();
			System.Data.DataSet dsMeta = this.DsMeta;
			try
			{
			}
			catch ( Exception ex ) { throw ex; }
		}

		public void GetDaten(string[] param)
		{
			DataSet dsDaten = new DataSet();
			try
			{
				// param goes through unchanged. Clear keeps DsDaten's schema but drops its rows,
				// so the merge replaces the last result.
				IDataAccessLayerBase.IDataAccessObject wsParamtersWSIntern = this.getDataAccessObject("WSParamtersWSIntern");

				dsDaten.Tables.Add(wsParamtersWSIntern.GetDaten(param));

				DsDaten.Clear();
				DsDaten.Merge(dsDaten);
			}
			catch ( Exception ex ) { throw ex; }
		}

		public void Update()
		{ 
			try 
			{
				this.BeginnTran();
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
