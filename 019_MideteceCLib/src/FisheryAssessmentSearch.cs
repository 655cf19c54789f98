/*
 * Fills the assessment search table for one person-fishery key and exposes it.
 * MainAssessmentsExist is true when any loaded row has FK_AssessmentLinking 3131747, so
 * GetDatenSuche must run before either property is read.
 */
using System.Data;
using BusinessLayerBase;
using Midetec.eCLib;
using System.Linq;
using System;
namespace Midetec.eCLib
{

	public class FisheryAssessmentSearch : eCDataLib
	{

		public const string SearchDataTableName = "FisheryAssessmentSearch";

		public DataTable DtAssessmentSearch
		{
			get { return DsDaten.Tables[SearchDataTableName]; }
		}

		public bool MainAssessmentsExist
		{
			get { return DtAssessmentSearch.Select("FK_AssessmentLinking = 3131747").Any(); }
		}

		public void GetDatenSuche(Guid pkPersonFishery)
		{
			FillDaten(SearchDataTableName, pkPersonFishery);
		}

	}
}
