/*
 * Loads XSD schema rows of internal web service methods from one data access object into DsDaten,
 * replacing earlier rows. The WSXSDSchemaMethodesWSIntern table is written back in a transaction.
 * The meta DataSet, static and shared by all instances, stays empty.
 */
using System;
using System.Data;

namespace Midetec.eCLib
{
	/// <summary>
	/// Summary description for WSXSDSchemaMethodesWSIntern.
	/// </summary>
	public class WSXSDSchemaMethodesWSIntern : eCDataLib, ValnoVio.eCInterfaces.IDataLib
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
		public WSXSDSchemaMethodesWSIntern()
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
				IDataAccessLayerBase.IDataAccessObject xsdSchemaMethodesWSIntern = this.getDataAccessObject("WSXSDSchemaMethodesWSIntern");

				// param is passed through unchanged; Clear then Merge replaces the rows of the
				// previous load while keeping the schema.
				dsDaten.Tables.Add(xsdSchemaMethodesWSIntern.GetDaten(param));
				DsDaten.Clear();
				DsDaten.Merge(dsDaten);
			}
			catch ( Exception ex ) { throw ex; }
		}

		public void Update()
		{ 
			// Any exception during the write rolls back the transaction and is rethrown to the
			// caller.
			IDataAccessLayerBase.IDataAccessObject dai = this.getDataAccessObject("WSXSDSchemaMethodesWSIntern", true);
			try 
			{
				this.BeginnTran();
				// Update
				dai.Update(DsDaten.Tables["WSXSDSchemaMethodesWSIntern"]);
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
