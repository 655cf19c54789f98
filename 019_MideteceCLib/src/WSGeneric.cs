/*
 * Fulfils the data library interface without data: GetMetaDaten only installs a new, empty meta
 * DataSet, which is stored in a static field and so shared by every instance. Both GetDaten
 * overloads and Update do nothing.
 */
using System;
using System.Data;


namespace Midetec.eCLib
{
	/// <summary>
	/// Summary description for WSGeneric.
	/// </summary>
	public class WSGeneric : eCDataLib, ValnoVio.eCInterfaces.IDataLib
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
		public WSGeneric()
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

		public void GetDaten(string[] param) { }
		public void GetDaten(IDataAccessLayerBase.ProzedurParameter[] param)
		{
		}

		public void Update() { }
	}
}
