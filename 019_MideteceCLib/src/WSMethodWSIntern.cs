/*
 * Loads an internal web service method with its objects, relations, parameters and schema links
 * into DsDaten, passing the same param to all five data access objects. Update writes back only
 * the first table of DsDaten. The meta DataSet is left empty.
 */
using System;
using System.Data;
using System.Windows.Forms;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
	/// <summary>
	/// Summary description for WSMethodWSIntern.
	/// </summary>
	public class WSMethodWSIntern : eCDataLib, ValnoVio.eCInterfaces.IDataLib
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
		public WSMethodWSIntern()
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
				IDataAccessLayerBase.IDataAccessObject wsMethodesWSIntern = this.getDataAccessObject("WSMethodesWSIntern");
				IDataAccessLayerBase.IDataAccessObject daiObjectsMethodesWSIntern = this.getDataAccessObject("WSObjectsMethodesWSIntern");
				IDataAccessLayerBase.IDataAccessObject daiRelationsWSIntern = this.getDataAccessObject("WSRelationsMethodesWSIntern");
				IDataAccessLayerBase.IDataAccessObject daiParameterMethodesWSIntern = this.getDataAccessObject("WSParameterMethodesWSIntern");
				IDataAccessLayerBase.IDataAccessObject daiMethodesWSInternToWSSchemaWSIntern = this.getDataAccessObject("WSMethodesToWSSchemaWSIntern");

				// Five tables are loaded in this order. When DsDaten starts empty, Merge adds them
				// in the same order, which fixes what Tables[0] means in Update.
				dsDaten.Tables.Add(wsMethodesWSIntern.GetDaten(param));
				dsDaten.Tables.Add(daiObjectsMethodesWSIntern.GetDaten(param));
				dsDaten.Tables.Add(daiRelationsWSIntern.GetDaten(param));
				dsDaten.Tables.Add(daiParameterMethodesWSIntern.GetDaten(param));
				dsDaten.Tables.Add(daiMethodesWSInternToWSSchemaWSIntern.GetDaten(param));

				// Clear keeps DsDaten's tables and only removes rows, so tables merged earlier
				// stay in their positions.
				DsDaten.Clear();
				DsDaten.Merge(dsDaten);
			}
			catch ( Exception ex ) { throw ex; }
		}

		public void Update()
		{ 
			// Tables[0] is written by position rather than name, through the WSMethodes object.
			// With the load order above, that is the WSMethodesWSIntern result, unless DsDaten
			// already held other tables before the first load.
			IDataAccessLayerBase.IDataAccessObject dai = this.getDataAccessObject("WSMethodes", true);
			try 
			{
				this.BeginnTran();
				// Update
				dai.Update(DsDaten.Tables[0]);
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
