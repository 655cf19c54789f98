/*
 * Edits one additional harvest row of a document set in its own one-row table, then writes the
 * values back into the document's harvest table. The constructor clones that table's layout and
 * adds either an empty row for a new entry or a copy of the existing row's values. UpdateData
 * copies the three site visit fields back, appending a new row with the next sort number when the
 * key was empty. No database save happens here; UpdateDocumentSet on the document writes the
 * harvest table.
 */
using System;
using System.Data;
using BusinessLayerBase;
using Midetec.Core.Data;

namespace Midetec.eCLib
{
    public class FisheryAssessmentDocumentHarvest : eCDataLib
    {
        public const string DataTableNameEdit = "FisheryAssessmentAdditionalDataHarvestEdit";
        private readonly Guid _pkFisheryAssessmentAdditionalDataHarvest;
        private FisheryAssessmentDocument _objDocument;



        public FisheryAssessmentDocumentHarvest(FisheryAssessmentDocument objDocument, Guid pkFisheryAssessmentAdditionalDataHarvest)
        {
            _objDocument = objDocument;
            _pkFisheryAssessmentAdditionalDataHarvest = pkFisheryAssessmentAdditionalDataHarvest;
            DataTable dt = objDocument.Daten.Tables[FisheryAssessmentDocument.TableNameAdditionalDataHarvest].Clone();
            dt.PrimaryKey = new[] { dt.Columns[0] };
            RegisterAutoSetPK(dt);
            addDsTable(dt);
            // Renamed after being added, so later lookups in Daten use DataTableNameEdit.
            dt.TableName = DataTableNameEdit;

            // Guid.Empty means a new entry; otherwise the key has to match a row in the document's
            // harvest table.
            if (pkFisheryAssessmentAdditionalDataHarvest == Guid.Empty)
            {
                dt.TableName = DataTableNameEdit;
                dt.Rows.Add(dt.NewRow());
            }
            else
            {
                var dr = objDocument.Daten.Tables[FisheryAssessmentDocument.TableNameAdditionalDataHarvest].Rows.Find(pkFisheryAssessmentAdditionalDataHarvest);
                dt.Rows.Add(dr.ItemArray);
            }
        }

        public void UpdateData()
        {
            DataTable dt = _objDocument.Daten.Tables[FisheryAssessmentDocument.TableNameAdditionalDataHarvest];
            // get sort
            int sort = 0;
            // Next sort is one above the highest Sort among non-deleted rows; sorts 1, 4 and 2
            // give 5, and an empty table gives 1.
            foreach (DataRow dr in dt.Rows)
            {
                if (dr.RowState == DataRowState.Deleted)
                    continue;

                int s = dr.FieldI<int>("Sort");
                if (s > sort)
                    sort = s;
            }
            sort += 1;

            DataRow drEdit = Daten.Tables[DataTableNameEdit].Rows[0];

            if (_pkFisheryAssessmentAdditionalDataHarvest == Guid.Empty)
            {
                DataRow dtRow = dt.NewRow();
                dtRow["SiteVisitLocation"] = drEdit["SiteVisitLocation"];
                dtRow["SiteVisitStartsOn"] = drEdit["SiteVisitStartsOn"];
                dtRow["SiteVisitEndsOn"] = drEdit["SiteVisitEndsOn"];
                dtRow["Sort"] = sort;
                dt.Rows.Add(dtRow);
            }
            else
            {
                var dtRow = dt.Rows.Find(_pkFisheryAssessmentAdditionalDataHarvest);
                dtRow["SiteVisitLocation"] = drEdit["SiteVisitLocation"];
                dtRow["SiteVisitStartsOn"] = drEdit["SiteVisitStartsOn"];
                dtRow["SiteVisitEndsOn"] = drEdit["SiteVisitEndsOn"];
            }
        }
    }
}
