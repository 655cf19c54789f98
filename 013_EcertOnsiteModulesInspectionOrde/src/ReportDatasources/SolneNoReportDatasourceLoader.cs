/*
 * Turns one inspection order into a typed report dataset. The dataset holds a single entry-page
 * row with client, inspector, dates and collected regulation, type, checklist and service texts,
 * plus child tables for accompanying persons, alternative codes, checklist points with their
 * deviations, sanctions, inspection times and free groups. Load reads both the order's object
 * model and the raw DataSet behind its storage. The sanctions-and-deadlines list it fetches once
 * is shared by the deviation rows, the sanction rows and the per-result counts. Checklist points
 * are written depth-first by the recursive AddPoint, which also builds sort keys and result
 * columns, and subclasses can change the dataset or add fields through the protected virtual
 * members.
 */
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core.Services.Reporting;
using Midetec.Core;
using ValnoVio.eCInterfaces.Checkliste;
using ValnoVio.Shared;
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace Ecert.Onsite.Modules.InspectionOrder.ReportDatasources
{
    /// <summary>
    /// Report datasource loader whose only public entry point is Load; the protected virtual
    /// members are extension points called from inside Load and AddPoint.
    /// </summary>
    public class SolneNoReportDatasourceLoader : IReportDatasourceLoader
    {
        /// <summary>
        /// Expects an InspectionOrder whose Storage is a DataSetStorage; either cast throws
        /// InvalidCastException otherwise. Tables are filled one after another in a fixed sequence,
        /// and the finished typed dataset is wrapped in a DataSetReportDatasource.
        /// </summary>
        public IReportDatasource Load(Object datasource)
        {
            Ecert.Onsite.Core.Data.Classes.InspectionOrder i_Auftrag = (Ecert.Onsite.Core.Data.Classes.InspectionOrder)datasource;

            // Raw tables are read from here by name. The two accompaniment tables are read without
            // a Contains check, so they must exist, while the alternative-code and free-group
            // tables are optional.
            DataSet ids = ((DataSetStorage)i_Auftrag.Storage).Data;

            // create the datasource
            SolneNoReportDatasource rds = CreateDatasource();

            // Fetched once and reused for the deviation rows in AddPoint, the Sanctions table and
            // the non-compliance counts, so all three see the same entries.
            var fristen = i_Auftrag.GetSanktionsUndFristenManagement(false);

            var entry_page = rds.EntryPage.NewEntryPageRow();
            entry_page.InspectionOrderID = i_Auftrag.IDKonzertSammelauftrag;
            entry_page.InspectedClient = i_Auftrag.Customer;
            entry_page.InspectedClientFirstName = i_Auftrag.CustomerFirstname;
            entry_page.InspectedClientLastName = i_Auftrag.CustomerLastname;
            entry_page.InspectedClientAdrCity = i_Auftrag.CustomerAddressCity;
            entry_page.InspectedClientAdrCountryCode = i_Auftrag.CustomerAddressLand;
            entry_page.InspectedClientAdrPostal = i_Auftrag.CustomerAddressPostal;
            entry_page.InspectedClientAdrStreet = i_Auftrag.CustomerAddressStreet;
            entry_page.InspectionDate = i_Auftrag.DatumKontrolle;
            entry_page.InspectionNo = i_Auftrag.InspectionNumber;
            entry_page.Inspector = i_Auftrag.InspectorName;
            entry_page.InspectorFirstName = i_Auftrag.InspectorFirstname;
            entry_page.InspectorLastName = i_Auftrag.InspectorLastname;
            entry_page.Comment = i_Auftrag.Anmerkungen;
            entry_page.Recommendation = i_Auftrag.Empfehlungen;
            entry_page.AdditionalInfo = i_Auftrag.Frei1;
            entry_page.InspectedClientNo1 = i_Auftrag.ClientNumber1;
            entry_page.InspectedClientNo2 = i_Auftrag.ClientNumber2;
            entry_page.InspectionSaison = i_Auftrag.Saison;

            entry_page.InspectedClientCountry = i_Auftrag.Country;
            entry_page.InspectedClientState = i_Auftrag.CustomerState;

            entry_page.InspectionBodyID = i_Auftrag.FK_KontrollStelle;
            entry_page.ClientIDs = i_Auftrag.ClientIDs;

            entry_page.InspectionAnnounced = i_Auftrag.KontrolleAngemeldet;
            entry_page.InspectedClientAdditionalInfo = i_Auftrag.CustomerAdditional;

            // A null e-mail is stored as an empty string; the other customer fields are copied as
            // they are.
            entry_page.InspectedClientEMail = i_Auftrag.CustomerEMail ?? "";
            entry_page.InspectedClientStreet2 = i_Auftrag.CustomerAddressStreet2;
            entry_page.InspectedClientDistrict = i_Auftrag.CustomerAddressDistrict;

            // Subclass hook that runs after the fields above are set. It runs before the collected
            // texts, dates and duration are filled and before the row is added to EntryPage, so
            // anything it writes to those later columns is overwritten.
            FillEntryPageRowEx(entry_page, i_Auftrag);

            // Texts gathered across all inspections of the order. Regulations keep every non-empty
            // value, one per line; the other three are comma-separated and skip a value whose text
            // already occurs anywhere in the string collected so far.
            var regulations = new StringBuilder();  
            var inspectionTypes = new StringBuilder();
            var checklists = new StringBuilder();
            var services = new StringBuilder();
            
            foreach (Kontrolle kontrolle in i_Auftrag.Kontrollen)
            {
                if (!string.IsNullOrEmpty(kontrolle.Verordnung))
                    regulations.Append(kontrolle.Verordnung).Append(Environment.NewLine);
                if (!string.IsNullOrEmpty(kontrolle.KontrollArt) && !inspectionTypes.ToString().Contains(kontrolle.KontrollArt))
                    inspectionTypes.Append(kontrolle.KontrollArt).Append(", ");
                if (!string.IsNullOrEmpty(kontrolle.LeitfadenNameClean) && !checklists.ToString().Contains(kontrolle.LeitfadenNameClean))
                    checklists.Append(kontrolle.LeitfadenNameClean).Append(", ");
                if (!string.IsNullOrEmpty(kontrolle.Dienstleistung) && !services.ToString().Contains(kontrolle.Dienstleistung))
                    services.Append(kontrolle.Dienstleistung).Append(", ");
            }

            // Each non-empty text loses its last two characters here; for inspection types that is
            // the trailing ", ".
            if (regulations.Length > 0)
                regulations.Remove(regulations.Length - 2, 2);
            if (inspectionTypes.Length > 0)
                inspectionTypes.Remove(inspectionTypes.Length - 2, 2);
            
            entry_page.Regulations = regulations.ToString();
            entry_page.InspectionTypes = inspectionTypes.ToString();
            entry_page.ChecklistName = checklists.ToString();
            entry_page.Service = services.ToString();

            // Each start or end date and time is copied only when present, leaving the column
            // unset otherwise; times keep only their time-of-day part.
            if (i_Auftrag.KontrolleVon.HasValue)
                entry_page.InspectionFrom = i_Auftrag.KontrolleVon.GetValueOrDefault();
            if (i_Auftrag.KontrolleVonZeit.HasValue)
                entry_page.InspectionFromTime = i_Auftrag.KontrolleVonZeit.GetValueOrDefault().TimeOfDay;
            if (i_Auftrag.KontrolleBis.HasValue)
                entry_page.InspectionTo = i_Auftrag.KontrolleBis.GetValueOrDefault();
            if (i_Auftrag.KontrolleBisZeit.HasValue)
                entry_page.InspectionToTime = i_Auftrag.KontrolleBisZeit.GetValueOrDefault().TimeOfDay;

            // Duration is filled only when both dates and both times exist and the two dates fall
            // on the same calendar day; in every other case InspectionDuration stays unset.
            if (i_Auftrag.KontrolleVon.HasValue && i_Auftrag.KontrolleBis.HasValue)
                if (i_Auftrag.KontrolleVonZeit.HasValue && i_Auftrag.KontrolleBisZeit.HasValue)
                {
                    if (i_Auftrag.KontrolleVon.Value.Date == i_Auftrag.KontrolleBis.Value.Date)
                    {
                        // Both times are moved onto today's date so they can be compared; seconds
                        // take part in that comparison but not in the minute count below.
                        var from = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day,
                                                i_Auftrag.KontrolleVonZeit.Value.Hour,
                                                i_Auftrag.KontrolleVonZeit.Value.Minute,
                                                i_Auftrag.KontrolleVonZeit.Value.Second);
                        var to = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day,
                                              i_Auftrag.KontrolleBisZeit.Value.Hour,
                                              i_Auftrag.KontrolleBisZeit.Value.Minute,
                                              i_Auftrag.KontrolleBisZeit.Value.Second);
                        // Example: 08:15 to 10:40 gives (10-8)*60 + 40 - 15 = 145 minutes, so
                        // hours is 2 and minutes 25, stored as 02:25 on today's date. If the end
                        // is not after the start, midnight of today is stored instead.
                        if (from < to && from.Date == to.Date)
                        {
                            int count_of_minutes = (to.Hour - from.Hour) * 60 + to.Minute - from.Minute;
                            int hours = (int) (count_of_minutes/60.0);
                            int minutes = count_of_minutes - (hours*60);
                            entry_page.InspectionDuration = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, hours, minutes, 0);
                        }
                        else entry_page.InspectionDuration = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
                    }
                }
            

            // Added only now, so every field above, including any written by FillEntryPageRowEx,
            // is set before the row joins the table.
            rds.EntryPage.AddEntryPageRow(entry_page);

            // Only rows whose __RowStatus is not 3 become persons. The function name comes from
            // the order's accompaniment list by matching FK_Kontrollbegleitung; without a key or a
            // match, Function stays unset.
            foreach (DataRow row in ids.Tables["KontrollbegleitungZuEinstiegsseite"].Select(String.Format("{0} <> 3", "__RowStatus")))
            {
                var entry_person = rds.EntryPagePersons.NewEntryPagePersonsRow();
                entry_person.InspectionOrderID = i_Auftrag.IDKonzertSammelauftrag;
                entry_person.Person = row["BegleitungName"].ToString();
                entry_person.ExtendedFunction = row["FunktionsName"].ToString();
                if (!CompareEx.IsNull(row["FK_Kontrollbegleitung"]))
                {
                    Kontrollbegleitung kontrBegl =
                        i_Auftrag.GetKontrollbegleitungen().FirstOrDefault(ab => ab.ID == (Int32) row["FK_Kontrollbegleitung"]);
                    if (kontrBegl != null)
                        entry_person.Function = kontrBegl.Name;
                }
                rds.EntryPagePersons.AddEntryPagePersonsRow(entry_person);
            }

            //Alternativer CodeVerzeichnis
            if (ids.Tables.Contains("AlternativerCodeCheckliste"))
                foreach (DataRow row in ids.Tables["AlternativerCodeCheckliste"].Select(String.Format("{0} <> 3", "__RowStatus")))
                {
                    // Alternative codes per checklist point, keyed by the point's Guid; FK_CodeArt
                    // is unboxed directly to int, so a null there throws.
                    var entry_PersReisw = rds.ChecklistAltCode.NewChecklistAltCodeRow();
                    entry_PersReisw.ChecklistPointID = (Guid)row["PK_KontrolleCheckListe"];
                    entry_PersReisw.CodeID = (Int32)row["FK_CodeArt"];
                    entry_PersReisw.CodeName = row["CodeName"].ToString();
                    entry_PersReisw.Code = row["Code"].ToString();
                    rds.ChecklistAltCode.AddChecklistAltCodeRow(entry_PersReisw);
                }

            if (ids.Tables.Contains("AlternativerCodeAbweichung"))
                foreach (DataRow row in ids.Tables["AlternativerCodeAbweichung"].Select(String.Format("{0} <> 3", "__RowStatus")))
                {
                    // Same mapping as for checklist points, here keyed by the Guid of the
                    // deviation link.
                    var entry_PersReisw = rds.DeviationAltCode.NewDeviationAltCodeRow();
                    entry_PersReisw.DeviationID = (Guid)row["PK_CheckListeZuAbweichung"];
                    entry_PersReisw.CodeID = (Int32)row["FK_CodeArt"];
                    entry_PersReisw.CodeName = row["CodeName"].ToString();
                    entry_PersReisw.Code = row["Code"].ToString();
                    rds.DeviationAltCode.AddDeviationAltCodeRow(entry_PersReisw);
                }

            if (ids.Tables.Contains("AlternativerCodeMassnahme"))
                foreach (DataRow row in ids.Tables["AlternativerCodeMassnahme"].Select(String.Format("{0} <> 3", "__RowStatus")))
                {
                    // Same mapping again, keyed by the Guid of the measure link.
                    var entry_PersReisw = rds.MeasureAltCode.NewMeasureAltCodeRow();
                    entry_PersReisw.MeasureID = (Guid)row["PK_CheckListeZuAbweichungMassnahme"];
                    entry_PersReisw.CodeID = (Int32)row["FK_CodeArt"];
                    entry_PersReisw.CodeName = row["CodeName"].ToString();
                    entry_PersReisw.Code = row["Code"].ToString();
                    rds.MeasureAltCode.AddMeasureAltCodeRow(entry_PersReisw);
                }

            // CoAuditor is true only when isCoAuditor is non-null and true. The function name is
            // resolved like the inspection accompaniment above, but from the order's audit
            // accompaniments.
            foreach (DataRow row in ids.Tables["AuditbegleitungZuEinstiegsseite"].Select(String.Format("{0} <> 3", "__RowStatus")))
            {
                var entry_page2 = rds.EntryPageAccompaniment.NewEntryPageAccompanimentRow();
                entry_page2.InspectionOrderID = i_Auftrag.IDKonzertSammelauftrag;
                entry_page2.CoAuditor = !row.IsNull("isCoAuditor") && (bool)row["isCoAuditor"];
                entry_page2.Person = row["BegleitungName"].ToString();
                entry_page2.ExtendedFunction = row["FunktionsName"].ToString();
                if (!CompareEx.IsNull(row["FK_Auditbegleitung"]))
                {
                    Auditbegleitung audBegl =
                        i_Auftrag.GetAuditbegleitungen().FirstOrDefault(ab => ab.ID == (Int32) row["FK_Auditbegleitung"]);
                    if (audBegl != null)
                        entry_page2.Function = audBegl.Name;
                }
                rds.EntryPageAccompaniment.AddEntryPageAccompanimentRow(entry_page2);
            }

            // Every top-level checklist point of every inspection starts a depth-first walk at
            // depth 0; AddPoint writes the point, its deviations and then its children.
            foreach (Kontrolle kontrolle in i_Auftrag.Kontrollen)
            {
                foreach (ChecklistPoint point in kontrolle.ChecklistPoints)
                {
                    AddPoint(rds, i_Auftrag, kontrolle, point, 0, fristen);
                }
            }

            // One Sanctions row per entry in the shared list. Dates and the time limit are written
            // only when present, and the unit name only together with a time limit. Text fields
            // fall back to empty strings and Guid keys to Guid.Empty through GetValue.
            foreach (var sanction in fristen)
            {
                var sanctionRow = rds.Sanctions.NewSanctionsRow();
                if (!CompareEx.IsNull(sanction.FaelligAm))
                    sanctionRow.Deadline = GetValue(sanction.FaelligAm, DateTime.Now);
                if (!CompareEx.IsNull(sanction.MaxDatum))
                    sanctionRow.MaxDate = GetValue(sanction.MaxDatum, DateTime.Now);
                if (!CompareEx.IsNull(sanction.Frist))
                {
                    sanctionRow.TimeLimit = GetValue(sanction.Frist, 0);
                    sanctionRow.LimitName = GetValue(sanction.Zeiteinheit, "");
                }
                sanctionRow.InspectionService = GetValue(sanction.Dienstleistung, "");
                sanctionRow.InspectionType = GetValue(sanction.KontrollArt, "");
                if (!CompareEx.IsNull(sanction.Ergebnis))
                    sanctionRow.Result = GetValue(sanction.Ergebnis, "");
                sanctionRow.CriteriaType = GetValue(sanction.KriterienArt, "");
                sanctionRow.CodeCategory = GetValue(sanction.Code_Kategorie, "");
                sanctionRow.Category = GetValue(sanction.Kategorie, "");
                sanctionRow.PointCode = GetValue(sanction.CodeCheckliste, "");
                sanctionRow.PointText = GetValue(sanction.KontrollPunktText, "");
                sanctionRow.DeviationCode = GetValue(sanction.CodeAbweichung, "");
                sanctionRow.DeviationText = GetValue(sanction.AbweichungText, "");
                sanctionRow.MeasureCode = GetValue(sanction.CodeMassnahme, "");
                sanctionRow.MeasureText = GetValue(sanction.MassnahmeText, "");
                sanctionRow.Sanction = GetValue(sanction.Sanktionsstufe, "");
                sanctionRow.Comment = GetValue(sanction.Anmerkung, "");
                sanctionRow.ResponsibleMeasure = GetValue(sanction.FristVerantwortlich, "");
                sanctionRow.Service = GetValue(sanction.Dienstleistung, "");
                sanctionRow.PK_Sanction = GetValue(sanction.PK_FristenManagement, Guid.Empty);
                sanctionRow.MeasureDescription = GetValue(sanction.MassnahmeBeschreibung, "");
                sanctionRow.InspectionOrderID = GetValue(sanction.FK_Konzertsammelauftrag, Guid.Empty);
                sanctionRow.ChecklistName = GetValue(sanction.ChecklistName, "");
                // Each count looks at the whole list, not just this entry, so every sanction row
                // of the same service carries the same four totals.
                sanctionRow.CountMinorNCs = GetNcCount(sanctionRow,fristen, "Minor Non-Compliance");
                sanctionRow.CountMajorNCs = GetNcCount(sanctionRow, fristen, "Major Non-Compliance");
                sanctionRow.CountRecomm = GetNcCount(sanctionRow, fristen, "Recommendation");
                sanctionRow.CountNC = GetNcCount(sanctionRow, fristen, "Non-Compliant");
                if (!CompareEx.IsNull(sanction.FK_Verantwortlichkeit))
                {
                    // The responsibility name is looked up in this entry's own Verantwortlichkeit
                    // list by its foreign key; with no match ResponsibleFunction stays unset.
                    var e_verantwortlichkeit = sanction.Verantwortlichkeit.FirstOrDefault(v => !CompareEx.IsNull(v.PK_Verantwortlichkeit) && (Guid)v.PK_Verantwortlichkeit == (Guid)sanction.FK_Verantwortlichkeit);
                    if (e_verantwortlichkeit != null)
                        sanctionRow.ResponsibleFunction = e_verantwortlichkeit.Verantwortlichkeit;
                }
                sanctionRow.Repetition = sanction.Wiederholung;
                rds.Sanctions.AddSanctionsRow(sanctionRow);                
            }

            //KontrolleZeittabelle
            if (i_Auftrag.m_DataStorage.Dt_KontrollZeitZuEinstiegsSeite != null)
            {
                // The time table comes from the order's storage object rather than the DataSet
                // above and is skipped when it is null. Columns are copied through the string
                // indexer instead of typed properties, so DBNull values pass straight through.
                foreach (DataRow row in i_Auftrag.m_DataStorage.Dt_KontrollZeitZuEinstiegsSeite.Select(String.Format("{0} <> 3", "__RowStatus")))
                {
                    var newRow = rds.InspectionTimes.NewInspectionTimesRow();
                    newRow["Date"] = row["Datum"];
                    newRow["From"] = row["ZeitVon"];
                    newRow["To"] = row["ZeitBis"];
                    newRow["Description"] = row["Beschreibung"];
                    rds.InspectionTimes.AddInspectionTimesRow(newRow);
                }
            }

            //Freie Groups
            if (ids.Tables.Contains("FreieGruppenZuPerson"))
            {
                // Name and main groups fall back to empty strings on DBNull, while FK_Gruppe,
                // FK_ST and AnzeigePersonTab are cast directly and must not be null.
                foreach (DataRow row in
                        ids.Tables["FreieGruppenZuPerson"].Select(String.Format("{0} <> 3", "__RowStatus")))
                {
                    var freeGroupRow = rds.FreeGroups.NewFreeGroupsRow();
                    freeGroupRow.GroupID = (int) row["FK_Gruppe"];
                    freeGroupRow.GroupST = (int) row["FK_ST"];
                    freeGroupRow.Name = row["Name"] == DBNull.Value ? String.Empty : (string) row["Name"];
                    freeGroupRow.MainGroups = row["Hauptgruppen"] == DBNull.Value
                                                  ? String.Empty
                                                  : (String) row["Hauptgruppen"];
                    freeGroupRow.ShowPersonTab = (bool) row["AnzeigePersonTab"];
                    rds.FreeGroups.AddFreeGroupsRow(freeGroupRow);
                }
            }

            return new DataSetReportDatasource(rds);
        }

        /// <summary>
        /// Counts distinct checklist points, by point text and checklist code, among list entries
        /// whose result equals ergebnis and whose service equals the row's Service, with nulls
        /// treated as empty. Example: three "Minor Non-Compliance" entries for one service, two of
        /// them on the same text and code, give 2.
        /// </summary>
        private int GetNcCount(SolneNoReportDatasource.SanctionsRow sanctionRow, SanktionsUndFristenNanagementList fristen, string ergebnis)
        {
            return fristen.Where(
                f =>
                (f.Ergebnis ?? "").ToString() == ergebnis &&
                ((f.Dienstleistung ?? "").ToString()) == (sanctionRow.Service ?? "")).Select(element =>
                                                                                             new
                                                                                                 {
                                                                                                    Text = element.KontrollPunktText,
                                                                                                    CodeChecklist = element.CodeCheckliste
                                                                                                 }
                         ).Distinct().Count();
        }

        /// <summary>
        /// Returns defaultValue when CompareEx.IsNull reports the value as null, otherwise casts it
        /// to T. The cast is an unboxing or reference conversion, so a value of another type throws
        /// InvalidCastException rather than falling back to the default.
        /// </summary>
        private T GetValue<T>(Object value, T defaultValue)
        {
            if (CompareEx.IsNull(value))
                return defaultValue;

            return (T)value;
        }

        /// <summary>
        /// Empty hook for subclasses to write extra entry-page columns; the call in Load shows
        /// which fields are already set when it runs.
        /// </summary>
        protected virtual void FillEntryPageRowEx(DataRow row, Ecert.Onsite.Core.Data.Classes.InspectionOrder order)
        { }

        /// <summary>
        /// Writes one Checklist row for point, then, for points of type Punkt, one Deviation row
        /// per deviation-measure pair, and finally recurses into the children with depth + 1, so
        /// rows are produced in pre-order.
        /// </summary>
        private void AddPoint(SolneNoReportDatasource rds, Ecert.Onsite.Core.Data.Classes.InspectionOrder order, Ecert.Onsite.Core.Data.Classes.Kontrolle kontrolle, Ecert.Onsite.Core.Data.Classes.ChecklistPoint point, int depth, SanktionsUndFristenNanagementList fristen)
        {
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
            row.ChecklistName = point.Kontrolle.LeitfadenNameClean;
            // Sort key built by walking from the point up to its root, prepending each Index
            // padded to four digits. Example: Index 15 under a root with Index 2 yields "0002 0015
            // ", so string sorting reproduces tree order while indexes stay below 10000.
            string n = "";
            for (var p = point; p != null; p = p.Parent)
            {
                int index = p.Index;
                n = index.ToString().PadLeft(4, '0') + " " + n;
            }
            row.Ordering = n;
            // The topmost ancestor supplies the chapter text and its own four-digit chapter key; a
            // root point is its own chapter.
            var pfirst = point;
            while (pfirst.Parent != null)
                pfirst = pfirst.Parent;
            if (pfirst != null)
            {
                row.Chapter = pfirst.Text;
                int index = pfirst.Index;
                row.OrderingChapter = index.ToString().PadLeft(4, '0');
            }
            
            // Runs while the row is still detached, so any new result columns are added to the
            // table before the row joins it.
            SetPointResults(row, point);

            rds.Checklist.AddChecklistRow(row);

            // Subclass hook, called after the row has joined the table and before any deviation
            // rows for the point are written.
            FillChecklistPointRowEx(row, order, kontrolle, point);

            DataTable tblAbweichungen = order.Storage.Dt_KontrolleCheckListeZuAbweichungMassnahme;

            if (point.Type == LeitfadenKnotenType.Punkt)
            {
                // Each deviation-measure pair is matched to the first sanction entry whose FK_ID
                // equals its ID. Without a match the due date and status stay unset; with one, a
                // missing status becomes 0.
                foreach (AbweichungMassnahme abweichungMassnahme in point.LoadAlleAbweichungMassnahmen(tblAbweichungen))
                {
                    SolneNoReportDatasource.DeviationRow deviationRow = rds.Deviation.NewDeviationRow();
                    SanktionUndFristenManagement sanctionDeviation = fristen.FirstOrDefault(f => !CompareEx.IsNull(f.FK_ID) && (Guid)f.FK_ID == abweichungMassnahme.ID);
                    deviationRow.ChecklistPointID = point.ID;
                    deviationRow.DeviationID = abweichungMassnahme.AbweichungID;
                    deviationRow.MeasureID = abweichungMassnahme.MassnahmeID;
                    deviationRow.CodeDeviation = abweichungMassnahme.AbweichungCode;
                    deviationRow.Deviation = abweichungMassnahme.AbweichungText;
                    // Selected is held as an integer flag, and only the value 1 counts as
                    // selected.
                    deviationRow.Selected = abweichungMassnahme.Selected == 1;
                    deviationRow.Sanction = abweichungMassnahme.SanktionsStufe;
                    deviationRow.CodeMeasure = abweichungMassnahme.MassnahmeCode;
                    deviationRow.Measure = abweichungMassnahme.MassnahmeText;
                    deviationRow.Repetition = abweichungMassnahme.Wiederholung;
                    deviationRow.TimeLimit = abweichungMassnahme.Frist;
                    deviationRow.LimitName = abweichungMassnahme.Zeiteinheit;
                    if (sanctionDeviation != null)
                    {
                        if (!CompareEx.IsNull(sanctionDeviation.FaelligAm))
                            deviationRow.DateDeviation = GetValue(sanctionDeviation.FaelligAm, DateTime.Now);
                        deviationRow.DeviationStatusID = GetValue(sanctionDeviation.FK_FristStatus, 0);
                    }
                    // MaxDate comes from the deviation itself, not from the sanction entry, and is
                    // set only when it has a value.
                    if (abweichungMassnahme.MaxDatum.HasValue)
                    {
                        deviationRow.MaxDate = abweichungMassnahme.MaxDatum.GetValueOrDefault();
                    }
                    deviationRow.Function = abweichungMassnahme.Kontrollbegleitung;
                    deviationRow.Comment = abweichungMassnahme.Anmerkung;
                    deviationRow.ResultID = abweichungMassnahme.FK_StKontrollErgebnis;
                    rds.Deviation.AddDeviationRow(deviationRow);
                }
            }

            // Children follow after the point's own deviations, one level deeper.
            foreach (ChecklistPoint cp in point.ChecklistPoints)
                AddPoint(rds, order,kontrolle, cp, depth + 1, fristen);
        }

        protected virtual void FillChecklistPointRowEx(DataRow row, Ecert.Onsite.Core.Data.Classes.InspectionOrder order, Ecert.Onsite.Core.Data.Classes.Kontrolle kontrolle, Ecert.Onsite.Core.Data.Classes.ChecklistPoint point)
        { }

        /// <summary>
        /// Override to supply a derived dataset type; Load fills whatever instance this returns.
        /// </summary>
        protected virtual SolneNoReportDatasource CreateDatasource()
        {
            return new SolneNoReportDatasource();
        }

        /// <summary>
        /// Adds a bool column named "Result_" plus the result's ColName, defaulting to false, to
        /// the whole Checklist table the first time that name appears on any point, so the table's
        /// columns grow as points are processed. Only the column of ResultKO is then set to true on
        /// this row, and none when ResultKO is null.
        /// </summary>
        protected virtual void SetPointResults(SolneNoReportDatasource.ChecklistRow row, Ecert.Onsite.Core.Data.Classes.ChecklistPoint point)
        {
            foreach (ChecklistPointResult result in point.Results)
            {
                if (!row.Table.Columns.Contains("Result_" + result.ColName))
                {
                    row.Table.Columns.Add("Result_" + result.ColName, typeof(bool)).DefaultValue = false;
                }
            }

            if (point.ResultKO != null)
            {
                row["Result_" + point.ResultKO.ColName] = true;
            }
        }
    }
}
