/*
 * Builds a report data source from one inspection order by copying its fields, child collections
 * and raw storage tables into the tables of a typed dataset. Load writes the entry page row, the
 * persons, accompaniment, alternative code, sanction, inspection time and free group tables. It
 * walks each inspection's checklist tree through the recursive AddPoint, which writes one
 * checklist row per node and deviation rows under category nodes. The deadline/sanction list is
 * fetched once and shared by the deviation lookup and the Sanctions table. Derived classes can
 * change the output through the virtual hooks CreateDatasource, FillEntryPageRowEx,
 * FillChecklistPointRowEx and SetPointResults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Ecert.Onsite.Core.Services.Reporting;
using Ecert.Onsite.Core.Data.Classes;
using ValnoVio.eCInterfaces.Checkliste;

namespace Ecert.Onsite.Modules.InspectionOrder.ReportDatasources
{
    /// <summary>
    /// Stateless between calls: every table is filled in a fresh dataset from CreateDatasource, so
    /// one instance can serve several orders one after another.
    /// </summary>
    public class DefaultReportDatasourceLoader : IReportDatasourceLoader
    {
        #region IReportDatasourceLoader Members

        /// <summary>
        /// The argument must be an InspectionOrder whose Storage is a DataSetStorage, or the casts
        /// throw InvalidCastException. The result wraps the filled typed dataset.
        /// </summary>
        public IReportDatasource Load(object datasource)
        {
            Ecert.Onsite.Core.Data.Classes.InspectionOrder order = (Ecert.Onsite.Core.Data.Classes.InspectionOrder)datasource;
            // The raw DataSet is read directly for tables that the order object does not expose as
            // collections.
            DataSet ds = ((ValnoVio.Shared.DataSetStorage)order.Storage).Data;
            DefaultReportDatasource rds = this.CreateDatasource();
            // Fetched once so AddPoint can match each deviation/measure to its deadline entry, and
            // so the Sanctions table below uses the same entries.
            SanktionsUndFristenNanagementList fristen = order.GetSanktionsUndFristenManagement(false);
            DefaultReportDatasource.EntryPageRow row = rds.EntryPage.NewEntryPageRow();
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
            // Contact fields are coalesced to empty strings, so a missing value yields "" in these
            // columns rather than a null assignment.
            row.InspectedClientEMail = order.CustomerEMail ?? "";
            row.InspectedClientPhone = order.CustomerPhone ?? "";
            row.InspectedClientMobile = order.CustomerMobile ?? "";
            row.InspectedClientHomepage = order.CustomerHomepage ?? "";

            // The planned date is written only when present; otherwise the column keeps whatever
            // value a new row has.
            if ( order.PlannedDate != null)
                row.PlannedDate = order.PlannedDate.Value;

            // The hook runs before Regulations, InspectionTypes and the from/to/duration fields
            // are set, so an override cannot read those yet, and any value it writes to them is
            // overwritten below.
            FillEntryPageRowEx(row, order);

            //Verordnungen aller Kontrollen zusammensetzen
            StringBuilder verordnungen = new StringBuilder();
            // Distinct inspection types are joined with ", ", and the trailing separator is cut
            // below. For types "A", "B", "A" the result is "A, B".
            StringBuilder kontrollarten = new StringBuilder();
            foreach (Kontrolle kontrolle in order.Kontrollen)
            {
                if (!string.IsNullOrEmpty(kontrolle.Verordnung))
                {
                    verordnungen.Append(kontrolle.Verordnung).Append(System.Environment.NewLine);
                }
                // The duplicate test is a substring search over the text built so far, so a type
                // is skipped whenever its text already occurs anywhere in the list.
                if (!string.IsNullOrEmpty(kontrolle.KontrollArt) && !kontrollarten.ToString().Contains(kontrolle.KontrollArt))
                {
                    kontrollarten.Append(kontrolle.KontrollArt).Append(", ");
                }
            }
            if (verordnungen.Length > 0)
            {
                // Drops the last two characters, i.e. the separator appended after the final
                // regulation.
                verordnungen.Remove(verordnungen.Length - 2, 2);
            }
            if (kontrollarten.Length > 0)
            {
                kontrollarten.Remove(kontrollarten.Length - 2, 2);
            }
            row.Regulations = verordnungen.ToString();
            row.InspectionTypes = kontrollarten.ToString();

            if (order.KontrolleVon != null)
            {
                row.InspectionFrom = order.KontrolleVon.GetValueOrDefault();
            }

            if (order.KontrolleVonZeit != null)
            {
                // Only the time-of-day part of the stored DateTime is kept for the time columns.
                row.InspectionFromTime = order.KontrolleVonZeit.GetValueOrDefault().TimeOfDay;
            }

            if (order.KontrolleBis != null)
            {
                row.InspectionTo = order.KontrolleBis.GetValueOrDefault();
            }

            if (order.KontrolleBisZeit != null)
            {
                row.InspectionToTime = order.KontrolleBisZeit.GetValueOrDefault().TimeOfDay;
            }

            // A duration is computed only when all four values exist and start and end fall on the
            // same calendar date; otherwise InspectionDuration is left unset.
            if (order.KontrolleVon != null && order.KontrolleBis != null && order.KontrolleVonZeit != null && order.KontrolleBisZeit != null)
            {
                if (order.KontrolleVon.Value.Date == order.KontrolleBis.Value.Date)
                {
                    // Both times are moved onto today's date so they can be compared by time of
                    // day alone.
                    DateTime from = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, order.KontrolleVonZeit.Value.Hour, order.KontrolleVonZeit.Value.Minute, order.KontrolleVonZeit.Value.Second);
                    DateTime to = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, order.KontrolleBisZeit.Value.Hour, order.KontrolleBisZeit.Value.Minute, order.KontrolleBisZeit.Value.Second);
                    // Seconds count in this comparison but not in the arithmetic below: 08:15:30
                    // to 08:15:45 passes the test and gives a duration of 00:00.
                    if (from < to && from.Date == to.Date)
                    {
                        // Example: 08:15 to 10:40 gives (10-8)*60 + 40 - 15 = 145 minutes, so
                        // hours = 2, minuteRest = 25, stored as 02:25 on today's date.
                        int minutes = ((to.Hour - from.Hour) * 60) + to.Minute - from.Minute;
                        int hours = minutes / 60;
                        int minuteRest = minutes - (hours * 60);
                        row.InspectionDuration = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, hours, minuteRest, 0);
                    }
                    else
                        row.InspectionDuration = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
                }
            }
            // The row is added only after all its columns are filled, which makes the entry page a
            // single row per order.
            rds.EntryPage.AddEntryPageRow(row);

            //Personennamen
            foreach (DataRow dr in ds.Tables["KontrollbegleitungZuEinstiegsseite"].Select(string.Format("{0} <> 3", "__RowStatus")))
            {
                DefaultReportDatasource.EntryPagePersonsRow rowP = rds.EntryPagePersons.NewEntryPagePersonsRow();
                rowP.InspectionOrderID = order.IDKonzertSammelauftrag;
                rowP.Person = dr["BegleitungName"].ToString();
                rowP.ExtendedFunction = dr["FunktionsName"].ToString();
                // Function stays unset when the foreign key is null or no matching accompaniment
                // is found. ExtendedFunction always comes from the raw FunktionsName column.
                if (!(Midetec.Core.CompareEx.IsNull(dr["FK_Kontrollbegleitung"])))
                {
                    Kontrollbegleitung kontrollbegleitung = order.GetKontrollbegleitungen().FirstOrDefault(ab => ab.ID == (int)dr["FK_Kontrollbegleitung"]);
                    if (kontrollbegleitung != null)
                    {
                        rowP.Function = kontrollbegleitung.Name;
                    }
                }

                rds.EntryPagePersons.AddEntryPagePersonsRow(rowP);
            }
            
            //Alternative Codes
            if (ds.Tables.Contains("AlternativerCodeCheckliste"))
            {
                foreach (DataRow dr in ds.Tables["AlternativerCodeCheckliste"].Select(string.Format("{0} <> 3", "__RowStatus")))
                {
                    DefaultReportDatasource.ChecklistAltCodeRow rowConf = rds.ChecklistAltCode.NewChecklistAltCodeRow();
                    // The key and code type columns are cast directly, so rows with null in them
                    // would throw InvalidCastException.
                    rowConf.ChecklistPointID = (Guid)dr["PK_KontrolleCheckListe"];
                    rowConf.CodeID = (int)dr["FK_CodeArt"];
                    rowConf.CodeName = dr["CodeName"].ToString();
                    rowConf.Code = dr["Code"].ToString();
                    rds.ChecklistAltCode.AddChecklistAltCodeRow(rowConf);
                }
            }

            if (ds.Tables.Contains("AlternativerCodeAbweichung"))
            {
                foreach (DataRow dr in ds.Tables["AlternativerCodeAbweichung"].Select(string.Format("{0} <> 3", "__RowStatus")))
                {
                    DefaultReportDatasource.DeviationAltCodeRow rowConf = rds.DeviationAltCode.NewDeviationAltCodeRow();
                    rowConf.DeviationID = (Guid)dr["PK_CheckListeZuAbweichung"];
                    rowConf.CodeID = (int)dr["FK_CodeArt"];
                    rowConf.CodeName = dr["CodeName"].ToString();
                    rowConf.Code = dr["Code"].ToString();
                    rds.DeviationAltCode.AddDeviationAltCodeRow(rowConf);
                }
            }

            if (ds.Tables.Contains("AlternativerCodeMassnahme"))
            {
                foreach (DataRow dr in ds.Tables["AlternativerCodeMassnahme"].Select(string.Format("{0} <> 3", "__RowStatus")))
                {
                    DefaultReportDatasource.MeasureAltCodeRow rowConf = rds.MeasureAltCode.NewMeasureAltCodeRow();
                    rowConf.MeasureID = (Guid)dr["PK_CheckListeZuAbweichungMassnahme"];
                    rowConf.CodeID = (int)dr["FK_CodeArt"];
                    rowConf.CodeName = dr["CodeName"].ToString();
                    rowConf.Code = dr["Code"].ToString();
                    rds.MeasureAltCode.AddMeasureAltCodeRow(rowConf);
                }
            }

            //Auditbegleitung
            foreach (DataRow dr in ds.Tables["AuditbegleitungZuEinstiegsseite"].Select(string.Format("{0} <> 3", "__RowStatus")))
            {
                DefaultReportDatasource.EntryPageAccompanimentRow rowP = rds.EntryPageAccompaniment.NewEntryPageAccompanimentRow();
                rowP.InspectionOrderID = order.IDKonzertSammelauftrag;
                // A null isCoAuditor counts as false.
                rowP.CoAuditor = (!(dr.IsNull("isCoAuditor")) && ((bool)dr["isCoAuditor"]));
                rowP.Person = dr["BegleitungName"].ToString();
                rowP.ExtendedFunction = dr["FunktionsName"].ToString();
                if (!(Midetec.Core.CompareEx.IsNull(dr["FK_Auditbegleitung"])))
                {
                    Auditbegleitung auditbegleitung = order.GetAuditbegleitungen().FirstOrDefault(ab => ab.ID == (int)dr["FK_Auditbegleitung"]);
                    if (auditbegleitung != null)
                    {
                        rowP.Function = auditbegleitung.Name;
                    }
                }

                rds.EntryPageAccompaniment.AddEntryPageAccompanimentRow(rowP);
            }

            //Checklistenpunkte einlesen
            foreach (Kontrolle kontrolle in order.Kontrollen)
            {
                foreach (ChecklistPoint point in kontrolle.ChecklistPoints)
                {
                    AddPoint(rds, order, kontrolle, point, 0, fristen);
                }
            }

            //Fristen
            foreach (SanktionUndFristenManagement sanction in fristen)
            {
                DefaultReportDatasource.SanctionsRow row2 = rds.Sanctions.NewSanctionsRow();
                // Each nullable field is checked before GetValue, so a null leaves the column
                // unset instead of writing the fallback (such as DateTime.Now).
                if (!Midetec.Core.CompareEx.IsNull(sanction.FaelligAm))
                    row2.Deadline = GetValue<DateTime>(sanction.FaelligAm, DateTime.Now);
                if (!Midetec.Core.CompareEx.IsNull(sanction.MaxDatum))
                    row2.MaxDate = GetValue<DateTime>(sanction.MaxDatum, DateTime.Now);
                // LimitName is written only together with a non-null time limit.
                if (!Midetec.Core.CompareEx.IsNull(sanction.Frist))
                {
                    row2.TimeLimit = GetValue<int>(sanction.Frist, 0);
                    row2.LimitName = GetValue<string>(sanction.Zeiteinheit, "");
                }
                row2.InspectionService = GetValue<string>(sanction.Dienstleistung, "");
                row2.InspectionType = GetValue<string>(sanction.KontrollArt, "");
                if (!Midetec.Core.CompareEx.IsNull(sanction.Ergebnis))
                    row2.Result = GetValue<string>(sanction.Ergebnis, "");
                row2.CriteriaType = GetValue<string>(sanction.KriterienArt, "");
                row2.CodeCategory = GetValue<string>(sanction.Code_Kategorie, "");
                row2.Category = GetValue<string>(sanction.Kategorie, "");
                row2.PointCode = GetValue<string>(sanction.CodeCheckliste, "");
                row2.PointText = GetValue<string>(sanction.KontrollPunktText, "");
                row2.DeviationCode = GetValue<string>(sanction.CodeAbweichung, "");
                row2.DeviationText = GetValue<string>(sanction.AbweichungText, "");
                row2.MeasureCode = GetValue<string>(sanction.CodeMassnahme, "");
                row2.MeasureText = GetValue<string>(sanction.MassnahmeText, "");
                row2.Sanction = GetValue<string>(sanction.Sanktionsstufe, "");
                row2.Comment = GetValue<string>(sanction.Anmerkung, "");
                row2.ResponsibleMeasure = GetValue<string>(sanction.FristVerantwortlich, "");
                if (!Midetec.Core.CompareEx.IsNull(sanction.FK_Verantwortlichkeit))
                {
                    // The responsible function is the Verantwortlichkeit entry whose non-null key
                    // equals the sanction's foreign key. Both sides are unboxed as Guid, and the
                    // first match wins.
                    FMVerantwortlichkeit respMasFix = sanction.Verantwortlichkeit.FirstOrDefault(v => !Midetec.Core.CompareEx.IsNull(v.PK_Verantwortlichkeit) && (Guid)v.PK_Verantwortlichkeit == (Guid)sanction.FK_Verantwortlichkeit);
                    if (respMasFix != null)
                    {
                        row2.ResponsibleFunction = respMasFix.Verantwortlichkeit;
                    }
                }
                // Wiederholung is copied unconditionally, without a null check.
                row2.Repetition = sanction.Wiederholung;
                rds.Sanctions.AddSanctionsRow(row2);
            }

            //Kontrollzeiten
            if(order.m_DataStorage.Dt_KontrollZeitZuEinstiegsSeite != null)
            foreach (DataRow dr in order.m_DataStorage.Dt_KontrollZeitZuEinstiegsSeite.Select(string.Format("{0} <> 3", "__RowStatus")))
            {
                DefaultReportDatasource.InspectionTimesRow rowP = rds.InspectionTimes.NewInspectionTimesRow();
                // Copied through the untyped indexer, so DBNull values pass through unchanged.
                rowP["Date"] = dr["Datum"];
                rowP["From"] = dr["ZeitVon"];
                rowP["To"] = dr["ZeitBis"];
                rowP["Description"] = dr["Beschreibung"];
                rds.InspectionTimes.AddInspectionTimesRow(rowP);
            }

            //Freie Gruppen
            if (ds.Tables.Contains("FreieGruppenZuPerson"))
            {
                foreach (DataRow dr in ds.Tables["FreieGruppenZuPerson"].Select(string.Format("{0} <> 3", "__RowStatus")))
                {
                    DefaultReportDatasource.FreeGroupsRow rowFreeGroups = rds.FreeGroups.NewFreeGroupsRow();
                    rowFreeGroups.GroupID = (int)dr["FK_Gruppe"];
                    rowFreeGroups.GroupST = (int)dr["FK_ST"];
                    // Name and Hauptgruppen map DBNull to an empty string. The group, ST and tab
                    // flag columns are cast directly, so they must be non-null.
                    rowFreeGroups.Name = dr["Name"] == DBNull.Value ? string.Empty : (string)dr["Name"];
                    rowFreeGroups.MainGroups = dr["Hauptgruppen"] == DBNull.Value ? string.Empty : (string)dr["Hauptgruppen"];
                    rowFreeGroups.ShowPersonTab = (bool) dr["AnzeigePersonTab"];
                    rds.FreeGroups.AddFreeGroupsRow(rowFreeGroups);
                }
            }

            

            // Callers receive the typed dataset behind the IReportDatasource interface.
            return new DataSetReportDatasource(rds);
        }

        #endregion

        /// <summary>
        /// Returns defaultValue when CompareEx.IsNull reports the value as null; otherwise it
        /// unboxes. A boxed value of a different type (for example a long for T = int) throws
        /// InvalidCastException.
        /// </summary>
        private T GetValue<T>(object value, T defaultValue)
        {
            if (Midetec.Core.CompareEx.IsNull(value))
                return defaultValue;
            else
                return (T)value;
        }

        /// <summary>
        /// Hook for derived classes to add information from special columns contained in EntryPage table.
        /// </summary>
        /// <param name="row"></param>
        /// <param name="order"></param>
        protected virtual void FillEntryPageRowEx(DataRow row, Ecert.Onsite.Core.Data.Classes.InspectionOrder order)
        {
        }

        /// <summary>
        /// Hook for derived classes to add information from special columns contained in Checklist table.
        /// </summary>
        /// <param name="row"></param>
        /// <param name="order"></param>
        /// <param name="kontrolle"></param>
        /// <param name="point"></param>
        protected virtual void FillChecklistPointRowEx(DataRow row, Ecert.Onsite.Core.Data.Classes.InspectionOrder order, Kontrolle kontrolle, ChecklistPoint point)
        {
        }

        /// <summary>
        /// Hook for derived classes create a custom DefaultReportDataSource implementation.
        /// </summary>
        /// <returns></returns>
        protected virtual DefaultReportDatasource CreateDatasource()
        {
            // Load calls this first, so an override must return a dataset with every table and
            // column Load writes.
            return new DefaultReportDatasource();
        }

        /// <summary>
        /// Writes the row for one checklist node, then the node's deviation rows when it is a
        /// category, then its children at depth + 1. Parents therefore always precede their
        /// descendants in the Checklist table.
        /// </summary>
        private void AddPoint(DefaultReportDatasource rds, Ecert.Onsite.Core.Data.Classes.InspectionOrder order, Kontrolle kontrolle, ChecklistPoint point, int depth, SanktionsUndFristenNanagementList fristen)
        {
            DefaultReportDatasource.ChecklistRow rowP = rds.Checklist.NewChecklistRow();
            rowP.InspectionOrderID = order.IDKonzertSammelauftrag;

            // The service name and not-inspected flag come from the inspection passed in. Type and
            // regulation are read through the point's own Kontrolle reference.
            rowP.InspectionService = kontrolle.Name;
            rowP.NotInspected = kontrolle.NichtKontrolliert;

            rowP.Type = (int)point.Type;
            rowP.Depth = depth;
            rowP.Code = point.Code;
            rowP.Text = point.Text;
            rowP.Name = point.Bezeichnung;
            rowP.Description = point.Beschreibung;
            rowP.Comment = point.Anmerkung;
            rowP.InspectionType = point.Kontrolle.KontrollArt;
            rowP.Regulation = point.Kontrolle.Verordnung;

            rowP.ChecklistPointID = point.ID;
            rowP.Criteria = point.Kriterienart;
            rowP.NameChecklist = point.Kontrolle.ChecklistName;

            string order_value = "";
            // Builds a sort key from the root down, prepending each index padded to four digits. A
            // point at index 2 under a parent at index 1 under a root at index 3 gives "0003 0001
            // 0002 ", with a trailing space.
            ChecklistPoint cp = point;
            while (cp != null)
            {
                int index = cp.Index;

                // PadLeft never truncates, so an index above 9999 widens its segment and the keys
                // no longer line up.
                order_value = index.ToString().PadLeft(4, '0') + " " + order_value;
                cp = cp.Parent;
            }
            rowP.Ordering = order_value;

            //chapter
            cp = point;
            // Climbs to the root so every row carries its top-level chapter text and that
            // chapter's padded index, e.g. root index 7 gives "0007".
            while (cp.Parent != null)
            {
                cp = cp.Parent;
            }

            if (cp != null)
            {
                rowP.Chapter = cp.Text;
                int index3 = cp.Index;
                rowP.OrderingChapter = index3.ToString().PadLeft(4, '0');
            }

            // Result columns are added and set before the row joins the table.
            SetPointResults(rowP, point);
            rds.Checklist.AddChecklistRow(rowP);

            // Unlike the entry page hook, this one runs after the row is added, so an override
            // edits a row already in the Checklist table.
            FillChecklistPointRowEx(rowP, order, kontrolle, point);

            DataTable dt = order.Storage.Dt_KontrolleCheckListeZuAbweichungMassnahme;
            // Only category nodes produce deviation rows; all other node types add just their
            // checklist row.
            if (point.Type == LeitfadenKnotenType.kategorie)
            {
               
                List<AbweichungMassnahme> loadAbweichungMassnahmen = point.LoadAlleAbweichungMassnahmen(dt).ToList();
                foreach (AbweichungMassnahme abweichungMassnahme in loadAbweichungMassnahmen)
                {
                    DefaultReportDatasource.DeviationRow rowA = rds.Deviation.NewDeviationRow();

                    // The deadline entry belongs to this deviation/measure when its FK_ID, unboxed
                    // as Guid, equals the measure's ID; the first match is used.
                    SanktionUndFristenManagement fristMan = fristen.FirstOrDefault(f => !Midetec.Core.CompareEx.IsNull(f.FK_ID) && (Guid)f.FK_ID == abweichungMassnahme.ID);

                    rowA.ChecklistPointID = point.ID;
                    rowA.DeviationID = abweichungMassnahme.AbweichungID;
                    rowA.MeasureID = abweichungMassnahme.MassnahmeID;
                    rowA.CodeDeviation = abweichungMassnahme.AbweichungCode;
                    rowA.Deviation = abweichungMassnahme.AbweichungText;
                    // Selected is stored as a number in the source and maps to true only when it
                    // equals 1.
                    rowA.Selected = abweichungMassnahme.Selected == 1;
                    rowA.Sanction = abweichungMassnahme.SanktionsStufe;
                    rowA.CodeMeasure = abweichungMassnahme.MassnahmeCode;
                    rowA.Measure = abweichungMassnahme.MassnahmeText;
                    rowA.Repetition = abweichungMassnahme.Wiederholung;
                    rowA.TimeLimit = abweichungMassnahme.Frist;
                    rowA.LimitName = abweichungMassnahme.Zeiteinheit;
                    if (fristMan != null)
                    {
                        if (!Midetec.Core.CompareEx.IsNull(fristMan.FaelligAm))
                            rowA.DateDeviation = GetValue<DateTime>(fristMan.FaelligAm, DateTime.Now);
                        // With a matching deadline entry but a null status key, the status ID
                        // becomes 0.
                        rowA.DeviationStatusID = GetValue<int>(fristMan.FK_FristStatus, 0);
                    }
                    // MaxDate is taken from the deviation itself, not the deadline entry, and only
                    // when it has a value.
                    if (abweichungMassnahme.MaxDatum.HasValue)
                        rowA.MaxDate = abweichungMassnahme.MaxDatum.GetValueOrDefault();
                    rowA.Function = abweichungMassnahme.Kontrollbegleitung;
                    rowA.Comment = abweichungMassnahme.Anmerkung;
                    rowA.ResultID = abweichungMassnahme.FK_StKontrollErgebnis;

                    rds.Deviation.AddDeviationRow(rowA);
                }
            }

            
            // Recursion depth follows the tree height, and each child keeps the same inspection
            // and deadline list.
            foreach (ChecklistPoint child in point.ChecklistPoints)
            {
                AddPoint(rds, order, kontrolle, child, depth + 1, fristen);
            }
        }

        /// <summary>
        /// For each result of the point, adds a bool column "Result_" + ColName (default false) to
        /// the shared Checklist table unless it already exists. The columns are therefore the union
        /// over all points processed so far.
        /// </summary>
        protected virtual void SetPointResults(DefaultReportDatasource.ChecklistRow row, ChecklistPoint point)
        {
            foreach (ChecklistPointResult result in point.Results)
            {
                if (!row.Table.Columns.Contains("Result_" + result.ColName))
                {
                    DataColumn col = row.Table.Columns.Add("Result_" + result.ColName, typeof(bool));
                    col.DefaultValue = false;
                }
            }
            // Only the KO result's column is set true; the other result columns keep their
            // default. A point with no KO result sets nothing.
            if (point.ResultKO != null)
                row["Result_" + point.ResultKO.ColName] = true;
            
        }

        /// <summary>
        /// Walks from the point up to the root, decrementing depth at each step, so for a point at
        /// depth 2 the parent fills Code_1/Name_1/Text_1 and the grandparent fills
        /// Code_0/Name_0/Text_0.
        /// </summary>
        private void SetParentPointFields(DefaultReportDatasource.ChecklistRow row, ChecklistPoint point, int depth)
        {
            while (point.Parent != null)
            {
                point = point.Parent;
                depth--;
                // Only Code_n is checked, and the three columns for a level are always added
                // together.
                if (!row.Table.Columns.Contains("Code_" + depth.ToString()))
                {
                    row.Table.Columns.Add("Code_" + depth.ToString(), typeof(string));
                    row.Table.Columns.Add("Name_" + depth.ToString(), typeof(string));
                    row.Table.Columns.Add("Text_" + depth.ToString(), typeof(string));
                }
                row["Code_" + depth.ToString()] = point.Code;
                row["Name_" + depth.ToString()] = point.Bezeichnung;
                row["Text_" + depth.ToString()] = point.Text;
            }
        }
    }
}
