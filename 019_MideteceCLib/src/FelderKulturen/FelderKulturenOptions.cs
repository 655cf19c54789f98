/*
 * Loads the fields-and-crops options table and saves it inside a transaction. GetDaten returns the
 * first row or null, and dtFelderKulturenOptions returns the table only when it has rows. Update
 * rolls back and rethrows on failure.
 */
using System.Data;
using ValnoVio.eCInterfaces;


namespace Midetec.eCLib.FelderKulturen
{
	/// <summary>
	/// Summary description for FelderKulturenOptions.
	/// </summary>
	public class FelderKulturenOptions : eCDataLib, IDataLib
	{
		private static DataSet _dsMeta;

		protected override DataSet _DsMeta
		{
			get{return _dsMeta;}
			set{_dsMeta = value;}
		}

		public DataTable dtFelderKulturenOptions
		{
			get
			{
				// The string indexer returns null when the table was never loaded, which the null
				// check covers.
				DataTable dt = this.DsDaten.Tables["FelderKulturenOptions"];
				if(dt != null && dt.Rows.Count>0)
					return dt;
				return null;
			}
		}

		public FelderKulturenOptions(){}

		public override void GetMetaDaten()
		{
			this.DsMeta = new DataSet();
		}

		public void GetDaten(string[] param)
		{
			GetDaten();
		}

		public DataRow GetDaten()
		{
			DataTable	dt	= this.addDsTable("FelderKulturenOptions");
			// Only the first row is returned, even if the table holds more.
			if(dt.Rows.Count>0)
				return dt.Rows[0];
			return null;
		}

		public void	Update()
		{
			IDataAccessLayerBase.IDataAccessObject	dao	= this.getDataAccessObject("FelderKulturenOptions",true);
			
			try
			{
				this.BeginnTran();

				dao.Update(this.DsDaten.Tables["FelderKulturenOptions"]);
				
				this.CommitTran();
			}
			catch
			{
				this.RollBackTran();
				// A bare throw keeps the original stack trace.
				throw;
			}
		}
	}
}
