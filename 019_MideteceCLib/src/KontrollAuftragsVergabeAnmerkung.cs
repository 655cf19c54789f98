/*
 * Loads, describes and saves data through the eCDataLib base: GetMetaDaten and GetDaten each start
 * from a new DataSet, GetDaten replaces the contents of DsDaten with that set, and Update runs its
 * work between BeginnTran and CommitTran, rolling back and rethrowing on any exception.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
	public class KontrollAuftragsVergabeAnmerkung : eCDataLib, IDataLib
	{
		/// <summary>
		/// Static, so every instance of this class shares one meta DataSet through _DsMeta.
		/// </summary>
		private static DataSet _dsMeta;
		protected override DataSet _DsMeta
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}


		public KontrollAuftragsVergabeAnmerkung()
		{
		}

		public override void GetMetaDaten()
		{
			DsMeta = new DataSet();
			DataSet ds = DsMeta;
			try
			{
			}

			catch (Exception ex)
			{
				throw ex;
			}
		}




		public void GetDaten(string[] param)
		{
			DsMeta = new DataSet();
			DataSet ds = DsMeta;
			try
			{


				DsDaten.Clear();
				DsDaten.Merge(ds);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public void Update()
		{
			try
			{
				this.BeginnTran();

				this.CommitTran();
			}
			catch (Exception ex)
			{
				this.RollBackTran();
				throw ex;
			}
		}

	}
}
