/*
 * Turns one inspection order into the tables of the checklist report dataset. Load casts the
 * input, refreshes the order, fills a new CyvaLiaChecklistReportDatasource through TransformData
 * and wraps it. TransformData writes one order row. For each checklist point that has a parent, it
 * writes rows to the score detail and detail tables: one per deviation measure, or a single row
 * when there is none. It then writes the product rows. A rank table built up front from every
 * point's deviation measures supplies the ranked conformity columns of the score rows. Both detail
 * tables end up with one row per checkpoint and deviation code, in insertion order.
 */
namespace Ecert.Onsite.Modules.InspectionOrder.ReportDatasources
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text;

    using Ecert.Onsite.Core.Data;
    using Ecert.Onsite.Core.Data.Classes;
    using Ecert.Onsite.Core.Services.Reporting;

    public class CyvaLiaChecklistReportDatasourceLoader : IReportDatasourceLoader
    {
        #region IReportDatasourceLoader implementation.
        /// <summary>
        /// Inherited from IReportDatasourceLoader
        /// </summary>
        public IReportDatasource Load(object datasource)
        {
            // The cast throws if datasource is not an InspectionOrder, and
            // RefreshSanktionenUndFristen runs on the order before any of its data is read into
            // the dataset.
            var order = (InspectionOrder)datasource;
            order.RefreshSanktionenUndFristen();
            // A fresh dataset per call matters because TransformData adds __Sort columns to its
            // tables, and adding the same column name to a table twice throws.
            var dataset = new CyvaLiaChecklistReportDatasource();
            TransformData(order, dataset);
            return new DataSetReportDatasource(dataset);
        }
        #endregion
        #region Internal methods.
        private void TransformData(InspectionOrder order, DataSet transformedData)
        {
            // Built before any detail row is written, since AddScoreDetailRow looks up each
            // checkpoint's ranks in it.
            var rankTable = CreateRankTable(order);

            #region Order data
            var orderrow = transformedData.Tables["Report_FLO_InspectionReport;1"].NewRow();
            orderrow["FK_KontrollSammelAuftrag"] = order.IDKonzertSammelauftrag;
            orderrow["PK_Person"] = order.IDPerson;
            orderrow["ClientNumber1"] = order.ClientNumber1;
            orderrow["ClientNameFull"] = order.Customer;
            orderrow["AuditorNameFull"] = order.InspectorName;
            orderrow["CertificationOfficer"] = order.CertificationOfficer;
            orderrow["Country"] = order.Country;

            // DateAudit prefers DatumKontrolle. When that is DateTime.MinValue it falls back to
            // KontrolleVon, and it stores DBNull when KontrolleVon is also MinValue or null.
            if (DateTime.MinValue == order.DatumKontrolle)
            {
                if (order.KontrolleVon == DateTime.MinValue || order.KontrolleVon == null)
                    orderrow["DateAudit"] = DBNull.Value;
                else
                    orderrow["DateAudit"] = order.KontrolleVon;
            }
            else
                orderrow["DateAudit"] = order.DatumKontrolle;

            orderrow["Saison"] = order.Saison;

            // create inspection service list and inspection type list
            string sInspectionType = ",";
            // Both lists start and end with a comma so that Contains on ",name," only matches
            // whole entries. For example, kinds A, AB, A give ",A,AB,", and AB is not skipped just
            // because it contains A. With no Kontrollen each list stays ",".
            string sInspectionService = ",";
            foreach (Kontrolle k in order.Kontrollen)
            {
                if (!sInspectionType.Contains("," + k.KontrollArt + ","))
                {
                    sInspectionType += k.KontrollArt + ",";
                }

                if (!sInspectionService.Contains("," + k.Name + ","))
                {
                    sInspectionService += k.Name + ",";
                }
            }

            orderrow["InspectionserviceName"] = sInspectionService;
            orderrow["InspectionType"] = sInspectionType;
            orderrow["InspectionNumber"] = order.InspectionNumber;

            // DBNullOrValue stores DBNull for null values, and a nullable without a value boxes to
            // null, so it also ends up as DBNull.
            orderrow["AuditFromDate"] = DBNullOrValue(order.AuditFromDate);
            orderrow["AuditToDate"] = DBNullOrValue(order.AuditToDate);
            orderrow["BeginOfInspectionDate"] = DBNullOrValue(order.KontrolleVon);
            orderrow["BeginOfInspectionTime"] = DBNullOrValue(order.KontrolleVonZeit);
            orderrow["EndOfInspectionDate"] = DBNullOrValue(order.KontrolleBis);
            orderrow["EndOfInspectionTime"] = DBNullOrValue(order.KontrolleBisZeit);
            orderrow["CoAuditorNames"] = GetAuditBegleitungen(order);

            // Only the first Kontrolle decides IsScore and NotAudited, and both are false when the
            // order has no Kontrolle.
            if (order.Kontrollen.Length > 0)
            {
                orderrow["IsScore"] = order.Kontrollen[0].IsScoreChecklist;
                orderrow["NotAudited"] = order.Kontrollen[0].NichtKontrolliert;
            }
            else
            {
                orderrow["IsScore"] = false;
                orderrow["NotAudited"] = false;
            }

            transformedData.Tables["Report_FLO_InspectionReport;1"].Rows.Add(orderrow);
            #endregion
            #region Checkpoints

            // AutoIncrement numbers the rows in the order they are added, and Distinct later sorts
            // by __Sort to restore that order after grouping.
            transformedData.Tables["Report_FLO_InspectionReportScore_Detail;1"].Columns.Add("__Sort", typeof(int));
            transformedData.Tables["Report_FLO_InspectionReportScore_Detail;1"].Columns["__Sort"].AutoIncrement = true;
            transformedData.Tables["Report_FLO_InspectionReport_Detail;1"].Columns.Add("__Sort", typeof(int));
            transformedData.Tables["Report_FLO_InspectionReport_Detail;1"].Columns["__Sort"].AutoIncrement = true;

            // Set when any point with a parent has a result, including a point whose row is later
            // dropped under risk category classification. The value is then copied to every detail
            // row.
            bool hasCheckpointWithResult = false;

            var abmList = order.Storage.Dt_KontrolleCheckListeZuAbweichungMassnahme;
            // export only checkpoints, no categories
            foreach (var checklistPoint in order.ChecklistPoints)
            {
                if (checklistPoint.Parent == null)
                    continue;

                if(checklistPoint.ResultKO!=null)
                {
                    hasCheckpointWithResult = true;
                }

                // Copied into a list so the count can be checked and the same measures iterated
                // without loading them again.
                var deviationMeasures = new List<AbweichungMassnahme>(
                    checklistPoint.LoadAlleAbweichungMassnahmen(abmList)
                    );
                // A checkpoint without deviation measures still gets one row in each table, with
                // its deviation columns left unset.
                if (deviationMeasures.Count == 0)
                {
                    AddScoreDetailRow(transformedData.Tables["Report_FLO_InspectionReportScore_Detail;1"], checklistPoint, null, rankTable);
                    AddDetailRow(transformedData.Tables["Report_FLO_InspectionReport_Detail;1"], checklistPoint, null, rankTable);
                }
                else
                {
                    // Otherwise each measure gives one row per table, and Distinct later collapses
                    // rows that share checkpoint ID and deviation code.
                    foreach (var deviationMeasure in deviationMeasures)
                    {
                        AddScoreDetailRow(transformedData.Tables["Report_FLO_InspectionReportScore_Detail;1"], checklistPoint, deviationMeasure, rankTable);
                        AddDetailRow(transformedData.Tables["Report_FLO_InspectionReport_Detail;1"], checklistPoint, deviationMeasure, rankTable);
                    }
                }
            }
            // Runs after all rows are added so every detail row carries the same flag. The score
            // detail table gets no such value.
            foreach(DataRow row in transformedData.Tables["Report_FLO_InspectionReport_Detail;1"].Rows)
            {
                row["HasCheckpointWithResult"] = hasCheckpointWithResult;
            }

            #endregion

            #region Product Summary

            foreach (VerarbeitungsproduktZuVerarbeiter product in order.Products)
            {
                DataRow row = transformedData.Tables["Report_FLO_InspectionProducts;1"].NewRow();
                row["PK_VerarbeitungsproduktZuVerarbeiter"] = product.ID;
                row["ProductCategory"] = product.ProductCategory;
                row["ProductForm"] = product.ProductForm;
                row["ProductType"] = product.ProductType;

                transformedData.Tables["Report_FLO_InspectionProducts;1"].Rows.Add(row);

            }


            // Keeps the first row for each PK_KontrolleCheckliste and DeviationCode pair. The
            // table is then emptied and refilled by Merge from the distinct copy, which is already
            // in __Sort order.
            var table_with_distinct_data = DataTableHelper.Distinct(transformedData.Tables["Report_FLO_InspectionReportScore_Detail;1"], new string[] { "PK_KontrolleCheckliste", "DeviationCode" }, "__Sort");
            transformedData.Tables["Report_FLO_InspectionReportScore_Detail;1"].Rows.Clear();
            transformedData.Tables["Report_FLO_InspectionReportScore_Detail;1"].Merge(table_with_distinct_data);

            var table_with_distinct_data_detail = DataTableHelper.Distinct(transformedData.Tables["Report_FLO_InspectionReport_Detail;1"], new string[] { "PK_KontrolleCheckliste", "DeviationCode" }, "__Sort");
            transformedData.Tables["Report_FLO_InspectionReport_Detail;1"].Rows.Clear();
            transformedData.Tables["Report_FLO_InspectionReport_Detail;1"].Merge(table_with_distinct_data_detail);
            #endregion
        }

        /// <summary>
        /// Fills one detail row with order, Kontrolle, chapter, checkpoint, deviation, result and
        /// dependency data, unless the point sits under a risk category classification.
        /// </summary>
        private void AddDetailRow(DataTable table, ChecklistPoint point, AbweichungMassnahme am, DataTable rankTable)
        {
            // GetParent counts from the point itself, so p1 is the parent, p2 the grandparent and
            // p3 the great-grandparent. Each is null when the chain is shorter.
            ChecklistPoint p1 = GetParent(point, 1);
            ChecklistPoint p2 = GetParent(point, 2);
            ChecklistPoint p3 = GetParent(point, 3);

            // A point whose parent or grandparent text contains risk category classification, in
            // any letter case, produces no row here. AddScoreDetailRow applies the same test.
            if (p1 != null && p1.Text.ToLower().Contains("risk category classification"))
            {
                return;
            }

            if (p2 != null && p2.Text.ToLower().Contains("risk category classification"))
            {
                return;
            }

            var kriterienart = point.GetKriterienArt();

            var detailRow = table.NewRow();
            detailRow["PK_KonZertSammelauftrag"] = point.Kontrolle.Order.IDKonzertSammelauftrag;
            detailRow["PK_KontrolleCheckliste"] = point.ID;
            detailRow["PK_KonzertDienstleistung"] = point.Kontrolle.IDKonzertDienstleistung;
            detailRow["InspectionService"] = point.Kontrolle.Name;
            detailRow["TypeOfAudit"] = point.Kontrolle.KontrollArt;
            detailRow["VersionChecklist"] = point.Kontrolle.LeitfadenVersion;
            detailRow["ChecklistComment"] = point.Kontrolle.LeitfadenAnmerkung;
            detailRow["ChecklistName"] = point.Kontrolle.LeitfadenNameClean;
            detailRow["ApprovalOn"] = point.Kontrolle.LeitfadenFreigabeAm;

            detailRow["EintragIndex"] = point.Index;

            if (p1 != null)
            {
                detailRow["PK_Checkliste1"] = p1.IDChecklist;
            }
            detailRow["PK_Checkliste"] = point.IDChecklist;

            // The highest of up to three ancestors becomes the main chapter. With p1, p2 and p3
            // the main is p3, the chapter p2 and the sub-chapter p1. With p1 and p2 only, the main
            // is p2, the chapter p1 and the sub empty. With p1 only, the main is p1 and the rest
            // are empty.
            detailRow["CodeChapterMain"] = (p3 != null) ? p3.Code : ((p2 != null) ? p2.Code : ((p1 != null) ? p1.Code : ""));
            detailRow["ChapterMain"] = (p3 != null) ? p3.Bezeichnung : ((p2 != null) ? p2.Bezeichnung : ((p1 != null) ? p1.Bezeichnung : ""));

            // A non-null p3 means p2 and p1 are non-null too, because GetParent walks a single
            // chain.
            detailRow["CodeCheckpointChapter"] = (p3 != null) ? p2.Code : ((p2 != null) ? p1.Code : "");
            detailRow["CheckpointChapter"] = (p3 != null) ? p2.Bezeichnung : ((p2 != null) ? p1.Bezeichnung : "");
            detailRow["CodeCheckpointChapterSub"] = (p3 != null) ? ((p1 != null) ? p1.Code : "") : "";
            detailRow["CheckpointChapterSub"] = (p3 != null) ? ((p1 != null) ? p1.Bezeichnung : "") : "";

            detailRow["CodeCheckpoint"] = point.Code;
            detailRow["CheckpointText"] = point.Text;
            detailRow["Memo"] = point.Beschreibung;
            detailRow["Reference"] = point.Referenz;

            if (kriterienart != null)
            {
                detailRow["CriteriaCode"] = kriterienart.Code;
                detailRow["Criteria"] = kriterienart.Bezeichnung;
            }

            detailRow["Level_Year"] = point.Level;

            detailRow["CommenTotCheckpoint"] = point.Anmerkung;

            // With a null am, as for a checkpoint without measures, the deviation and measure
            // columns stay unset.
            if (am != null)
            {
                detailRow["DeviationCode"] = am.AbweichungCode;
                detailRow["Deviation"] = am.AbweichungText;
                detailRow["MeasureCode"] = am.MassnahmeCode;
                detailRow["Measure"] = am.MassnahmeText;
            }

            // Without a result the result text and code columns stay unset.
            if (point.ResultKO != null)
            {
                detailRow["CheckpointResultText"] = point.ResultKO.Ergebnis;
                detailRow["ResultCode"] = point.ResultKO.Code;
            }

            detailRow["ConfirmationMehtod"] = "?";

            detailRow["ResponsiblePerson"] = "";

            detailRow["Reihung"] = point.Index;

            detailRow["Scorechecklist"] = point.Kontrolle.IsScoreChecklist;

            detailRow["IsActive"] = point.AktivKo;
            detailRow["IsDependentCheckpoint"] = point.IsDependentCheckpoint;
            // The dependent result code is filled only for dependent checkpoints that actually
            // have such a result.
            if (point.IsDependentCheckpoint)
            {
                ChecklistPointResult dependedResult = point.ResultDependentCheckpoint;
                if(dependedResult != null)
                {
                    detailRow["DependentCheckpointResultCode"] = dependedResult.Code;
                }
            }

            table.Rows.Add(detailRow);
        }

        /// <summary>
        /// Fills one score detail row. It mirrors AddDetailRow with three differences: EintragIndex
        /// holds the parent's index, only the deviation code is stored, and the ranked conformity
        /// columns are read from rankTable.
        /// </summary>
        private void AddScoreDetailRow(DataTable table, ChecklistPoint point, AbweichungMassnahme am, DataTable rankTable)
        {
            ChecklistPoint p1 = GetParent(point, 1);
            ChecklistPoint p2 = GetParent(point, 2);
            ChecklistPoint p3 = GetParent(point, 3);

            if (p1 != null && p1.Text.ToLower().Contains("risk category classification"))
            {
                return;
            }

            if (p2 != null && p2.Text.ToLower().Contains("risk category classification"))
            {
                return;
            }

            var kriterienart = point.GetKriterienArt();

            var detailRow = table.NewRow();
            detailRow["PK_KonZertSammelauftrag"] = point.Kontrolle.Order.IDKonzertSammelauftrag;
            detailRow["PK_KontrolleCheckliste"] = point.ID;
            detailRow["PK_KonzertDienstleistung"] = point.Kontrolle.IDKonzertDienstleistung;
            detailRow["InspectionService"] = point.Kontrolle.Name;
            detailRow["TypeOfAudit"] = point.Kontrolle.KontrollArt;
            detailRow["VersionChecklist"] = point.Kontrolle.LeitfadenVersion;
            detailRow["ChecklistComment"] = point.Kontrolle.LeitfadenAnmerkung;
            detailRow["ChecklistName"] = point.Kontrolle.LeitfadenNameClean;
            detailRow["ApprovalOn"] = point.Kontrolle.LeitfadenFreigabeAm;

            if (p1 != null)
            {
                detailRow["PK_Checkliste1"] = p1.IDChecklist;
                // Unlike AddDetailRow, EintragIndex here comes from the parent and stays unset for
                // a point without a parent.
                detailRow["EintragIndex"] = p1.Index;
            }
            detailRow["PK_Checkliste"] = point.IDChecklist;

            detailRow["CodeChapterMain"] = (p3 != null) ? p3.Code : ((p2 != null) ? p2.Code : ((p1 != null) ? p1.Code : ""));
            detailRow["ChapterMain"] = (p3 != null) ? p3.Bezeichnung : ((p2 != null) ? p2.Bezeichnung : ((p1 != null) ? p1.Bezeichnung : ""));

            detailRow["CodeCheckpointChapter"] = (p3 != null) ? p2.Code : ((p2 != null) ? p1.Code : "");
            detailRow["CheckpointChapter"] = (p3 != null) ? p2.Bezeichnung : ((p2 != null) ? p1.Bezeichnung : "");
            detailRow["CodeCheckpointChapterSub"] = (p3 != null) ? ((p1 != null) ? p1.Code : "") : "";
            detailRow["CheckpointChapterSub"] = (p3 != null) ? ((p1 != null) ? p1.Bezeichnung : "") : "";

            detailRow["CodeCheckpoint"] = point.Code;
            detailRow["CheckpointText"] = point.Text;
            detailRow["Memo"] = point.Beschreibung;
            detailRow["Reference"] = point.Referenz;

            if (kriterienart != null)
            {
                detailRow["CriteriaCode"] = kriterienart.Code;
                detailRow["Criteria"] = kriterienart.Bezeichnung;
            }

            detailRow["Level_Year"] = point.Level;

            detailRow["CommenTotCheckpoint"] = point.Anmerkung;

            if (am != null)
            {
                detailRow["DeviationCode"] = am.AbweichungCode;
            }

            if (point.ResultKO != null)
            {
                detailRow["CheckpointResultText"] = point.ResultKO.Ergebnis;
                detailRow["ResultCode"] = point.ResultKO.Code;
            }

            detailRow["Reihung"] = point.Index;

            // Only ranks 1 to 5 are shown. A measure ranked 0 or above 5 appears in no column, and
            // a rank with no matching measure leaves its column empty.
            detailRow["ConfRank1"] = GetRankedConformity(rankTable, point, 1);
            detailRow["ConfRank2"] = GetRankedConformity(rankTable, point, 2);
            detailRow["ConfRank3"] = GetRankedConformity(rankTable, point, 3);
            detailRow["ConfRank4"] = GetRankedConformity(rankTable, point, 4);
            detailRow["ConfRank5"] = GetRankedConformity(rankTable, point, 5);

            // The rank of the first selected measure of this point, or 0 when none is selected.
            detailRow["SelectedRank"] = GetSelectedRank(rankTable, point);

            detailRow["Scorechecklist"] = point.Kontrolle.IsScoreChecklist;

            table.Rows.Add(detailRow);
        }

        /// <summary>
        /// Holds one row per deviation measure of every checklist point, categories included. Each
        /// row has the point ID, the measure's deviation text, whether it is selected, and a rank.
        /// </summary>
        private DataTable CreateRankTable(InspectionOrder order)
        {
            DataTable rankTable = new DataTable();
            // fields
            rankTable.Columns.Add("PK_KontrolleCheckliste", typeof(Guid));
            rankTable.Columns.Add("Conformity", typeof(string));
            rankTable.Columns.Add("Rank", typeof(int));
            rankTable.Columns.Add("JaNein", typeof(bool));

            // Maps FK_StKontrollErgebnis to its result so each measure's rank can be read from the
            // result text.
            Dictionary<int, STKontrollErgebnis> stDictionary = order.GetStKontrollErgebnisseDict();

            // fill the table
            var abmList = order.Storage.Dt_KontrolleCheckListeZuAbweichungMassnahme;
            foreach (ChecklistPoint point in order.ChecklistPoints)
            {
                // index counts one point's measures from 1 and restarts for the next point.
                int index = 0;
                foreach (AbweichungMassnahme x in point.LoadAlleAbweichungMassnahmen(abmList))
                {
                    index++;
                    DataRow row = rankTable.NewRow();
                    row["PK_KontrolleCheckliste"] = point.ID;
                    row["Conformity"] = x.AbweichungText;
                    row["JaNein"] = (x.Selected == 1);

                    STKontrollErgebnis stResult = null;
                    stDictionary.TryGetValue(x.FK_StKontrollErgebnis, out stResult);

                    if (stResult != null)
                    {
                        // when result contains number take the number as rank
                        int number = 0;
                        // For example, the third measure whose result text is "4" gets rank 4,
                        // while with non-numeric text or no result it gets rank 3.
                        bool parsedIntegerFromResult = Int32.TryParse(stResult.Ergebnis, out number);


                        if (parsedIntegerFromResult)
                        {
                            row["Rank"] = number;
                        }
                        else
                        {
                            // although there is some result information, it is no 'rankable'
                            // take the index
                            row["Rank"] = index;
                        }
                    }
                    else
                    {
                        // take the index
                        row["Rank"] = index;
                    }
                    rankTable.Rows.Add(row);
                }
            }

            return rankTable;
        }

        private string GetRankedConformity(DataTable rankTable, ChecklistPoint point, int rank)
        {

            // Takes the first row matching point and rank. When two measures share a rank, which a
            // parsed number and a position index can produce, only one text is returned.
            DataRow[] rows = rankTable.Select("PK_KontrolleCheckliste = '" + point.ID.ToString() + "' and Rank = " + rank.ToString());
            if (rows.Length > 0)
            {
                return rows[0]["Conformity"].ToString();
            }
            else
            {
                return "";
            }
        }

        private int GetSelectedRank(DataTable rankTable, ChecklistPoint point)
        {
            // Only the first selected measure counts when several are selected.
            DataRow[] rows = rankTable.Select("PK_KontrolleCheckliste = '" + point.ID.ToString() + "' and JaNein = true");
            if (rows.Length > 0)
            {
                return (int)rows[0]["Rank"];
            }
            
            return 0;
        }

        /// <summary>
        /// Walks up the Parent chain and returns the ancestor that many steps above the point, or
        /// null when the chain is shorter.
        /// </summary>
        private ChecklistPoint GetParent(ChecklistPoint point, int depth)
        {
            List<ChecklistPoint> list = new List<ChecklistPoint>();
            ChecklistPoint current = point;
            while (current != null)
            {
                list.Add(current);
                current = current.Parent;
            }

            // For a point under A, which sits under B, the list is point, A, B. Depth 2 therefore
            // gives B and depth 3 gives null.
            if (list.Count > depth)
            {
                return list[depth];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Joins every Begleitung entry with ", ", whether or not it is flagged as co-auditor.
        /// </summary>
        private string GetAuditBegleitungen(InspectionOrder order)
        {
            StringBuilder s = new StringBuilder();
            foreach (AuditbegleitungZuEinstiegsseite begl in DataRowContainerBindingList<AuditbegleitungZuEinstiegsseite>.CreateBindinglist(order.Storage.Dt_AuditbegleitungZuEinstiegsseite))
            {
                s.Append(begl.Begleitung).Append(", ");
            }
            // Removes the trailing ", " after the last name. With no entries the builder stays
            // empty and the result is an empty string.
            if (s.Length > 0)
                s.Remove(s.Length - 2, 2);
            return s.ToString();
        }

        /// <summary>
        /// Returns DBNull.Value for null, as a DataRow does not accept null values.
        /// </summary>
        /// See this page for further information: http://stackoverflow.com/questions/3127748/cannot-insert-row-with-null-value-into-datetable
        private object DBNullOrValue(object value)
        {
            if (value != null)
                return value;
            return DBNull.Value;
        }

        #endregion
    }
}
