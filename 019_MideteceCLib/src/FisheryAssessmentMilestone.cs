/*
 * Loads, creates, versions and saves the milestone sets of one fishery assessment and the
 * milestones of the chosen set, for the assessment type given to the constructor.
 * GetDatenMilestoneSet fills the set table, copies the versioned rows plus the single working row
 * into a separate Versions table, picks or creates the set to show, stores its view position and
 * then loads its milestones. CreateMilestoneSet pushes every existing set down one RowStateId and
 * adds a new working row with RowStateId 0. ChangeMilestoneSet moves the stored position.
 * UpdateMilestoneSet can delete the row at that position, then writes sets and milestones in one
 * transaction.
 */
using System;
using System.Data;
using System.Linq;
using BusinessLayerBase;
using Midetec.eCLib;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using Midetec.Core.Data;
using Midetec.Core;
using System.Globalization;
namespace Midetec.eCLib
{
	public class FisheryAssessmentMilestone : eCDataLib, IDataLib
	{

		public const string TABLE_NAME_MILESTONESET = "FisheryAssessmentMilestoneSet";
		public const string TABLE_NAME_MILESTONE = "FisheryAssessmentMilestone";

		/// <summary>
		/// Passed as the second argument every time milestones are loaded, so all milestones are
		/// read for this one assessment type.
		/// </summary>
		private Guid fk_FisheryAssessmentType;

		public Guid PK_FisheryAssessmentMilestoneSet { get; private set; }

		public FisheryAssessmentMilestone(Guid FK_FisheryAssessmentType)
		{
			fk_FisheryAssessmentType = FK_FisheryAssessmentType;
		}

		/// <summary>
		/// Static, so one metadata DataSet is shared by every instance of this class; GetMetaDaten
		/// replaces it with an empty one.
		/// </summary>
		private static DataSet _dsMeta;
		protected override DataSet _DsMeta
		{
			get
			{
				return _dsMeta;
			}
			set
			{
				_dsMeta = value;
			}
		}


		public override void GetMetaDaten()
		{
			DsMeta = new DataSet();
		}


		public void GetDaten(string[] args)
		{
		}

		public void GetDaten(Guid pkFisheryAssessment)
		{
		}

		/// <summary>
		/// Acts only when exactly one working set row (RowStateId 0, FK_TimeLineTyp 3109220)
		/// exists. Each milestone takes StartDate and EndDate from the history row with the same
		/// FK_FisheryAssessmentTypeMilestone, and only when exactly one such row matches; zero or
		/// several matches leave it unchanged. The history table must already be loaded by
		/// GetDatenMilestoneSetHistory, because a missing table gives null here.
		/// </summary>
		public void ResetToLastFinal()
		{

			DataRow[] ar = DsDaten.Tables[TABLE_NAME_MILESTONESET].Select("RowStateId = 0 and FK_TimeLineTyp = 3109220");

			if (ar.Length == 1)
			{

				DataTable dtMilestoens = DsDaten.Tables[TABLE_NAME_MILESTONE];
				DataTable dtMilestoensHistory = DsDaten.Tables["FisheryAssessmentMilestoneHistory"];

				foreach (DataRow dr in dtMilestoens.Rows)
				{

					DataRow[] ar2 = dtMilestoensHistory.Select("FK_FisheryAssessmentTypeMilestone = '" + dr["FK_FisheryAssessmentTypeMilestone"].ToString() + "'");

					if (ar2.Length == 1)
					{
						dr["StartDate"] = ar2[0]["StartDate"];
						dr["EndDate"] = ar2[0]["EndDate"];
					}

				}


			}


		}

		public Guid GetDatenMilestoneSet(Guid pkFisheryAssessment, Guid pkFisheryAssessmentMilestoneSet = default(Guid))
		{

			DataTable dtMilestoneSet = FillDaten(TABLE_NAME_MILESTONESET, pkFisheryAssessment);
			dtMilestoneSet.DefaultView.RowFilter = "Version > 0";
			DataTable dtVersionMilestonSet = dtMilestoneSet.Clone();
			dtVersionMilestonSet = dtMilestoneSet.DefaultView.ToTable("Versions");

			// DataTable.Select ignores the DefaultView RowFilter, so this finds the working row
			// even though its Version is not above 0.
			DataRow[] ar2 = dtMilestoneSet.Select("RowStateId = 0 and FK_TimeLineTyp = 3109220");

			// The working row is appended after the versioned rows only when it is unique; with
			// two or more it is left out of the Versions table.
			if (ar2.Count() == 1)
			{
				dtVersionMilestonSet.ImportRow(ar2[0]);
			}

			addDsTable(dtVersionMilestonSet);

			// Clears the filter again. The positions stored by SetPositionPerPk count over the
			// DefaultView, through which deleteMilestoneSet reads them.
			dtMilestoneSet.DefaultView.RowFilter = "";

			//wenn es zu diesem Fangaufwand noch keinen Erfassungszyklus in der Datenbank gibt:
			//	PK == new Guid --> default wert (das bedeutet: es gibt mind. eine Zeile, bei der RowState=0 ist, 
			//                                      weil dies der default-Filter in FillDaten ist)
			//  RowStateId := 0
			//  FK_FisheryAssessment := FK_FisheryAssessment
			if (pkFisheryAssessmentMilestoneSet == default(Guid))
			{
				// Without an explicit key, the first row with RowStateId 0 is used and its column
				// 0 is taken as the key. If there is none, the key stays empty and a new set is
				// created below.
				DataRow[] drMilestoneSet = DsDaten.Tables[TABLE_NAME_MILESTONESET].Select("RowStateId=0");

				if (drMilestoneSet.Length != 0)
					pkFisheryAssessmentMilestoneSet = drMilestoneSet[0].Field<Guid>(0);
			}

			// A set created here gets Version -1 because the default timeline type is used, and it
			// is not in the Versions table built above.
			if (pkFisheryAssessmentMilestoneSet == Guid.Empty)
				pkFisheryAssessmentMilestoneSet = CreateMilestoneSet(pkFisheryAssessment);

			// The position has to be set before milestones are loaded, so the position and the
			// loaded milestones refer to the same set.
			SetPositionPerPk(TABLE_NAME_MILESTONESET, pkFisheryAssessmentMilestoneSet);
			GetDatenMilestone(pkFisheryAssessmentMilestoneSet);
			mergeMetadatenToDsDaten();

			PK_FisheryAssessmentMilestoneSet = pkFisheryAssessmentMilestoneSet;
			return pkFisheryAssessmentMilestoneSet;
		}

		public void GetDatenMilestoneSetHistory(Guid pkFisheryAssessment, Guid pkFisheryAssessmentMilestoneSet, bool forceLoad = false)
		{

			// The set history is read only on the first call or when forceLoad is set, but the
			// milestone history below is reloaded on every call.
			if (forceLoad || !DsDaten.Tables.Contains("FisheryAssessmentMilestoneSetHistory"))
				addDsTable(TABLE_NAME_MILESTONESET, "FisheryAssessmentMilestoneSetHistory",  true, new string[] { pkFisheryAssessment.ToString() });


			SetPositionPerPk("FisheryAssessmentMilestoneSetHistory", pkFisheryAssessmentMilestoneSet);
			GetDatenMilestone(pkFisheryAssessmentMilestoneSet, true);


		}

		/// <summary>
		/// The query name is always TABLE_NAME_MILESTONE; only the target table changes, so history
		/// milestones go into a table of their own. A default copyFromMilestoneSet is passed as the
		/// text of Guid.Empty.
		/// </summary>
		public void GetDatenMilestone(Guid fkFisheryAssessmentMilestoneSet, bool history = false, Guid copyFromMilestoneSet = default(Guid))
		{
			string tableName;
			if (!history)
				tableName = TABLE_NAME_MILESTONE;
			else
				tableName = "FisheryAssessmentMilestoneHistory";

			addDsTable(TABLE_NAME_MILESTONE, tableName, true, new string[] { fkFisheryAssessmentMilestoneSet.ToString(), this.fk_FisheryAssessmentType.ToString(), copyFromMilestoneSet.ToString() });

		}

		/// <summary>
		/// Stores the DefaultView index of the first row whose column 0 equals pk. If no row matches, the
		/// Position from before stays as it was.
		/// </summary>
		private void SetPositionPerPk(string tableName, Guid pk)
		{

			int i = 0;
			while (i < DsDaten.Tables[tableName].DefaultView.Count)
			{
				if (DsDaten.Tables[tableName].DefaultView[i].Row.Field<Guid>(0) != pk)
				{
					i++;
					continue;
				}

				DsDaten.Tables[tableName].ExtendedProperties["Position"] = i;
				break;
			}
		}

		/// <summary>
		/// If the set table is not loaded yet, it is filled first so that the version numbers below
		/// are counted against every existing set.
		/// </summary>
		public Guid CreateMilestoneSet(Guid pkFisheryAssessment, int? FK_TimeLineTyp = null)
		{

			if (!DsDaten.Tables.Contains(TABLE_NAME_MILESTONESET))
				FillDaten(TABLE_NAME_MILESTONESET, pkFisheryAssessment);

			//falls schon einer da ist, dann dessen stati alle erhöhen
			foreach (DataRow dr in DsDaten.Tables[TABLE_NAME_MILESTONESET].Rows)
				dr["RowStateId"] = dr.FieldI("RowStateId", 0) + 1;

			// 21165 - Prozess Erfassungszyklus - Bekannt bereits bei der ersten Abgabe
			if (!FK_TimeLineTyp.HasValue)
                FK_TimeLineTyp = 3109220;

			DataRow drMilestoneSetNew = newRow(DsDaten.Tables[TABLE_NAME_MILESTONESET]);
            drMilestoneSetNew["FK_FisheryAssessment"] = pkFisheryAssessment;
					drMilestoneSetNew["RowStateId"] = 0;
            drMilestoneSetNew["FK_TimeLineTyp"] = FK_TimeLineTyp;

			//wenn es noch keinen Datensatz gibt:
			int version;
			// A count of one is treated as meaning that no earlier set exists.
			if (drMilestoneSetNew.Table.Rows.Count == 1)
			{
				version = 1;
			}
			else
			{

				//nächste verison suchen mit version = max(Version) + 1
				version =
					drMilestoneSetNew.Table.AsEnumerable().Select(dr => dr.FieldI<int>("Version", 1)).Max() +
					1;
			}

            // 21165 - Abweichend von ordentlicher Version, wird Version auf -1 gesetzt (innere Version innerhalb der Klasse)
            if (FK_TimeLineTyp == 3109220)
                version = -1;

			drMilestoneSetNew["Version"] = version;

			// Because version is forced to -1 for timeline type 3109220, only sets of other
			// timeline types reach this branch. Version 3 copies Rational from the row with
			// Version 2, and when there is no such row Rational stays unset.
			if (version > 1)
			{
				DataRow drLastVersion = drMilestoneSetNew.Table
					.Select("Version = " + (version - 1).ToString(CultureInfo.InvariantCulture))
					.FirstOrDefault();
				if (drLastVersion != null)
					drMilestoneSetNew["Rational"] = drLastVersion["Rational"];
			}

			// Column 0 is the key, the same column that SetPositionPerPk and GetDatenMilestoneSet
			// compare and read.
			Guid pk = drMilestoneSetNew.Field<Guid>(0);



			return pk;

		}

		public void ChangeMilestoneSet(Guid pkFisheryAssessmentMilestoneSet)
		{
			SetPositionPerPk(TABLE_NAME_MILESTONESET, pkFisheryAssessmentMilestoneSet);
		}

		public void UpdateMilestoneSet(bool delete)
		{

			if (delete)
				deleteMilestoneSet();

			// Both data access objects are obtained before the transaction starts. Sets are
			// written before milestones, and any failure rolls back both and rethrows.
			IDataAccessObject dataAccessObjectMilestoneSet = getDataAccessObject(TABLE_NAME_MILESTONESET, true);
			IDataAccessObject dataAccessObjectMilestone = getDataAccessObject(TABLE_NAME_MILESTONE, true);

            // 21165 - Eager Save - die Änderungen werden immer mitgeschickt
            // haben die Teilzeiträume keine Änderung (gleich wie vorher), so werden wurden die nicht geupdated 
			foreach(DataRow dr in DsDaten.Tables[TABLE_NAME_MILESTONE].Select("", "", DataViewRowState.Unchanged))
				dr.SetModified();

	        try
	        {


		        BeginnTran();

		        dataAccessObjectMilestoneSet.Update(DsDaten.Tables[TABLE_NAME_MILESTONESET]);
		        dataAccessObjectMilestone.Update(DsDaten.Tables[TABLE_NAME_MILESTONE]);
				
                CommitTran();
	        }
	        catch
	        {
				RollBackTran();
		        throw;
	        }
		}

		/// <summary>
		/// Deletes the row at the stored Position in the DefaultView. If no Position was ever
		/// stored, Convert.ToInt32(null) gives 0 and the first row of the view is deleted.
		/// </summary>
		private void deleteMilestoneSet()
		{
			//current row suchen
			DataRow drCurrentRow = DsDaten.Tables[TABLE_NAME_MILESTONESET].DefaultView[Convert.ToInt32(DsDaten.Tables[TABLE_NAME_MILESTONESET].ExtendedProperties["Position"])].Row;

			drCurrentRow.Delete();

		}

		public void Update()
		{

			try
			{

				BeginnTran();


				CommitTran();
			}
			catch
			{
				RollBackTran();
				throw;
			}
		}
	}
}
