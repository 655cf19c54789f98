/*
 * Turns one inspection order into the closing report dataset. Load casts the input, refreshes the
 * order, fills a new CyvaLiaClosingReportDatasource through TransformData and wraps it.
 * TransformData writes one order row, then one checklist row for each current deviation measure of
 * every checklist point, categories included. Unlike the checklist loader it builds no rank data,
 * removes no duplicates, and lists only entries flagged as co-auditor.
 */
namespace Ecert.Onsite.Modules.InspectionOrder.ReportDatasources
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Text;

    using Ecert.Onsite.Core.Data;
    using Ecert.Onsite.Core.Data.Classes;
    using Ecert.Onsite.Core.Services.Reporting;

    public class CyvaLiaClosingReportDatasourceLoader : IReportDatasourceLoader
    {
        #region IReportDatasourceLoader implementation.
        /// <summary>
        /// Inherited from IReportDatasourceLoader
        /// </summary>
        public IReportDatasource Load(object datasource)
        {
            var order = (InspectionOrder)datasource;
            order.RefreshSanktionenUndFristen();
            var dataset = new CyvaLiaClosingReportDatasource();
            TransformData(order, dataset);
            return new DataSetReportDatasource(dataset);
        }
        #endregion
        #region Internal methods.
        private void TransformData(InspectionOrder order, DataSet transformedData)
        {
            #region Order data
            var orderrow = transformedData.Tables["Report_FLO_InspectionReport;1"].NewRow();
            orderrow["FK_KontrollSammelAuftrag"] = order.IDKonzertSammelauftrag;
            orderrow["PK_Person"] = order.IDPerson;
            orderrow["ClientNumber1"] = order.ClientNumber1;
            orderrow["ClientNameFull"] = order.Customer;
            orderrow["AuditorNameFull"] = order.InspectorName;
            orderrow["CertificationOfficer"] = order.CertificationOfficer;
            orderrow["Country"] = order.Country;
            // DateAudit is DatumKontrolle as it is, with no fallback to KontrolleVon.
            orderrow["DateAudit"] = order.DatumKontrolle;
            orderrow["Saison"] = order.Saison;
            orderrow["InspectionserviceName"] = "";

            // The inspection type comes from the first Kontrolle only, so the order needs at least
            // one.
            orderrow["PK_InspectionType"] = order.Kontrollen[0].FK_KontrollArt;
            orderrow["InspectionType"] = order.Kontrollen[0].KontrollArt;
            orderrow["InspectionNumber"] = order.InspectionNumber;

            orderrow["AuditFromDate"] = DBNullOrValue(order.AuditFromDate);
            orderrow["AuditToDate"] = DBNullOrValue(order.AuditToDate);
            orderrow["BeginOfInspectionDate"] = DBNullOrValue(order.KontrolleVon);
            orderrow["BeginOfInspectionTime"] = DBNullOrValue(order.KontrolleVonZeit);
            orderrow["EndOfInspectionDate"] = DBNullOrValue(order.KontrolleBis);
            orderrow["EndOfInspectionTime"] = DBNullOrValue(order.KontrolleBisZeit);
            orderrow["CoAuditorNames"] = GetAuditBegleitungen(order);

            transformedData.Tables["Report_FLO_InspectionReport;1"].Rows.Add(orderrow);
            #endregion
            #region Checkpoints

            var abmList = order.Storage.Dt_KontrolleCheckListeZuAbweichungMassnahme;
            // Points without current deviation measures produce no row. Points without a parent
            // are not skipped and get empty category columns.
            foreach (var checklistPoint in order.ChecklistPoints)
            {
                foreach (var deviationMeasure in checklistPoint.LoadCurrentAbweichungMassnahmen(abmList))
                {
                    var row = transformedData.Tables["Report_FLO_InspectionChecklist;1"].NewRow();
                    row["PK_KonZertSammelauftrag"] = order.IDKonzertSammelauftrag;
                    row["FK_KontrollArt"] = checklistPoint.Kontrolle.FK_KontrollArt;
                    row["FK_ChecklistenBerechungsart"] = checklistPoint.Kontrolle.FK_ChecklistenBerechungsart;
                    row["FK_Kriterien"] = checklistPoint.FK_Kriterienart;
                    row["InspectionNumber"] = order.InspectionNumber;
                    row["InspectionService"] = checklistPoint.Kontrolle.Name;
                    row["InspectionType"] = checklistPoint.Kontrolle.KontrollArt;
                    row["IsScoreChecklist"] = checklistPoint.Kontrolle.IsScoreChecklist;

                    // InspectionScore is set only when ErfGrad has a value, otherwise the column
                    // keeps its default.
                    decimal? score = checklistPoint.Kontrolle.ErfGrad;
                    if (score.HasValue)
                    {
                        row["InspectionScore"] = score;
                    }
                    try
                    {
                        // Strips the version suffix from the guide name: Leitfaden "Guide (2.0)"
                        // with version "2.0" becomes "Guide". If Replace throws, the unmodified
                        // Leitfaden is stored.
                        row["Checklist"] = checklistPoint.Kontrolle.Leitfaden.Replace(" (" + checklistPoint.Kontrolle.LeitfadenVersion + ")", "");
                    }
                    catch
                    {
                        row["Checklist"] = checklistPoint.Kontrolle.Leitfaden;
                    }
                    row["Version"] = checklistPoint.Kontrolle.LeitfadenVersion;
                    row["CodeCheckpointCategory"] = (checklistPoint.Parent != null) ? checklistPoint.Parent.Code : "";
                    row["CheckpointCategory"] = (checklistPoint.Parent != null) ? checklistPoint.Parent.Bezeichnung : "";
                    // Stores the point's Type as its underlying number.
                    row["CategoryLevel"] = (int)checklistPoint.Type;
                    row["CodeCheckpoint"] = checklistPoint.Code;
                    row["CheckpointName"] = checklistPoint.Text;
                    row["CriteriaCode"] = "";
                    row["Criteria"] = checklistPoint.Kriterienart;
                    row["Deviation"] = deviationMeasure.AbweichungText;
                    row["Measure"] = deviationMeasure.MassnahmeText;
                    row["ObjectiveEvidence"] = deviationMeasure.Erfuellungsmethode;
                    // DeviationExists is true only when Selected equals 1.
                    row["DeviationExists"] = (deviationMeasure.Selected == 1);

                    // Defaults ensure the result columns are filled even when there is no result,
                    // and ResultKO overwrites them when present.
                    row["YesFlag"] = false;
                    row["NoFlag"] = false;
                    row["FK_Kontrollergebnis"] = 0;
                    row["KontrollergebnisCode"] = "";
                    row["Kontrollergebnis"] = "";
                    row["KontrollergebnisValue"] = 0;
                    if (checklistPoint.ResultKO != null)
                    {
                        row["YesFlag"] = checklistPoint.ResultKO.KontrollErgebnis.YesFlag;
                        row["NoFlag"] = checklistPoint.ResultKO.KontrollErgebnis.NoFlag;
                        row["KontrollergebnisCode"] = checklistPoint.ResultKO.KontrollErgebnis.Code;
                        row["FK_Kontrollergebnis"] = checklistPoint.ResultKO.KontrollErgebnis.ID;
                        row["Kontrollergebnis"] = checklistPoint.ResultKO.KontrollErgebnis.Ergebnis;
                        row["KontrollergebnisValue"] = checklistPoint.ResultKO.Value;
                    }

                    transformedData.Tables["Report_FLO_InspectionChecklist;1"].Rows.Add(row);
                }
            }
            #endregion
        }

        /// <summary>
        /// Joins with ", " only the entries whose CoAuditor flag is set.
        /// </summary>
        private string GetAuditBegleitungen(InspectionOrder order)
        {
            StringBuilder s = new StringBuilder();
            foreach (AuditbegleitungZuEinstiegsseite begl in DataRowContainerBindingList<AuditbegleitungZuEinstiegsseite>.CreateBindinglist(order.Storage.Dt_AuditbegleitungZuEinstiegsseite))
            {
                if (begl.CoAuditor)
                {
                    s.Append(begl.Begleitung).Append(", ");
                }
                else
                {
                    s.Append("");
                }
            }
            // Removes the trailing ", ", so "A, B, " becomes "A, B". With no co-auditors the
            // result is an empty string.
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
