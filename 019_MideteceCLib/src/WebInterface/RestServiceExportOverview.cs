/*
 * Reads and saves the "RestServiceExportOverview" table in the inherited data set. The
 * parameterless GetDaten loads it with a single flag of true. The search overload passes false,
 * followed by the search type, an optional date range and the error-only filter. Update writes the
 * same table back through its data access object.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using System.Web;
using BusinessLayerBase;
using Midetec.eCLib;

namespace Midetec.eCLib.WebInterface
{
	public class RestServiceExportOverview : eCDataLib, IDataLib
	{
		public DataTable Dt_RestServiceExportOverview
		{
			get { return DsDaten.Tables["RestServiceExportOverview"]; }
		}

		public void GetDaten()
		{
			addDsTable("RestServiceExportOverview", "RestServiceExportOverview", true, false, new string[] { (true).ToString() });
		}

		public void GetDaten(string searchType, DateTime? dateFrom, DateTime? dateTo, Boolean showOnlyErrors)
		{
			// Missing dates are passed as null. Set dates use DateTime's default ToString, so
			// their text follows the current culture.
			addDsTable("RestServiceExportOverview", "RestServiceExportOverview", true, false, new string[] { (false).ToString(), searchType, 
				dateFrom.HasValue ? dateFrom.ToString() : null, dateTo.HasValue ? dateTo.ToString() : null, showOnlyErrors.ToString()
			});
		}

		public void GetDaten(string[] param)
		{
		}
	
		public void Update()
		{
			IDataAccessLayerBase.IDataAccessObject objDal = getDataAccessObject("RestServiceExportOverview", true);
			objDal.Update(DsDaten.Tables["RestServiceExportOverview"]);
		}
	}
}
