/*
 * Builds a list of deadline and sanction entries, each wrapping one row of a DataTable that
 * belongs to an inspection order. The history path walks an existing table and keeps rows by
 * completion state and by checklist ID. The current path reconciles the table against a dictionary
 * of deviations: it deletes rows whose deviation is gone, updates or creates one row per
 * deviation, copies the deviation's data into it, and hides all but the first row of each merge
 * group. It then saves the order and wraps the visible rows. The static factories choose the table
 * and constructor, UpdateFaelligDatum derives the due date, and Dispose detaches the table
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Ecert.ORM.Dat.BaseClasses;
using Midetec.Core;
using Ecert.Core.Services.Sanctions.Server;

namespace Ecert.Onsite.Core.Data.Classes {
    public class SanktionsUndFristenNanagementList : List<SanktionUndFristenManagement>, IDisposable {
        private InspectionOrder _inspectionOrder;
        private DataTable _dtFristen;
        private Guid[] _ID_ChecklistFilter;
        /// <summary>
        /// True for lists built from the history table and false for reconciled lists; every entry
        /// created here receives this value.
        /// </summary>
        public bool IsHist { get; private set; }
        private string _Filter;
        /// <summary>
        /// Setting the filter runs CheckItems, but the constructors write _Filter directly, so
        /// construction never triggers that check.
        /// </summary>
        public string Filter {
            get
            {
                return _Filter;
            }
            set
            {
                _Filter = value;
                this.CheckItems();
            }
        }


        /// <summary>
        /// History constructor: it attaches the table's row handlers, then filters the rows without
        /// changing the table. Dispose removes the handlers again.
        /// </summary>
        public SanktionsUndFristenNanagementList(InspectionOrder inspectionOrder, DataTable dtFristenNamagement, string filter, bool aktivOnly, Guid[] ID_ChecklistFilter) {
            this._inspectionOrder = inspectionOrder;
            this._dtFristen = dtFristenNamagement;
            this.IsHist = true;
            this._Filter = filter;
            this._ID_ChecklistFilter = ID_ChecklistFilter;
            dtFristenNamagement.TableNewRow += new DataTableNewRowEventHandler(dt_TableNewRow);
            dtFristenNamagement.RowDeleted += new DataRowChangeEventHandler(dt_RowDeleted);
            
            // An empty filter expression selects every row of the table.
            DataRow[] rows = dtFristenNamagement.Select("");
            for (int i = 0; i < rows.Length; i++) {
                // With aktivOnly set, only rows whose Erledigt is false are kept; the value is
                // unboxed to bool, so such rows must carry a non-null Erledigt.
                if( aktivOnly == false || (bool) rows[i]["Erledigt"] == false ) {
                    // Checklist filtering applies only when a non-empty filter array is given and
                    // the table has an ID_CheckListe column; otherwise every row that passes the
                    // Erledigt test is added.
                    if (ID_ChecklistFilter != null && ID_ChecklistFilter.Any() && dtFristenNamagement.Columns.Contains("ID_CheckListe")) {
                        // A plain row is kept only if its own checklist ID is in the filter; a row
                        // with no checklist ID is skipped.
                        if (!((bool) rows[i]["ParentCluster"])) {
                            if (rows[i].IsNull("ID_CheckListe")) {
                                continue;
                            }
                            var ID_Checkliste = (Guid) rows[i]["ID_CheckListe"];
                            if (ID_ChecklistFilter.Any(c => c == ID_Checkliste)) {
                            } else {
                                continue;
                            }
                        } else {
                            if (rows[i].IsNull("ParentClusterID_CheckListenChilds")) {
                                continue;
                            }
                            // A cluster row stores its child checklist IDs as pipe-separated text,
                            // so a value with two IDs yields two Guids. The row is kept if any of
                            // them is in the filter.
                            var ids = rows[i]["ParentClusterID_CheckListenChilds"].ToString().Split('|').Select(s => ConvertEx.GuidFromValue(s)).ToArray();

                            bool anyAdd = false;
                            foreach (var ID in ids) {
                                if (ID_ChecklistFilter.Any(c => c == ID)) {
                                    anyAdd = true;
                                }
                            }

                            if (!anyAdd) {
                                continue;
                            }
                        }
                    }
                    // No deviation object is passed, because history rows are wrapped as they
                    // stand.
                    this.Add(new SanktionUndFristenManagement(inspectionOrder, rows[i], this.IsHist, null));
                }
            }
        }
        /// <summary>
        /// Reconciling constructor: it brings the table in line with the deviations, saves the
        /// order, and fills the list with the visible rows. A null table leaves the list empty.
        /// </summary>
        public SanktionsUndFristenNanagementList(InspectionOrder inspectionOrder, DataTable dtFr, Dictionary<Guid, AbweichungMassnahme> abweichungen, string filter, bool aktivOnly) {
            this._inspectionOrder = inspectionOrder;
            this._dtFristen = dtFr;
            this.IsHist = false;
            this._Filter = filter;
            if (dtFr != null) {
                // Hidden is added with a default of false when absent, because the merge-group
                // pass writes it and the final select filters on Hidden = 0.
                if (!dtFr.Columns.Contains("Hidden")) {
                    var hiddenCol = new DataColumn("Hidden", typeof (bool));
                    hiddenCol.DefaultValue = false;
                    dtFr.Columns.Add(hiddenCol);
                }

                if (!dtFr.Columns.Contains("AnmerkungKCL")) {
                    var anmCol = new DataColumn("AnmerkungKCL", typeof (string));
                    anmCol.DefaultValue = string.Empty;
                    dtFr.Columns.Add(anmCol);
                }

                var abwsUsed = new List<Guid>();
                // Rows whose __RowStatus is 3 are ignored. A row that points to a deviation no
                // longer in the dictionary is deleted, and rows without an FK_ID are left
                // untouched.
                foreach (DataRow row in dtFr.Select(string.Format("{0} <> 3", "__RowStatus"), "",
                    DataViewRowState.CurrentRows)) {
                    if (!row.IsNull("FK_ID")) {
                        if (!abweichungen.ContainsKey((Guid) row["FK_ID"])) {
                            row.Delete();
                        } else {
                            abwsUsed.Add((Guid) row["FK_ID"]);
                        }
                    }
                }

                var mergeUsed = new List<Guid>();
                foreach ( var key in abweichungen.Keys) {
                    var abw = abweichungen[key];
                    // Finds the live row already linked to this deviation; only the first match is
                    // used below.
                    var shows = dtFr.Select("FK_ID = '" + abw.ID + "'  and __RowStatus <> 3", "",
                    DataViewRowState.CurrentRows);

                    var merge = abw.MergeFristen;
                    var mergeGroup = abw.FK_MergeGroup;
                    var mergeIndex = abw.GroupIndex;

                    // Each merge group is recorded once so that the later pass can hide the extra
                    // rows of that group.
                    if (merge && !mergeUsed.Contains(mergeGroup)) {
                        mergeUsed.Add(mergeGroup);
                    }

                    SanktionUndFristenManagement f = null;
                    // For an existing row only the merge settings are written before it is
                    // wrapped; the group key and index are written only when merging is on.
                    if (shows.Length > 0) {
                        var fr = abw.Fristen;
                        var r = shows[0];
                        r["MergeFristen"] = merge;
                        if (merge) {
                            r["FK_MergeGroup"] = mergeGroup;
                            r["GroupIndex"] = mergeIndex;
                        }

                        f = new SanktionUndFristenManagement(inspectionOrder, r, this.IsHist, abw);
                    } else {
                        // A deviation without a row gets one only if its Fristen flag is set;
                        // otherwise no entry is built and the loop moves on.
                        if (!abw.Fristen) {
                            // only crate fristen if needed
                            continue;
                        }
                        // The new row receives a sequential comb Guid as its key and is added to
                        // the table before its FK_ID is set through the row and the entry.
                        var r = dtFr.NewRow();
                        r["PK_FristenManagement"] = GuidEx.NewCombGuid();
                        r["MergeFristen"] = merge;
                        if (merge) {
                            r["FK_MergeGroup"] = mergeGroup;
                            r["GroupIndex"] = mergeIndex;
                        }
                        dtFr.Rows.Add(r);
                        r["FK_ID"] = abw.ID;
                        f = new SanktionUndFristenManagement(inspectionOrder, r, this.IsHist, abw);
                        f.FK_ID = abw.ID;

                        var InfoKontrollor = false;
                        var InfoZertifizierer = false;
                        var FK_Verantwortlichkeit = Guid.Empty;
                        // For a free deviation, the notify flags and the responsibility come from
                        // the checkpoint's inspection; otherwise they come from the deviation
                        // itself.
                        if (abw.Frei) {
                            InfoKontrollor = abw.ChecklistPoint.Kontrolle.InfoKontrollor;
                            InfoZertifizierer = abw.ChecklistPoint.Kontrolle.InfoZertifizierer;
                            FK_Verantwortlichkeit = abw.ChecklistPoint.Kontrolle.IDMassnahmeVerantwortlichkeit;
                        } else {
                            InfoKontrollor = abw.InfoKontrollor;
                            InfoZertifizierer = abw.InfoZertifizierer;
                            FK_Verantwortlichkeit = abw.IDMassnahmeVerantwortlichkeit;
                        }
                        // The responsible person is chosen in a fixed order: the certification
                        // officer if InfoZertifizierer is set, then the inspector if
                        // InfoKontrollor is set, then the responsibility lookup. With both flags
                        // true the certification officer wins, because the later checks see that a
                        // Guid is already set.
                        if (!f.FK_PersonVerantwortlich.IsGuid()) {
                            if (InfoZertifizierer) {
                                f.FK_PersonVerantwortlich = inspectionOrder.FK_PersonCertificationOfficer;
                                f.PersonVerantwortlich = inspectionOrder.CertificationOfficer;
                            }
                        }
                        if (!f.FK_PersonVerantwortlich.IsGuid()) {
                            if (InfoKontrollor) {
                                f.FK_PersonVerantwortlich = inspectionOrder.FK_PersonInspector;
                                f.PersonVerantwortlich = inspectionOrder.InspectorName;
                            }
                        }

                        // The lookup runs only when no person is set yet, a responsibility ID
                        // exists, and it differs from the entry's current one. The first
                        // responsibility whose non-DBNull key matches supplies the person, the
                        // role and the name.
                        if (!f.FK_PersonVerantwortlich.IsGuid() && FK_Verantwortlichkeit != Guid.Empty && f.FK_Verantwortlichkeit.GuidFromValue() != FK_Verantwortlichkeit) {
                            f.FK_Verantwortlichkeit = FK_Verantwortlichkeit;
                            var verantwortlichkeit = inspectionOrder.GetVerantwortlichkeit().FirstOrDefault(v => v.PK_Verantwortlichkeit != DBNull.Value && (Guid)v.PK_Verantwortlichkeit == FK_Verantwortlichkeit);
                            if (verantwortlichkeit != null) {
                                f.FK_PersonVerantwortlich = verantwortlichkeit.FK_PersonVerantwortlich;
                                f.Verantwortlich = verantwortlichkeit.Verantwortlichkeit;
                                f.PersonVerantwortlich = verantwortlichkeit.Name;
                            }
                        }

                        // Defaults for a new entry: placeholder number "?", not done, manual
                        // control mode, pending status, and not relevant for certification.
                        f.NrFrist = "?";
                        f.InspectionNumber = inspectionOrder.InspectionNumber;
                        f.Erledigt = false;
                        f.FK_Person = inspectionOrder.m_DataStorage.PK_Person;
                        f.FK_Konzertsammelauftrag = inspectionOrder.m_DataStorage.PK_KonZertSammelAuftrag;
                        f.Saison = inspectionOrder.Saison;
                        f.Kunde = inspectionOrder.Customer;
                        f.NR1 = inspectionOrder.ClientNumber1;
                        f.Nr2 = inspectionOrder.ClientNumber2;
                        f.ID_Fristenmanagement = r["PK_FristenManagement"];
                        f.FK_KontrollModus = (int) eRMKontrollModus.Manuell;
                        f.ZertRelevant = false;
                        f.FK_FristStatus = (int)eRMStatus.Pending;
                        f.FK_AbweichungKategorie = abw.FK_AbweichungKategorie;
                    }
                    // From here on, the values are written for both existing and new rows, so each
                    // reconciliation refreshes them from the deviation's current state, including
                    // CreateBy and CreateDate.
                    f.AbwKursiv = abw.GetAbweichungTextChanged();
                    f.MassKursiv = abw.GetMassnahmeTextChanged();
                    f.RelevantFolgeAudit = false;
                    f.CreateBy = inspectionOrder.InspectorName;
                    f.CreateDate = DateTime.Now;

                    f.FK_Sanktionsstufe = abw.FK_SanktionsStufe;
                    f.FK_SanktionsstufenModell = abw.FK_SanktionsstufenModell;
                    f.Punkte = abw.Punkte;
                    f.Zeiteinheit = abw.Zeiteinheit;
                    f.MaxDatum = abw.MaxDatum;
                    f.Frist = abw.Frist;
                    f.Wiederholung = abw.Wiederholung;
                    f.Referenz = abw.ChecklistPoint.Referenz;
                    f.ReferenzAbw = abw.Referenz;
                    f.KDLWebName = abw.ChecklistPoint.Kontrolle.KDLWebName;
                    f.KDLTableType = abw.ChecklistPoint.Kontrolle.KDLListFieldCode5;
                    f.KDLShowReference = abw.ChecklistPoint.Kontrolle.KDLAttribut5;
                    f.KDLPrevTableType = abw.ChecklistPoint.Kontrolle.KDLListFieldCode3;
                    // The first inspection whose ID matches the deviation's inspection supplies
                    // the service and inspection type; with no match, both stay unchanged.
                    foreach (var k in inspectionOrder.Kontrollen) {
                        if (k.ID == abw.FK_Kontrolle) {
                            f.FK_KonZertDienstleistung = k.IDKonzertDienstleistung;
                            f.FK_KontrollArt = k.FK_KontrollArt;
                            break;
                        }
                    }
                    f.NameKontrollor = inspectionOrder.InspectorName;

                    // The category comes from the first guideline row whose checklist equals the
                    // checkpoint's predecessor ID; with no match, the category fields are left as
                    // they were.
                    DataRow[] klRows = inspectionOrder.m_DataStorage.Dt_KontrolleCheckListeLeitfaden.Select("FK_Checkliste='" + abw.ChecklistPoint.IDVorgaenger + "'");

                    if (klRows.Length > 0) {
                        f.Kategorie = klRows[0]["Checkliste_Text"];
                        f.Code_Kategorie = klRows[0]["Code"];

                    }

                    f.Ergebnis = abw.ChecklistPoint.ResultKO;
                    f.AbweichungText = abw.AbweichungText;
                    f.MassnahmeText = abw.MassnahmeText;
                    f.MassnahmeBeschreibung = abw.MassnahmeBeschreibung;
                    f.CodeAbweichung = abw.AbweichungCode;
                    f.CodeMassnahme = abw.MassnahmeCode;
                    f.CodeCheckliste = abw.ChecklistPoint.CodeGes;
                    f.KontrollPunktText = abw.ChecklistPoint.Text;
                    f.Anmerkung = abw.Anmerkung;
                    f.AnmerkungKCL = abw.ChecklistPoint.Anmerkung;
                    f.Kontrolldatum = abw.ChecklistPoint.Kontrolle.KontrollDatum;
                    f.FristVerantwortlich = abw.Kontrollbegleitung;
                    f.FK_Funktion = abw.IDKontrollbegleitung;
                    f.Erfuellungsmethode = abw.Erfuellungsmethode;
                    f.FK_Info1 = abw.FK_Info1;
                    f.FK_Info2 = abw.FK_Info2;
                    f.FK_Info3 = abw.FK_Info3;
                    f.ChecklistName = abw.ChecklistPoint.Kontrolle.LeitfadenNameClean;

                    // When the deviation has no sanction level, the model is replaced by the model
                    // of the first level returned for it, using Guid.Empty when the deviation has
                    // no model. If nothing is returned, the model copied above stays.
                    if (abw.FK_SanktionsStufe == null) {
                        var stufe = inspectionOrder.GetSanktionsStufen(abw.FK_SanktionsstufenModell ?? Guid.Empty).FirstOrDefault();
                        if (stufe != null) {
                            f.FK_SanktionsstufenModell = stufe.IDSanktionsStufenModell;
                        }
                    }
                    // The due date is derived from the MaxDatum just copied into the entry, then
                    // SyncFristen runs on the fully populated entry.
                    UpdateFaelligDatum(f.MaxDatum, abw.Frist, abw.Zeiteinheit, f);
                    f.SyncFristen();
                }

                foreach (var m in mergeUsed) {
                    // Rows of a group are sorted by GroupIndex. The lowest index stays visible and
                    // all others are hidden, so a group with indexes 0, 1 and 2 shows only the row
                    // with index 0.
                    var mergeRows = dtFr.Select(string.Format("{0} <> 3 and FK_MergeGroup = '{1}'", "__RowStatus", m), "GroupIndex");
                    if (mergeRows.Length > 0) {
                        mergeRows[0]["Hidden"] = false;
                        for (int i = 1; i < mergeRows.Length; i++) {
                            mergeRows[i]["Hidden"] = true;
                        }
                    }
                }

                // The order is saved before the list is filled. The list holds fresh wrappers,
                // built without deviations, for the visible rows, not the entries built in the
                // loop above.
                inspectionOrder.Save();
                var rows = dtFr.Select(string.Format("{0} <> 3 and Hidden = 0", "__RowStatus"), "",
                    DataViewRowState.CurrentRows);
                for (int i = 0; i < rows.Length; i++) {
                    if (aktivOnly == false || (bool) rows[i]["Erledigt"] == false) {
                        this.Add(new SanktionUndFristenManagement(inspectionOrder, rows[i], this.IsHist, null));
                    }
                }
            }
        }

		/// <summary>
		/// Builds the current list from the order's deadline table and all of its deviations, with
		/// an empty filter.
		/// </summary>
		public static SanktionsUndFristenNanagementList BuildFristen(InspectionOrder inspectionOrder, bool aktivOnly) {
            var table = inspectionOrder.Storage.Dt_SanktionUndFristenManagement;
		    var abws = inspectionOrder.GetAlleAbweichungen();
            return new SanktionsUndFristenNanagementList(inspectionOrder, table, abws, string.Empty, aktivOnly);
        }

	    /// <summary>
	    /// Creates one manual entry outside any list. Its row is added to the order's deadline
	    /// table, and the entry is returned with defaults taken from the order.
	    /// </summary>
	    public static SanktionUndFristenManagement AddNewSanktionUndFristenManagement(InspectionOrder inspectionOrder) {
            DataRow row = inspectionOrder.m_DataStorage.Dt_SanktionUndFristenManagement.NewRow();

            Guid pkFristenManagement = GuidEx.NewCombGuid();
            row["PK_FristenManagement"] = pkFristenManagement;

            inspectionOrder.m_DataStorage.Dt_SanktionUndFristenManagement.Rows.Add(row);

            SanktionUndFristenManagement sanktion = new SanktionUndFristenManagement(inspectionOrder, row, false, null);
            sanktion.NrFrist = "?";
            sanktion.InspectionNumber = inspectionOrder.InspectionNumber;
            sanktion.Erledigt = false;
            sanktion.FK_Person = inspectionOrder.m_DataStorage.PK_Person;
            sanktion.FK_Konzertsammelauftrag = inspectionOrder.m_DataStorage.PK_KonZertSammelAuftrag;
            sanktion.Saison = inspectionOrder.Saison;
            sanktion.Kunde = inspectionOrder.Customer;
            sanktion.NR1 = inspectionOrder.ClientNumber1;
            sanktion.Nr2 = inspectionOrder.ClientNumber2;
            sanktion.ID_Fristenmanagement = pkFristenManagement;
            sanktion.FK_KontrollModus = (int) eRMKontrollModus.Manuell;
            sanktion.ZertRelevant = false;

            // Unlike reconciled entries, whose italic flags come from the deviation's text-change
            // checks, a manual entry starts with category 0 and both italic flags set to 1.
            sanktion.FK_AbweichungKategorie = 0;
            sanktion.AbwKursiv = 1;
            sanktion.MassKursiv = 1;

            sanktion.Erledigt = false;

            sanktion.FK_FristStatus = (int)eRMStatus.Pending;

            // The first linked service with a Guid key supplies the service, and it supplies its
            // sanction model only when that model is also a Guid.
            var kdlToFristen = sanktion.KDLZuFristenManagement.FirstOrDefault(kd => kd.PK_KDL.IsGuid());
            if (kdlToFristen != null) {
                sanktion.FK_KonZertDienstleistung = kdlToFristen.PK_KDL;
                if (kdlToFristen.FK_SanktionsStufenModell.IsGuid()) {
                    sanktion.FK_SanktionsstufenModell = kdlToFristen.FK_SanktionsStufenModell;
                }
            }

            sanktion.FK_Art = (int)EntityEnums.FK_TYPE.FM_Aktiv;
            sanktion.RelevantFolgeAudit = false;
            sanktion.CreateBy = inspectionOrder.InspectorName;
            sanktion.CreateDate = DateTime.Now;

            return sanktion;
        }

        /// <summary>
        /// Builds the history list from the order's history table, with an empty filter.
        /// </summary>
        public static SanktionsUndFristenNanagementList BuildHistFristen (InspectionOrder inspectionOrder, bool aktivOnly, Guid[] ID_ChecklistFilter) {
            return new SanktionsUndFristenNanagementList(inspectionOrder, inspectionOrder.Storage.Dt_FristenManagementHist, string.Empty, aktivOnly, ID_ChecklistFilter);
        }

        private void dt_TableNewRow(object sender, DataTableNewRowEventArgs e) {
            
        }

        private void dt_RowDeleted(object sender, DataRowChangeEventArgs e) {
            
        }

        

        private void CheckItems()
        {
        }
        /// <summary>
        /// Sets the entry's due date. An explicit maximum date wins: it becomes both MaxDatum and
        /// FaelligAm, the row's changes are accepted, and the method returns without touching
        /// Zeiteinheit. Otherwise the period is added to a base date. For example, frist 3 with
        /// unit "W" gives the base date plus 21 days.
        /// </summary>
        public static void UpdateFaelligDatum(object maxDat, int frist, string zeitEinheit, SanktionUndFristenManagement obj)
        {
            if (maxDat != null && maxDat != DBNull.Value)
            {
                obj.MaxDatum = maxDat;
                obj.FaelligAm = maxDat;
                obj.Row.AcceptChanges();
                return;
            }
            DateTime fristVonDate;
            DateTime fristDate;
            // The base date is FristVonDatum when its text form parses as a date, and today
            // otherwise.
            if (DateTime.TryParse(obj.FristVonDatum.ToString(), out fristVonDate))
                fristDate = (obj.FristVonDatum == null) ? DateTime.Today : fristVonDate;
            else
                fristDate = DateTime.Today;


            // A period of zero, or a unit other than T, W, M or J, leaves the entry without a due
            // date.
            if (frist == 0)
            {
                obj.FaelligAm = null;
            }
            else
            {
                switch (zeitEinheit)
                {
                    case "T":
                        obj.FaelligAm = fristDate.AddDays(frist);
                        break;
                    case "W":
                        obj.FaelligAm = fristDate.AddDays(frist * 7);
                        break;
                    case "M":
                        obj.FaelligAm = fristDate.AddMonths(frist);
                        break;
                    case "J":
                        obj.FaelligAm = fristDate.AddYears(frist);
                        break;
                    default:
                        obj.FaelligAm = null;
                        break;
                }
            }
            obj.Zeiteinheit = zeitEinheit;
        }

        #region IDisposable-Implementierung
        /// <summary>
        /// Erzwingt Freigabe.
        /// </summary>
        public void Dispose()
        {      
            // Removing the same handler methods undoes the subscriptions made by the history
            // constructor; the table reference is dropped afterwards.
            _dtFristen.TableNewRow -= new DataTableNewRowEventHandler(dt_TableNewRow);
            _dtFristen.RowDeleted -= new DataRowChangeEventHandler(dt_RowDeleted);  

            _dtFristen = null;
        }
        #endregion
    }
}
