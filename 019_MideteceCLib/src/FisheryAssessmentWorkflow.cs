/*
 * Loads the workflow menu rows for one assessment, optionally narrowed by assessment type, and
 * maps a full page name to its PK_PageZuContext.
 */
using System;
using System.Linq;
using System.Data;

using Midetec.Core.Data;

namespace Midetec.eCLib
{

	public class FisheryAssessmentWorkflow : eCDataLib
	{

		public const string DataTableName = "FisheryAssessmentWorkFlowMenuWeb";

		public void GetData(Guid pkFisheryAssessment, Guid fkFisheryAssessmentType = default(Guid))
		{
			// A default type key is sent as the text of Guid.Empty, so both arguments are always
			// present.
			FillDaten(DataTableName, new string[] { pkFisheryAssessment.ToString(), fkFisheryAssessmentType.ToString() });
		}

		public DataTable DtWorkflow
		{
			get { return DsDaten.Tables[DataTableName]; }
		}

		/// <summary>
		/// Returns PK_PageZuContext of the first row whose FullPageName matches, or Guid.Empty when
		/// none matches; GetData must run first.
		/// </summary>
		public Guid GetPkPageZuContextFromPageName(String fullPageName)
		{
			DataRow dr = DtWorkflow.Select(String.Format("FullPageName='{0}'", fullPageName)).FirstOrDefault();
			if (dr == null) return Guid.Empty;

			return dr.FieldI<Guid>("PK_PageZuContext");
		}
	}
}
