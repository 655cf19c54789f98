/*
 * Loads a fishery's catch-data overview and its edit history, and can replace the overview with
 * its state at one history entry. GetEditHistory must run before GetDatenHistoricalOverview, which
 * looks the entry up in the history table by its primary key.
 */
using System;
using System.Data;
using BusinessLayerBase;
using Midetec.eCLib;
using IDataAccessLayerBase;
using Midetec.Core.Data;

namespace Midetec.eCLib
{

	public class FisheryCatchDataOverview : eCDataLib
	{

		public const string DataTableNameOverview = "FisheryCatchDataOverview";
		public const string DataTableNameOverviewHistorical = "FisheryCatchDataOverviewHistory";

		public const string DataTableNameEditHistory = "FisheryCatchDataEditHistory";

        public Guid PkFishery;

		public FisheryCatchDataOverview(Guid pkFishery)
		{
            PkFishery = pkFishery;
		}

		public DataTable DtEditHistory
		{
			get
			{
				return DsDaten.Tables[DataTableNameEditHistory];
			}
		}

		public void GetEditHistory()
		{
			FillDaten(DataTableNameEditHistory, new string[] { PkFishery.ToString() });
			foreach (DataRow dr in DtEditHistory.Rows)
			{
				// Builds a display name made of the timestamp text, a space and
				// UserAndAssessmentName.
				dr.SetFieldI("RowName", dr.FieldI<DateTime>("Timestamp").ToString()+ " " + dr.FieldI<string>("UserAndAssessmentName"), false);
			}
		}

		public void GetDatenOverview()
		{
			FillDaten(DataTableNameOverview, new string[] { PkFishery.ToString() });
		}

		public void GetDatenHistoricalOverview(int historyId)
		{
			// The timestamp is passed as text formatted by DateTime.ToString in the current
			// culture.
			DateTime date = DtEditHistory.Rows.Find(historyId).FieldI<DateTime>("Timestamp");
			// Loaded under the overview table name, so readers of DataTableNameOverview now see
			// the historical state in place of the current one.
			FillDaten(DataTableNameOverviewHistorical, new string[] { PkFishery.ToString(), date.ToString() }, default(SearchMethod), DataTableNameOverview);
		}


	}
}
