/*
 * Loads temporary error rows, or their schema variant, into DsDaten and writes the schema variant
 * back in a transaction that rolls back and rethrows on failure.
 */
using System;
using System.Data;

namespace Midetec.eCLib
{
	/// <summary>
	/// Summary description for WSTempError.
	/// </summary>
	public class WSTempError : eCDataLib, ValnoVio.eCInterfaces.IDataLib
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

		public WSTempError()
		{
		}


		public void GetDaten(string[] param)
		{
			DataSet dsDaten = new DataSet();
			try
			{
				IDataAccessLayerBase.IDataAccessObject datengbtTempLogging = this.getDataAccessObject("WSTempError");
				dsDaten.Tables.Add(datengbtTempLogging.GetDaten(param));
				// Clear empties all DsDaten tables, so after this call only the WSTempError result
				// holds rows.
				DsDaten.Clear();
				DsDaten.Merge(dsDaten);
			}
			catch(Exception ex) { throw ex; }
		}

		public void GetDatenSchema(string[] param)
		{
			DataSet dsDaten = new DataSet();
			try
			{
				IDataAccessLayerBase.IDataAccessObject datengbtTempLoggingSchema = this.getDataAccessObject("WSTempErrorSchema");
				dsDaten.Tables.Add(datengbtTempLoggingSchema.GetDaten(param));
				// Same clearing rule as GetDaten: only this call's table keeps rows afterward.
				DsDaten.Clear();
				DsDaten.Merge(dsDaten);
			}
			catch(Exception ex) { throw ex; }
		}

		public void Update()
		{
			// Writes the WSTempErrorSchema table through the WSTempError object, so GetDatenSchema
			// must have run first; rows loaded by GetDaten are not written.
			IDataAccessLayerBase.IDataAccessObject dai = this.getDataAccessObject("WSTempError", true);
			try 
			{
				this.BeginnTran();

				dai.Update(DsDaten.Tables["WSTempErrorSchema"]);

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
