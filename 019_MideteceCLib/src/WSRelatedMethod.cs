/*
 * Loads related method rows into DsDaten; the meta DataSet stays empty and Update does nothing.
 */
using System;
using System.Data;
using System.Windows.Forms;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
	/// <summary>
	/// Summary description for WSRelatedMethod.
	/// </summary>
	public class WSRelatedMethod : eCDataLib, ValnoVio.eCInterfaces.IDataLib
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
		public WSRelatedMethod()
		{
		}

		public override void GetMetaDaten()
		{
			this.DsMeta = new System.Data.DataSet();
			System.Data.DataSet dsMeta = this.DsMeta;
			try{}
			catch ( Exception ex ) { throw ex; }
		}

		public void GetDaten(string[] param)
		{
			DataSet dsDaten = new DataSet();
			try
			{
				IDataAccessLayerBase.IDataAccessObject dai = this.getDataAccessObject("WSRelatedMethod");
				dsDaten.Tables.Add(dai.GetDaten(param));
				// No Clear precedes this Merge, so rows from earlier calls remain. Where the table
				// has a primary key, rows with a matching key are updated rather than added.
				this.DsDaten.Merge(dsDaten);
			}
			catch ( Exception ex ) { throw ex; }
		}

		public void Update()
		{ 
		}
	}
}
