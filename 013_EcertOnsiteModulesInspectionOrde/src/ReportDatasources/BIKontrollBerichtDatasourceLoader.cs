/*
 * Builds a report data source from an inspection order by extending the base tables with extra
 * entry-page and checklist columns and then filling them. CreateDatasource has to run before the
 * fill methods, because they write into the columns it adds. FillEntryPageRowEx copies customer,
 * contact-person and inspector data and builds an HTML-marked summary of the checked services.
 * FillChecklistPointRowEx and SetPointResults add identifiers, comments and the chosen result to
 * each checklist point row.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core;

namespace Ecert.Onsite.Modules.InspectionOrder.ReportDatasources
{
    public class BIKontrollBerichtDatasourceLoader : DefaultReportDatasourceLoader
    {
        /// <summary>
        /// Adds columns on top of the base schema; a later write to a column missing here makes the
        /// DataRow indexer throw ArgumentException.
        /// </summary>
        protected override DefaultReportDatasource CreateDatasource()
        {
            DefaultReportDatasource ds = base.CreateDatasource();

            ds.EntryPage.Columns.Add("InspectedClientSalutation", typeof(string));
            ds.EntryPage.Columns.Add("InspectedClientTVD", typeof(string));
            ds.EntryPage.Columns.Add("InspectedClientPhone", typeof(string));
            ds.EntryPage.Columns.Add("InspectedClientMobile", typeof(string));
            ds.EntryPage.Columns.Add("InspectedClientStateShort", typeof(string));
            ds.EntryPage.Columns.Add("InspectionServicesNameChecklist", typeof(string));
            ds.EntryPage.Columns.Add("InspectedClientFax", typeof(string));
            ds.EntryPage.Columns.Add("AnsprechpartnerAnrede", typeof(string));
            ds.EntryPage.Columns.Add("AnsprechpartnerVorname", typeof(string));
            ds.EntryPage.Columns.Add("AnsprechpartnerNachname", typeof(string));
            ds.EntryPage.Columns.Add("UebersichtlichkeitDokumente", typeof(int));
            ds.EntryPage.Columns.Add("Vorbereitung", typeof(int));
            // Resolves to the byte[] type and receives the decoded signature image.
            ds.EntryPage.Columns.Add("InspectorSignature", Type.GetType("System.Byte[]"));

            ds.Checklist.Columns.Add("InspectionServiceComment2", typeof(string));
            ds.Checklist.Columns.Add("Result", typeof(string));
            ds.Checklist.Columns.Add("ResultID", typeof(int));
            ds.Checklist.Columns.Add("Art", typeof(int));
            ds.Checklist.Columns.Add("LeitfadenID", typeof(Guid));
            ds.Checklist.Columns.Add("VorgaengerID", typeof(Guid));
            ds.Checklist.Columns.Add("InspectionServiceID", typeof(Guid));
            ds.Checklist.Columns.Add("Frei", typeof(Boolean));

            return ds;
        }
        protected override void FillEntryPageRowEx(DataRow row, Core.Data.Classes.InspectionOrder order)
        {
            base.FillEntryPageRowEx(row, order);
            row["InspectionSaison"] = order.Saison;

            row["InspectedClientSalutation"] = order.CustomerAnrede;
            row["InspectedClientNo1"] = order.ClientNumber1 ?? "";
            row["InspectedClientNo2"] = order.ClientNumber2 ?? "";
            row["InspectedClientTVD"] = order.ClientNumberTVD ?? "";
            row["InspectedClientPhone"] = order.CustomerPhone ?? "";
            row["InspectedClientMobile"] = order.CustomerMobile ?? "";
            row["InspectedClientStateShort"] = order.CustomerStateShort;


            // An empty first name gives only the last name, without a leading space.
            row["Inspector"] = (order.InspectorFirstname.Length > 0 ?
                order.InspectorFirstname + " " + order.InspectorLastname : order.InspectorLastname);
            row["InspectedClient"] = (order.CustomerFirstname.Length > 0 ?
                order.CustomerFirstname + " " + order.CustomerLastname : order.CustomerLastname);

            // With no controls this column is never assigned and keeps its default value.
            if (order.Kontrollen.Length > 0)
            {
                // Skips controls marked not inspected and groups the rest by their checklist
                // label, in first-seen order.
                var checkEntries = order.Kontrollen.Where(k => !k.NichtKontrolliert).GroupBy(k => k.MasterServiceBezeichnungCheckliste);
                var sb = new StringBuilder();

                foreach (var gItem in checkEntries)
                {
                    // A group with an empty label gets no bold heading, so its comments go
                    // straight into the running text.
                    if (!string.IsNullOrEmpty(gItem.Key))
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append("</br>");
                        }
                        sb.Append("<b>").Append(gItem.Key).Append("</b>");
                    }

                    foreach (var k in gItem)
                    {
                        if (!string.IsNullOrEmpty(k.KonzertDienstleistungAnmerkung))
                        {
                            // The separator is added only after existing text, so the string never
                            // starts with one. For example, label A with comments x and y, both
                            // linked to a master service, gives "<b>A</b>, x, y". A comment
                            // without a master service starts a new line with </br> instead.
                            if (sb.Length > 0)
                            {
                                if (k.FK_MasterService != Guid.Empty)
                                    sb.Append(", ");
                                else if (k.FK_MasterService == Guid.Empty)
                                    sb.Append("</br>");
                                    
                            }
                            sb.Append(k.KonzertDienstleistungAnmerkung);
                        }
                    }
                }
                row["InspectionServicesNameChecklist"] = sb.ToString();
            }

            row["InspectedClientFirstName"] = order.CustomerFirstname ?? "";
            row["InspectedClientLastName"] = order.CustomerLastname ?? "";
            row["InspectedClientFax"] = order.CustomerFax ?? "";

            row["AnsprechpartnerAnrede"] = order.CustomerAnsprechpartnerAnrede ?? "";
            row["AnsprechpartnerVorname"] = order.CustomerAnsprechpartnerVorname ?? "";
            row["AnsprechpartnerNachname"] = order.CustomerAnsprechpartnerNachname ?? "";
            row["UebersichtlichkeitDokumente"] = order.UeberDok;
            row["Vorbereitung"] = order.Vorbereitung;

            // InspectorSignature must be valid Base64, because Convert.FromBase64String throws on
            // null or malformed input and the row fill would fail.
            Byte[] imageBytes = Convert.FromBase64String(order.InspectorSignature);
            row["InspectorSignature"] = imageBytes; 
        }

        protected override void FillChecklistPointRowEx(DataRow row, Core.Data.Classes.InspectionOrder order, 
            Core.Data.Classes.Kontrolle kontrolle, Core.Data.Classes.ChecklistPoint point)
        {
            base.FillChecklistPointRowEx(row, order, kontrolle, point);

            // Prefers the master service's comment and falls back to the control's own comment
            // when that one is null or empty.
            if (!string.IsNullOrEmpty(kontrolle.MasterServiceKonzertDienstleistungAnmerkung))
                row["InspectionServiceComment2"] = kontrolle.MasterServiceKonzertDienstleistungAnmerkung;
            else
                row["InspectionServiceComment2"] = kontrolle.KonzertDienstleistungAnmerkung;

            row["Art"] = point.Art;
            row["LeitfadenID"] = kontrolle.IDLeitfaden2;
            row["VorgaengerID"] = point.IDVorgaenger;
            row["InspectionServiceID"] = kontrolle.IDKonzertDienstleistung;
            row["NotInspected"] = kontrolle.NichtKontrolliert;
        }

        /// <summary>
        /// Does not call the base implementation. When ResultKO is null, the Result, ResultID and
        /// Frei columns are left untouched.
        /// </summary>
        protected override void SetPointResults(DefaultReportDatasource.ChecklistRow row, Core.Data.Classes.ChecklistPoint point)
        {


                if (point.ResultKO != null)
                {
                    row["Result"] = point.ResultKO.KurzBez;
                    row["ResultID"] = point.ResultKO.IDKontrollErgebnis;
                    row["Frei"] = point.ResultKO.Frei;
                }

        }
    }
}
