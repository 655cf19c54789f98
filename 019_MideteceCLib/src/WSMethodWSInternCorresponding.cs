/*
 * Loads the corresponding counterparts of an internal web service method, with its objects,
 * relations and parameters. They are stored under the table names WSMethodWSIntern uses, so
 * DsDaten ends up with the same layout. Update writes the first table back in a transaction; the
 * meta DataSet stays empty.
 */
using System;
using System.Data;
using System.Windows.Forms;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
	/// <summary>
	/// Summary description for WSMethodWSInternCorresponding.
	/// </summary>
	public class WSMethodWSInternCorresponding : eCDataLib, ValnoVio.eCInterfaces.IDataLib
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
		public WSMethodWSInternCorresponding()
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
				IDataAccessLayerBase.IDataAccessObject wsMethodesWSInternCorresponding = this.getDataAccessObject("WSMethodesWSInternCorresponding");
				IDataAccessLayerBase.IDataAccessObject daiObjectsMethodesWSInternCorresponding = this.getDataAccessObject("WSObjectsMethodesWSInternCorresponding");
				IDataAccessLayerBase.IDataAccessObject daiRelationsWSInternCorresponding = this.getDataAccessObject("WSRelationsMethodesWSInternCorresponding");
				IDataAccessLayerBase.IDataAccessObject daiParameterMethodesWSInternCorresponding = this.getDataAccessObject("WSParameterMethodesWSInternCorresponding");

				dsDaten.Tables.Add(wsMethodesWSInternCorresponding.GetDaten(param));
				// Each rename uses the index of the table just added, so the Add and rename lines
				// must keep their order. For example, the second load becomes Tables[1] and is
				// named WSObjectsMethodesWSIntern.
				dsDaten.Tables[0].TableName = "WSMethodesWSIntern";
				dsDaten.Tables.Add(daiObjectsMethodesWSInternCorresponding.GetDaten(param));
				dsDaten.Tables[1].TableName = "WSObjectsMethodesWSIntern";
				dsDaten.Tables.Add(daiRelationsWSInternCorresponding.GetDaten(param));
				dsDaten.Tables[2].TableName = "WSRelationsMethodesWSIntern";
				dsDaten.Tables.Add(daiParameterMethodesWSInternCorresponding.GetDaten(param));
				dsDaten.Tables[3].TableName = "WSParameterMethodesWSIntern";

				// Rows of all DsDaten tables are cleared before the renamed tables are merged in,
				// so tables with matching names receive the new rows.
				DsDaten.Clear();
				DsDaten.Merge(dsDaten);
			}
			catch ( Exception ex ) { throw ex; }
		}

		public void Update()
		{ 
			// Writes Tables[0] by position through the WSMethodes object. When DsDaten started
			// empty, that is the table renamed WSMethodesWSIntern.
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
