/*
 * Loads temporary logging rows, or the empty structure of the logging schema table, into DsDaten.
 * Either table is written back in its own transaction through the same WSTempLogging data access
 * object: Update writes the rows table, UpdateSchema the schema table.
 */
using System;
using System.Data;

namespace Midetec.eCLib
{
	/// <summary>
	/// Summary description for WSTempLogging.
	/// </summary>
	public class WSTempLogging : eCDataLib, ValnoVio.eCInterfaces.IDataLib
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

		public WSTempLogging()
		{
		}


		public void GetDaten(string[] param)
		{
			DataSet dsDaten = new DataSet();
			try
			{
				IDataAccessLayerBase.IDataAccessObject datengbtTempLogging = this.getDataAccessObject("WSTempLogging");
				// AddWithKey makes the load bring primary key information along with the columns.
				// The object is set back to Ignore afterward, but only if the load succeeds.
				datengbtTempLogging.missingSchemaAction	= MissingSchemaAction.AddWithKey;
				dsDaten.Tables.Add(datengbtTempLogging.GetDaten(param));
				datengbtTempLogging.missingSchemaAction	= MissingSchemaAction.Ignore;
				// Clear empties all DsDaten tables before the merge, including a schema table
				// loaded earlier.
				DsDaten.Clear();
				this.DsDaten.Merge(dsDaten);
			}
			catch(Exception ex) { throw ex; }
		}

		public void GetSchemaDaten(string[] param)
		{
			DataSet dsDaten = new DataSet();
			try
			{
				IDataAccessLayerBase.IDataAccessObject datengbtTempLoggingSchema = this.getDataAccessObject("WSTempLoggingSchema");
				dsDaten.Tables.Add(datengbtTempLoggingSchema.GetDaten(param));
				// The loaded rows are dropped at once, so only the column layout reaches DsDaten,
				// as an empty table to be filled before UpdateSchema.
				dsDaten.Tables[0].Clear();
				DsDaten.Clear();
				this.DsDaten.Merge(dsDaten);
			}
			catch(Exception ex) { throw ex; }
		}

		public void Update()
		{
			IDataAccessLayerBase.IDataAccessObject dai = this.getDataAccessObject("WSTempLogging", true);
			try 
			{
				this.BeginnTran();

				dai.Update(DsDaten.Tables["WSTempLogging"]);

				this.CommitTran();
			} 
			catch ( Exception ex ) 
			{
				this.RollBackTran();
				throw ex;
			}
		}

		public void UpdateSchema()
		{
			IDataAccessLayerBase.IDataAccessObject dai = this.getDataAccessObject("WSTempLogging", true);
			try 
			{
				this.BeginnTran();

				dai.Update(DsDaten.Tables["WSTempLoggingSchema"]);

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
