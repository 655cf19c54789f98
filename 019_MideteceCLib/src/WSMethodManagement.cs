/*
 * Loads web service method rows into DsDaten and writes them back in a transaction. A WSAction
 * lookup table is kept in the static, shared meta DataSet.
 */
using System;
using System.Data;


namespace Midetec.eCLib
{
	/// <summary>
	/// Summary description for WSMethodManagement.
	/// </summary>
	public class WSMethodManagement : eCDataLib,ValnoVio.eCInterfaces.IDataLib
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
		public WSMethodManagement()
		{
		}

		override public void GetMetaDaten()
		{
			this.DsMeta = new DataSet();
			DataSet dsMeta = this.DsMeta;
			try
			{
				
				// für Felder - Actions
				IDataAccessLayerBase.IDataAccessObject wsaction = getDataAccessObject("WSAction");
				DataTable dtaction = wsaction.GetDaten();
				dtaction.TableName = "hilWSAction";
				// The action table passes through the base class helper
				// InsertRowForNothingSelected before it is stored.
				InsertRowForNothingSelected(dtaction);
				dsMeta.Tables.Add(dtaction);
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
				IDataAccessLayerBase.IDataAccessObject wsMethodes = this.getDataAccessObject("WSMethodes");

				// param is passed through unchanged; Clear before Merge replaces the previously
				// loaded rows.
				dsDaten.Tables.Add(wsMethodes.GetDaten(param));

				DsDaten.Clear();
				DsDaten.Merge(dsDaten);
			}
			catch ( Exception ex ) { throw ex; }
		}

		public void Update()
		{
			// Only the WSMethodes table is written; any failure rolls back and rethrows.
			IDataAccessLayerBase.IDataAccessObject dai = this.getDataAccessObject("WSMethodes", true);
			try 
			{
				this.BeginnTran();

				// Update
				dai.Update(DsDaten.Tables["WSMethodes"]);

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
