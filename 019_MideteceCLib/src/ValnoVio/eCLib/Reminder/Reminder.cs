/*
 * Loads, filters and saves reminder settings: notification events, their deadlines (Frist rows),
 * the mails per deadline, the recipients per mail and the per-deadline filter tables, all kept as
 * DataTables in DsDaten. GetMetaDaten must run first, because it fills the static DsMeta lookups
 * that the load methods copy in and that SetDefaultValues reads. One of GetDatenReminderDefault,
 * GetDatenReminderWorkflow or GetDatenReminderItem merges NotificationEvent rows and then calls
 * GetDatenReminderDetails, which loads deadlines, mails and recipients. The SetTo methods narrow
 * each table's DefaultView and set foreign-key column defaults, so rows added through those views
 * attach to the selected parent. Update writes every table in one transaction; GetDatenQueue,
 * ParseEmpfaenger and UpdateQueue handle the notification queue separately.
 */
using Midetec.Core;
using ValnoVio.eCInterfaces;
using Midetec.eCLib;
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;

namespace ValnoVio.eCLib.Reminder {
    /// <summary>
    /// Datenbank-Klasse für die Verwaltung des Reminders
    /// </summary>
    public class Reminder : eCDataLib, IDataLib {
        // IDataLib: param[0] is the notification event setting (PK_NotificationEventSetting).
        void IDataLib.GetDaten(string[] param) { GetDatenReminderDetails(new Guid(param[0])); }


        /// <summary>
        /// Event codes kept as strings, the same form as the eventCode and eventCodes parameters
        /// taken by GetDatenReminderItem and GetDatenReminderDefault.
        /// </summary>
        public const string ReminderEvent_CertMonitorZertifizierungsStatus = "322";
        public const string ReminderEvent_CertMonitorZertifizierungsGueltigBis = "326";
        public const string ReminderEvent_CertMonitorZertifizierungsStatusAll = "327";
        public const string ReminderEvent_CertMonitorZertifikatAbschliessen = "323";
        public const string ReminderEvent_CertMonitorZertifikatStornieren = "324";
        public const string ReminderEvent_CertMonitorZertifikatAuslaufen = "325";
        public const string ReminderEvent_CertMonitorZertifikatGeloescht = "328";

        /// <summary>
        /// Static, so the lookup DataSet is shared by every Reminder instance, and each call to
        /// GetMetaDaten replaces it for all of them.
        /// </summary>
        private static DataSet _dsMeta;
        /// <summary>
        /// Deadline last chosen through SetToFrist; it stays Guid.Empty until then.
        /// </summary>
        private Guid _FK_Frist;

        /// <summary>
        /// Routes the base class's meta storage to the static field above.
        /// </summary>
        protected override DataSet _DsMeta {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        /// <summary>
        /// Set only by SetToWorkflow and never cleared, so IsWorkFlow stays true for the rest of
        /// this instance's life.
        /// </summary>
        private Guid? _FK_Workflow = null;
        /// <summary>
        /// Per-instance caches of what has already been merged into DsDaten: deadline keys for
        /// EnsureFristDetailsLoaded, setting keys for GetDatenReminderDetails, and
        /// "eventCode|FK_Objekt" keys for GetDatenReminderItem.
        /// </summary>
        private List<Guid> loadedFristDetailList = new List<Guid>();
        private List<Guid> loadedList = new List<Guid>();
        private List<string> loadedItemList = new List<string>();

        #region Konstruktoren

        public Reminder() : base() { }

        #endregion Konstruktoren

        /// <summary>
        /// These properties look tables up by name in DsDaten or DsMeta; the DataTableCollection
        /// string indexer returns null for a missing name, so each returns null until the load that
        /// creates its table has run.
        /// </summary>
        public DataTable KontrollArten {
            get {
                return DsDaten.Tables["KontrollArten"];
            }
        }

        public DataTable ZeitPunkte {
            get {
                return DsDaten.Tables["hilZeitpunkt"];
            }
        }

        public DataTable DatumReferenzFeld {
            get {
                return DsDaten.Tables["hilReminderDatumReferenzFeld"];
            }
        }

        public DataTable ZeitEinheiten {
            get {
                return DsDaten.Tables["hilEinheitGueltigkeitZertifikat"];
            }
        }

        /// <summary>
        /// Reads from DsMeta, so it is available right after GetMetaDaten, before any reminder data
        /// is loaded.
        /// </summary>
        public DataTable VerknuepfungsartZuPerson {
            get {
                return DsMeta.Tables["hilVerknuepfungsartZuPerson"];
            }
        }

        public DataTable KategorieZuVerknuepfungsartLoc {
            get {
                return DsMeta.Tables["KategorieZuVerknuepfungsartLoc"];
            }
        }

        public DataTable NotificationEvents {
            get {
                return DsDaten.Tables["NotificationEvent"];
            }
        }

        public DataTable FristZuNotificationEvent {
            get {
                return DsDaten.Tables["FristZuNotificationEvent"];
            }
        }

        public DataTable MailZuNotificationEventFrist {
            get {
                return DsDaten.Tables["MailZuNotificationEventFrist"];
            }
        }

        public DataTable MailEmpfaengerZuMailNotificationEventFrist {
            get {
                return DsDaten.Tables["MailEmpfaengerZuMailNotificationEventFrist"];
            }
        }

        public DataTable VerknuepfungsRichtung {
            get {
                return DsDaten.Tables["hilVerknuepfungsRichtung"];
            }
        }

        public DataTable FristZuNotificationEventKontrollArt {
            get {
                return DsDaten.Tables["FristZuNotificationEventKontrollArt"];
            }
        }

        public DataTable FristZuNotificationEventKDL {
            get {
                return DsDaten.Tables["FristZuNotificationEventKDL"];
            }
        }

        public DataTable FristZuNotificationEventSanctionLevel {
            get {
                return DsDaten.Tables["FristZuNotificationEventSanctionLevel"];
            }
        }

        public DataTable FristZuNotificationEventSanctionModel {
            get {
                return DsDaten.Tables["FristZuNotificationEventSanctionModel"];
            }
        }

        public DataTable FristZuNotificationEventFristStatus {
            get {
                return DsDaten.Tables["FristZuNotificationEventFristStatus"];
            }
        }

        public DataTable FristZuNotificationEventFilter {
            get {
                return DsDaten.Tables["FristZuNotificationEventFilter"];
            }
        }

        /// <summary>
        /// Relevante Hilfstabellen des Reminders einlesen
        /// </summary>
        public override void GetMetaDaten() {
            // Replaces the shared DsMeta, so tables earlier instances read from the old DataSet
            // are no longer reached through DsMeta.
            DsMeta = new DataSet();
            DsMeta.Tables.Add(GetHilfsDaten("Zeitpunkt", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDaten("EinheitGueltigkeitZertifikat", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDatenLeer("WorkFlowMailEmpfaenger", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDaten("PositionZuMitarbeiter", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDaten("Reminderempfänger", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDaten("ReminderVerknuepfungsergebnis", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDaten("VerknuepfungsRichtung", StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDatenLeer("ReminderDatumReferenzFeld", StDeletedRow.Show));

            // The lookup returned here becomes the DsMeta table that the VerknuepfungsartZuPerson
            // property reads.
            DsMeta.Tables.Add(getDataAccessObject("VerknuepfungsartZuPerson").GetDaten("hilVerknuepfungsArtZuPerson"));
            var oKategorieZuVerknuepfungsartLoc = getDataAccessObject("KategorieZuVerknuepfungsartLoc");
            DsMeta.Tables.Add(oKategorieZuVerknuepfungsartLoc.GetDaten());

            // Responsibilities are queried with this instance's language and user, so they must be
            // set before GetMetaDaten is called.
            var oVerantwortlichkeit = getDataAccessObject("Get_AlleVerantwortlichkeiten");
            oVerantwortlichkeit.Sprache = this.Sprache;
            oVerantwortlichkeit.User = this.User;

            DataTable dtVerantwortlichkeit = oVerantwortlichkeit.GetDaten("");
            // Renamed so MergeMetaDaten can find it under the hil-prefixed name it uses for the
            // other lookups.
            dtVerantwortlichkeit.TableName = "hilVerantwortlichkeitenArt";
            DsMeta.Tables.Add(dtVerantwortlichkeit);
        }

        public bool IsWorkFlow {
            get { return _FK_Workflow.HasValue; }
        }

        public Guid? FK_Workflow {
            get { return _FK_Workflow; }
        }

        public Guid FK_Frist {
            get { return _FK_Frist; }
        }

        /// <summary>
        /// Reminder für Standardreminder einlesen
        /// </summary>
        /// <param name="FK_Objekt">Objekt (DAttr / DTest / ...) für die der Default belegt wird, oder leer für den direkten Standard</param>
        public void GetDatenReminderDefault(Guid? FK_Objekt, string objectType, string[] eventCodes = null) {
            // With no object the query asks for the "Standard" defaults; otherwise it passes the
            // object id, its type and the event codes joined by "|".
            IDataAccessLayerBase.IDataAccessObject oDA = getDataAccessObject("NotificationEventSettingsDefault");
            DataTable dt;
            if (!FK_Objekt.HasValue) {
                dt = oDA.GetDaten(null, "Standard", null);
            } else {
                // eventCodes must be non-null here, because string.Join throws on a null array;
                // codes {"322","326"} are sent as "322|326".
                dt = oDA.GetDaten(FK_Objekt.Value.ToString(), objectType, string.Join("|", eventCodes));
            }
            // Renamed so the merge lands in the same NotificationEvent table that the other load
            // methods and the properties use.
            dt.TableName = "NotificationEvent";
            DsDaten.Merge(dt);
            MergeMetaDaten();
            // Detail loading is keyed by Guid.Empty here instead of by an event row, and the
            // loadedList cache turns repeat calls into no-ops.
            GetDatenReminderDetails(Guid.Empty);
        }

        /// <summary>
        /// Reminder zu Workflow laden
        /// </summary>
        /// <param name="FK_Workflow">ID vom Workflow</param>
        public void GetDatenReminderWorkflow(Guid FK_Workflow) {
            // Returns early when NotificationEvent already holds rows for this workflow, so
            // loading the same workflow twice does no second query.
            if (DsDaten.Tables["NotificationEvent"] != null && DsDaten.Tables["NotificationEvent"].Select("FK_Workflow = '" + FK_Workflow + "'").Length > 0) { return; }
            IDataAccessLayerBase.IDataAccessObject oDA = getDataAccessObject("NotificationEventSettingsWorkflow");
            DataTable dt = oDA.GetDaten(FK_Workflow.ToString());
            dt.TableName = "NotificationEvent";
            DsDaten.Merge(dt);
            MergeMetaDaten();
            GetDatenReminderDetails(Guid.Empty);
        }

        /// <summary>
        /// Reminder zu eventCode und FK_Objekt laden
        /// </summary>
        /// <param name="eventCode">Code des Ereignisses</param>
        /// <param name="FK_Objekt">ID des Zertifizierungsprozesses</param>
        /// <param name="objectType">Typ des Objekts</param>
        public void GetDatenReminderItem(string eventCode, Guid? FK_Objekt, string objectType) {
            // The item is treated as already loaded when this event code was loaded for this
            // FK_Objekt and rows for the object exist. A null FK_Objekt is filtered with is null.
            string itemKey = eventCode + "|" + FK_Objekt;
            // A null FK_Objekt concatenates as empty, so eventCode "322" without an object gives
            // the key "322|", and with an object the key ends in that object's Guid.
            if (DsDaten.Tables["NotificationEvent"] != null && loadedItemList.Contains(itemKey) && DsDaten.Tables["NotificationEvent"].Select(FK_Objekt.HasValue ? "FK_Objekt = '" + FK_Objekt.Value + "'" : "FK_Objekt is null").Length > 0) { return; }
            IDataAccessLayerBase.IDataAccessObject oDA = getDataAccessObject("NotificationEventSettingsItem");
            // A null FK_Objekt is passed as null rather than as an empty string.
            DataTable dt = oDA.GetDaten(eventCode, FK_Objekt.HasValue ? FK_Objekt.ToString() : null, objectType);
            dt.TableName = "NotificationEvent";
            DsDaten.Merge(dt);
            MergeMetaDaten();
            // Details are loaded for the first returned row's PK_NotificationEventConfig only;
            // when nothing is returned, the Guid.Empty load still runs so the detail tables get
            // created.
            if (dt.Rows.Count > 0) {
                GetDatenReminderDetails((Guid)dt.Rows[0]["PK_NotificationEventConfig"]);
            } else {
                GetDatenReminderDetails(Guid.Empty);
            }
            // Recorded only after a successful load; when an earlier step throws, the next call
            // queries again.
            loadedItemList.Add(itemKey);
        }

        private void MergeMetaDaten() {
            // hilZeitpunkt works as a marker: once it is in DsDaten, all seven lookups are taken
            // to have been copied, so later loads skip the merge. DsMeta must already be filled by
            // GetMetaDaten.
            if (!DsDaten.Tables.Contains("hilZeitpunkt")) {
                DsDaten.Merge(DsMeta.Tables["hilZeitpunkt"]);
                DsDaten.Merge(DsMeta.Tables["hilEinheitGueltigkeitZertifikat"]);
                DsDaten.Merge(DsMeta.Tables["hilPositionZuMitarbeiter"]);
                DsDaten.Merge(DsMeta.Tables["hilVerantwortlichkeitenArt"]);
                DsDaten.Merge(DsMeta.Tables["hilReminderempfänger"]);
                DsDaten.Merge(DsMeta.Tables["hilReminderVerknuepfungsergebnis"]);
                DsDaten.Merge(DsMeta.Tables["hilReminderDatumReferenzFeld"]);
            }
        }

        public void SetToObjekt(Guid? FK_Objekt) {
            // Only changes which NotificationEvent rows the default view shows; column defaults
            // and loaded data stay as they are.
            if (!FK_Objekt.HasValue)
                DsDaten.Tables["NotificationEvent"].DefaultView.RowFilter = string.Format("FK_Objekt is null");
            else
                DsDaten.Tables["NotificationEvent"].DefaultView.RowFilter = string.Format("FK_Objekt = '{0}'", FK_Objekt.Value);
        }

        /// <summary>
        /// DsDaten auf Datensätze zu Workflow einschränken
        /// </summary>
        /// <param name="FK_Workflow">ID des Workflows</param>
        public void SetToWorkflow(Guid FK_Workflow) {
            // Besides filtering, this marks the instance as a workflow reminder through
            // IsWorkFlow.
            _FK_Workflow = FK_Workflow;
            DsDaten.Tables["NotificationEvent"].DefaultView.RowFilter = string.Format("FK_Workflow = '{0}'", FK_Workflow);
        }

        public void SetToReminder(Guid PK_NotificationEventConfig) {
            // Loads the deadlines of this configuration first (a cached no-op when already
            // loaded), so the filter below has rows to show.
            GetDatenReminderDetails(PK_NotificationEventConfig);
            DsDaten.Tables["FristZuNotificationEvent"].DefaultView.RowFilter = string.Format("FK_NotificationEventConfig = '{0}'", PK_NotificationEventConfig);
            // New deadline rows added through the view take this configuration as parent without
            // the caller setting it.
            DsDaten.Tables["FristZuNotificationEvent"].Columns["FK_NotificationEventConfig"].DefaultValue = PK_NotificationEventConfig;
        }

        public void SetToFrist(Guid PK_FristZuNotificationEvent) {
            // Does not load the per-deadline filter tables; call EnsureFristDetailsLoaded for this
            // key to get stored rows into them.
            _FK_Frist = PK_FristZuNotificationEvent;
            // Each child table below gets the same pair: the view shows only this deadline's rows,
            // and new rows default to this deadline as parent.
            DsDaten.Tables["MailZuNotificationEventFrist"].DefaultView.RowFilter = string.Format("FK_FristZuNotificationEvent = '{0}'", PK_FristZuNotificationEvent);
            DsDaten.Tables["MailZuNotificationEventFrist"].Columns["FK_FristZuNotificationEvent"].DefaultValue = PK_FristZuNotificationEvent;

            FristZuNotificationEventKDL.DefaultView.RowFilter = string.Format("FK_FristZuNotificationEvent = '{0}'", PK_FristZuNotificationEvent);
            FristZuNotificationEventKDL.Columns["FK_FristZuNotificationEvent"].DefaultValue = PK_FristZuNotificationEvent;


            FristZuNotificationEventKontrollArt.DefaultView.RowFilter = string.Format("FK_FristZuNotificationEvent = '{0}'", PK_FristZuNotificationEvent);
            FristZuNotificationEventKontrollArt.Columns["FK_FristZuNotificationEvent"].DefaultValue = PK_FristZuNotificationEvent;

            FristZuNotificationEventSanctionLevel.DefaultView.RowFilter = string.Format("FK_FristZuNotificationEvent = '{0}'", PK_FristZuNotificationEvent);
            FristZuNotificationEventSanctionLevel.Columns["FK_FristZuNotificationEvent"].DefaultValue = PK_FristZuNotificationEvent;

            FristZuNotificationEventSanctionModel.DefaultView.RowFilter = string.Format("FK_FristZuNotificationEvent = '{0}'", PK_FristZuNotificationEvent);
            FristZuNotificationEventSanctionModel.Columns["FK_FristZuNotificationEvent"].DefaultValue = PK_FristZuNotificationEvent;

            FristZuNotificationEventFristStatus.DefaultView.RowFilter = string.Format("FK_FristZuNotificationEvent = '{0}'", PK_FristZuNotificationEvent);
            FristZuNotificationEventFristStatus.Columns["FK_FristZuNotificationEvent"].DefaultValue = PK_FristZuNotificationEvent;

            FristZuNotificationEventFilter.DefaultView.RowFilter = string.Format("FK_FristZuNotificationEvent = '{0}'", PK_FristZuNotificationEvent);
            FristZuNotificationEventFilter.Columns["FK_FristZuNotificationEvent"].DefaultValue = PK_FristZuNotificationEvent;
        }

        public void SetToFristenMail(Guid PK_MailZuNotificationEventFrist, bool isCC) {
            DataTable dt = DsDaten.Tables["MailEmpfaengerZuMailNotificationEventFrist"];
            // The view is split by CC, so CC and direct recipients of one mail are edited
            // separately; for example isCC true yields "… and CC = 1".
            dt.DefaultView.RowFilter = string.Format("FK_MailZuNotificationEventFrist = '{0}' and CC = {1}", PK_MailZuNotificationEventFrist, isCC ? 1 : 0);
            dt.Columns["FK_MailZuNotificationEventFrist"].DefaultValue = PK_MailZuNotificationEventFrist;
            // New rows inherit both the mail and the CC flag of the current view, so they show up
            // in the view they were added to.
            dt.Columns["CC"].DefaultValue = isCC;
        }

        public void GetDatenReminderDetails(Guid PK_NotificationEventSetting) {
            // Each key is loaded at most once per instance, so calling this again for the same key
            // merges nothing new.
            if (loadedList.Contains(PK_NotificationEventSetting)) return;

            IDataAccessLayerBase.IDataAccessObject oDAFristZuNotificationEvent = getDataAccessObject("FristZuNotificationEvent");
            IDataAccessLayerBase.IDataAccessObject oDAMailZuNotificationEventFrist = getDataAccessObject("MailZuNotificationEventFrist");
            IDataAccessLayerBase.IDataAccessObject oDAMailEmpfaengerZuMailVZertPruefStatFrist = getDataAccessObject("MailEmpfaengerZuMailNotificationEventFrist");
            IDataAccessLayerBase.IDataAccessObject oDAFristZuNotificationEventKontrollArt = getDataAccessObject("FristZuNotificationEventKontrollArt");
            IDataAccessLayerBase.IDataAccessObject oDAFristZuNotificationEventKDL = getDataAccessObject("FristZuNotificationEventKDL");
            IDataAccessLayerBase.IDataAccessObject oDAFristZuNotificationEventSanctionLevel = getDataAccessObject("FristZuNotificationEventSanctionLevel");
            IDataAccessLayerBase.IDataAccessObject oDAFristZuNotificationEventSanctionModel = getDataAccessObject("FristZuNotificationEventSanctionModel");
            IDataAccessLayerBase.IDataAccessObject oDAFristZuNotificationEventFristStatus = getDataAccessObject("FristZuNotificationEventFristStatus");
            IDataAccessLayerBase.IDataAccessObject oDAFristZuNotificationEventFilter = getDataAccessObject("FristZuNotificationEventFilter");

            // Checked before the merges below, because they create the FristZuNotificationEvent
            // table; that makes it true only on the first call of an instance.
            bool firstLoad = FristZuNotificationEvent == null;

            // Deadlines, mails and mail recipients are fetched for this setting key and merged
            // into DsDaten.
            DsDaten.Merge(oDAFristZuNotificationEvent.GetDaten(PK_NotificationEventSetting.ToString()));
            DsDaten.Merge(oDAMailZuNotificationEventFrist.GetDaten(PK_NotificationEventSetting.ToString()));
            DsDaten.Merge(oDAMailEmpfaengerZuMailVZertPruefStatFrist.GetDaten(PK_NotificationEventSetting.ToString()));

            // On first load only, the six per-deadline filter tables are fetched with Guid.Empty
            // to get them into DsDaten; their rows for real deadlines come from
            // EnsureFristDetailsLoaded.
            if (firstLoad) {
                DsDaten.Merge(oDAFristZuNotificationEventKontrollArt.GetDaten(Guid.Empty.ToString()));
                DsDaten.Merge(oDAFristZuNotificationEventKDL.GetDaten(Guid.Empty.ToString()));
                DsDaten.Merge(oDAFristZuNotificationEventSanctionLevel.GetDaten(Guid.Empty.ToString()));
                DsDaten.Merge(oDAFristZuNotificationEventSanctionModel.GetDaten(Guid.Empty.ToString()));
                DsDaten.Merge(oDAFristZuNotificationEventFristStatus.GetDaten(Guid.Empty.ToString()));
                DsDaten.Merge(oDAFristZuNotificationEventFilter.GetDaten(Guid.Empty.ToString()));
                // Primary-key registration is done once per table, at the same point the tables
                // first appear.
                RegisterAutoSetPK(this.FristZuNotificationEvent);
                RegisterAutoSetPK(this.MailZuNotificationEventFrist);
                RegisterAutoSetPK(this.MailEmpfaengerZuMailNotificationEventFrist);
                RegisterAutoSetPK(this.FristZuNotificationEventKDL);
                RegisterAutoSetPK(this.FristZuNotificationEventKontrollArt);
                RegisterAutoSetPK(this.FristZuNotificationEventSanctionModel);
                RegisterAutoSetPK(this.FristZuNotificationEventSanctionLevel);
                RegisterAutoSetPK(this.FristZuNotificationEventFristStatus);
                RegisterAutoSetPK(this.FristZuNotificationEventFilter);
            }
            // Runs after every load, so the defaults and relations also cover tables that the
            // merge has just created or extended.
            SetDefaultValues();
            UpdateFristFilterStatus();
            // Added only at the end, so a load that throws halfway is tried again on the next
            // call.
            loadedList.Add(PK_NotificationEventSetting);
        }

        public void EnsureFristDetailsLoaded(Guid PK_FristZuNotificationEvent) {
            // Guid.Empty is skipped because GetDatenReminderDetails already fetched the filter
            // tables with that key.
            if (PK_FristZuNotificationEvent == Guid.Empty) return;
            if (loadedFristDetailList.Contains(PK_FristZuNotificationEvent)) return;

            IDataAccessLayerBase.IDataAccessObject oDAFristZuNotificationEventKontrollArt = getDataAccessObject("FristZuNotificationEventKontrollArt");
            IDataAccessLayerBase.IDataAccessObject oDAFristZuNotificationEventKDL = getDataAccessObject("FristZuNotificationEventKDL");
            IDataAccessLayerBase.IDataAccessObject oDAFristZuNotificationEventSanctionLevel = getDataAccessObject("FristZuNotificationEventSanctionLevel");
            IDataAccessLayerBase.IDataAccessObject oDAFristZuNotificationEventSanctionModel = getDataAccessObject("FristZuNotificationEventSanctionModel");
            IDataAccessLayerBase.IDataAccessObject oDAFristZuNotificationEventFristStatus = getDataAccessObject("FristZuNotificationEventFristStatus");
            IDataAccessLayerBase.IDataAccessObject oDAFristZuNotificationEventFilter = getDataAccessObject("FristZuNotificationEventFilter");

            // The six per-deadline tables are fetched by deadline key and merged into the tables
            // created on first load.
            DsDaten.Merge(oDAFristZuNotificationEventKontrollArt.GetDaten(PK_FristZuNotificationEvent.ToString()));
            DsDaten.Merge(oDAFristZuNotificationEventKDL.GetDaten(PK_FristZuNotificationEvent.ToString()));
            DsDaten.Merge(oDAFristZuNotificationEventSanctionLevel.GetDaten(PK_FristZuNotificationEvent.ToString()));
            DsDaten.Merge(oDAFristZuNotificationEventSanctionModel.GetDaten(PK_FristZuNotificationEvent.ToString()));
            DsDaten.Merge(oDAFristZuNotificationEventFristStatus.GetDaten(PK_FristZuNotificationEvent.ToString()));
            DsDaten.Merge(oDAFristZuNotificationEventFilter.GetDaten(PK_FristZuNotificationEvent.ToString()));
            // Cached so reopening a deadline does not merge its rows again.
            loadedFristDetailList.Add(PK_FristZuNotificationEvent);
        }

        /// <summary>
        /// Aktualisiert den Filterhinweis aller aktuellen Fristen
        /// </summary>
        public void UpdateFristFilterStatus() {
            // CurrentRows leaves out deleted deadlines, whose field values cannot be read.
            foreach (DataRow drFrist in DsDaten.Tables["FristZuNotificationEvent"].Select("", "", DataViewRowState.CurrentRows)) {
                UpdateFristFilterStatus(drFrist);
            }
        }

        public void UpdateFristFilterStatus(DataRow drFrist) {
            // A filter row counts only when Selected is true, and only rows that are not deleted
            // count.
            bool editedFilter = FristZuNotificationEventFilter.Select(string.Format("Selected = true and FK_FristZuNotificationEvent = '{0}'", drFrist["PK_FristZuNotificationEvent"]), "", DataViewRowState.CurrentRows).Length > 0;
            // The five Enable flags are cast straight to bool, so none may be DBNull; any flag or
            // any selected filter row turns the marker on.
            bool filterIsOn = editedFilter || (bool)drFrist["EnableInspectionServicesFilter"] || (bool)drFrist["EnableInspectionTypesFilter"] || (bool)drFrist["EnableSanctionModelsFilter"] || (bool)drFrist["EnableSanctionLevelsFilter"] || (bool)drFrist["EnableFristStatusFilter"];
            // Captured before Filter is written, since writing it changes RowState.
            bool setChanged = drFrist.RowState != DataRowState.Unchanged;

            if (filterIsOn) {
                // An existing non-empty text is kept; only an empty Filter gets the localized
                // message.
                if (drFrist["Filter"].ToString() == "") drFrist["Filter"] = base.LocObjectStore["ReminderConfig"]["Resources.STRING.FilterMsgSet"].Text;
            } else if (drFrist["Filter"].ToString() != "") drFrist["Filter"] = "";

            // A row that was Unchanged is accepted again, so setting this display-only Filter text
            // does not get it written by Update; rows with real edits keep their changes.
            if (!setChanged) drFrist.AcceptChanges();
        }

        /// <summary>
        /// Fügt Defaultwerte den DsDaten-Spaltendefaults hinzu und erstellt die benötigte Relationen für neue Einträge
        /// </summary>
        private void SetDefaultValues() {
            // Column defaults apply only to rows created after this point; rows already loaded
            // keep their values.
            DsDaten.Tables["FristZuNotificationEvent"].Columns["Anzahl"].DefaultValue = 1;
            DsDaten.Tables["FristZuNotificationEvent"].Columns["FK_Zeiteinheit"].DefaultValue = 3044102; // Tage
            DsDaten.Tables["FristZuNotificationEvent"].Columns["FillAktPeriod"].DefaultValue = false;

            DsDaten.Tables["MailZuNotificationEventFrist"].Columns["CreateMail"].DefaultValue = true;
            DsDaten.Tables["MailZuNotificationEventFrist"].Columns["CreatePostausgang"].DefaultValue = true;
            DsDaten.Tables["MailZuNotificationEventFrist"].Columns["CreatePosteingang"].DefaultValue = false;
            DsDaten.Tables["MailZuNotificationEventFrist"].Columns["Anzahl"].DefaultValue = 1;
            DsDaten.Tables["MailZuNotificationEventFrist"].Columns["FK_Zeiteinheit"].DefaultValue = 3044101; // Stunden
            DsDaten.Tables["MailZuNotificationEventFrist"].Columns["FK_ZeitPunkt"].DefaultValue = -1;
            DsDaten.Tables["MailZuNotificationEventFrist"].Columns["Repeat"].DefaultValue = false;
            DsDaten.Tables["MailZuNotificationEventFrist"].Columns["RepeatCount"].DefaultValue = 0;
            DsDaten.Tables["MailZuNotificationEventFrist"].Columns["RepeatTimeDays"].DefaultValue = 0;
            DsDaten.Tables["MailZuNotificationEventFrist"].Columns["IgnoreExpired"].DefaultValue = false;
            DsDaten.Tables["MailZuNotificationEventFrist"].Columns["MailPerRecipient"].DefaultValue = false;

            DsDaten.Tables["MailEmpfaengerZuMailNotificationEventFrist"].Columns["CC"].DefaultValue = true;
            // The default recipient type is the first row of hilReminderempfänger, so that lookup
            // must have at least one row or this line throws.
            DsDaten.Tables["MailEmpfaengerZuMailNotificationEventFrist"].Columns["FK_EmpfaengerTyp"].DefaultValue = DsMeta.Tables["hilReminderempfänger"].Rows[0]["PK_ST"];

            //Relationen erstellen
            base.addRelation("FristZuNotificationEvent", "PK_FristZuNotificationEvent", "MailZuNotificationEventFrist", "FK_FristZuNotificationEvent");
            // Together with the relation above, this links deadline, mail and mail recipient, so
            // child rows can be reached from their parents.
            base.addRelation("MailZuNotificationEventFrist", "PK_MailZuNotificationEventFrist", "MailEmpfaengerZuMailNotificationEventFrist", "FK_MailZuNotificationEventFrist");
        }

        /// <summary>
        /// Löscht nicht versendete Erinnerungen für Testdaten und stellt für alle erfassten (Zertifizierungsprozessen / ...) neue noch nicht abgelaufenen Erinnerungen ein
        /// </summary>
        public void RecalcQueue() {
            // Runs the queue-update procedure with @Rebuild set to true.
            ExecuteCommandNonQuery(
                "eCert_NotificationEventUpdateQueue@Upd",
                CommandType.StoredProcedure,
                new IDataAccessLayerBase.ProzedurParameter[] { new IDataAccessLayerBase.ProzedurParameter("@Rebuild", true) });
        }

        public void GetDatenQueue(DateTime? dateFrom, DateTime? dateTo, bool showAll) {

            // Queue tables are dropped first so each call starts from empty tables instead of
            // merging into earlier results.
            if (DsDaten.Tables.Contains("NotificationQueue")) DsDaten.Tables.Remove("NotificationQueue");
            if (DsDaten.Tables.Contains("NotificationQueueRecipients")) DsDaten.Tables.Remove("NotificationQueueRecipients");
            if (DsDaten.Tables.Contains("NotificationQueueRecipientsCC")) DsDaten.Tables.Remove("NotificationQueueRecipientsCC");
            // The two recipient tables are built here empty, with the columns ParseEmpfaenger
            // fills.
            DataTable dtRec = DsDaten.Tables.Add("NotificationQueueRecipients");
            dtRec.Columns.Add("PK_Recipient", typeof(Guid));
            dtRec.Columns.Add("FK_Mail", typeof(Guid));
            dtRec.Columns.Add("FK_Person", typeof(Guid));
            dtRec.Columns.Add("Recipient", typeof(string));
            dtRec.Columns.Add("RecipientPerson", typeof(string));
            dtRec.Columns.Add("RecipientType", typeof(int));
            // Clone copies only the columns, giving the CC table the same schema with no rows.
            dtRec = dtRec.Clone();
            dtRec.TableName = "NotificationQueueRecipientsCC";
            DsDaten.Tables.Add(dtRec);

            IDataAccessLayerBase.IDataAccessObject oDA = getDataAccessObject("NotificationQueue");
            // Missing dates go to the query as null; set dates are turned into strings with
            // DateTime.ToString.
            DsDaten.Merge(oDA.GetDaten(
                dateFrom.HasValue ? dateFrom.Value.ToString() : null,
                dateTo.HasValue ? dateTo.Value.ToString() : null,
                showAll.ToBitStr()));

            // Count columns are added after the merge, so they belong to this instance's table
            // only.
            DsDaten.Tables["NotificationQueue"].Columns.Add("CountRecipients", typeof(Int32));
            DsDaten.Tables["NotificationQueue"].Columns.Add("CountRecipientsCC", typeof(Int32));

            // Each count is the number of recipient elements anywhere in the stored XML; a null
            // XML column leaves the count at 0.
            foreach (DataRow dr in DsDaten.Tables["NotificationQueue"].Rows) {
                dr["CountRecipients"] = 0;
                dr["CountRecipientsCC"] = 0;
                if (!dr.IsNull("AnXml")) {
                    XmlDocument xmlAn = new XmlDocument();
                    // With no resolver set, the parser does not fetch external resources named in
                    // the XML.
                    xmlAn.XmlResolver = null;
                    xmlAn.LoadXml(dr["AnXml"].ToString());
                    dr["CountRecipients"] = xmlAn.SelectNodes("//recipient").Count;
                }
                if (!dr.IsNull("CcXml")) {
                    XmlDocument xmlCC = new XmlDocument();
                    xmlCC.XmlResolver = null;
                    xmlCC.LoadXml(dr["CcXml"].ToString());
                    dr["CountRecipientsCC"] = xmlCC.SelectNodes("//recipient").Count;
                }
            }
            // Accepting the computed counts keeps them from showing up as edits when UpdateQueue
            // writes the table.
            DsDaten.Tables["NotificationQueue"].AcceptChanges();
        }

        public void ParseEmpfaenger(DataTable dtTarget, Guid PK_Mail, string xml) {
            // A null or empty XML string adds no rows.
            if (string.IsNullOrEmpty(xml)) return;
            XmlDocument xmlAn = new XmlDocument();
            xmlAn.XmlResolver = null;
            xmlAn.LoadXml(xml);
            // Each recipient element becomes one row with a fresh key and the given mail as
            // parent.
            foreach (XmlNode xNode in xmlAn.SelectNodes("//recipient")) {
                DataRow drRec = dtTarget.NewRow();
                drRec["PK_recipient"] = Guid.NewGuid();
                drRec["FK_Mail"] = PK_Mail;
                // FK_Person is optional; when present, the element must also hold a person child
                // with a Name attribute.
                if (xNode.Attributes["FK_Person"] != null) {
                    drRec["FK_Person"] = new Guid(xNode.Attributes["FK_Person"].Value);
                    drRec["RecipientPerson"] = xNode.SelectNodes("person")[0].Attributes["Name"].Value;
                }
                // MailAddress and RecipientType are required, and RecipientType must parse as an
                // integer; otherwise this throws after earlier rows were already added.
                drRec["Recipient"] = xNode.Attributes["MailAddress"].Value;
                drRec["RecipientType"] = int.Parse(xNode.Attributes["RecipientType"].Value);
                dtTarget.Rows.Add(drRec);
            }
        }

        /// <summary>
        /// Update Methode für die Verlinkte Webapplikation für den DataGridView Combobox Wert der Vorlage im DgvMail
        /// Überschreibt alle Webvorlagen im Dataset DsDaten mit der vorhandenen Webvorlage.
        /// </summary>
        /// <param name="FK_VorlageWeb">Vorlage als Guid aus der DataView</param>
        /// <param name="VorlageWeb">Wert der Vorlage</param>
        public void UpdateWebVorlagen(Guid FK_VorlageWeb, string VorlageWeb) {
            // Only deadlines with FK_EventType 0 and the Web flag set are changed; deleted rows
            // are skipped through CurrentRows.
            foreach (DataRow dr in DsDaten.Tables["FristZuNotificationEvent"].Select("FK_EventType = 0", "", DataViewRowState.CurrentRows)) {
                if (!(bool)dr["Web"]) continue;
                foreach (DataRow dr2 in DsDaten.Tables["MailZuNotificationEventFrist"].Select(
                    "FK_FristZuNotificationEvent = '" + dr["PK_FristZuNotificationEvent"].ToString() + "'", "", DataViewRowState.CurrentRows)) {
                    // Guid.Empty clears the template on every matching mail; any other key is
                    // written together with its display value.
                    if (FK_VorlageWeb == Guid.Empty) {
                        // Keine Vorlage vorhanden, also leer setzen
                        dr2["FK_MailVorlage"] = DBNull.Value;
                        dr2["MailVorlage"] = DBNull.Value;
                    } else {
                        dr2["FK_MailVorlage"] = FK_VorlageWeb;
                        dr2["MailVorlage"] = VorlageWeb;
                    }
                }
            }
        }

        public void ClearReminders() {
            // Calls the clear procedure with @ClearConfig set to true.
            ExecuteProcedurNonQuery("eCert_NotificationEventClear@Upd", new IDataAccessLayerBase.ProzedurParameter("@ClearConfig", true));
        }

        public void Update() {
            // Data access objects are created before the transaction opens.
            IDataAccessLayerBase.IDataAccessObject oDAReminder = getDataAccessObject("NotificationEventSettings", true);
            IDataAccessLayerBase.IDataAccessObject oDAFristZuNotificationEvent = getDataAccessObject("FristZuNotificationEvent", true);
            IDataAccessLayerBase.IDataAccessObject oDAMailZuNotificationEventFrist = getDataAccessObject("MailZuNotificationEventFrist", true);
            IDataAccessLayerBase.IDataAccessObject oDAMailEmpfaengerZuMailNotificationEventFrist = getDataAccessObject("MailEmpfaengerZuMailNotificationEventFrist", true);
            IDataAccessLayerBase.IDataAccessObject oDAFristZuNotificationEventKontrollArt = getDataAccessObject("FristZuNotificationEventKontrollArt", true);
            IDataAccessLayerBase.IDataAccessObject oDAFristZuNotificationEventKDL = getDataAccessObject("FristZuNotificationEventKDL", true);
            IDataAccessLayerBase.IDataAccessObject oDAFristZuNotificationEventSanctionLevel = getDataAccessObject("FristZuNotificationEventSanctionLevel", true);
            IDataAccessLayerBase.IDataAccessObject oDAFristZuNotificationEventSanctionModel = getDataAccessObject("FristZuNotificationEventSanctionModel", true);
            IDataAccessLayerBase.IDataAccessObject oDAFristZuNotificationEventFristStatus = getDataAccessObject("FristZuNotificationEventFristStatus", true);
            IDataAccessLayerBase.IDataAccessObject oDAFristZuNotificationEventFilter = getDataAccessObject("FristZuNotificationEventFilter", true);

            // Parents are written before their children: events, deadlines, mails, recipients,
            // then the six per-deadline tables.
            try {
                BeginnTran();
                oDAReminder.Update(DsDaten.Tables["NotificationEvent"]);
                oDAFristZuNotificationEvent.Update(DsDaten.Tables["FristZuNotificationEvent"]);
                oDAMailZuNotificationEventFrist.Update(DsDaten.Tables["MailZuNotificationEventFrist"]);
                oDAMailEmpfaengerZuMailNotificationEventFrist.Update(DsDaten.Tables["MailEmpfaengerZuMailNotificationEventFrist"]);
                oDAFristZuNotificationEventKontrollArt.Update(FristZuNotificationEventKontrollArt);
                oDAFristZuNotificationEventKDL.Update(FristZuNotificationEventKDL);
                oDAFristZuNotificationEventSanctionLevel.Update(FristZuNotificationEventSanctionLevel);
                oDAFristZuNotificationEventSanctionModel.Update(FristZuNotificationEventSanctionModel);
                oDAFristZuNotificationEventFristStatus.Update(FristZuNotificationEventFristStatus);
                oDAFristZuNotificationEventFilter.Update(FristZuNotificationEventFilter);
                CommitTran();
            } catch (Exception ex) {
                // On any failure the whole transaction is rolled back, so no table is left partly
                // saved, and the exception is thrown again.
                RollBackTran();
                throw ex;
            }
        }

        public void UpdateQueue() {
            // Writes back the NotificationQueue table, including its added count columns, inside
            // its own transaction.
            IDataAccessLayerBase.IDataAccessObject oDA = getDataAccessObject("NotificationQueue", true);
            try {
                BeginnTran();
                oDA.Update(DsDaten.Tables["NotificationQueue"]);
                CommitTran();
            } catch (Exception ex) {
                RollBackTran();
                throw ex;
            }
        }
    }
}
