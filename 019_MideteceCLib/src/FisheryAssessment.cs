/*
 * Loads, versions and saves milestone sets and their milestones for a fishery assessment, plus
 * several lookup and overview tables. GetDatenMilestoneSet fills the set table, builds a
 * "Versions" table, and picks or creates the current set. It stores that set's view index in the
 * table's "Position" extended property, then loads the set's milestones. IsNewMilestoneSet,
 * ChangeMilestoneSet and deleteMilestoneSet all work on the row at that stored position, so
 * SetPositionPerPk must run before them. CreateMilestoneSet demotes every existing set by raising
 * its RowStateId, which leaves the new row as the only one with 0, and UpdateMilestoneSet writes
 * sets and milestones in one transaction.
 */
#region Using

using System;
using System.Data;
using System.Linq;
using BusinessLayerBase;
using IDataAccessLayerBase;
using Midetec.Core.Data;

#endregion

namespace Midetec.eCLib
{
    /// <summary>
    /// Wraps the assessment's DataSet in Daten; most members expect the loaders below to have
    /// filled the named tables first.
    /// </summary>
    public sealed class FisheryAssessment : eCDataLib
    {
        #region Constants

        public const string TABLE_NAME = "FisheryAssessment";
        public const string TABLE_NAME_TYPES = "FisheryAssessmentTypeSuche";
        public const string TABLE_NAME_TYPESTAGE = "FisheryAssessmentTypeStage";
        public const string TABLE_NAME_TYPEPHASE = "FisheryAssessmentTypePhaseToAssessment";
        public const string TABLE_NAME_UOC = "FisheryAssessmentUoC";
        public const string TABLE_NAME_DOCUMENTS = "FisheryAssessmentDocument";
        public const string TABLE_NAME_DOCUMENT_TYPES = "FisheryAssessmentTypeDocument";
        public const string TABLE_NAME_OBJECTIONS = "FisheryAssessmentUoCObjections";
        public const string TABLE_NAME_JOURNAL = "FisheryAssessmentJournal";
        public const string TABLE_NAME_OTHER_DOCUMENTS = "FisheryAssessmentOtherDocument";
        public const string TABLE_NAME_DOCUMENTSET = "FisheryAssessmentDocumentSet";
        public const string TableNameAdditionalDataHarvest = "FisheryAssessmentAdditionalDataHarvest";
        public const string TABLE_NAME_DOC_SET_JOURNAL = "FisheryAssessmentDocumentSetJournal";
        public const string TABLE_NAME_MILESTONESET = "FisheryAssessmentMilestoneSet";
        public const string TABLE_NAME_MILESTONE = "FisheryAssessmentMilestone";
        public const string TABLE_NAME_OTHER_DOC_SET = "FisheryAssessmentOtherDocumentSet";
        public const string LOC_DASHBOARD = "FisheryAssessmentDashboard";

        #endregion

        #region Variables

        protected override DataSet _DsMeta { get; set; }

        #endregion

        #region Constructors

        public FisheryAssessment()
        {

        }

        /// <summary>
        /// Wraps an existing DataSet instead of loading, so the getters work against whatever
        /// tables it already holds.
        /// </summary>
        public FisheryAssessment(DataSet daten) : this()
        {
            Daten = daten;
        }

        #endregion

        #region Gets

        /// <summary>
        /// Reads FK_FisheryAssessmentType from the loaded assessment table and yields Guid.Empty
        /// when Daten or that table is absent; GetDatenMilestone passes this value on as its second
        /// parameter.
        /// </summary>
        public Guid FkFisheryAssessmentType
        {
            get
            {
                if (Daten != null && Daten.Tables.Contains(TABLE_NAME))
                {
                    return DtFisheryAssessment.FieldWithCheck<Guid>("FK_FisheryAssessmentType");
                }
                return Guid.Empty;
            }

        }

        public DataTable DtFisheryAssessment
        {
            get
            {
                // Returns null rather than throwing when the table hasn't been loaded, but Daten
                // itself must be non-null here.
                return Daten.Tables.Contains(TABLE_NAME) ? Daten.Tables[TABLE_NAME] : null;
            }
        }

        public DataRow DrFilter
        {
            get
            {
                // Assumes DsDaten holds a FilterTmp table with at least one row; otherwise the
                // indexers throw.
                return DsDaten.Tables["FilterTmp"].Rows[0];
            }
        }

        #endregion

        #region Methods

        public override void GetMetaDaten()
        {
            // Replaces any earlier metadata set, so tables added to the previous one are not
            // carried over.
            DsMeta = new DataSet();
            #region Vorgang
            IDataAccessObject _do = getDataAccessObject(TABLE_NAME_TYPES);
            // Assessment types come from their own data access object, queried with a null first
            // argument and "1".
            DsMeta.Tables.Add(_do.GetDaten((string)null, "1"));
            #endregion

            // Lookup tables follow; the last two use GetHilfsDaten instead of GetHilfsDatenLeer.
            DsMeta.Tables.Add(GetHilfsDatenLeer("AssessmentJournalActions", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDatenLeer("AssessmentTree", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDatenLeer("CFHWorkflowStatus", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDatenLeer("FisheryAssessmentStatus", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDatenLeer("YesNo", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDaten("TimeLineTyp", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDaten("EligibilityDate", StDeletedRow.Show));
        }

        public bool HasTimeline = false;
        public bool HasTimelineFinalVersion = false;
        public bool timelineMandatoryNexStep = false;

        /// <summary>
        /// Returns the key of the set that ends up current: the passed key, else the first row with
        /// RowStateId 0, else a newly created set. Example: no key is passed and the rows have
        /// RowStateId 2, 1 and 0, so the row with 0 is chosen.
        /// </summary>
        public Guid GetDatenMilestoneSet(Guid pkFisheryAssessment, Guid pkFisheryAssessmentMilestoneSet = new Guid())
        {
            DataTable myTable = FillDaten(TABLE_NAME_MILESTONESET, pkFisheryAssessment);

            // The filter only shapes the copy made on the next lines and is cleared again before
            // positioning.
            myTable.DefaultView.RowFilter = "Version > 0";
            DataTable dtVersions = myTable.Clone();
            dtVersions = myTable.DefaultView.ToTable("Versions");

            // CreateMilestoneSet gives a set of timeline type 3109220 Version -1, so the filter
            // above excludes it; such a row is added to Versions only when exactly one current row
            // of that type exists.
            DataRow[] currenArrayRows = myTable.Select("RowStateId = 0 and FK_TimeLineTyp = 3109220");

            if (currenArrayRows.Count() == 1)
            {
                dtVersions.ImportRow(currenArrayRows[0]);
            }


            addDsTable(dtVersions);

            myTable.DefaultView.RowFilter = "";

            if (pkFisheryAssessmentMilestoneSet == Guid.Empty)
            {
                // Column 0 holds the set's primary key, as SetPositionPerPk also assumes.
                DataRow[] rows = Daten.Tables[TABLE_NAME_MILESTONESET].Select("RowStateId=0");
                if (rows.Length > 0)
                    pkFisheryAssessmentMilestoneSet = rows[0].Field<Guid>(0);
            }
            if (pkFisheryAssessmentMilestoneSet == System.Guid.Empty)
                pkFisheryAssessmentMilestoneSet = CreateMilestoneSet(pkFisheryAssessment);
            // Runs after the RowFilter reset, so the stored index refers to the unfiltered view.
            SetPositionPerPk(TABLE_NAME_MILESTONESET, pkFisheryAssessmentMilestoneSet);

            GetDatenMilestone(pkFisheryAssessmentMilestoneSet);

            mergeMetadatenToDsDaten();
            return pkFisheryAssessmentMilestoneSet;
        }

        public void GetDatenMilestoneSetHistory(Guid pkFisheryAssessment, Guid pkFisheryAssessmentMilestoneSet, bool forceLoad = false)
        {
            // History sets go into their own table and are fetched only once unless forceLoad is
            // set; the milestones are reloaded into the History milestone table on every call.
            if (forceLoad || !Daten.Tables.Contains("FisheryAssessmentMilestoneSetHistory"))
                FillDaten(TABLE_NAME_MILESTONESET, pkFisheryAssessment, BusinessBaseObject.SearchMethod.ByRowState, "FisheryAssessmentMilestoneSetHistory");
            SetPositionPerPk("FisheryAssessmentMilestoneSetHistory", pkFisheryAssessmentMilestoneSet);
            GetDatenMilestone(pkFisheryAssessmentMilestoneSet, true);
        }

        public void GetDatenAssessmentMilestoneGantt(Guid pkFisheryAssessment)
        {
            FillDaten("FisheryAssessmentMilestoneGantt", pkFisheryAssessment);
        }

        /// <summary>
        /// Relies on the Position stored by SetPositionPerPk; if none was stored, Convert.ToInt32
        /// of null gives 0 and the first view row is checked.
        /// </summary>
        public bool IsNewMilestoneSet()
        {
            int position = Convert.ToInt32(Daten.Tables[TABLE_NAME_MILESTONESET].ExtendedProperties["Position"]);
            return Daten.Tables[TABLE_NAME_MILESTONESET].DefaultView[position].Row.RowState == DataRowState.Added;
        }

        public void GetDatenMilestone(Guid fkFisheryAssessmentMilestoneSet, bool history = false, Guid copyFromMilestoneSet = default(Guid))
        {
            // All three keys are passed as strings, and without a copy source the third is
            // Guid.Empty's text; history only redirects the result to TABLE_NAME_MILESTONE +
            // "History".
            FillDaten(TABLE_NAME_MILESTONE, new string[] { fkFisheryAssessmentMilestoneSet.ToString(), FkFisheryAssessmentType.ToString(), copyFromMilestoneSet.ToString() }, BusinessBaseObject.SearchMethod.ByRowState, history ? TABLE_NAME_MILESTONE + "History" : null);
        }

        /// <summary>
        /// Copies StartDate and EndDate from the History milestone table back onto milestones with
        /// the same FK_FisheryAssessmentTypeMilestone. It expects both milestone tables in DsDaten
        /// and acts only when exactly one current set of type 3109220 exists.
        /// </summary>
        public void ResetToLastFinal()
        {
            DataRow[] currenArrayRows_final = DsDaten.Tables[TABLE_NAME_MILESTONESET].Select("RowStateId = 0 and FK_TimeLineTyp = 3109220");
            DataTable dtAssessmentMilestones = DsDaten.Tables[TABLE_NAME_MILESTONE];
            DataTable dtAssessmentMilestonesHistory = DsDaten.Tables[TABLE_NAME_MILESTONE + "History"];
            if (currenArrayRows_final.Count() == 1)
            {

                foreach (DataRow dr in dtAssessmentMilestones.Rows)
                {
                    DataRow[] rows = dtAssessmentMilestonesHistory.Select("FK_FisheryAssessmentTypeMilestone = '" + dr["FK_FisheryAssessmentTypeMilestone"].ToString() + "'");
                    // Milestones with no history match, or with several, keep their own dates.
                    if (rows.Count() == 1)
                    {
                        dr["StartDate"] = rows[0]["StartDate"];
                        dr["EndDate"] = rows[0]["EndDate"];
                    }
                }
            }
        }

        public void ChangeMilestoneSet(Guid pkFisheryAssessmentMilestoneSet)
        {
            SetPositionPerPk(TABLE_NAME_MILESTONESET, pkFisheryAssessmentMilestoneSet);
        }

        /// <summary>
        /// Without FK_TimeLineTyp the new set gets type 3109220 and therefore Version -1.
        /// </summary>
        public Guid CreateMilestoneSet(Guid pkFisheryAssessment, int? FK_TimeLineTyp = null)
        {
            // Loads the sets only if they are absent; an already loaded table is extended in
            // place.
            if (!Daten.Tables.Contains(TABLE_NAME_MILESTONESET))
                FillDaten(TABLE_NAME_MILESTONESET, pkFisheryAssessment);

            // Alle vorhandenen ms.RowStateId + 1 (vorherige Version)
            foreach (DataRow ms in Daten.Tables[TABLE_NAME_MILESTONESET].Rows)
                ms["RowStateId"] = ms.FieldI<int>("RowStateId") + 1;

            if (!FK_TimeLineTyp.HasValue) FK_TimeLineTyp = 3109220;

            DataRow neu = newRow(Daten.Tables[TABLE_NAME_MILESTONESET]);
            neu["FK_FisheryAssessment"] = pkFisheryAssessment;
            neu["RowStateId"] = 0;
            neu["FK_TimeLineTyp"] = FK_TimeLineTyp;

            // Example: existing versions 1 and 2 plus the new row give a max of 2, so the new set
            // gets 3; FieldI is given 1 as the fallback for the new row's empty Version. A table
            // holding only the new row starts at 1.
            var versionNumber = neu.Table.Rows.Count == 1 ? 1 : neu.Table.AsEnumerable().Select(dr => dr.FieldI("Version", 1)).Max() + 1;
            // final versions are always set to -1
            if (FK_TimeLineTyp == 3109220) versionNumber = -1;
            neu["Version"] = versionNumber;

            // Only versions above 1 look for a predecessor, so version 3 copies Rational from
            // version 2; nothing is copied if that row is missing.
            if (versionNumber > 1)
            {
                DataRow oldVersion = neu.Table.Select("Version = " + (versionNumber - 1).ToString(System.Globalization.CultureInfo.InvariantCulture)).FirstOrDefault();

                if (oldVersion != null)
                    neu["Rational"] = oldVersion["Rational"];
            }

            // The key is read from column 0 of the row that newRow returned.
            Guid pkMilestoneSet = neu.Field<Guid>(0);
            return pkMilestoneSet;
        }

        /// <summary>
        /// delete only marks the current set as Deleted; the removal reaches the database through
        /// the same set Update below.
        /// </summary>
        public void UpdateMilestoneSet(bool delete)
        {
            if (delete)
                deleteMilestoneSet();

            IDataAccessObject _doSet = getDataAccessObject(TABLE_NAME_MILESTONESET, true);
            IDataAccessObject _do = getDataAccessObject(TABLE_NAME_MILESTONE, true);

            // make sure all children are updated as well, irrespective they where changed or not.
            foreach (DataRow dr in Daten.Tables[TABLE_NAME_MILESTONE].Select(null, null, DataViewRowState.Unchanged))
                dr.SetModified();

            try
            {
                // Sets are written before milestones inside one transaction, and any failure rolls
                // both back and rethrows.
                BeginnTran();
                _doSet.Update(DsDaten.Tables[TABLE_NAME_MILESTONESET]);
                _do.Update(DsDaten.Tables[TABLE_NAME_MILESTONE]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        private void deleteMilestoneSet()
        {
            // Deletes the row at the stored view position, so the DefaultView filter must match
            // the one in place when the position was set.
            var pos = Convert.ToInt32(Daten.Tables[TABLE_NAME_MILESTONESET].ExtendedProperties["Position"]);
            DataRow set = DsDaten.Tables[TABLE_NAME_MILESTONESET].DefaultView[pos].Row;
            set.Delete();
        }

        public DataTable GetDatenStageOverview(Guid pkFisheryAssessmentType)
        {
            return FillDaten("FisheryAssessmentStageOverview", pkFisheryAssessmentType.ToString());
        }

        public void GetDatenDocumentUpdates(bool isMsc)
        {
            // isMsc is passed as the text "True" or "False".
            addDsTable("FisheryAssessmentDocumentUpdates", isMsc.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        public void GetDatenMyDataCb()
        {
            addDsTable("FisheryAssessmentCBData");
        }

        /// <summary>
        /// Stores the DefaultView index of the matching primary key (column 0). If no row matches, the
        /// previous position stays unchanged.
        /// </summary>
        private void SetPositionPerPk(string tableName, Guid pk)
        {
            int i = 0;
            foreach (DataRowView rowView in Daten.Tables[tableName].DefaultView)
            {
                // Indices count DefaultView rows, so they depend on the view's current RowFilter
                // and Sort.
                if (rowView.Row.Field<Guid>(0) == pk)
                {
                    Daten.Tables[tableName].ExtendedProperties["Position"] = i;
                    return;
                }
                i++;
            }
        }

        #endregion
    }
}
