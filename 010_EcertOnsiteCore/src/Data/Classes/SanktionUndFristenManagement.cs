/*
 * Wraps one deadline and sanction row, reading and writing it column by column through the
 * DataRowContainer helpers, with Get and Set as the untyped path. Choice lists, the responsible
 * parties and the level and model tables all come from the owning InspectionOrder, so
 * m_inspectionOrder must be set for those members and for Save. The level view is built once from
 * a copy of the order's table and is narrowed to the current model by FilterStufen, which
 * SanktionsStufeModellChange calls after each model change. The usual order is to set values, call
 * SyncFristen to copy the deadline to the linked deviation, then call Save. A read-only entry, as
 * every historic one starts out, turns SyncFristen and Save into no-ops.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ValnoVio.Shared;

namespace Ecert.Onsite.Core.Data.Classes
{
    /// <summary>
    /// One entry of the offline deadline and sanction management: a row of the
    /// SanktionUndFristenManagement table (or of FristenManagementHist for earlier entries), read
    /// and written column by column. Values stay untyped objects as the table holds them, so an
    /// empty column reads DBNull and assigning null clears it. A historic entry is read-only.
    /// </summary>
    public class SanktionUndFristenManagement : DataRowContainer
    {
        /// <summary>
        /// Owning order: the source of the lookup lists, the Storage tables and the file save. The
        /// constructor takes it as given, and every lookup property and Save dereference it.
        /// </summary>
        private readonly InspectionOrder m_inspectionOrder;
        /// <summary>
        /// Deviation that SyncFristen copies the deadline to; it may be null, and SyncFristen then
        /// does nothing.
        /// </summary>
        private readonly AbweichungMassnahme m_abweichung;
        /// <summary>
        /// Last list handed out by FMKontrollArten; each read passes it back to GetFMKontrollArten
        /// and stores whatever that returns.
        /// </summary>
        private List<FMKontrollArten> m_kontrollArten;
        /// <summary>
        /// Built lazily by FMSanktionsStufe over a copy of the level table, then kept for the
        /// entry's lifetime. Later changes to the storage table therefore do not show up in it.
        /// </summary>
        private DataView m_stufen;

        public SanktionUndFristenManagement(InspectionOrder inspectionOrder, DataRow row, bool isHist, AbweichungMassnahme abweichung)
            : base(row)
        {
            this.m_inspectionOrder = inspectionOrder;
            this.m_abweichung = abweichung;
            // IsHist is set only here, so it stays true even when _IsReadOnly is cleared later.
            this.IsHist = isHist;
            // A historic entry is locked from the start, while a current one passes false.
            this.SetReadOnly(isHist);
        }

        /// <summary>
        /// Due date from a start date and a period: T days, W weeks, M months, J years. Any other
        /// unit leaves the start date.
        /// </summary>
        public static DateTime CalcFaelligAm(DateTime fristVon, int frist, string zeiteinheit)
        {
            // Matching is exact and case-sensitive, so "t", an empty string or null all fall to
            // the default branch and return fristVon unchanged.
            switch (zeiteinheit)
            {
                case "T":
                    return fristVon.AddDays(frist);
                case "W":
                    // Weeks become days, so frist 3 with unit "W" adds 21 days; a negative frist
                    // moves the date backwards.
                    return fristVon.AddDays(frist * 7);
                case "M":
                    // AddMonths clamps to the month's last day, so 31 January plus 1 "M" gives the
                    // end of February.
                    return fristVon.AddMonths(frist);
                case "J":
                    // AddYears from 29 February into a non-leap year lands on 28 February.
                    return fristVon.AddYears(frist);
                default:
                    return fristVon;
            }
        }

        public bool IsHist { get; private set; }

        /// <summary>
        /// While set, no value is written and Save does nothing.
        /// </summary>
        public bool _IsReadOnly
        {
            // Reads the base field directly, but the setter goes through SetReadOnly so the base
            // class applies the change itself.
            get { return this.isReadOnly; }
            set { this.SetReadOnly(value); }
        }

        private object Get(string name)
        {
            // DBNull.Value is the fallback handed to GetValue, matching what a DataRow holds for
            // an empty column. Callers therefore test with "is Guid" or "is DateTime" rather than
            // against null.
            return GetValue<object>(name, DBNull.Value);
        }

        private void Set(string name, object value)
        {
            SetValue<object>(name, value);
        }

        #region keys
        /// <summary>
        /// There is no setter: the key belongs to whoever created the row.
        /// </summary>
        public object PK_FristenManagement { get { return Get("PK_FristenManagement"); } }
        public object ID_Fristenmanagement { get { return Get("ID_Fristenmanagement"); } set { Set("ID_Fristenmanagement", value); } }
        public object FK_ID { get { return Get("FK_ID"); } set { Set("FK_ID", value); } }
        public object FK_Person { get { return Get("FK_Person"); } set { Set("FK_Person", value); } }
        public object FK_Konzertsammelauftrag { get { return Get("FK_Konzertsammelauftrag"); } set { Set("FK_Konzertsammelauftrag", value); } }
        public object FK_KonZertDienstleistung { get { return Get("FK_KonZertDienstleistung"); } set { Set("FK_KonZertDienstleistung", value); } }
        public object FK_KontrollArt { get { return Get("FK_KontrollArt"); } set { Set("FK_KontrollArt", value); } }
        /// <summary>
        /// Holds eRMKontrollModus values; offline entries use Manuell.
        /// </summary>
        public object FK_KontrollModus { get { return Get("FK_KontrollModus"); } set { Set("FK_KontrollModus", value); } }
        /// <summary>
        /// Holds an EntityEnums.FK_TYPE value, FM_Aktiv or FM_Person.
        /// </summary>
        public object FK_Art { get { return Get("FK_Art"); } set { Set("FK_Art", value); } }
        public object FK_Fristart { get { return Get("FK_Fristart"); } set { Set("FK_Fristart", value); } }
        /// <summary>
        /// Holds eRMStatus keys such as Pending or Done.
        /// </summary>
        public object FK_FristStatus { get { return Get("FK_FristStatus"); } set { Set("FK_FristStatus", value); } }
        public object FK_AbweichungKategorie { get { return Get("FK_AbweichungKategorie"); } set { Set("FK_AbweichungKategorie", value); } }
        /// <summary>
        /// The lookups below treat any non-Guid value, DBNull included, as no level chosen.
        /// </summary>
        public object FK_Sanktionsstufe { get { return Get("FK_Sanktionsstufe"); } set { Set("FK_Sanktionsstufe", value); } }
        /// <summary>
        /// Change this through SanktionsStufeModellChange. A direct assignment leaves m_stufen
        /// filtered by the old model and keeps a level that may not belong to the new one.
        /// </summary>
        public object FK_SanktionsstufenModell { get { return Get("FK_SanktionsstufenModell"); } set { Set("FK_SanktionsstufenModell", value); } }
        public object FK_Verantwortlichkeit { get { return Get("FK_Verantwortlichkeit"); } set { Set("FK_Verantwortlichkeit", value); } }
        public object FK_PersonVerantwortlich { get { return Get("FK_PersonVerantwortlich"); } set { Set("FK_PersonVerantwortlich", value); } }
        public object FK_Funktion { get { return Get("FK_Funktion"); } set { Set("FK_Funktion", value); } }
        public object FK_Info1 { get { return Get("FK_Info1"); } set { Set("FK_Info1", value); } }
        public object FK_Info2 { get { return Get("FK_Info2"); } set { Set("FK_Info2", value); } }
        public object FK_Info3 { get { return Get("FK_Info3"); } set { Set("FK_Info3", value); } }
        #endregion

        #region deadline
        public object Frist { get { return Get("Frist"); } set { Set("Frist", value); } }
        public object Zeiteinheit { get { return Get("Zeiteinheit"); } set { Set("Zeiteinheit", value); } }
        public object ZeiteinheitLoc { get { return Get("ZeiteinheitLoc"); } set { Set("ZeiteinheitLoc", value); } }
        public object FaelligAm { get { return Get("FaelligAm"); } set { Set("FaelligAm", value); } }
        public object MaxDatum { get { return Get("MaxDatum"); } set { Set("MaxDatum", value); } }
        public object FristVonDatum { get { return Get("FristVonDatum"); } set { Set("FristVonDatum", value); } }
        public object FK_FristVon { get { return Get("FK_FristVon"); } set { Set("FK_FristVon", value); } }
        public object ErledigtAm { get { return Get("ErledigtAm"); } set { Set("ErledigtAm", value); } }
        public object StatusErledigtAm { get { return Get("StatusErledigtAm"); } set { Set("StatusErledigtAm", value); } }
        public object NaechsteErinnerung { get { return Get("NaechsteErinnerung"); } set { Set("NaechsteErinnerung", value); } }
        public object Kontrolldatum { get { return Get("Kontrolldatum"); } set { Set("Kontrolldatum", value); } }
        public object DatumZertifizierung { get { return Get("DatumZertifizierung"); } set { Set("DatumZertifizierung", value); } }

        public bool Erledigt
        {
            // A typed read with false as the fallback, so binding gets a plain bool instead of
            // DBNull.
            get { return GetValue<bool>("Erledigt", false); }
            set { SetValue<bool>("Erledigt", value); }
        }

        public bool Wiederholung
        {
            get { return GetValue<bool>("Wiederholung", false); }
            set { SetValue<bool>("Wiederholung", value); }
        }

        public object ZertRelevant { get { return Get("ZertRelevant"); } set { Set("ZertRelevant", value); } }
        public object RelevantFolgeAudit { get { return Get("RelevantFolgeAudit"); } set { Set("RelevantFolgeAudit", value); } }
        public object Punkte { get { return Get("Punkte"); } set { Set("Punkte", value); } }
        public object Status { get { return Get("Status"); } set { Set("Status", value); } }
        public object StatusIcon { get { return Get("StatusIcon"); } set { Set("StatusIcon", value); } }
        public object AktText { get { return Get("AktText"); } set { Set("AktText", value); } }
        public object FK_MassnahmenStatus { get { return Get("FK_MassnahmenStatus"); } set { Set("FK_MassnahmenStatus", value); } }
        public object FK_ErfuellungsnachweisStatus { get { return Get("FK_ErfuellungsnachweisStatus"); } set { Set("FK_ErfuellungsnachweisStatus", value); } }
        public object MassnahmeResponsible { get { return Get("MassnahmeResponsible"); } set { Set("MassnahmeResponsible", value); } }
        public object ExtendedAnalysisResponsible { get { return Get("ExtendedAnalysisResponsible"); } set { Set("ExtendedAnalysisResponsible", value); } }
        public object ExtendedAnalysisDeadline { get { return Get("ExtendedAnalysisDeadline"); } set { Set("ExtendedAnalysisDeadline", value); } }
        public object ImplementationCheckDeadline { get { return Get("ImplementationCheckDeadline"); } set { Set("ImplementationCheckDeadline", value); } }
        #endregion

        #region order and people
        public object NrFrist { get { return Get("NrFrist"); } set { Set("NrFrist", value); } }
        public object InspectionNumber { get { return Get("InspectionNumber"); } set { Set("InspectionNumber", value); } }
        public object Saison { get { return Get("Saison"); } set { Set("Saison", value); } }
        public object Kunde { get { return Get("Kunde"); } set { Set("Kunde", value); } }
        public object NR1 { get { return Get("NR1"); } set { Set("NR1", value); } }
        public object Nr2 { get { return Get("Nr2"); } set { Set("Nr2", value); } }
        public object CreateBy { get { return Get("CreateBy"); } set { Set("CreateBy", value); } }
        public object CreateDate { get { return Get("CreateDate"); } set { Set("CreateDate", value); } }
        public object LastUpdate { get { return Get("LastUpdate"); } set { Set("LastUpdate", value); } }
        public object NameKontrollor { get { return Get("NameKontrollor"); } set { Set("NameKontrollor", value); } }
        public object NameZertifizierer { get { return Get("NameZertifizierer"); } set { Set("NameZertifizierer", value); } }
        public object PersonVerantwortlich { get { return Get("PersonVerantwortlich"); } set { Set("PersonVerantwortlich", value); } }
        public object Verantwortlich { get { return Get("Verantwortlich"); } set { Set("Verantwortlich", value); } }
        public object FristVerantwortlich { get { return Get("FristVerantwortlich"); } set { Set("FristVerantwortlich", value); } }
        public object AnsprechPersonKunde { get { return Get("AnsprechPersonKunde"); } set { Set("AnsprechPersonKunde", value); } }
        public object AnsprechPersonKundeNr { get { return Get("AnsprechPersonKundeNr"); } set { Set("AnsprechPersonKundeNr", value); } }
        public object InspectionNumberCheckedOut { get { return Get("InspectionNumberCheckedOut"); } set { Set("InspectionNumberCheckedOut", value); } }
        public object PersonCheckedOut { get { return Get("PersonCheckedOut"); } set { Set("PersonCheckedOut", value); } }
        #endregion

        #region deviation, measure and checklist texts
        public object AbwKursiv { get { return Get("AbwKursiv"); } set { Set("AbwKursiv", value); } }
        public object MassKursiv { get { return Get("MassKursiv"); } set { Set("MassKursiv", value); } }
        public object Dienstleistung { get { return Get("Dienstleistung"); } set { Set("Dienstleistung", value); } }
        public object KontrollArt { get { return Get("KontrollArt"); } set { Set("KontrollArt", value); } }
        public object KriterienArt { get { return Get("KriterienArt"); } set { Set("KriterienArt", value); } }
        public object Kategorie { get { return Get("Kategorie"); } set { Set("Kategorie", value); } }
        public object Code_Kategorie { get { return Get("Code_Kategorie"); } set { Set("Code_Kategorie", value); } }
        public object CodeCheckliste { get { return Get("CodeCheckliste"); } set { Set("CodeCheckliste", value); } }
        public object KontrollPunktText { get { return Get("KontrollPunktText"); } set { Set("KontrollPunktText", value); } }
        public object CodeAbweichung { get { return Get("CodeAbweichung"); } set { Set("CodeAbweichung", value); } }
        public object AbweichungText { get { return Get("AbweichungText"); } set { Set("AbweichungText", value); } }
        public object CodeMassnahme { get { return Get("CodeMassnahme"); } set { Set("CodeMassnahme", value); } }
        public object MassnahmeText { get { return Get("MassnahmeText"); } set { Set("MassnahmeText", value); } }
        public object MassnahmeBeschreibung { get { return Get("MassnahmeBeschreibung"); } set { Set("MassnahmeBeschreibung", value); } }
        public object Erfuellungsmethode { get { return Get("Erfuellungsmethode"); } set { Set("Erfuellungsmethode", value); } }
        public object Anmerkung { get { return Get("Anmerkung"); } set { Set("Anmerkung", value); } }
        public object AnmerkungKCL { get { return Get("AnmerkungKCL"); } set { Set("AnmerkungKCL", value); } }
        public object ChecklistName { get { return Get("ChecklistName"); } set { Set("ChecklistName", value); } }
        public object RootCauseAnalysis { get { return Get("RootCauseAnalysis"); } set { Set("RootCauseAnalysis", value); } }
        public object ExtendAnalysis { get { return Get("ExtendAnalysis"); } set { Set("ExtendAnalysis", value); } }
        public object ImplementationCheck { get { return Get("ImplementationCheck"); } set { Set("ImplementationCheck", value); } }

        /// <summary>
        /// The answer text of the checklist point; a result object is stored as its answer text.
        /// </summary>
        public object Ergebnis
        {
            get { return Get("Ergebnis"); }
            set
            {
                // The "as" cast leaves strings, DBNull and null untouched, and only a
                // ChecklistPointResult is reduced to its Ergebnis text.
                ChecklistPointResult result = value as ChecklistPointResult;
                Set("Ergebnis", result != null ? result.Ergebnis : value);
            }
        }

        /// <summary>
        /// The string properties here use "" as the fallback, so text controls never receive
        /// DBNull.
        /// </summary>
        public string Referenz { get { return GetValue<string>("Referenz", ""); } set { SetValue<string>("Referenz", value); } }
        public string ReferenzAbw { get { return GetValue<string>("ReferenzAbw", ""); } set { SetValue<string>("ReferenzAbw", value); } }
        public string KDLWebName { get { return GetValue<string>("KDLWebName", ""); } set { SetValue<string>("KDLWebName", value); } }
        public string KDLTableType { get { return GetValue<string>("KDLTableType", ""); } set { SetValue<string>("KDLTableType", value); } }
        public bool KDLShowReference { get { return GetValue<bool>("KDLShowReference", false); } set { SetValue<bool>("KDLShowReference", value); } }
        public string KDLPrevTableType { get { return GetValue<string>("KDLPrevTableType", ""); } set { SetValue<string>("KDLPrevTableType", value); } }
        #endregion

        #region lookups
        /// <summary>
        /// The level row of FK_Sanktionsstufe in the SanktionsStufe table, or null without one.
        /// </summary>
        public DataRow GetSanktionsStufeRow()
        {
            // A row whose table belongs to no DataSet has no level table to search, and the lookup
            // yields null.
            DataTable stufen = Row.Table.DataSet == null ? null : Row.Table.DataSet.Tables["SanktionsStufe"];
            // Only a Guid key is searched, so an empty or odd value never ends up formatted into
            // the filter expression.
            if (stufen == null || !(FK_Sanktionsstufe is Guid))
                return null;
            // The Guid is quoted in the Select filter; no match gives null, and if there were
            // duplicates the first row would win.
            return stufen.Select(string.Format("PK_SanktionsStufe = '{0}'", FK_Sanktionsstufe)).FirstOrDefault();
        }

        public string Sanktionsstufe
        {
            get
            {
                DataRow stufe = GetSanktionsStufeRow();
                // Without a level row the entry's own Sanktionsstufe column is used, for example
                // when the DataSet lacks the SanktionsStufe table.
                return stufe == null ? GetValue<string>("Sanktionsstufe", "") : GetValue<string>(stufe, "Stufe", "");
            }
        }

        public string AnmerkungSanktionsStufe
        {
            get
            {
                DataRow stufe = GetSanktionsStufeRow();
                // Unlike Sanktionsstufe there is no fallback column, so the remark is "" whenever
                // the level row is missing.
                return stufe == null ? "" : GetValue<string>(stufe, "Anmerkung", "");
            }
        }

        public List<FMVerantwortlichkeit> Verantwortlichkeit
        {
            get { return m_inspectionOrder.GetVerantwortlichkeit(); }
        }

        public List<KDLZuFristenManagement> KDLZuFristenManagement
        {
            // PK_Kontrolle has no property of its own and is read untyped here. Both keys may be
            // DBNull for an entry without an inspection.
            get { return m_inspectionOrder.GetKDLZuFristenManagement(Get("PK_Kontrolle"), FK_ID); }
        }

        public List<STEintrag> STFristart
        {
            get { return m_inspectionOrder.GetHilfsDaten("STFristart"); }
        }

        public List<STEintrag> STFristStatus
        {
            get { return m_inspectionOrder.GetHilfsDaten("STFristStatus"); }
        }

        // The optional lists start with an empty choice ("---", stored as null).
        public List<STEintrag> STZeiteinheiten
        {
            get { return m_inspectionOrder.GetHilfsDatenLeer("STZeiteinheiten"); }
        }

        public List<STEintrag> STAbweichungKategorie
        {
            get { return m_inspectionOrder.GetHilfsDatenLeer("STAbweichungKategorie"); }
        }

        public List<STEintrag> STMassnahmenstatus
        {
            get { return m_inspectionOrder.GetHilfsDatenLeer("STMassnahmenstatus"); }
        }

        public List<STEintrag> STErfuellungsnachweisStatus
        {
            get { return m_inspectionOrder.GetHilfsDatenLeer("STErfuellungsnachweisStatus"); }
        }

        public List<STEintrag> STFMInfo1
        {
            get { return m_inspectionOrder.GetHilfsDatenLeer("STFMInfo1"); }
        }

        public List<STEintrag> STFMInfo2
        {
            get { return m_inspectionOrder.GetHilfsDatenLeer("STFMInfo2"); }
        }

        public List<STEintrag> STFMInfo3
        {
            get { return m_inspectionOrder.GetHilfsDatenLeer("STFMInfo3"); }
        }

        public List<FristBezugsZeitpunkt> FristBezugZeitpunktCmb
        {
            get { return m_inspectionOrder.GetFristBezugsZeitpunkt(); }
        }

        /// <summary>
        /// The inspection types of the entry's service (all of them while no service is chosen);
        /// the same list object is refilled on each read.
        /// </summary>
        public List<FMKontrollArten> FMKontrollArten
        {
            // The service and inspection type are read on every get, so the list follows a service
            // change; the returned list replaces the cached one.
            get { return m_kontrollArten = m_inspectionOrder.GetFMKontrollArten(FK_KonZertDienstleistung, FK_KontrollArt, m_kontrollArten); }
        }

        // The model and level lists are copies: saving the order accepts the changes of its
        // tables, which would reset a list bound to them while the entry is open.
        public DataView FMSanktionsstufenModell
        {
            get
            {
                DataTable modelle = m_inspectionOrder.Storage.Dt_FMSanktionsstufenModell;
                // Each read copies the whole table, sorts it by Modell and shows the current rows,
                // so edits made through the view never reach Storage.
                return modelle == null ? null : new DataView(modelle.Copy(), "", "Modell", DataViewRowState.CurrentRows);
            }
        }

        /// <summary>
        /// The sanction levels of the entry's model (all while it has none); the view follows a
        /// model change.
        /// </summary>
        public DataView FMSanktionsStufe
        {
            get
            {
                DataTable stufen = m_inspectionOrder.Storage.Dt_FMSanktionsStufe;
                // The view is created on the first read that finds the table; while the table is
                // null the property returns null and tries again next time.
                if (m_stufen == null && stufen != null)
                {
                    m_stufen = stufen.Copy().DefaultView;
                    // The new view starts filtered to the model already set on the entry.
                    FilterStufen();
                }
                return m_stufen;
            }
        }

        private void FilterStufen()
        {
            // Does nothing before FMSanktionsStufe has first been read. A model Guid g gives the
            // filter "FK_SanktionsStufenModell = 'g'", and no model gives "", which shows every
            // level.
            if (m_stufen != null)
                m_stufen.RowFilter = FK_SanktionsstufenModell is Guid ? string.Format("FK_SanktionsStufenModell = '{0}'", FK_SanktionsstufenModell) : "";
        }
        #endregion

        #region methods
        /// <summary>
        /// A new model keeps the sanction level only when the level belongs to that model;
        /// Guid.Empty clears the model.
        /// </summary>
        public void SanktionsStufeModellChange(Guid fk_SanktionsstufenModell)
        {
            // Guid.Empty is stored as null, which clears the column; the cast to object lets both
            // branches of the conditional share one type.
            FK_SanktionsstufenModell = fk_SanktionsstufenModell == Guid.Empty ? null : (object)fk_SanktionsstufenModell;
            // The filter is applied after the model is written because FilterStufen reads
            // FK_SanktionsstufenModell back from the row.
            FilterStufen();

            // Clearing the model keeps the current level, and the check runs only when both a new
            // model and a level are present.
            if (fk_SanktionsstufenModell != Guid.Empty && FK_Sanktionsstufe is Guid)
            {
                Guid stufe = (Guid)FK_Sanktionsstufe;
                // A built view is already filtered to the new model, so membership is checked
                // there. Without a view the order is asked for that model's levels, and either ID
                // counts as a match. For example, a level of model A is cleared when switching to
                // a model B that lacks it.
                bool offered = m_stufen != null ? m_stufen.Cast<DataRowView>().Any(s => stufe.Equals(s["PK_SanktionsStufe"]))
                    : m_inspectionOrder.GetSanktionsStufen(fk_SanktionsstufenModell).Any(s => s.ID == stufe || s.IDSanktionsstufe == stufe);
                if (!offered)
                    FK_Sanktionsstufe = null;
            }
        }

        /// <summary>
        /// Hands the deadline set on this entry to its deviation, so both carry the same period,
        /// unit, latest date and start.
        /// </summary>
        public void SyncFristen()
        {
            // Nothing is copied to a historic or locked entry, nor when there is no deviation.
            if (m_abweichung == null || this.isReadOnly)
                return;

            // An empty Frist is sent as 0 and an empty Zeiteinheit as "", so clearing them here
            // clears them on the deviation too.
            m_abweichung.Frist = GetValue<int>("Frist", 0);
            m_abweichung.Zeiteinheit = GetValue<string>("Zeiteinheit", "");
            // MaxDatum is nullable, so an empty column clears it on the deviation. FristVonDatum
            // and FK_FristVon below are copied only when set, so emptying them here leaves the
            // deviation's old values.
            m_abweichung.MaxDatum = GetValueNullable<DateTime>(Row, "MaxDatum");
            if (FristVonDatum is DateTime)
                m_abweichung.FristVonDatum = (DateTime)FristVonDatum;
            if (FK_FristVon is Guid)
                m_abweichung.FK_FristVon = (Guid)FK_FristVon;
        }

        public bool HasChanges()
        {
            // Added, Modified and Deleted rows all count as changed.
            return Row.RowState != DataRowState.Unchanged;
        }

        public void RejectChanges()
        {
            // For an Added row, DataRow.RejectChanges removes the row from its table instead of
            // restoring values.
            Row.RejectChanges();
        }

        /// <summary>
        /// Ends the row edit and saves the order file, which marks the change for the upload.
        /// </summary>
        public void Save()
        {
            // A read-only entry is neither ended nor saved, so pending edits on it remain open.
            if (this.isReadOnly)
                return;

            // EndEdit commits any proposed values first; otherwise the order save would not see
            // edits still in progress.
            Row.EndEdit();
            // The whole order is saved, not just this row, so other pending changes in the order
            // are written as well.
            m_inspectionOrder.Save();
        }
        #endregion
    }
}
