/*
 * Builds a typed report dataset for one inspection order. Load reads the order's objects and its
 * backing DataSet, writes a single EntryPage row of client, inspector, scheme, team and
 * finding-count data, and copies rows from several storage tables into person, accompaniment,
 * alternate-code, time, group and assessment tables. Storage-table rows are copied only when their
 * __RowStatus is not 3. Each Kontrolle's checklist tree is walked recursively by AddPoint, which
 * writes Checklist and Deviation rows and matches deviations to deadlines in the current sanction
 * list. That list and the history list are fetched once at the start and copied into Sanctions and
 * SanctionsHistory. Virtual hooks let derived loaders add fields, and the filled dataset is
 * returned wrapped in a DataSetReportDatasource.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core.Services.Reporting;
using Midetec.Core;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using ValnoVio.eCInterfaces.Checkliste;
using DataSetStorage = ValnoVio.Shared.DataSetStorage;
using System.Text;

namespace Ecert.Onsite.Modules.InspectionOrder.ReportDatasources {
    using InspectionOrder = Ecert.Onsite.Core.Data.Classes.InspectionOrder;

    /// <summary>
    /// The class has no fields, so every Load call works only on the dataset it creates itself.
    /// </summary>
    public class LanrirenReportDatasourceLoader : IReportDatasourceLoader {
        /// <summary>
        /// The argument must be an InspectionOrder whose Storage is a DataSetStorage, otherwise one
        /// of the casts below throws InvalidCastException. Tables read through the DataSet indexer
        /// without a Contains check must exist, because the indexer returns null for an unknown
        /// name and the following Select would then throw.
        /// </summary>
        public IReportDatasource Load(object datasource) {

            InspectionOrder order = (InspectionOrder)datasource;
            DataSet data = ((DataSetStorage)order.Storage).Data;

            LanrirenReportDatasource rds = new LanrirenReportDatasource();

            // Fetched once and used in three places: the finding counts, the deadline lookup for
            // each deviation in AddPoint, and the Sanctions rows.
            var sanktionMng = order.GetSanktionsUndFristenManagement(false);
            // Used only to fill SanctionsHistory near the end.
            var sanktionMngHistory = order.GetSanktionsUndFristenManagementHistory(false, null);

            // The row is created detached and is filled field by field. It is added to EntryPage
            // only after the duration is computed, so the report gets exactly one entry page row.
            LanrirenReportDatasource.EntryPageRow row = rds.EntryPage.NewEntryPageRow();

            row.InspectionOrderID = order.IDKonzertSammelauftrag;
            row.InspectedClient = order.Customer;
            row.InspectedClientFirstName = order.CustomerFirstname;
            row.InspectedClientLastName = order.CustomerLastname;
            row.InspectedClientAdrCity = order.CustomerAddressCity;
            row.InspectedClientAdrCountryCode = order.CustomerAddressLand;
            row.InspectedClientAdrPostal = order.CustomerAddressPostal;
            row.InspectedClientAdrStreet = order.CustomerAddressStreet;
            row.InspectionDate = order.DatumKontrolle;
            row.InspectionNo = order.InspectionNumber;
            row.Inspector = order.InspectorName;
            row.InspectorFirstName = order.InspectorFirstname;
            row.InspectorLastName = order.InspectorLastname;
            row.Comment = order.Anmerkungen;
            row.Recommendation = order.Empfehlungen;
            row.AdditionalInfo = order.Frei1;
            row.InspectedClientNo1 = order.ClientNumber1;
            row.InspectedClientNo2 = order.ClientNumber2;
            row.InspectionSaison = order.Saison;
            row.InspectedClientCountry = order.Country;
            row.InspectedClientState = order.CustomerState;
            row.InspectionBodyID = order.FK_KontrollStelle;
            row.ClientIDs = order.ClientIDs;
            row.InspectionAnnounced = order.KontrolleAngemeldet;
            row.InspectedClientAdditionalInfo = order.CustomerAdditional;
            // A missing e-mail is stored as an empty string rather than left null.
            row.InspectedClientEMail = order.CustomerEMail ?? "";
            // Codes are wrapped in pipes on both sides, so a lookup for "|CODE|" matches a whole
            // code and never part of a longer one. For example, codes A and B give "|A|B|", and no
            // qualifying scheme gives "||". Only schemes that are not the master scheme and are
            // inspected take part, and empty codes are dropped.
            row.CertificationType = "|" + string.Join("|", order.Kontrollen
                .Where(k => !k.IsMasterScheme && !k.NichtKontrolliert && k.KDLListFieldCode2 != "")
                .Select(k => k.KDLListFieldCode2).ToArray()) + "|";
            string certSchemesSeparator = ", ";
            // If any selected scheme carries the code PBCS, the scheme names below are joined with
            // an HTML line break instead of a comma.
            if (row.CertificationType.Contains("|PBCS|")) certSchemesSeparator = "<br>";
            // Unlike the code list above, the web names are deduplicated, so two Kontrollen of the
            // same scheme print one name.
            row.CertificationSchemes = string.Join(certSchemesSeparator, order.Kontrollen
                .Where(k => !k.IsMasterScheme && !k.NichtKontrolliert && k.KDLWebName != "")
                .Select(k => k.KDLWebName).Distinct().ToArray());
            // When the order has no finish date, the column is left unset instead of getting a
            // default date.
            if (order.WSFinishedDate.HasValue)
                row.WSFinishedDate = order.WSFinishedDate.GetValueOrDefault();
            row.SchemeBackground = order.SchemeBackground;
            row.InspectedClientLanguage = order.InspectedClientLanguage;
            // Regulation texts and final texts are joined without deduplication, in the order of
            // order.Kontrollen.
            row.SchemeRegulations = string.Join(", ", order.Kontrollen
                .Where(k => !k.IsMasterScheme && !k.NichtKontrolliert && k.KDLTextField2 != "")
                .Select(k => k.KDLTextField2).ToArray());
            row.SchemesFinalText = string.Join(", ", order.Kontrollen
               .Where(k => !k.IsMasterScheme && !k.NichtKontrolliert && k.KDLTextField4 != "")
               .Select(k => k.KDLTextField4).ToArray());
            // Client ID numbers are deduplicated and joined with commas. The result replaces the
            // value assigned from order.ClientIDs above.
            row.ClientIDs = string.Join(", ", order.Kontrollen
                .Where(k => !k.IsMasterScheme && !k.NichtKontrolliert && k.ClientIDNumber != "")
                .Select(k => k.ClientIDNumber).Distinct().ToArray());
            // Uses the same pipe-wrapped format as CertificationType, so single codes can be
            // tested with a "|CODE|" substring check.
            row.SignatureSetUp = "|" + string.Join("|", order.Kontrollen
               .Where(k => !k.IsMasterScheme && !k.NichtKontrolliert && k.KDLListFieldCode4 != "")
                .Select(k => k.KDLListFieldCode4).ToArray()) + "|";
            // HasClientIDs is an integer flag: 0 by default, set to 1 if any selected scheme has a
            // non-empty client ID. ShowOFIs becomes true if any selected scheme has KDLAttribut4
            // set.
            row.HasClientIDs = 0;
            row.ShowOFIs = false;
            foreach (var k in order.Kontrollen.Where(k => !k.IsMasterScheme && !k.NichtKontrolliert)) {
                if (k.ClientIDNumber != "") row.HasClientIDs = 1;
                if (k.KDLAttribut4) row.ShowOFIs = true;
            }
            // DataTable.Select with a filter expression keeps only rows whose
            // FK_Kontrollbegleitung equals the fixed value 8000178 and whose __RowStatus is not 3.
            // The names are then joined with commas in the order Select returns them.
            row.ClientRep = string.Join(", ", data.Tables["KontrollbegleitungZuEinstiegsseite"]
                .Select(String.Format("FK_Kontrollbegleitung = {0} and {1} <> 3", 8000178, "__RowStatus"))
                .Select(r => r["BegleitungName"].ToString()).ToArray());
            // Audit team members are the accompaniment rows with isCoAuditor false.
            row.AuditTeam = string.Join(", ", data.Tables["AuditbegleitungZuEinstiegsseite"]
                .Select(String.Format("isCoAuditor = false and {0} <> 3", "__RowStatus"))
                .Select(r => r["BegleitungName"].ToString()).ToArray());
            // Accompanying persons are the same table's rows with isCoAuditor true.
            row.AccPersons = string.Join(", ", data.Tables["AuditbegleitungZuEinstiegsseite"]
                .Select(String.Format("isCoAuditor = true and {0} <> 3", "__RowStatus"))
                .Select(r => r["BegleitungName"].ToString()).ToArray());
            row.InspectionBodyName = order.InspectionBodyName;
            row.InspectionBodyStreet = order.InspectionBodyAddressStreet;
            row.InspectionBodyPostCode = order.InspectionBodyAddressPostal;
            row.InspectionBodyCity = order.InspectionBodyAddressCity;
            row.InspectionBodyCountry = order.InspectionBodyAddressCountryName;
            row.InspectionBodyPhone = order.InspectionBodyPhone;
            row.InspectionBodyEmail = order.InspectionBodyEmail;
            row.InspectionBodyWebsite = order.InspectionBodyWebsite;

            // Only sanction entries that have a sanction-level row are counted.
            var filteredSanktionStufeRows = sanktionMng.Where(f => f.GetSanktionsStufeRow() != null).ToArray();

            // CountMinorNCF counts exactly the entries whose level comment is "MINOR".
            row.CountMinorNCF = filteredSanktionStufeRows.Where(f => f.AnmerkungSanktionsStufe == "MINOR").Count();
            // CountNFC counts every level except AOC, CAOC and OFI, so MINOR entries and entries
            // with a null comment are included. For example, levels MINOR, MINOR, AOC and OFI give
            // CountMinorNCF 2, CountNFC 2, CountAOC 1 and CountCAOC 0.
            row.CountNFC = filteredSanktionStufeRows.Where(f => f.AnmerkungSanktionsStufe != "AOC" && f.AnmerkungSanktionsStufe != "CAOC" && f.AnmerkungSanktionsStufe != "OFI").Count();
            row.CountAOC = filteredSanktionStufeRows.Where(f => f.AnmerkungSanktionsStufe == "AOC").Count();
            row.CountCAOC = filteredSanktionStufeRows.Where(f => f.AnmerkungSanktionsStufe == "CAOC").Count();


            // The hook runs after the scheme, team and count fields are set but before
            // Regulations, InspectionTypes, the from/to values and the duration. A derived loader
            // therefore sees those columns still unset, and anything it writes to them is
            // overwritten below.
            FillEntryPageRowEx(row, order);
            var sbReg = new StringBuilder();
            var sbInsptn = new StringBuilder();

            // This loop covers every Kontrolle, including master and uninspected ones, unlike the
            // scheme filters above.
            foreach (Kontrolle kontrolle in order.Kontrollen) {
                if (!string.IsNullOrEmpty(kontrolle.Verordnung)) {
                    sbReg.Append(kontrolle.Verordnung).Append(Environment.NewLine);                   
                }
                // Inspection types are deduplicated by a substring test against the text built so
                // far. A type contained in an earlier entry is therefore also skipped: for
                // example, "Audit" after "Re-Audit" is not added.
                if (!string.IsNullOrEmpty(kontrolle.KontrollArt) && !sbInsptn.ToString().Contains(kontrolle.KontrollArt)) {
                    sbInsptn.Append(kontrolle.KontrollArt).Append(", ");
                }
            }
            // Removing two characters strips the final separator. For InspectionTypes that is ",
            // ". For Regulations it assumes Environment.NewLine is two characters long, as it is
            // on Windows.
            if (sbReg.Length > 0) {
                sbReg.Remove(sbReg.Length - 2, 2);
            }
            if (sbInsptn.Length > 0) {
                sbInsptn.Remove(sbInsptn.Length - 2, 2);
            }
            row.Regulations = sbReg.ToString();
            row.InspectionTypes = sbInsptn.ToString();

            // Dates are copied as they are, and the clock times are stored as their TimeOfDay
            // TimeSpan. Each value is written only when present.
            if (order.KontrolleVon.HasValue) row.InspectionFrom = order.KontrolleVon.GetValueOrDefault();
            if (order.KontrolleVonZeit.HasValue) row.InspectionFromTime = order.KontrolleVonZeit.GetValueOrDefault().TimeOfDay;
            if (order.KontrolleBis.HasValue) row.InspectionTo = order.KontrolleBis.GetValueOrDefault();
            if (order.KontrolleBisZeit.HasValue) row.InspectionToTime = order.KontrolleBisZeit.GetValueOrDefault().TimeOfDay;
            //calculate inspection duration
            if (order.KontrolleVon.HasValue && order.KontrolleBis.HasValue && order.KontrolleVonZeit.HasValue && order.KontrolleBisZeit.HasValue && order.KontrolleVon.Value.Date == order.KontrolleBis.Value.Date) {
                //convert to datetime to get duration
                DateTime fromDateTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, order.KontrolleVonZeit.Value.Hour, order.KontrolleVonZeit.Value.Minute, order.KontrolleVonZeit.Value.Second);
                // Both times are moved onto today's date, so only their clock parts count. The
                // enclosing check computes a duration only when both dates and both times exist
                // and the from and to dates fall on the same day; otherwise InspectionDuration
                // stays unset.
                DateTime toDateTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, order.KontrolleBisZeit.Value.Hour, order.KontrolleBisZeit.Value.Minute, order.KontrolleBisZeit.Value.Second);

                // The duration is hours and minutes, and seconds are ignored. For example, 08:15
                // to 11:40 gives diffInMin = (11 - 8) * 60 + 40 - 15 = 205, which is 3 hours and
                // 25 minutes.
                if (fromDateTime < toDateTime && fromDateTime.Date == toDateTime.Date) {
                    int diffInMin = (toDateTime.Hour - fromDateTime.Hour) * 60 + toDateTime.Minute - fromDateTime.Minute;
                    int diffHours = diffInMin / 60;
                    int diffMinutes = diffInMin - diffHours * 60;

                    // The length is encoded as a DateTime on today's date whose time of day is the
                    // duration, e.g. today 03:25:00. A from time that is not earlier than the to
                    // time yields today's midnight, meaning zero.
                    row.InspectionDuration = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, diffHours, diffMinutes, 0);
                }
                else row.InspectionDuration = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
            }
            // The only AddEntryPageRow call, made once all entry page fields are set.
            rds.EntryPage.AddEntryPageRow(row);

            
            // Every accompaniment row whose __RowStatus is not 3 becomes a person row, not only
            // the fixed FK value used for ClientRep.
            foreach (DataRow dr in data.Tables["KontrollbegleitungZuEinstiegsseite"].Select(String.Format("{0} <> 3", "__RowStatus"))) {
                LanrirenReportDatasource.EntryPagePersonsRow epRow = rds.EntryPagePersons.NewEntryPagePersonsRow();
                epRow.InspectionOrderID = order.IDKonzertSammelauftrag;
                epRow.Person = dr["BegleitungName"].ToString();
                epRow.ExtendedFunction = dr["FunktionsName"].ToString();

                // The foreign key is cast to int and looked up only when it is present. Function
                // stays unset if the key is missing or no accompaniment in
                // order.GetKontrollbegleitungen has that ID. The list is fetched again for each
                // row.
                if (!CompareEx.IsNull(dr["FK_Kontrollbegleitung"])) {
                    var kontrollBegleitung = order.GetKontrollbegleitungen().FirstOrDefault(ab => ab.ID == (int)dr["FK_Kontrollbegleitung"]);
                    if (kontrollBegleitung != null) {
                        epRow.Function = kontrollBegleitung.Name;
                    }
                }
                rds.EntryPagePersons.AddEntryPagePersonsRow(epRow);
            }
            // The alternate-code tables are optional and are copied only when the DataSet contains
            // them. Key columns are unboxed directly, so the primary key must hold a Guid and
            // FK_CodeArt an int, or the cast throws.
            if (data.Tables.Contains("AlternativerCodeCheckliste")) {
                foreach (DataRow dr in data.Tables["AlternativerCodeCheckliste"].Select(String.Format("{0} <> 3", "__RowStatus"))) {
                    LanrirenReportDatasource.ChecklistAltCodeRow altRow = rds.ChecklistAltCode.NewChecklistAltCodeRow();
                    // ChecklistPointID links the code to the Checklist row that AddPoint writes
                    // for the same point.
                    altRow.ChecklistPointID = (Guid)dr["PK_KontrolleCheckListe"];
                    altRow.CodeID = (int)dr["FK_CodeArt"];
                    altRow.CodeName = dr["CodeName"].ToString();
                    altRow.Code = dr["Code"].ToString();
                    rds.ChecklistAltCode.AddChecklistAltCodeRow(altRow);
                }
            }
            // Deviation codes are keyed by the deviation's primary key and follow the same column
            // rules as the checklist codes.
            if (data.Tables.Contains("AlternativerCodeAbweichung")) {
                foreach (DataRow dr in data.Tables["AlternativerCodeAbweichung"].Select(String.Format("{0} <> 3", "__RowStatus"))) {
                    LanrirenReportDatasource.DeviationAltCodeRow altRow = rds.DeviationAltCode.NewDeviationAltCodeRow();
                    altRow.DeviationID = (Guid)dr["PK_CheckListeZuAbweichung"];
                    altRow.CodeID = (int)dr["FK_CodeArt"];
                    altRow.CodeName = dr["CodeName"].ToString();
                    altRow.Code = dr["Code"].ToString();
                    rds.DeviationAltCode.AddDeviationAltCodeRow(altRow);
                }
            }
            // Measure codes are keyed by the measure's primary key.
            if (data.Tables.Contains("AlternativerCodeMassnahme")) {
                foreach (DataRow dr in data.Tables["AlternativerCodeMassnahme"].Select(String.Format("{0} <> 3", "__RowStatus"))) {
                    LanrirenReportDatasource.MeasureAltCodeRow altRow = rds.MeasureAltCode.NewMeasureAltCodeRow();
                    altRow.MeasureID = (Guid)dr["PK_CheckListeZuAbweichungMassnahme"];
                    altRow.CodeID = (int)dr["FK_CodeArt"];
                    altRow.CodeName = dr["CodeName"].ToString();
                    altRow.Code = dr["Code"].ToString();
                    rds.MeasureAltCode.AddMeasureAltCodeRow(altRow);
                }
            }

            // This table has no Contains guard, so the storage must always provide it.
            foreach (DataRow dr in data.Tables["AuditbegleitungZuEinstiegsseite"].Select(String.Format("{0} <> 3", "__RowStatus"))) {
                LanrirenReportDatasource.EntryPageAccompanimentRow epRow = rds.EntryPageAccompaniment.NewEntryPageAccompanimentRow();
                epRow.InspectionOrderID = order.IDKonzertSammelauftrag;
                // A null co-auditor flag is reported as false.
                epRow.CoAuditor = !dr.IsNull("isCoAuditor")
                    ? (bool)dr["isCoAuditor"]
                    : false;
                epRow.Person = dr["BegleitungName"].ToString();
                epRow.ExtendedFunction = dr["FunktionsName"].ToString();

                // The accompaniment function name is resolved the same way as for the persons
                // above and stays unset when there is no match.
                if (!CompareEx.IsNull(dr["FK_Auditbegleitung"])) {
                    var Auditbegleitung = order.GetAuditbegleitungen().FirstOrDefault(ab => ab.ID == (int)dr["FK_Auditbegleitung"]);
                    if (Auditbegleitung != null) {
                        epRow.Function = Auditbegleitung.Name;
                    }
                }
                rds.EntryPageAccompaniment.AddEntryPageAccompanimentRow(epRow);
            }
            // For every Kontrolle, without the master or inspected filter, one ClientIDs row and
            // one Schemes row are written, then its checklist tree is walked.
            foreach (Kontrolle kontrolle in order.Kontrollen) {                
                LanrirenReportDatasource.ClientIDsRow clientIDRow = rds.ClientIDs.NewClientIDsRow();
                clientIDRow.Scheme = kontrolle.KDLWebName;
                clientIDRow.NumberType = kontrolle.ClientIDNumberType;
                clientIDRow.Number = kontrolle.ClientIDNumber;
                rds.ClientIDs.Rows.Add(clientIDRow);
                LanrirenReportDatasource.SchemesRow schemeRow = rds.Schemes.NewSchemesRow();
                schemeRow.SchemeName = kontrolle.KDLWebName;
                schemeRow.InspectionType = kontrolle.KontrollArt;
                rds.Schemes.Rows.Add(schemeRow);
                // Top-level points start at depth 0. AddPoint's return value is not needed here
                // because it adds its rows itself.
                foreach (ChecklistPoint point in kontrolle.ChecklistPoints) {
                    AddPoint(rds, order, kontrolle, point, 0, sanktionMng);
                }
            }

            // Copies each current sanction entry. Text fields fall back to an empty string through
            // GetValue. Deadline, MaxDate, TimeLimit, Result and the two sanction-level keys are
            // written only when their source is not null, otherwise the column is left unset.
            foreach (Ecert.Onsite.Core.Data.Classes.SanktionUndFristenManagement sanction in sanktionMng) {
                LanrirenReportDatasource.SanctionsRow sanktionRow = rds.Sanctions.NewSanctionsRow();
                if (!CompareEx.IsNull(sanction.FaelligAm)) sanktionRow.Deadline = this.GetValue(sanction.FaelligAm, DateTime.Now);
                if (!CompareEx.IsNull(sanction.MaxDatum)) sanktionRow.MaxDate = this.GetValue(sanction.MaxDatum, DateTime.Now);
                // LimitName is set only together with TimeLimit, so a unit never appears without
                // its limit.
                if (!CompareEx.IsNull(sanction.Frist)) {
                    sanktionRow.TimeLimit = this.GetValue(sanction.Frist, 0);
                    sanktionRow.LimitName = this.GetValue(sanction.Zeiteinheit, "");
                }
                sanktionRow.InspectionType = this.GetValue(sanction.KontrollArt, "");
                if (!CompareEx.IsNull(sanction.Ergebnis)) sanktionRow.Result = this.GetValue(sanction.Ergebnis, "");
                sanktionRow.CriteriaType = this.GetValue(sanction.KriterienArt, "");
                sanktionRow.CodeCategory = this.GetValue(sanction.Code_Kategorie, "");
                sanktionRow.Category = this.GetValue(sanction.Kategorie, "");
                sanktionRow.PointCode = this.GetValue(sanction.CodeCheckliste, "");
                sanktionRow.PointText = this.GetValue(sanction.KontrollPunktText, "");
                sanktionRow.DeviationCode = this.GetValue(sanction.CodeAbweichung, "");
                sanktionRow.DeviationText = this.GetValue(sanction.AbweichungText, "");
                sanktionRow.MeasureCode = this.GetValue(sanction.CodeMassnahme, "");
                sanktionRow.MeasureText = this.GetValue(sanction.MassnahmeText, "");
                sanktionRow.Sanction = this.GetValue(sanction.Sanktionsstufe, "");
                sanktionRow.Comment = this.GetValue(sanction.Anmerkung, "");
                sanktionRow.ResponsibleMeasure = this.GetValue(sanction.FristVerantwortlich, "");
                sanktionRow.CommentSanctionLevel = sanction.AnmerkungSanktionsStufe;
                // The responsibility name is found by comparing each candidate's Guid key with the
                // sanction's Guid foreign key. It stays unset when no candidate matches.
                if (!CompareEx.IsNull(sanction.FK_Verantwortlichkeit)) {
                    var verantwortlichkeit = sanction.Verantwortlichkeit.FirstOrDefault(v => !CompareEx.IsNull(v.PK_Verantwortlichkeit) && (Guid)v.PK_Verantwortlichkeit == (Guid)sanction.FK_Verantwortlichkeit);
                    if (verantwortlichkeit != null) {
                        sanktionRow.ResponsibleFunction = verantwortlichkeit.Verantwortlichkeit;
                    }
                }
                // Repetition, CommentSanctionLevel, InspectionService, TableType, ShowReference
                // and Reference are assigned directly, without a default.
                sanktionRow.Repetition = sanction.Wiederholung;
                sanktionRow.Status = this.GetValue(sanction.Status, "");
                sanktionRow.CorrectiveAction = this.GetValue(sanction.MassnahmeBeschreibung, "");
                sanktionRow.Number = this.GetValue(sanction.NrFrist, "");
                sanktionRow.InspectionService = sanction.KDLWebName;
                sanktionRow.TableType = sanction.KDLTableType;
                sanktionRow.ShowReference = sanction.KDLShowReference;
                sanktionRow.Reference = sanction.Referenz;
                sanktionRow.PK_FristenManagement = this.GetValue(sanction.PK_FristenManagement, Guid.Empty);
                sanktionRow.RootCauseAnalysis = this.GetValue(sanction.RootCauseAnalysis, "");
                sanktionRow.ExtendAnalysis = this.GetValue(sanction.ExtendAnalysis, "");
                sanktionRow.ImplementationCheck = this.GetValue(sanction.ImplementationCheck, "");
                if (!CompareEx.IsNull(sanction.FK_Sanktionsstufe)) sanktionRow.FK_SanctionLevel = this.GetValue(sanction.FK_Sanktionsstufe, Guid.Empty);
                if (!CompareEx.IsNull(sanction.FK_SanktionsstufenModell)) sanktionRow.FK_SanctionLevelModel = this.GetValue(sanction.FK_SanktionsstufenModell, Guid.Empty);
                rds.Sanctions.AddSanctionsRow(sanktionRow);
            }
            // The history copy follows the same rules as the current sanctions, with these
            // differences: it writes MeasureDescription instead of CorrectiveAction, takes
            // TableType from KDLPrevTableType, and adds the status key and completion date.
            foreach (Ecert.Onsite.Core.Data.Classes.SanktionUndFristenManagement sanction in sanktionMngHistory) {
                LanrirenReportDatasource.SanctionsHistoryRow sanktionRow = rds.SanctionsHistory.NewSanctionsHistoryRow();
                if (!CompareEx.IsNull(sanction.FaelligAm)) sanktionRow.Deadline = this.GetValue(sanction.FaelligAm, DateTime.Now);
                if (!CompareEx.IsNull(sanction.MaxDatum)) sanktionRow.MaxDate = this.GetValue(sanction.MaxDatum, DateTime.Now);
                if (!CompareEx.IsNull(sanction.Frist)) {
                    sanktionRow.TimeLimit = this.GetValue(sanction.Frist, 0);
                    sanktionRow.LimitName = this.GetValue(sanction.Zeiteinheit, "");
                }
                sanktionRow.InspectionType = this.GetValue(sanction.KontrollArt, "");
                if (!CompareEx.IsNull(sanction.Ergebnis)) sanktionRow.Result = this.GetValue(sanction.Ergebnis, "");
                sanktionRow.CriteriaType = this.GetValue(sanction.KriterienArt, "");
                sanktionRow.CodeCategory = this.GetValue(sanction.Code_Kategorie, "");
                sanktionRow.Category = this.GetValue(sanction.Kategorie, "");
                sanktionRow.PointCode = this.GetValue(sanction.CodeCheckliste, "");
                sanktionRow.PointText = this.GetValue(sanction.KontrollPunktText, "");
                sanktionRow.DeviationCode = this.GetValue(sanction.CodeAbweichung, "");
                sanktionRow.DeviationText = this.GetValue(sanction.AbweichungText, "");
                sanktionRow.MeasureCode = this.GetValue(sanction.CodeMassnahme, "");
                sanktionRow.MeasureText = this.GetValue(sanction.MassnahmeText, "");
                sanktionRow.Sanction = this.GetValue(sanction.Sanktionsstufe, "");
                sanktionRow.Comment = this.GetValue(sanction.Anmerkung, "");
                sanktionRow.ResponsibleMeasure = this.GetValue(sanction.FristVerantwortlich, "");
                sanktionRow.CommentSanctionLevel = sanction.AnmerkungSanktionsStufe;
                if (!CompareEx.IsNull(sanction.FK_Verantwortlichkeit)) {
                    var verantwortlichkeit = sanction.Verantwortlichkeit.FirstOrDefault(v => !CompareEx.IsNull(v.PK_Verantwortlichkeit) && (Guid)v.PK_Verantwortlichkeit == (Guid)sanction.FK_Verantwortlichkeit);
                    if (verantwortlichkeit != null) {
                        sanktionRow.ResponsibleFunction = verantwortlichkeit.Verantwortlichkeit;
                    }
                }
                sanktionRow.Repetition = sanction.Wiederholung;
                sanktionRow.Status = this.GetValue(sanction.Status, "");
                sanktionRow.MeasureDescription = this.GetValue(sanction.MassnahmeBeschreibung, "");
                sanktionRow.Number = this.GetValue(sanction.NrFrist, "");
                sanktionRow.InspectionService = sanction.KDLWebName;
                sanktionRow.ShowReference = sanction.KDLShowReference;
                sanktionRow.Reference = sanction.Referenz;
                sanktionRow.TableType = sanction.KDLPrevTableType;
                sanktionRow.PK_FristenManagement = this.GetValue(sanction.PK_FristenManagement, Guid.Empty);
                sanktionRow.RootCauseAnalysis = this.GetValue(sanction.RootCauseAnalysis, "");
                sanktionRow.ExtendAnalysis = this.GetValue(sanction.ExtendAnalysis, "");
                sanktionRow.ImplementationCheck = this.GetValue(sanction.ImplementationCheck, "");
                // A null status key becomes 0.
                sanktionRow.FK_Status = this.GetValue(sanction.FK_FristStatus, 0);
                // The completion date is written only when one exists.
                if (!CompareEx.IsNull(sanction.StatusErledigtAm)) sanktionRow.SetFinishedOnDate = this.GetValue(sanction.StatusErledigtAm, DateTime.Now);
                if (!CompareEx.IsNull(sanction.FK_Sanktionsstufe)) sanktionRow.FK_SanctionLevel = this.GetValue(sanction.FK_Sanktionsstufe, Guid.Empty);
                if (!CompareEx.IsNull(sanction.FK_SanktionsstufenModell)) sanktionRow.FK_SanctionLevelModel = this.GetValue(sanction.FK_SanktionsstufenModell, Guid.Empty);
                rds.SanctionsHistory.AddSanctionsHistoryRow(sanktionRow);
            }
            // Inspection times come from a typed table on order.m_DataStorage rather than from the
            // DataSet, and the section is skipped when that table is null.
            if (order.m_DataStorage.Dt_KontrollZeitZuEinstiegsSeite != null) {
                foreach (DataRow r in order.m_DataStorage.Dt_KontrollZeitZuEinstiegsSeite.Select(String.Format("{0} <> 3", "__RowStatus"))) {
                    var newRow = rds.InspectionTimes.NewInspectionTimesRow();
                    // Values are copied by column name as objects, so nulls pass through
                    // unchanged.
                    newRow["Date"] = r["Datum"];
                    newRow["From"] = r["ZeitVon"];
                    newRow["To"] = r["ZeitBis"];
                    newRow["Description"] = r["Beschreibung"];
                    rds.InspectionTimes.AddInspectionTimesRow(newRow);
                }
            }
            // Free groups are optional. Name and Hauptgruppen map DBNull to an empty string.
            if (data.Tables.Contains("FreieGruppenZuPerson")) {
                foreach (DataRow dr in data.Tables["FreieGruppenZuPerson"].Select(String.Format("{0} <> 3", "__RowStatus"))) {
                    var row2 = rds.FreeGroups.NewFreeGroupsRow();
                    row2.GroupID = (int)dr["FK_Gruppe"];
                    row2.GroupST = (int)dr["FK_ST"];
                    row2.Name = dr["Name"] == DBNull.Value ? String.Empty : (string)dr["Name"];
                    row2.MainGroups = dr["Hauptgruppen"] == DBNull.Value ? String.Empty : (string)dr["Hauptgruppen"];
                    // FK_Gruppe, FK_ST and AnzeigePersonTab are unboxed directly, so a DBNull in
                    // any of them makes the cast throw.
                    row2.ShowPersonTab = (bool)dr["AnzeigePersonTab"];
                    rds.FreeGroups.AddFreeGroupsRow(row2);
                }
            }
            // Assessment data is optional. Its key must be a Guid and FK_Anforderung an int.
            if (data.Tables.Contains("AllgemeineBetriebsAngaben")) {
                foreach (DataRow dr in data.Tables["AllgemeineBetriebsAngaben"].Select(String.Format("{0} <> 3", "__RowStatus"))) {
                    LanrirenReportDatasource.AssessmentDataRow adRow = rds.AssessmentData.NewAssessmentDataRow();
                    adRow.AssessmentDataID = (Guid)dr["PK_AllgemeineBetriebsAngaben"];
                    adRow.TypeID = (int)dr["FK_Anforderung"];
                    adRow.Text = dr["AngabenText"].ToString();
                    rds.AssessmentData.AddAssessmentDataRow(adRow);
                }
            }
            // The filled typed dataset is handed to the reporting layer wrapped in a
            // DataSetReportDatasource.
            return new DataSetReportDatasource(rds);
        }

        /// <summary>
        /// Returns defaultValue when CompareEx.IsNull reports the value as null. Otherwise it
        /// unboxes to T, which needs the exact boxed type: a boxed int works for T = int, while any
        /// other boxed type throws InvalidCastException.
        /// </summary>
        private T GetValue<T>(object value, T defaultValue) {
            if (CompareEx.IsNull(value)) return defaultValue;

            return (T)value;
        }

        /// <summary>
        /// Allows to fill additional fields in the entry page row
        /// if the new reports are inherited from this one and layout is changed a little bit
        /// </summary>
        /// <param name="row">Entry page row, which fields to fill</param>
        /// <param name="order">Inspection order, from which to fill the entry page row</param>
        protected virtual void FillEntryPageRowEx(DataRow row, InspectionOrder order) { }

        /// <summary>
        /// Allows to fill additional fields in the checklist point row
        /// if the new reports are inherited from this one and layout is changed a little bit
        /// </summary>
        /// <param name="row">Checklist point row, which fields to fill</param>
        /// <param name="order">Inspection order, from which to fill the row</param>
        /// <param name="kontrolle">Inspection order session, from which to fill the row</param>
        /// <param name="point">Checklist point, from which to fill the row</param>
        protected virtual void FillChecklistPointRowEx(DataRow row, InspectionOrder order, Kontrolle kontrolle, ChecklistPoint point) { }

        /// <summary>
        /// Writes one point and then its subtree, parent before children. For each point, its
        /// Checklist row is added first, then its Deviation rows (only for check points), and then
        /// each child at depth + 1. The stack grows one frame per tree level. The row is also
        /// returned to the caller.
        /// </summary>
        private LanrirenReportDatasource.ChecklistRow AddPoint(LanrirenReportDatasource rds, InspectionOrder order, Kontrolle kontrolle, ChecklistPoint point, int depth, SanktionsUndFristenNanagementList fristen) {
            var row = rds.Checklist.NewChecklistRow();

            row.InspectionOrderID = order.IDKonzertSammelauftrag;
            row.InspectionService = kontrolle.Name;
            row.NotInspected = kontrolle.NichtKontrolliert;
            row.Type = (int)point.Type;
            row.Depth = depth;
            row.Code = point.Code;
            row.Text = point.Text;
            row.Name = point.Bezeichnung;
            row.Description = point.Beschreibung;
            row.Comment = point.Anmerkung;
            row.InspectionType = point.Kontrolle.KontrollArt;
            row.Regulation = point.Kontrolle.Verordnung;
            row.ChecklistPointID = point.ID;
            row.Criteria = point.Kriterienart;
            row.NameChecklist = point.Kontrolle.ChecklistName;
            row.ShowDetailedFindings = point.Kontrolle.KDLAttribut1;
            row.InputTemplate = point.Kontrolle.LeitfadenNameClean;
            row.HasMergedCheckliste = point.Kontrolle.HasMergedChecklist;
            row.ChecklistID = point.IDChecklist;
            // The answer text is set only when the point has a chosen result.
            if (point.ResultKO != null)
                row.Answer = point.ResultKO.KontrollErgebnis.Ergebnis;
            row.Comment2 = point.KOComment2;
            string ordering = "";
            // Builds a sort key by walking from the point up to the root and prepending each
            // level's Index, padded to four digits. For root 2, child 5 and grandchild 13, the
            // steps give "0013 ", then "0005 0013 ", then "0002 0005 0013 ". The keys sort as
            // strings in tree order as long as every index fits in four digits.
            for (var p = point; p != null; p = p.Parent) {
                int idx = p.Index;
                ordering = idx.ToString().PadLeft(4, '0') + " " + ordering;
            }
            row.Ordering = ordering;
            // The top ancestor supplies the chapter text and the chapter sort key. For a top-level
            // point, that is the point itself.
            var rootPoint = point;
            while (rootPoint.Parent != null) {
                rootPoint = rootPoint.Parent;
            }
            if (rootPoint != null) {
                row.Chapter = rootPoint.Text;
                row.OrderingChapter = rootPoint.Index.ToString().PadLeft(4, '0');
            }

            //deppending on the current point types, the corresponding results are set
            SetPointResults(row, point);

            // The row is added after SetPointResults has created any result columns.
            // FillChecklistPointRowEx then works on a row that is already in the table.
            rds.Checklist.AddChecklistRow(row);

            //fill additional fields in new reports
            FillChecklistPointRowEx(row, order, kontrolle, point);

            // Only points of type KontrollPunkt get Deviation rows. Each deviation/measure pair
            // loaded from the storage table becomes one row, linked back through ChecklistPointID.
            var dtA_CLzuA_Massnahme = order.Storage.Dt_KontrolleCheckListeZuAbweichungMassnahme;
            if (point.Type == LeitfadenKnotenType.KontrollPunkt) {
                foreach (AbweichungMassnahme abweichungMassnahme in point.LoadAlleAbweichungMassnahmen(dtA_CLzuA_Massnahme)) {
                    LanrirenReportDatasource.DeviationRow deviationRow = rds.Deviation.NewDeviationRow();

                    // The deadline entry is the first sanction whose FK_ID Guid equals the pair's
                    // ID. Without a match, DateDeviation and DeviationStatusID stay unset.
                    var frist = fristen.FirstOrDefault(f => !CompareEx.IsNull(f.FK_ID) && (Guid)f.FK_ID == abweichungMassnahme.ID);

                    deviationRow.ChecklistPointID = point.ID;

                    deviationRow.DeviationID = abweichungMassnahme.AbweichungID;
                    deviationRow.MeasureID = abweichungMassnahme.MassnahmeID;
                    deviationRow.CodeDeviation = abweichungMassnahme.AbweichungCode;
                    deviationRow.Deviation = abweichungMassnahme.AbweichungText;
                    // Only a stored value of exactly 1 counts as selected.
                    deviationRow.Selected = (abweichungMassnahme.Selected == 1);
                    deviationRow.Sanction = abweichungMassnahme.SanktionsStufe;
                    deviationRow.CodeMeasure = abweichungMassnahme.MassnahmeCode;
                    deviationRow.Measure = abweichungMassnahme.MassnahmeText;
                    deviationRow.Repetition = abweichungMassnahme.Wiederholung;
                    deviationRow.TimeLimit = abweichungMassnahme.Frist;
                    deviationRow.LimitName = abweichungMassnahme.Zeiteinheit;
                    if (frist != null) {
                        if (!CompareEx.IsNull(frist.FaelligAm)) deviationRow.DateDeviation = this.GetValue(frist.FaelligAm, DateTime.Now);
                        // A null deadline status becomes 0.
                        deviationRow.DeviationStatusID = this.GetValue(frist.FK_FristStatus, 0);
                    }
                    // MaxDate is written only when the pair has one.
                    if (abweichungMassnahme.MaxDatum.HasValue) deviationRow.MaxDate = abweichungMassnahme.MaxDatum.GetValueOrDefault();
                    deviationRow.Function = abweichungMassnahme.Kontrollbegleitung;
                    deviationRow.Comment = abweichungMassnahme.Anmerkung;
                    deviationRow.ResultID = abweichungMassnahme.FK_StKontrollErgebnis;

                    rds.Deviation.AddDeviationRow(deviationRow);
                }
            }
            // Children are written after this point's deviations, so a point's Deviation rows come
            // before its children's Checklist rows.
            foreach (var subPoint in point.ChecklistPoints) {
                AddPoint(rds, order, kontrolle, subPoint, depth + 1, fristen);
            }

            return row;
        }

        /// <summary>
        /// Sets additional columns for new reports
        /// </summary>
        /// <param name="row">Row to fill</param>
        /// <param name="point">Checklist point</param>
        protected virtual void SetPointResults(LanrirenReportDatasource.ChecklistRow row, ChecklistPoint point) {
            // Adds a Boolean column named "Result_" plus each result option's ColName the first
            // time that option appears, with DefaultValue false. The Checklist table therefore
            // grows to the union of result columns over all points.
            foreach (var kontrolResult in point.Results) {
                if (!row.Table.Columns.Contains("Result_" + kontrolResult.ColName)) {
                    var column = row.Table.Columns.Add("Result_" + kontrolResult.ColName, typeof(Boolean));
                    column.DefaultValue = false;
                }
            }
            // Marks the chosen option. For example, if the options are Yes, No and NA and the
            // chosen one is No, Result_No is set to true. The column exists when the chosen result
            // is among point.Results; otherwise the indexer throws for an unknown column.
            if (point.ResultKO != null) {
                row["Result_" + point.ResultKO.ColName] = true;
            }
        }

        private void SetParentPointFields(LanrirenReportDatasource.ChecklistRow row, ChecklistPoint point, int depth) {
            while (point.Parent != null) {
                point = point.Parent;
                depth--;
                if (!row.Table.Columns.Contains("Code_" + depth.ToString())) {
                    row.Table.Columns.Add("Code_" + depth.ToString(), typeof(String));
                    row.Table.Columns.Add("Name_" + depth.ToString(), typeof(String));
                    row.Table.Columns.Add("Text_" + depth.ToString(), typeof(String));
                }
                row["Code_" + depth.ToString()] = point.Code;
                row["Name_" + depth.ToString()] = point.Bezeichnung;
                row["Text_" + depth.ToString()] = point.Text;
            }
        }
    }
}
