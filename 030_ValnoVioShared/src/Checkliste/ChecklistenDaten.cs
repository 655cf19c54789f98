/*
 * Holds the data tables of an inspection's checklists and builds navigation trees, answer-change
 * checks, measure lists and edit tables on top of them. The constructor prepares keys, helper
 * columns, the measure sort order and the settings, so it runs before any other member. Unfiltered
 * trees are built once and cached in NavTrees, under the Sammelauftrag key or under a
 * LeitfadenReihung key. SetUpNavTree records the chosen key in FilterData.CurrentTreeKey and
 * derives a filtered tree into KontrolleChecklisteTree, which most edit methods read.
 * MassnahmeNode remembers the node whose measures are shown, and WriteMassnahmeToDS flushes that
 * node into storage before another node is selected.
 */
using Midetec.Core;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces.Checkliste;
using ValnoVio.Shared.Checkliste;
using ValnoVio.Shared.Checkliste.Erfuellungsgrad;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ValnoVio.Shared.Checkliste
{
    /// <summary>
    /// zentrales Data/Business Object für die Kontrollcheckliste.
    /// </summary>
    public class ChecklistenDaten : IDisposable
    {

        /// <summary>
        /// Liste der nicht kontrollierte Kontrollen.
        /// </summary>
        public List<Guid> KontrolleNichtKontrolliert;

        /// <summary>
        /// Modus der Nachfrage, wenn die Antwort einer Kategorie geändert wird.<br></br>
        /// Hinweis: aus Einstellungen "KontrolleCheckliste.KategorieAntwortCheck"
        /// </summary>
        public string FragenWennKategorieGeändertWird { get; private set; }

        /// <summary>
        /// gibt an, ob nachgefragt werden soll, falls Massnahmen vorhanden sind.<br></br>
        /// Aus Einstellung "ChecklisteNachfragenWennJa"
        /// </summary>
        public bool FragenWennMassnahmenVorhandenSind { get; private set; }

        /// <summary>
        /// Allow the Userto revert checked answers.
        /// </summary>
        /// <remarks>From settings: KontrolleCheckliste.AllowUnTickAnswerInCertMode</remarks>
        public bool AllowUnTickAnswerInCertMode { get; private set; }

        /// <summary>
        /// stellt im Web Client nur die Kapitel dar.
        /// </summary>
        public bool NurKapitelImTree { get; private set; }

        /// <summary>
        /// gibt an ob die FK_LeitfadenReihung automatisch gesetzt werden soll (Einstellung)
        /// </summary>
        public bool FK_LeitfadenReihung_Autoselect { get; private set; }

        /// <summary>
        /// Settings handed to the constructor. GetChecklisteTree() without arguments uses them for
        /// the tree texts, and Dispose sets this back to null.
        /// </summary>
        public IDictionary<string, string> Einstellungen { get; private set; }

        public static int Return1() { return 1; }
        /// <summary>
        /// The order of steps matters here. The primary keys must exist before Rows.Find is used on
        /// these tables. The helper columns, SortEx among them, must be added before SortMassnahmen
        /// writes them. Settings are read afterwards, and a missing or empty entry yields the given
        /// default.
        /// </summary>
        public ChecklistenDaten(InspectionDataSetStorage storage, IDictionary<string, string> einstellungen)
        {
            // Daten übernehmen
            Einstellungen = einstellungen;

            // Storage (die Datentabellen) 
            Storage = storage;

            // Gives the checklist table its key, so GetKontrolleChecklisteRows and the write-back
            // methods can look rows up by PK_KontrolleCheckliste with Rows.Find.
            Storage.Dt_KontrolleCheckListe.PrimaryKey = new DataColumn[] { Storage.Dt_KontrolleCheckListe.Columns["PK_KontrolleCheckliste"] };
            // CheckMergeMassnahmeFieldEqual and GetMergeLeitfadenRowFilter look up measure rows
            // with Rows.Find, which needs this key.
            Storage.Dt_KontrolleCheckListeZuAbweichungMassnahme.PrimaryKey = new DataColumn[] { storage.Dt_KontrolleCheckListeZuAbweichungMassnahme.Columns["PK_KontrolleCheckListeZuAbweichungMassnahme"] };
            // These containers start empty. InitFilterData fills FilterData and the image map, and
            // the tree builders fill NavTrees.
            FilterData = new KonZertChecklisteFilterData();
            NavTrees = new Dictionary<Guid, KontrolleNavTreeModel>();
            FK_ErgZuImageIndex = new Dictionary<int, int>();

            // MassnahmenDaten gruppieren und sortieren
            CheckMassnahmeCols(storage.Dt_KontrolleCheckListeZuAbweichungMassnahme);
            // Rows arrive ordered by checklist, then by JaNein descending, then by Sort.
            // SortMassnahmen depends on that order to see the first row of each deviation and to
            // number each Kontrolle by its first appearance.
            SortMassnahmen(storage.Dt_KontrolleCheckListeZuAbweichungMassnahme.Select("", "FK_Kontrollecheckliste, JaNein Desc, Sort"), "Sort");

            BegrChecker = new MassnahmeBegruendungChecker(KontrollModus, storage.Dt_Kontrolle);
            // The value is lower-cased so that EvalChecklisteErgebnisChange can test it with
            // Contains for immer, nie or check. A missing entry means immer.
            FragenWennKategorieGeändertWird = LoadEinstellung("KontrolleCheckliste.KategorieAntwortCheck", "immer", einstellungen).ToLowerInvariant();
            // The value is parsed through Convert.ChangeType, so only text that Boolean.Parse
            // accepts, such as true or False, takes effect. A value like 1 throws inside
            // LoadEinstellung and falls back to false.
            FragenWennMassnahmenVorhandenSind = LoadEinstellung<bool>("ChecklisteNachfragenWennJa", false, einstellungen);
            // Parsed the same way as the setting above, but the fallback is true, so a missing or
            // unparsable entry permits unticking.
            AllowUnTickAnswerInCertMode = LoadEinstellung<bool>("KontrolleCheckliste.AllowUnTickAnswerInCertMode", true, einstellungen);
            // Only the exact text 1 turns this on. Any other value, true included, leaves it off.
            NurKapitelImTree = (LoadEinstellung("Checkliste.NurKapitelImTree_Client", "0", einstellungen) == "1");
            // The comparison is exact and case-sensitive. True or 1 turn autoselect off, and only
            // true, a missing entry or an empty entry keep it on.
            FK_LeitfadenReihung_Autoselect = LoadEinstellung("KontrolleCheckliste.FK_LeitfadenReihung.Autoselect", "true", einstellungen) == "true";
            // This snapshot is what CheckNichtKontrolliert compares against. The tree builders
            // also use it to drop rows of Kontrollen marked NichtKontrolliert.
            KontrolleNichtKontrolliert = GetNichtKontrolliert();
        }

        /// <summary>
        /// Erzeugt einen neue Reihe für den FristManager.
        /// Die Zeile muss später noch gefüllt werden
        /// </summary>
        /// <returns></returns>
        public DataRow CreateFrist(Guid PK_Kontrolle, Guid PK_KontrolleCheckliste, KontrollModusEnum kontrollModus, out DataRow fristSourceData, Guid? fk_mergeGruppeMassnahme = null)
        {
            // Builds a free measure row with fresh keys and defaults. It then overlays every
            // column that it shares by name with the Kontrolle's row in
            // Dt_KontrolleChecklisteFristCreateOnsite. That reference row must exist, because its
            // Table is read without a check.
            DataTable dt = Storage.Dt_KontrolleCheckListeZuAbweichungMassnahme;

            DataRow dr = dt.NewRow();

            // Rows.Find searches by the table's primary key with the Kontrolle key, so it yields
            // one reference row per Kontrolle.
            DataRow refData = Storage.Dt_KontrolleChecklisteFristCreateOnsite.Rows.Find(PK_Kontrolle);

            // Measure and deviation keys are comb GUIDs, while FK_FristenMassnahmeKey gets a plain
            // Guid.NewGuid.
            dr["PK_KontrolleCheckListeZuAbweichungMassnahme"] = GuidEx.NewCombGuid();
            dr["PK_KontrolleCheckListeZuAbweichung"] = GuidEx.NewCombGuid();
            dr["FK_KontrolleCheckListe"] = PK_KontrolleCheckliste;
            dr["FK_Kontrolle"] = PK_Kontrolle;
            dr["Modus"] = (int)kontrollModus;
            dr["Fristen"] = true;
            dr["FK_FristenMassnahmeKey"] = Guid.NewGuid();
            dr["MassnahmeLocked"] = false;
            dr["AbweichungLocked"] = false;
            dr["Standard"] = false;
            dr["Frei"] = true;
            dr["Wiederholung"] = false;
            if (fk_mergeGruppeMassnahme != null)
            {
                dr["FK_MergeGroupFreieMassnahme"] = fk_mergeGruppeMassnahme.Value;
            }
            fristSourceData = refData;
            // The copy runs after the defaults, so any same-named column of the reference row wins
            // over the values set above. This includes the key columns whenever the reference
            // table carries them.
            foreach (DataColumn c in refData.Table.Columns)
            {
                if (dr.Table.Columns.Contains(c.ColumnName))
                {
                    dr[c.ColumnName] = refData[c.ColumnName];
                }
            }
            // AcceptChanges right after Add leaves the row Unchanged instead of Added. Change
            // tracking therefore ignores the row until one of its fields is edited.
            dt.Rows.Add(dr);
            dr.AcceptChanges();

            // Navigationsbaum aktuallisieren
            foreach (Guid key in NavTrees.Keys) NavTrees[key].AddMassnahme(dr);

            return dr;
        }

        /// <summary>
        /// Copies a deadline-manager row onto a measure row and marks the measure as answered yes.
        /// Several columns are renamed on the way: MassnahmenBegruendung to Begruendung, Anmerkung
        /// to AnmerkungM, FristVerantwortlich to FK_Funktion, and PK_FristenManagement to
        /// FK_FristenManagementImported.
        /// </summary>
        public void ImportFristData(DataRow massnahmenRow, DataRow fristRow)
        {

            massnahmenRow["Wiederholung"] = fristRow["Wiederholung"];
            // A missing Wiederholung is stored as false, so the column holds a boolean after every
            // import.
            if (massnahmenRow["Wiederholung"] == DBNull.Value) massnahmenRow["Wiederholung"] = false;
            massnahmenRow["FK_Sanktionsstufe"] = fristRow["FK_Sanktionsstufe"];
            massnahmenRow["Punkte"] = fristRow["Punkte"];
            massnahmenRow["Zeiteinheit"] = fristRow["Zeiteinheit"];
            massnahmenRow["MaxDatum"] = fristRow["MaxDatum"];
            massnahmenRow["FK_FristVon"] = fristRow["FK_FristVon"];
            massnahmenRow["FristVonDatum"] = fristRow["FristVonDatum"];
            massnahmenRow["Begruendung"] = fristRow["MassnahmenBegruendung"];
            massnahmenRow["MassnahmeBeschreibung"] = fristRow["MassnahmeBeschreibung"];
            massnahmenRow["Erfuellungsmethode"] = fristRow["Erfuellungsmethode"];
            massnahmenRow["AnmerkungM"] = fristRow["Anmerkung"];
            massnahmenRow["FK_Funktion"] = fristRow["FristVerantwortlich"];
            massnahmenRow["FK_FristenManagementImported"] = fristRow["PK_FristenManagement"];
            massnahmenRow["Abweichung_Text"] = fristRow["AbweichungText"];
            massnahmenRow["Massnahme_Text"] = fristRow["MassnahmeText"];
            massnahmenRow["JaNein"] = true;

            // FristVonDatum is recomputed when the row names a reference point. The combo row is
            // looked up by FK_WfSchritt and passed to GetFristVonDatum. Without a combo table the
            // copied date stays, and a FK_FristVon of 0 clears the date.
            if (ConvertEx.ToInt32(fristRow["FK_FristVon"]) != 0)
            {
                DataTable dt = Storage.Dt_FristBezugZeitpunktCmb;
                if (dt != null)
                {
                    // When no combo row matches, null is passed and GetFristVonDatum returns
                    // today's date.
                    DataRow[] drsZp = dt.Select(String.Format("FK_WfSchritt = '{0}'", fristRow["FK_FristVon"]));
                    massnahmenRow["FristVonDatum"] = GetFristVonDatum(drsZp.Length > 0 ? drsZp[0] : null, massnahmenRow);
                }
            }
            else
            {
                massnahmenRow["FristVonDatum"] = DBNull.Value;
            }

        }

        /// <summary>
        /// Rückgabe des Datums, dass die Frist sich auf bezieht.
        /// </summary>
        /// <returns></returns>
        public DateTime GetFristVonDatum(DataRow drZP, DataRow dr)
        {
            // Today is the fallback whenever either row is missing or the chosen date column is
            // null.
            var date = DateTime.Today;
            if (dr != null && drZP != null)
            {
                var refGetData = drZP["Code"].ToString();
                // Code ED takes the measure row's own TimeStampAnl, and every other code takes the
                // reference row's Datum. Example: code ED with a TimeStampAnl at 14:30 returns
                // that same day at midnight.
                if (refGetData == "ED")
                {
                    if (CompareEx.IsNotNull(dr["TimeStampAnl"]))
                    {
                        date = (DateTime)dr["TimeStampAnl"];
                    }
                }
                else
                {
                    if (CompareEx.IsNotNull(drZP["Datum"]))
                    {
                        date = (DateTime)drZP["Datum"];
                    }
                }
            }
            // The time part is dropped, so the result is a date at midnight.
            return date.Date;
        }

        /// <summary>
        /// Ermittelt die Liste der nicht kontrollierte Kontrollen.
        /// </summary>
        public List<Guid> GetNichtKontrolliert()
        {
            // Lists the keys of every Kontrolle row whose NichtKontrolliert equals 1, in table
            // order.
            var drKont = Storage.Dt_Kontrolle.Select("NichtKontrolliert = 1");
            var retVal = new List<Guid>();
            for (int i = 0; i < drKont.Length; i++)
            {
                retVal.Add((Guid)drKont[i]["PK_Kontrolle"]);
            }
            return retVal;
        }

        /// <summary>
        /// gibt true zurück, wenn noch eine Kontrolle dazugekommen ist, oder eine
        /// entfernt wurde.
        /// </summary>
        /// <returns></returns>
        public bool CheckNichtKontrolliert()
        {
            // Compares the current list with the stored snapshot in both directions, as sets, and
            // does not update the snapshot. Example: stored {A, B} and now {A}. The first loop
            // finds nothing new, the second finds that B is gone, and the method returns true.
            var newKNK = GetNichtKontrolliert();

            for (int i = 0; i < newKNK.Count; i++)
            {
                if (!KontrolleNichtKontrolliert.Contains(newKNK[i]))
                {
                    return true;
                }
            }

            for (int i = 0; i < KontrolleNichtKontrolliert.Count; i++)
            {
                if (!newKNK.Contains(KontrolleNichtKontrolliert[i]))
                {
                    return true;
                }
            }

            return false;
        }



        /// <summary>
        /// A missing key, an empty value, or a value Convert.ChangeType cannot turn into T all
        /// return notFoundRetValue. The catch also covers a null dictionary. Example for bool: true
        /// gives true, and yes gives the default.
        /// </summary>
        public static T LoadEinstellung<T>(string name, T notFoundRetValue, IDictionary<string, string> einstellungen)
        {
            try
            {
                if (!einstellungen.ContainsKey(name)) return notFoundRetValue;
                var retValStr = einstellungen[name];
                if (string.IsNullOrEmpty(retValStr))
                    return notFoundRetValue;
                return (T)Convert.ChangeType(retValStr, typeof(T));
            }
            catch
            {
                return notFoundRetValue;
            }
        }
        /// <summary>
        /// This string variant neither converts nor catches. A missing key, an empty string or a
        /// null value returns notFoundRetValue, while a null dictionary throws.
        /// </summary>
        public static string LoadEinstellung(string name, string notFoundRetValue, IDictionary<string, string> einstellungen)
        {
            if (!einstellungen.ContainsKey(name)) return notFoundRetValue;
            var retVal = einstellungen[name];
            if (retVal == string.Empty) retVal = null;
            return retVal ?? notFoundRetValue;
        }





        /// <summary>
        /// Checker für die Pflicht den muss eine Abweichung oder eine Maßnahme
        /// Begründet werden.
        /// </summary>
        public MassnahmeBegruendungChecker BegrChecker { get; private set; }


        /// <summary>
        /// Enthält alle Datatbles die für die Kontrolle benötigt werden.
        /// </summary>
        public InspectionDataSetStorage Storage { get; private set; }


        /// <summary>
        /// Passes through to Storage. The value serves as the cache key of the unfiltered tree and
        /// as its start key when the tree is filled.
        /// </summary>
        public Guid PK_KonZertSammelAuftrag
        {
            get
            {
                return Storage.PK_KonZertSammelAuftrag;
            }
        }

        /// <summary>
        /// FK auf Leitfaden-Reihung, wenn der Leitfaden-Baum genommen werden soll
        /// </summary>
        public Guid? FK_LeitfadenReihung
        {
            // Both accessors pass straight through to Storage, so a value stored by InitFilterData
            // lives there.
            get
            {
                return Storage.FK_LeitfadenReihung;
            }
            set
            {
                Storage.FK_LeitfadenReihung = value;
            }
        }

        public Guid FK_LeitfadenReihungMerge
        {
            get
            {
                return Storage.FK_LeitfadenReihungMerge;
            }
        }

        /// <summary>
        /// gibt an, welches Image zu welcher Antwort (Nummer) gehört.
        /// </summary>
        public Dictionary<int, int> FK_ErgZuImageIndex { get; private set; }


        /// <summary>
        /// Cache of unfiltered trees. The plain Leitfaden tree is keyed by PK_KonZertSammelAuftrag,
        /// and each ordered tree by its LeitfadenReihung key. Entries stay until ResetData disposes
        /// them.
        /// </summary>
        Dictionary<Guid, KontrolleNavTreeModel> NavTrees { get; set; }

        /// <summary>
        /// Checklistenbaum, wenn im Modus Zertifizierung mehrere Kontrollen geöffnet sind
        /// </summary>
        public KontrolleNavTreeModel KontrolleChecklisteTree { get; private set; }


        /// <summary>
        /// Passed to every read and write of checklist data and to the column mappings that pick
        /// the mode-specific columns.
        /// </summary>
        public KontrollModusEnum KontrollModus { get; private set; }


        /// <summary>
        /// Shared filter and navigation state. Its CurrentTreeKey selects the cached tree that
        /// ResetFilterMatch, GetPK_Tree, GetTreeSource, SetToAbweichungMassnahme, the edit tables
        /// and MoveUp/MoveDown read, so SetUpNavTree must run before them.
        /// </summary>
        public KonZertChecklisteFilterData FilterData { get; private set; }


        /// <summary>
        /// Knoten für den Split von Maßnahmen.
        /// </summary>
        public KontrolleNavTreeNode MassnahmeNode { get; private set; }

        public bool KontFertig() { return false; }

        /// <summary>
        /// Methode zum intalisieren der FilterData-Struktur.
        /// "Filterkriterien Initialisieren"
        /// </summary>
        public KonZertChecklisteFilterData InitFilterData()
        {
            // A local with the same name shadows the property. The map is cleared and refilled
            // below, so any earlier content is replaced.
            var FK_ErgZuImageIndex = this.FK_ErgZuImageIndex;
            var KzNL = Storage.Dt_LeitfadenReihungZuCheckliste;

            // Leitfadenreihung-Wahl:
            //  a) explizit schon eine Vorgabe
            //  b) "echt" Choice
            Guid FK_LeitfadenReihung = this.FK_LeitfadenReihung ?? Guid.Empty;
            // Autoselect takes the first row of Dt_LeitfadenReihungZuCheckliste when the current
            // choice is empty or is listed there; an unlisted choice is kept. The property is
            // overwritten only when it was null. Examples: property X listed and first row Y gives
            // Y locally, but FilterData still gets X. Property null stores and uses Y. Property
            // Guid.Empty picks Y locally, but FilterData gets Guid.Empty.
            if (FK_LeitfadenReihung_Autoselect && KzNL != null
                && (KzNL.Select(String.Format("PK_LeitfadenReihung = '{0}'", FK_LeitfadenReihung)).Length > 0 || FK_LeitfadenReihung == Guid.Empty)
                && KzNL.Rows.Count > 0)
            {
                FK_LeitfadenReihung = (Guid)KzNL.Rows[0]["PK_LeitfadenReihung"];
                if (this.FK_LeitfadenReihung == null)
                {
                    this.FK_LeitfadenReihung = FK_LeitfadenReihung;
                }
            }

            // Mapping Image und Kategorien extrahieren
            var dt = Storage.Dt_STKontrollergebnisse;
            // A null Imageindex maps to 0. A duplicate PK_KontrollErgebnis makes Dictionary.Add
            // throw.
            FK_ErgZuImageIndex.Clear();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                var dr = dt.Rows[i];
                var image = 0;
                if (CompareEx.IsNotNull(dr["Imageindex"]))
                {
                    image = (int)dr["Imageindex"];
                }
                FK_ErgZuImageIndex.Add((int)dr["PK_KontrollErgebnis"], image);
            }
            var Data = FilterData;
            // An empty PK_Tree makes BuidlChecklisteDataSource start from the root and then take
            // the first node that matches the filter.
            Data.TreeReload = true;
            Data.PK_Tree = Guid.Empty;
            Data.FK_LeitfadenReihung = this.FK_LeitfadenReihung != null ? this.FK_LeitfadenReihung.Value : FK_LeitfadenReihung;
            return Data;
        }

        /// <summary>
        /// Verwirft alle Navigationsbäume und ermittelt die nicht kontrollierten Kontrollen neu.
        /// </summary>
        public void ResetData()
        {

            // Disposes every cached tree before clearing the cache. The next tree request rebuilds
            // from storage, using a fresh list of Kontrollen that are not controlled.
            foreach (var navTrees in NavTrees.Values)
            {
                navTrees.Dispose();
            }
            NavTrees.Clear();
            // Der Baum muss geschlossen werden!!!
            KontrolleChecklisteTree?.Dispose();
            // KontrolleChecklisteTree may be missing here; Dispose is then skipped.
            KontrolleChecklisteTree = null;
            KontrolleNichtKontrolliert = GetNichtKontrolliert();
        }


        /// <summary>
        /// Clears search hits in the cached tree under CurrentTreeKey and in the measure table. It
        /// throws KeyNotFoundException when no tree is cached under that key.
        /// </summary>
        public void ResetFilterMatch()
        {

            var currentTree = NavTrees[FilterData.CurrentTreeKey];
            var drs = currentTree.Data.Select("FilterMatch > 0");
            for (var i = 0; i < drs.Length; i++)
            {
                // Rows that were Unchanged are accepted again after the write, so clearing a hit
                // does not count as an edit. Rows that were already modified keep their state.
                var RowState = drs[i].RowState;
                drs[i]["FilterMatch"] = 0;
                if (RowState == DataRowState.Unchanged)
                {
                    drs[i].AcceptChanges();
                }
            }


            drs = Storage.Dt_KontrolleCheckListeZuAbweichungMassnahme.Select($"FilterMatch > 0");
            for (var i = 0; i < drs.Length; i++)
            {
                var RowState = drs[i].RowState;
                drs[i]["FilterMatch"] = 0;
                if (RowState == DataRowState.Unchanged)
                {
                    drs[i].AcceptChanges();
                }
            }
        }


        /// <summary>
        /// Liefert den Navigationsbaum der Kontrollcheckliste.
        /// </summary>
        public KontrolleNavTreeModel GetChecklisteTree()
        {
            // Vorherigen Baum notfalls speichern
            if (KontrolleChecklisteTree != null)
            {
                // Unlike the overload that takes settings, this one only writes the current
                // filtered tree and does not dispose it. KontrolleChecklisteTree keeps referring
                // to it.
                KontrolleChecklisteTree.WriteKCLData(KontrollModus, KontFertig());
            }
            // Daten ennziehen und Baum umbauen
            var data = GetDaten_KontrolleLeitfaden(Einstellungen);
            var dtErg = Storage.Dt_STKontrollergebnisse;
            // Änderung umsetzen
            data.ReadKCLData(KontrollModus);
            // Result columns are created once per tree, on the first call that finds AllResults
            // still null.
            if (data.AllResults == null)
            {
                data.InitErgebnisCols(dtErg);
            }
            return data;
        }

        /// <summary>
        /// A non-empty FK_LeitfadenReihung selects the ordered tree; otherwise the plain Leitfaden
        /// tree is used. CurrentTreeKey is set to the matching cache key so that later NavTrees
        /// lookups find this tree.
        /// </summary>
        public KontrolleNavTreeModel SetUpNavTree(KonZertChecklisteFilterData data, IDictionary<string, string> einstellungen)
        {
            // Daten ennziehen und Baum umbauen
            KontrolleNavTreeModel masterTree;
            if (data.FK_LeitfadenReihung != Guid.Empty)
            {
                masterTree = getDaten_KontrolleLeitfadenReihung(data.FK_LeitfadenReihung, einstellungen);
                data.CurrentTreeKey = data.FK_LeitfadenReihung;
            }
            else
            {
                masterTree = GetDaten_KontrolleLeitfaden(einstellungen);
                data.CurrentTreeKey = PK_KonZertSammelAuftrag;
            }
            var dtErg = Storage.Dt_STKontrollergebnisse;


            // Vorherigen Baum notfalls speichern
            if (KontrolleChecklisteTree != null)
            {
                // The previous filtered tree is written back and disposed before being replaced.
                // BuidlChecklisteDataSource then derives the new tree from the master tree, with
                // setToNavigationsEbene set to false.
                KontrolleChecklisteTree.WriteKCLData(KontrollModus, KontFertig());
                KontrolleChecklisteTree.Dispose();
            }
            KontrolleChecklisteTree = BuidlChecklisteDataSource(PK_KonZertSammelAuftrag, masterTree, data, Storage.Dt_KontrolleCheckListe,
                KontrollModus, dtErg, Storage.Dt_CheckListeZuKontrollErgebnis, Storage.Dt_KontrolleChecklisteAbhaengigVon, Storage.Dt_Kontrolle, einstellungen, false);
            return KontrolleChecklisteTree;
        }

        /// <summary>
        /// Liefert den Navigationsbaum der Kontrollcheckliste.
        /// </summary>
        public KontrolleNavTreeModel GetChecklisteTree(IDictionary<string, string> einstellungen)
        {
            // Vorherigen Baum notfalls speichern
            if (KontrolleChecklisteTree != null)
            {
                // Writes and disposes the current filtered tree, then returns the cached
                // unfiltered tree rather than a new filtered one.
                KontrolleChecklisteTree.WriteKCLData(KontrollModus, KontFertig());
                KontrolleChecklisteTree.Dispose();
            }
            // Daten ennziehen und Baum umbauen
            var data = GetDaten_KontrolleLeitfaden(einstellungen);
            var dtErg = Storage.Dt_STKontrollergebnisse;
            // Änderung umsetzen
            data.ReadKCLData(KontrollModus);
            if (data.AllResults == null)
            {
                data.InitErgebnisCols(dtErg);
            }
            return data;
        }

        /// <summary>
        /// extrahiert die Daten des NavigationsBaum aus der Datentabelle Storage.Dt_KontrolleCheckListe
        /// Checkliste.
        /// </summary>
        /// <returns></returns>
        public KontrolleNavTreeModel GetDaten_KontrolleLeitfaden(IDictionary<string, string> einstellungen)
        {
            KontrolleNavTreeModel retValue;
            // The tree is cached per PK_KonZertSammelAuftrag, so the settings count only on the
            // first build. Later calls return the same instance even when the settings differ.
            if (NavTrees.ContainsKey(PK_KonZertSammelAuftrag))
            {
                retValue = NavTrees[PK_KonZertSammelAuftrag];
            }
            else
            {
                var DtKCL = Storage.Dt_KontrolleCheckListeLeitfaden;
                var KNK = KontrolleNichtKontrolliert;
                var rowFilter = string.Empty;
                // Drops rows of Kontrollen that are not controlled. Example: key A gives
                // FK_Kontrolle <> 'A'. Keys A and B give 1 = 1 and FK_Kontrolle <> 'A'and
                // FK_Kontrolle <> 'B'. An empty list leaves the filter empty and keeps every row.
                if (KNK.Count == 1)
                {
                    rowFilter = string.Format("FK_Kontrolle <> '{0}'", KNK[0].ToString());
                }
                if (KNK.Count > 1)
                {
                    rowFilter = string.Format(
                        "1 = 1 and FK_Kontrolle <> '{0}'",
                        string.Join("'and FK_Kontrolle <> '", KNK));
                }
                // The filter remains on the shared table's DefaultView after this call. ToTable
                // copies the visible rows into a new table that the tree works on.
                DtKCL.DefaultView.RowFilter = rowFilter;
                var data = DtKCL.DefaultView.ToTable();
                // Adds the tree and answer columns to the copy and makes PK_Tree its key.
                AddKontrolleChecklisteCols(data, false);
                retValue = new KontrolleNavTreeModel(ChecklisteTextInfo.GetTexte(einstellungen));
                // The filtered copy serves as both Leitfaden source and tree data. Guid.Empty is
                // passed as Reihung and the Sammelauftrag as start key.
                retValue.FillLeitfaden(data, Guid.Empty, data, PK_KonZertSammelAuftrag,
                                        Storage.Dt_CheckListeZuKontrollErgebnis, Storage.Dt_KontrolleChecklisteAbhaengigVon,
                                        Storage.Dt_Kontrolle, Storage.Dt_KontrolleCheckListe, Storage.Dt_STKontrollergebnisse);
                NavTrees.Add(PK_KonZertSammelAuftrag, retValue);
            }

            return retValue;
        }

        /// <summary>
        /// Follows the same caching pattern as the plain tree, keyed by the Reihung, with texts
        /// from GetTexteGereiht.
        /// </summary>
        private KontrolleNavTreeModel getDaten_KontrolleLeitfadenReihung(Guid fk_LeitfadenReihung, IDictionary<string, string> einstellungen)
        {
            var DtKLR = Storage.Dt_KontrolleLeitfadenReihung;
            KontrolleNavTreeModel retValue;
            if (!NavTrees.ContainsKey(fk_LeitfadenReihung))
            {
                var KNK = KontrolleNichtKontrolliert;
                // Within the Reihung, only rows of Art 2 that belong to a Kontrolle that is not
                // controlled are dropped. Example with keys A and B: FK_LeitfadenReihung = 'R' and
                // (Art <> 2 or FK_Kontrolle <> 'A'and FK_Kontrolle <> 'B').
                var rowFilter = string.Format("FK_LeitfadenReihung = '{0}'", fk_LeitfadenReihung);
                if (KNK.Count == 1)
                {
                    rowFilter = $@"{ rowFilter } and (Art <> 2 or  FK_Kontrolle <> '{KNK[0]}')";
                }
                if (KNK.Count > 1)
                {

                    rowFilter = $@"{rowFilter} and (Art <> 2 or FK_Kontrolle <> '{string.Join("'and FK_Kontrolle <> '", KNK)}')";
                }
                DtKLR.DefaultView.RowFilter = rowFilter;
                var data = DtKLR.DefaultView.ToTable();
                AddKontrolleChecklisteCols(data, false);
                retValue = new KontrolleNavTreeModel(ChecklisteTextInfo.GetTexteGereiht(einstellungen));
                // Unlike the plain tree, the full Leitfaden table is passed as source, while only
                // the Reihung rows become tree data.
                retValue.FillLeitfaden(Storage.Dt_KontrolleCheckListeLeitfaden, fk_LeitfadenReihung, data, PK_KonZertSammelAuftrag,
                                        Storage.Dt_CheckListeZuKontrollErgebnis, Storage.Dt_KontrolleChecklisteAbhaengigVon,
                                        Storage.Dt_Kontrolle, Storage.Dt_KontrolleCheckListe, Storage.Dt_STKontrollergebnisse);
                NavTrees.Add(fk_LeitfadenReihung, retValue);
            }
            else
            {
                retValue = NavTrees[fk_LeitfadenReihung];
            }

            return retValue;
        }

        /// <summary>
        /// Maps a checklist row key to a tree node key. The tree used is the filtered tree's parent
        /// if it has one, otherwise the cached tree under CurrentTreeKey, otherwise the filtered
        /// tree itself. It returns Guid.Empty when no tree is available.
        /// </summary>
        public Guid GetPK_Tree(Guid pk_KontrolleCheckListe)
        {
            Guid retValue = Guid.Empty;
            var currentTree = KontrolleChecklisteTree;
            if (currentTree != null && currentTree.ParentTree != null)
            {
                currentTree = currentTree.ParentTree;
            }
            else if (NavTrees.ContainsKey(FilterData.CurrentTreeKey))
            {
                currentTree = NavTrees[FilterData.CurrentTreeKey];
            }
            if (currentTree != null)
            {
                // Looks for an exact match on PK_KontrolleCheckliste first. Merged rows list
                // several keys in FK_KontrolleChecklisteArr, so a substring LIKE match is the
                // fallback.
                var drs = currentTree.Data.Select(String.Format("PK_KontrolleCheckliste = '{0}'", pk_KontrolleCheckListe));
                if (drs.Length > 0)
                {
                    retValue = (Guid)drs[0]["PK_Tree"];
                }
                else
                {
                    drs = currentTree.Data.Select(string.Format("FK_KontrolleChecklisteArr like '%{0}%'", pk_KontrolleCheckListe));
                    if (drs.Length > 0)
                    {
                        retValue = (Guid)drs[0]["PK_Tree"];
                    }
                }
                var node = currentTree.find(retValue);
                // Answer nodes are lifted to the node that carries the checkbox. A Pruefpunkt
                // under a StichprobenAbhängig or FuerMassnahme node, and any Pruefpunktergebnis,
                // return their parent's key.
                switch (node.KnotenTyp)
                {
                    case LeitfadenKnotenType.Pruefpunkt:
                        if ((node.Parent != null && node.Parent.KnotenTyp == LeitfadenKnotenType.StichprobenAbhängig)
                            || node.Parent.KnotenTyp == LeitfadenKnotenType.FuerMassnahme)
                        {
                            retValue = node.Parent.PK_Tree;
                        }
                        break;

                    // Knoten der Prüfpunktausprägung
                    case LeitfadenKnotenType.Pruefpunktergebnis:
                        retValue = node.Parent.PK_Tree;
                        break;

                    default:
                        break;
                }
            }

            return retValue;
        }

        /// <summary>
        /// Prepares a copied tree table. PK_Tree becomes its key only when no key exists yet; then
        /// the tree, answer and value columns are added. With isWebApp, four display columns for
        /// the web client are added as well.
        /// </summary>
        public static DataTable AddKontrolleChecklisteCols(DataTable dt, bool isWebApp)
        {
            if (dt.PrimaryKey.Length == 0)
            {
                dt.PrimaryKey = new DataColumn[] { dt.Columns["PK_Tree"] };
            }
            dt.AddColumn("PK_KontrolleCheckListe", typeof(Guid));
            dt.AddColumn("FK_KontrolleChecklisteArr", typeof(string));
            dt.AddColumn("CountCheckpoints", 0);
            dt.AddColumn("FK_StKontrollErgebnis", typeof(int));
            dt.AddColumn("FK_KontrollErgebnis", typeof(Guid));
            dt.AddColumn("Anmerkung", typeof(string));
            dt.AddColumn("VollStaendigErfuellt", false); // ich bin zwar keine Lust dahiningehend Prüfungen zu programmieren, ob der Wert in Abhängigkeit zum ErgDomainRecord so sein muss, aber gleichzeitig halte ich z. B. einen Insert ohne Wert für sehr wahrscheinlich.. drum Default-Wert: false
            dt.AddColumn("nichtRel", false);  // ebenso
            dt.AddColumn("BetragBetragsCP", typeof(decimal));
            dt.AddColumn("FK_WaehrungBetragsCP", typeof(Guid));
            dt.AddColumn("ErfGrad", typeof(decimal));
            dt.AddColumn("ErfGradBerechnet", typeof(decimal));
            dt.AddColumn("ErfGradKorrektur", typeof(decimal));
            dt.AddColumn("Ebene", typeof(int));
            dt.AddColumn("Hidden", false);
            dt.AddColumn("Aktiv", true);
            if (isWebApp)
            {
                dt.AddColumn("CssPostFix", string.Empty);
                dt.AddColumn("isNode", false);
                dt.AddColumn("isCollapsed", false);
                dt.AddColumn("isParentCollapsed", false);
            }
            dt.AddColumn("Notiz", 0);
            dt.AddColumn("HasReferenz", false);
            dt.AddColumn("KontrollCheckListe_Text", string.Empty);
            dt.AddColumn("KontrolleTree_Caption", string.Empty);
            dt.AddColumn("ImageIndex", 0);
            dt.AddColumn("FilterMatch", 0);
            dt.AddColumn("AktivCMWF", true);

            dt.AddColumn("FK_ValueDataType", 0);
            dt.AddColumn("ValueText", string.Empty);
            dt.AddColumn("ValueDate", typeof(DateTime));
            dt.AddColumn("ValueNumeric", typeof(decimal));
            dt.AddColumn("ValueBool", typeof(bool));
            dt.AddColumn("hasValueBeschreibung", 0);
            dt.AddColumn("ValueBeschreibung", string.Empty);
            dt.AddColumn("Locked", false);
            dt.AddColumn("Timestamp", typeof(DateTime));
            dt.AddColumn("User", "");
            dt.AddColumn("NoAnswer", false);

            dt.AcceptChanges(); // wenn der Spaltenaufbau aktualisiert wurde, kann das gleich übernommen werden -> alle neu angelegten Spalten stehen bislang auf RowState Added
            return dt;
        }


        /// <summary>
        /// Neuberechnung der Massnahmen-Sortierung, unter Inkrementierung für die
        /// Abweichungen.
        /// </summary>
        /// <param name="rowSort"></param>
        /// <param name="sortCol"></param>
        public static void SortMassnahmen(DataRow[] rowSort, string sortCol)
        {
            // Recomputes SortEx for rows the caller has already ordered. springValue is the
            // 1-based position at which the row's FK_Kontrolle first appeared, and it adds a block
            // of 100 per Kontrolle. A row whose deviation is already in dctPk, or a yes row that
            // opens a deviation, is written back with SortEx equal to Sort; any other row gets
            // Sort + springValue × 100.
            var dctPk = new Dictionary<Guid, int>();
            var kclList = new List<Guid>();
            for (var i = 0; i < rowSort.Length; i++)
            {
                var sortValue = (int)rowSort[i][sortCol];
                var jaNein = (int)rowSort[i]["JaNein"] == (int)eJaNein.ja;

                var fk_ChecklisteZuAbweichung = ConvertEx.GuidFromValue(rowSort[i]["FK_ChecklisteZuAbweichung"]);
                var fk_kcl = ConvertEx.GuidFromValue(rowSort[i]["FK_Kontrolle"]);
                if (!kclList.Contains(fk_kcl))
                {
                    kclList.Add(fk_kcl);
                }
                // The position depends on the order of rowSort, so the same Kontrolle can get a
                // different block when the rows arrive in another order.
                var springValue = kclList.IndexOf(fk_kcl) + 1;
                var key = fk_ChecklisteZuAbweichung;
                var unchanged = rowSort[i].RowState == DataRowState.Unchanged;

                // Map die Danteninkonsistenz von Differenten und Original-MassnahmeSeq bei gleichem Abweichung
                // Reset der Erstmalszählung
                if (dctPk.ContainsKey(key))
                {
                    // Example for the first Kontrolle (springValue 1). A yes row with Sort 5 opens
                    // its deviation: dctPk stores -95 and SortEx becomes 5. A later row of that
                    // deviation with Sort 7 gets 7. A no row of a new deviation with Sort 3 gets
                    // 103, or 203 under the second Kontrolle.
                    sortValue = sortValue - (springValue * 100);
                }
                else if (jaNein && !dctPk.ContainsKey(key))
                {
                    dctPk[key] = sortValue = sortValue - (springValue * 100);
                }
                // Setze neuen SortWert
                if (sortValue != (int)rowSort[i]["SortEx"])
                {
                    // Only differing values are written. Rows that were Unchanged are accepted
                    // again, so the re-sort does not show as an edit.
                    rowSort[i]["SortEx"] = sortValue + (springValue * 100);
                    if (unchanged)
                    {
                        rowSort[i].AcceptChanges();
                    }
                }


            }
        }

        /// <summary>
        /// Adds the helper columns the measure views rely on. SortEx serves SortMassnahmen and the
        /// view sort, FilterMatch marks search hits, AbwTxt and MassnTxt serve
        /// SetToAbweichungMassnahme, MergeGruppe marks merged measures, and CssPostfix serves the
        /// web client.
        /// </summary>
        public static void CheckMassnahmeCols(DataTable dt)
        {
            dt.BeginLoadData();
            dt.AddColumn("MergeGruppe", false);
            dt.AddColumn("FK_KCLM_Arr", typeof(string));
            dt.AddColumn("Hidden", false);
            dt.AddColumn("Aktiv", true);
            dt.AddColumn("LRSort", 0);
            dt.AddColumn("SortEx", 0);
            dt.AddColumn("AbwTxt", typeof(string));
            dt.AddColumn("MassnTxt", typeof(string));

            dt.AddColumn("FilterMatch", 0);
            dt.AddColumn("CssPostfix", string.Empty);
            dt.EndLoadData();
        }

        /// <summary>
        /// Builds a filtered tree from a master tree in several steps. The master reads current
        /// checklist data and the result table gets a row filter. A start node is chosen from
        /// filterData, and its parents and sub nodes are copied into a clone of the master table. A
        /// new model over that copy is then filled, read, and trimmed to the master's result
        /// columns.
        /// </summary>
        public static KontrolleNavTreeModel BuidlChecklisteDataSource(Guid pk_KonZertSammelAuftrag, KontrolleNavTreeModel masterTree, KonZertChecklisteFilterData filterData,
            DataTable dt_KontrolleCheckListe, KontrollModusEnum kontrollModus, DataTable dtErg, DataTable dt_KontrolleChecklisteAntworten, DataTable dt_KontrolleChecklisteAbhaengigVon, DataTable dtKontrolle, IDictionary<string, string> sysEinstellungen, bool setToNavigationsEbene)
        {
            // Paired with EndLoadData just before the return.
            dt_KontrolleCheckListe.BeginLoadData();
            // Änderung umsetzen
            masterTree.ReadKCLData(kontrollModus);
            if (masterTree.AllResults == null)
            {
                masterTree.InitErgebnisCols(dtErg);
            }
            // Filter für Ergebnis von Checklisten-Antworten:
            //  Kategorie -> Leerfeld, OK -> 2, NOK -> 0, NE -> -1, Numbers (welche in Antwort vorhanden) (wildcats)
            var arrAntworten = masterTree.AllResults.Keys.ToArray();
            // Results -1 and 2 are always allowed, plus every key of AllResults. Example: keys 0,
            // 1 and 5 give PK_KontrollErgebnis in (-1, 2 , 0, 1, 5). No keys give in (-1, 2 ).
            var antwortenFilter = arrAntworten.Length != 0 ? ", " + string.Join(", ", arrAntworten) : "";
            dtErg.DefaultView.RowFilter = $"PK_KontrollErgebnis in (-1, 2 {antwortenFilter})";

            KontrolleNavTreeNode selected = masterTree.Root;
            var dt = masterTree.Data.Clone();
            KontrolleNavTreeNode exactTreeMatch = null;
            // The start node is the node for filterData.PK_Tree when that is set. If that key is
            // empty or resolves to the root, the first sub node that matches CorrespondendsFilter
            // is used instead, and the root if nothing matches.
            if (filterData.PK_Tree != Guid.Empty)
            {
                exactTreeMatch = selected = masterTree.find(filterData.PK_Tree);
            }
            if (selected == masterTree.Root) // Suche die oberste auf den Filter passende Checklisten-Kategorie Wurzelnode = Kontrolle
            {
                exactTreeMatch = selected = masterTree.getAllSubNodes(masterTree.Root, filterData.CorrespondendsFilter, false, filterData.ExcludeChildKat).FirstOrDefault();
            }
            if (selected == null) selected = masterTree.Root;
            // Umstellung der Navigationsebene
            var PK_Tree = pk_KonZertSammelAuftrag;
            bool foundInOrigLFNode = false;
            bool aktiv = true;
            // With setToNavigationsEbene the start node moves to the answer level.
            // foundInOrigLFNode is set when that move left a matching Kategorie behind. aktiv
            // becomes false when the match stayed selected but is not a Kategorie.
            if (setToNavigationsEbene)
            {
                selected = SetToLevelInCurrentPath(masterTree, selected, filterData, false, false);
                if (exactTreeMatch != null && exactTreeMatch != selected)
                {
                    if (exactTreeMatch.KnotenTyp == LeitfadenKnotenType.Kategorie)
                        foundInOrigLFNode = true;
                }
                else if (exactTreeMatch != null)
                {
                    aktiv = exactTreeMatch.KnotenTyp == LeitfadenKnotenType.Kategorie;
                }
            }
            // Without IncludeParent, the new tree starts at the selected node's predecessor. With
            // it, the selected node itself is recorded in PK_TreeSel. filterData.PK_Tree is filled
            // in only when it was empty.
            if (selected.hasData)
            {
                if (!filterData.IncludeParent && selected.hasData)
                    PK_Tree = selected.FK_Vorgaenger;
                else
                {
                    filterData.PK_TreeSel = PK_Tree = selected.PK_Tree;
                }
            }
            if (filterData.PK_Tree == Guid.Empty)
                filterData.PK_Tree = PK_Tree;
            // Nun die Navigation aufbauen
            var beginningTK = pk_KonZertSammelAuftrag;
            // With IncludeParent the parent chain is copied too. The first parent with data
            // supplies the start key and, if it is a Kategorie, receives the aktiv flag.
            if (filterData.IncludeParent)
            {
                bool firstRow = true;
                foreach (var parentT in masterTree.getParentNodes(selected))
                {
                    if (parentT.hasData)
                    {
                        dt.ImportRow(parentT.Data);
                        if (firstRow)
                        {
                            if (parentT.KnotenTyp == LeitfadenKnotenType.Kategorie)
                            {
                                dt.Rows[0].SetFieldI("Aktiv", aktiv, true);
                            }
                            beginningTK = parentT.FK_Vorgaenger;
                            firstRow = false;
                        }
                    }
                }
            }
            else
            {
                beginningTK = selected.FK_Vorgaenger;
            }

            // Sub nodes are copied with the same filter that picked the start node, so the new
            // tree holds the matching branch.
            foreach (var subT in masterTree.getAllSubNodes(selected, filterData.CorrespondendsFilter, false, filterData.ExcludeChildKat))
            {
                if (subT.hasData)
                {
                    dt.ImportRow(subT.Data);
                    if (subT.KnotenTyp == LeitfadenKnotenType.Kategorie)
                    {
                        dt.Rows[0].SetFieldI("Aktiv", aktiv, true);
                    }
                }
            }
            // The new model is linked to the master. FillLeitfaden uses the master's full data as
            // Leitfaden source and the copied rows as tree data.
            var filterTree = new KontrolleNavTreeModel(masterTree)
            {
                AntwortLeitfadenAufMasterTreeSetzen = foundInOrigLFNode,
            };
            // Änderung umsetzen
            filterTree.FillLeitfaden(masterTree.Data, masterTree.FK_LeitfadenReihung, dt, beginningTK,
                dt_KontrolleChecklisteAntworten, dt_KontrolleChecklisteAbhaengigVon,
                dtKontrolle, dt_KontrolleCheckListe, dtErg);
            filterTree.ReadKCLData(kontrollModus);
            // The filtered tree's result columns are cleaned up against the master's set. Custom
            // fields are spread only when they are already loaded.
            filterTree.CleanUpErgebnisCols(masterTree.AllResults);
            if (filterTree.CustomFieldDict.IsLoaded)
            {
                filterTree.SpreadCustomFields(filterTree.CustomFieldDict);
            }
            dt_KontrolleCheckListe.EndLoadData();
            return filterTree;
        }


        /// <summary>
        /// Delivery Method Filter<br></br>
        /// <b>Precondition:</b> FilterData empflängt:<br></br>
        /// 1) FK_Leitfaden + (IsKategorie)<br></br>
        /// 2) FK_KRTD + FK_KRT<br></br>
        /// 3) PK_Tree
        /// </summary>
        /// <returns>Datatable-Oberflächen-Interface auf Basis des Navigationsbaums</returns>
        public DataTable GetTreeSource()
        {
            // Returns a flat table of the nodes under the cached tree's root that match the
            // current filter. It throws KeyNotFoundException when no tree is cached under
            // CurrentTreeKey.
            KontrolleNavTreeModel navTree = NavTrees[FilterData.CurrentTreeKey];

            // Callback für die Änderungsfragen
            if (FilterData.ChangeQuestions == null)
            {
                // The change-question callback is created once and then kept in FilterData.
                FilterData.ChangeQuestions = new KontrolleChecklisteChangeQuestions(GetKontrolleCheckListeZuAbweichungMassnahme, GetKontrolleCheckListeZuAbweichungMassnahmeReihung, KontFertig());

            }

            KontrolleNavTreeModel parent = null;
            // Result columns live on the parent tree when there is one, otherwise on this tree,
            // and are created on first use.
            parent = navTree.ParentTree;
            if (parent == null)
            {
                parent = navTree;
            }

            if (parent != null && parent.AllResults == null)
            {
                var dtErg = Storage.Dt_STKontrollergebnisse;
                parent.InitErgebnisCols(dtErg);
            }

            // Ausgangspunkt
            var root = navTree.Root;



            // Darstellung für die gesuchten Checklisten
            navTree.ReadKCLData(KontrollModus);

            // Dynamischen Antworten / Aktiv (Checkbox)
            navTree.SetUpCheckBoxUndAktiv(navTree.Root, navTree.AllResults, null); // Wenn man nur eine Kontrolle anschaut ist  das unnötig
            var dt = navTree.Data.Clone();

            // With NurKapitelImTree, answer-level nodes are left out: StichprobenAbhängig,
            // Pruefpunkt, Pruefpunktergebnis and FuerMassnahme rows are skipped. Every other node
            // type is copied.
            var showCategories = !NurKapitelImTree;
            // Measures are read into the tree only when deviations are part of the filter, a
            // search text is set, and the measures are not loaded yet.
            if (FilterData.IncludeDeviationsInFilter && !string.IsNullOrEmpty(FilterData.FilterText)
                && !navTree.MassnDict.IsLoaded)
            {
                navTree.ReadMassnahmen(Storage.Dt_KontrolleCheckListeZuAbweichungMassnahme, Storage.Dt_KontrolleCheckListeZuAbweichungMassnahmeReihung);
                navTree.SpreadMassnahmen();
            }
            foreach (KontrolleNavTreeNode t in navTree.getAllSubNodes(root, FilterData.CorrespondendsFilter, true, FilterData.ExcludeChildKat))
            {
                if (t.hasData)
                {
                    if (showCategories)
                    {
                        dt.ImportRow(t.Data);
                    }
                    else
                    {
                        switch (t.KnotenTyp)
                        {
                            case (LeitfadenKnotenType.StichprobenAbhängig):
                                break;
                            case (LeitfadenKnotenType.Pruefpunkt):
                                break;
                            case (LeitfadenKnotenType.Pruefpunktergebnis):
                                break;
                            case (LeitfadenKnotenType.FuerMassnahme):
                                break;
                            default:
                                dt.ImportRow(t.Data);
                                break;
                        }
                    }
                }
            }

            // AcceptChanges leaves every returned row Unchanged.
            dt.AcceptChanges();
            return dt;
        }

        /// <summary>
        /// Sets the Sammelansicht to the last "Level" that is a real Vorgänger or is a type <c>FuerMassnahme</c>.
        /// </summary>
        /// <param name="model">The model for the new tree</param>
        /// <param name="selected">the currently selected node is used to detect the real antwort-Leitfaden context-node.</param>
        /// <param name="filterData">FilterData configures the model direction for searching the tree</param>
        /// <param name="mustHaveChilds">if <c>true</c> then a selected node without child nodes is replaced by its parent</param>
        /// <param name="goUpwards">if <c>true</c> then the method does a second pass which goes upwards from the stop node
        /// while the node level is below the answer level.</param>
        /// <returns>the node in new tree model that is used for display and for subnodes search</returns>
        public static KontrolleNavTreeNode SetToLevelInCurrentPath(KontrolleNavTreeModel model, KontrolleNavTreeNode selected, KonZertChecklisteFilterData filterData, bool mustHaveChilds = false, bool goUpwards = false)
        {
            // Schauen ob man zur "Originalebene" zurückkehren muss
            var origSelection = ConvertEx.GuidFromValue(selected.FK_Kontrolle);
            // The Kontrolle comes from the selected node, or from its first child when the node
            // has none. Its answer level comes from NavigationsEbene, and is -1 when it has no
            // entry there.
            if (origSelection == Guid.Empty && selected.Count > 0)
            {
                origSelection = selected[0].FK_Kontrolle;
            }
            int lvlAntwort = model.NavigationsEbene.ContainsKey(origSelection) ? model.NavigationsEbene[origSelection] : -1;

            // Go to the stop-node
            foreach (var nodeStep in model.getAllSubNodes(selected, filterData.CorrespondendsFilter, false, filterData.ExcludeChildKat))
            {
                // Walks down in the order of getAllSubNodes and stops at the first node of an
                // answer type or whose level is at least the answer level. Example: answer level 2
                // and sub nodes at levels 1 and 2. The level-1 node becomes selected and the walk
                // stops at level 2. With -1, any node of level -1 or higher stops the walk at
                // once.
                if (lvlAntwort <= nodeStep.Level || nodeStep.KnotenTyp == LeitfadenKnotenType.Pruefpunkt || nodeStep.KnotenTyp == LeitfadenKnotenType.StichprobenAbhängig || nodeStep.KnotenTyp == LeitfadenKnotenType.Pruefpunktergebnis) break;
                selected = nodeStep;
            }

            if (goUpwards)
            {
                // Climbs back up while the node is deeper than the answer level and still has a
                // parent.
                for (; lvlAntwort < selected.Level && selected.Parent != null; selected = selected.Parent) ;
            }

            // A leaf is replaced by its parent, unless that parent's level is negative.
            if (mustHaveChilds && selected.Count == 0 && selected.Parent != null && selected.Parent.Level >= 0)
            {
                selected = selected.Parent;
            }
            return selected;
        }

        /// <summary>
        /// Checks whether the node whose measures are shown already holds the given result. A
        /// StichprobenAbhängig node needs every child to hold it, so one without children counts as
        /// equal; other nodes compare their own result. Without MassnahmeNode it returns false,
        /// with Guid.Empty and an empty column name.
        /// </summary>
        public bool IsEqualChecklistResult(int fk_KontrollErgebnis, out Guid PK_Tree, out string ergCol)
        {
            var retValue = false;
            PK_Tree = Guid.Empty;
            ergCol = "";
            if (MassnahmeNode != null)
            {
                PK_Tree = MassnahmeNode.PK_Tree;
                if (MassnahmeNode.Tree.AllResults.ContainsKey(fk_KontrollErgebnis))
                {
                    ergCol = MassnahmeNode.Tree.AllResults[fk_KontrollErgebnis];
                }
                if (MassnahmeNode.KnotenTyp == LeitfadenKnotenType.StichprobenAbhängig)
                {
                    retValue = true;
                    for (int i = 0; i < MassnahmeNode.Count; i++)
                    {
                        if (MassnahmeNode[i].FK_StKontrollErgebnis != fk_KontrollErgebnis) retValue = false;
                    }
                }
                else if (MassnahmeNode.FK_StKontrollErgebnis == fk_KontrollErgebnis)
                {
                    retValue = true;
                }
            }
            return retValue;
        }


        /// <summary>
        /// Bestimmt, den zu änderenden Datenumfang bei der Änderung einer Ergebnis-Checkbox im
        /// Kontrollcheckliste-Baum. Es wird die Checkbox im gesamten Subbaum angepasst, wenn
        /// Änderungsunzureichende Verknüpfungen zu sekundären Parent-Knoten existieren, 
        /// wird darauf hingewiesen.
        /// </summary>
        /// <param name="pk_Tree">Schlüssel des geänderten Knotens.</param>
        /// <param name="ergCol">Datenspalte des ausgewählten Ergebnis-Feldes</param>
        public KontrolleChecklisteChangeQuestions EvalChecklisteErgebnisChange(Guid pk_Tree, string ergCol)
        {
            // Uses the filtered tree and the constructor's settings with
            // ErfGradCalcModus.Kontrolle. The certification rule on unticking therefore never
            // applies through this overload.
            return EvalChecklisteErgebnisChange(KontrolleChecklisteTree, pk_Tree, ergCol,
                    GetKontrolleCheckListeZuAbweichungMassnahme, GetKontrolleCheckListeZuAbweichungMassnahmeReihung, KontFertig(),
                    BegrChecker, ErfGradCalcModus.Kontrolle, FragenWennKategorieGeändertWird, FragenWennMassnahmenVorhandenSind, AllowUnTickAnswerInCertMode);
        }

        /// <summary>
        /// Works out what a click on a result checkbox should do and which questions to ask,
        /// without changing any data. The result key is found by a reverse search over AllResults,
        /// and an unknown column leaves int.MinValue.
        /// </summary>
        public static KontrolleChecklisteChangeQuestions EvalChecklisteErgebnisChange(KontrolleNavTreeModel navTree, Guid pk_Tree, string ergCol,
            KontrolleChecklisteChangeQuestions.MassnahmenLoadDelegate massnahmenLoadDelegate,
            KontrolleChecklisteChangeQuestions.MassnahmenReihungLoadDelegate massnahmenReihungLoadDelegate,
            bool kontFertig,
            MassnahmeBegruendungChecker BegrChecker,
            ErfGradCalcModus Modus,
            string FragenWennKategorieGeändertWird, bool FragenWennMassnahmenVorhandenSind, bool AllowUnTickAnswerInCertMode
            )
        {
            // Ermitteln der neuen StKontrollergebnis-PK
            int stPK = int.MinValue;
            foreach (var key in navTree.AllResults.Keys)
            {
                if (ergCol == navTree.AllResults[key])
                {
                    stPK = key;
                    break;
                }
            }



            var tn = navTree.find(pk_Tree);
            var data = new KontrolleChecklisteChangeQuestions(massnahmenLoadDelegate, massnahmenReihungLoadDelegate, kontFertig)
            {   // ACTN-3579
                FK_STKontrollErgebnis = stPK,
            };
            // Only an exact node match with data is evaluated. Otherwise the question object is
            // returned as it was right after creation.
            if (tn.hasData && tn.PK_Tree == pk_Tree)
            {
                var checkboxEnabled = false;
                switch (tn.KnotenTyp)
                {
                    case (LeitfadenKnotenType.Kategorie):
                    case (LeitfadenKnotenType.StichprobenAbhängig):
                    case (LeitfadenKnotenType.Pruefpunktergebnis):
                    case (LeitfadenKnotenType.Kapitel):
                        // Category-like nodes accept only results listed in their Antworten. Other
                        // node types always accept.
                        checkboxEnabled = tn.Antworten.ContainsAntwort(stPK);
                        break;
                    default:
                        checkboxEnabled = true;
                        break;
                }
                // The ergCol column holds the node's checkbox state for that result.
                var oldStatus = (ChecklisteCheckBoxState)tn.Data[ergCol];
                if (checkboxEnabled)
                {
                    // Undefined or Child becomes Set. Checked becomes Remove, except in
                    // certification mode when unticking is not allowed. Any other state leads to
                    // no action.
                    switch (oldStatus)
                    {
                        case (ChecklisteCheckBoxState.Undefined):
                        case (ChecklisteCheckBoxState.Child):
                            data.Aktion = KontrolleChecklisteChangeQuestions.SetorRemove.Set;
                            break;
                        case (ChecklisteCheckBoxState.Checked):
                            if (Modus == ErfGradCalcModus.Zertifizierung && !AllowUnTickAnswerInCertMode)
                                data.Aktion = KontrolleChecklisteChangeQuestions.SetorRemove.NoAction;
                            else
                                data.Aktion = KontrolleChecklisteChangeQuestions.SetorRemove.Remove;
                            break;
                        default:
                            data.Aktion = KontrolleChecklisteChangeQuestions.SetorRemove.NoAction;
                            break;
                    }
                }
                // Questions are worked out only when the click changes something.
                if (data.Aktion != KontrolleChecklisteChangeQuestions.SetorRemove.NoAction)
                {
                    switch (tn.KnotenTyp)
                    {
                        case (LeitfadenKnotenType.Kategorie):
                        case (LeitfadenKnotenType.StichprobenAbhängig):
                        case (LeitfadenKnotenType.Pruefpunktergebnis):
                        case (LeitfadenKnotenType.Kapitel):
                            // The Contains tests run in this order, so a value holding both immer
                            // and nie counts as immer. Under check, a question is asked when the
                            // box was ticked or a sub node holds a different
                            // FK_StKontrollErgebnis; otherwise SubAntwortenCheck keeps its initial
                            // value. Callers of this static overload must pass lower-case text, as
                            // the constructor does.
                            if (FragenWennKategorieGeändertWird.Contains("immer"))
                                data.SubAntwortenCheck = true;
                            else if (FragenWennKategorieGeändertWird.Contains("nie"))
                                data.SubAntwortenCheck = false;
                            else if (FragenWennKategorieGeändertWird.Contains("check"))
                            {
                                if (oldStatus == ChecklisteCheckBoxState.Checked) data.SubAntwortenCheck = true;
                                else
                                {
                                    if (tn.hasDifferentValueInSubNode("FK_StKontrollErgebnis", true))
                                        data.SubAntwortenCheck = true;
                                }
                            }
                            break;
                        default:
                            break;
                    }
                    if (FragenWennMassnahmenVorhandenSind)
                    {
                        // Only measures answered yes, not free, and tied to the node's result
                        // before the change are checked. One hit is enough.
                        var oldPk = tn.FK_StKontrollErgebnis;
                        var drs = tn.GetMassnahmen(data);
                        foreach (var dr in drs)
                        {
                            // ACTN-3579
                            if ((int)dr["JaNein"] == (int)eJaNein.ja && !(bool)dr["Frei"] && (int)dr["FK_StKontrollErgebnis"] == oldPk)
                            {
                                data.MassnahmenCheck = true;
                                break;
                            }
                        }
                    }
                    // The justification check runs only when the checker demands a reason for
                    // deleting or for setting.
                    if (BegrChecker.MussDelBegruenden || BegrChecker.MussSetBegruenden)
                    {
                        data.MussBegruenden = BegrChecker.CheckMussBegruenden(tn, data);
                    }
                }
            }
            return data;
        }

        /// <summary>
        /// Resets the results of the cached unfiltered tree, when it exists.
        /// </summary>
        public void ResetErgebnisse(KontrolleNavTreeModel tree)
        {
            if (NavTrees.ContainsKey(PK_KonZertSammelAuftrag))
            {
                NavTrees[PK_KonZertSammelAuftrag].ResetResults();
            }
        }


        /// <summary>
        /// aktuallisiert in der Navigationsstruktur Ergebnisse von Updates aus der Massnahmenbearbeitung.
        /// </summary>
        /// <param name="pk_Tree"></param>
        /// <param name="ergCol"></param>
        /// <param name="data"></param>
        public DataTable ChecklisteErgebnisChange(Guid pk_Tree, string ergCol, KontrolleChecklisteChangeQuestions data)
        {
            // Bestimmung der Modell durch die Filterdaten, falls nicht mehr die alte Welle angeziegt wird
            var currentTree = KontrolleChecklisteTree;
            // Falls back to the cached tree when no filtered tree exists. find must return a node,
            // because its fields are read straight away.
            if (currentTree == null)
            {
                currentTree = NavTrees[FilterData.CurrentTreeKey];
            }
            var tn = currentTree.find(pk_Tree);
            if (tn.hasData && tn.PK_Tree == pk_Tree)
            {
                // The shown measure node is refreshed from the measure table before the result is
                // set, so SetErgebnis works with current measures.
                var dt = GetKontrolleCheckListeZuAbweichungMassnahme(tn.GetAllPK_KCL4AbwMassnahme(false).ToArray());
                if (MassnahmeNode != null)
                {
                    MassnahmeNode.UpdateMassnahmenFromDataSource(dt);
                }


                // start Evaluation
                data.Modified = currentTree.SetErgebnis(tn, data, Storage.Dt_KontrolleCheckListe, KontrollModus);
                // Only modified nodes get their checkbox and active state rebuilt. The unfiltered
                // tree's results are reset so that they are recomputed.
                if (data.Modified.Count > 0)
                {
                    currentTree.ReadKCLData(KontrollModus);
                    currentTree.SetUpCheckBoxUndAktiv(currentTree.Root, currentTree.AllResults, data.Modified);
                    ResetErgebnisse(currentTree);
                }
                // Wenn eine explizite Knotenergebnis-Auswertung statt gefunden hat und wieder auf eine Maßnahme zurückgesetzt wird
                if (MassnahmeNode?.PK_Tree != tn.PK_Tree || !tn.ShowAlleMassnahmen)
                {
                    // Switches the measure view to this node, writing pending measure edits first.
                    // This is skipped when the view already shows all measures of this node.
                    SetToAbweichungMassnahme(pk_Tree, false); // ACTN-3222
                }
            }

            return currentTree.Data;
        }

        /// <summary>
        /// Requires a filtered tree from SetUpNavTree. A node key without an exact match is
        /// ignored.
        /// </summary>
        public void ChecklisteValueChange(Guid pk_Tree, string colName, object value, bool rekursiv = false)
        {
            // Bestimmung der Modell durch die Filterdaten, falls nicht mehr die alte Welle angeziegt wird
            var currentTree = KontrolleChecklisteTree;
            var tn = currentTree.find(pk_Tree);
            if (tn.hasData && tn.PK_Tree == pk_Tree)
            {
                currentTree.SetValue(tn, colName, value, KontrollModus, KontFertig(), rekursiv);
            }
        }

        /// <summary>
        /// True when the view would show another node: no node yet, a node without data, or a
        /// different key.
        /// </summary>
        public bool isMassnahmeChanged(Guid pk_Tree)
        {
            return (MassnahmeNode == null || !MassnahmeNode.hasData || MassnahmeNode.PK_Tree != pk_Tree);
        }

        /// <summary>
        /// Gib eine Standar-Tabelle für die Abweichungen / Maßnahmen-Ansicht an der Oberfläche
        /// zurück und stelllt die Einzlmaßnahmen ein.
        /// </summary>
        /// <param name="pk_Tree"></param>
        /// <returns></returns>
        public DataTable SetToAbweichungMassnahme(Guid pk_Tree, bool refreshSort, bool IsWebApp = false)
        {

            // Problem: Erst Massnahme in Navigationsstruktur aktualisieren, bevor Wechsel getätigt wird!
            WriteMassnahmeToDS();
            // Reads the node from the cached tree under CurrentTreeKey, not from the filtered
            // tree. When no node or no measure source is found, res stays null and the measure
            // table is returned with a filter that hides every row.
            var navTree = NavTrees[FilterData.CurrentTreeKey];
            var tn = navTree.find(pk_Tree);
            var dt = Storage.Dt_KontrolleCheckListeZuAbweichungMassnahme;
            var stPK = 0;
            DataTable res = null;
            if (tn != null)
            {
                // A null result on the node becomes int.MinValue.
                stPK = ConvertEx.ValueOrDefault(tn.Data["FK_STKontrollErgebnis"], int.MinValue);
                res = tn.GetMassnahmenDataSource(new KontrolleChecklisteChangeQuestions(GetKontrolleCheckListeZuAbweichungMassnahme, GetKontrolleCheckListeZuAbweichungMassnahmeReihung, KontFertig())
                {   // ACTN-3579
                    FK_STKontrollErgebnis = stPK
                });
            }

            if (res == null)
            {
                if (dt == null)
                {
                    res = dt = GetKontrolleCheckListeZuAbweichungMassnahme(new Guid[0]);
                }
                else res = dt;
                // The filter 0 = 1 is always false, so the grid is bound to the table but shows no
                // rows.
                res.DefaultView.RowFilter = "0 = 1";
            }
            else
            {
                var reportUndefined = "{3}";
                // Only rows without AbwTxt are processed, so each row's texts are formatted once.
                // AbwTxt and MassnTxt keep the raw texts that serve as placeholder {3}.
                var drs = res.Select($"{res.DefaultView.RowFilter} and AbwTxt is null");
                foreach (var dr in drs)
                {
                    // Damit eine fehlerhafte Initalisierung nicht permanent wie im Hauptbaum umgeschrieben wird
                    dr["AbwTxt"] = dr["Abweichung_Text"];
                    dr["MassnTxt"] = dr["Massnahme_Text"];

                    var equalAbw = dr["Abweichung_Text"].ToString() == dr["Abweichung_TextOriginal"].ToString();
                    var equalMassn = dr["Massnahme_Text"].ToString() == dr["Massnahme_TextOriginal"].ToString();

                    // A text is rebuilt only while it still equals its original. Templates receive
                    // Code, Leitfaden, the deviation or measure code, the raw text and the
                    // description as {0} to {4}. Example: template {0} {3} with Code A1 and raw
                    // text Leck gives A1 Leck. A template of exactly {3} would return the raw text
                    // unchanged and is skipped.
                    if (equalAbw | equalMassn)
                    {
                        var leitfadenOrig = tn.Leitfaden;
                        // For a StichprobenAbhängig node, the Leitfaden text comes from the child
                        // whose first checklist key is the row's checklist.
                        if (tn.KnotenTyp == LeitfadenKnotenType.StichprobenAbhängig)
                        {
                            var fk_kcl = (Guid)dr["FK_KontrolleCheckliste"];
                            for (int i = 0; i < tn.Count; i++)
                            {
                                if (tn[i].DataManager.PK_Kontrollecheckliste.Length > 0 && tn[i].DataManager.PK_Kontrollecheckliste[0] == fk_kcl)
                                {
                                    leitfadenOrig = tn[i].Leitfaden;
                                }

                            }
                        }
                        // Merged measure rows use the merge templates. Writing Text and
                        // TextOriginal together keeps them equal for later comparisons.
                        if ((bool)dr["MergeGruppe"])
                        {
                            var abwOrig = navTree.TextInfo.MergeAbweichungText;
                            var massnOrig = navTree.TextInfo.MergeMassnahmeText;
                            if (equalAbw && abwOrig != reportUndefined)
                            {
                                dr["Abweichung_TextOriginal"] = dr["Abweichung_Text"] = string.Format(abwOrig,
                                    dr["Code"], leitfadenOrig, dr["CodeAbweichung"], dr["AbwTxt"], dr["Abweichung_Beschreibung"]);
                            }
                            if (equalMassn && massnOrig != reportUndefined)
                            {
                                dr["Massnahme_TextOriginal"] = dr["Massnahme_Text"] = string.Format(massnOrig,
                                    dr["Code"], leitfadenOrig, dr["CodeMassnahme"], dr["MassnTxt"], dr["MassnahmeBeschreibung"]);
                            }
                        }
                        else
                        {
                            var abwOrig = navTree.TextInfo.AbweichungText;
                            var massnOrig = navTree.TextInfo.MassnahmeText;
                            if (equalAbw && abwOrig != reportUndefined)
                            {
                                dr["Abweichung_TextOriginal"] = dr["Abweichung_Text"] = string.Format(abwOrig,
                                    dr["Code"], leitfadenOrig, dr["CodeAbweichung"], dr["AbwTxt"], dr["Abweichung_Beschreibung"]);
                            }
                            if (equalMassn && massnOrig != reportUndefined)
                            {
                                dr["Massnahme_TextOriginal"] = dr["Massnahme_Text"] = string.Format(massnOrig,
                                    dr["Code"], leitfadenOrig, dr["CodeMassnahme"], dr["MassnTxt"], dr["MassnahmeBeschreibung"]);
                            }
                        }
                    }
                }
            }

            // Stored even when null, so WriteMassnahmeToDS and isMassnahmeChanged see the switch.
            MassnahmeNode = tn;
            // Web clients get a CssPostfix that marks search hits, without turning Unchanged rows
            // into edits, and a primary key if the table has none.
            if (IsWebApp)
            {
                if (!res.Columns.Contains("CssPostfix"))
                {
                    res.Columns.Add("CssPostfix", typeof(string));
                }
                foreach (DataRow dr in res.Rows)
                {
                    var unchanged = dr.RowState == DataRowState.Unchanged;
                    if ((int)dr["FilterMatch"] > 0)
                    {
                        dr["CssPostfix"] = "SearchFilterMatchingDeviation";
                    }
                    else
                    {
                        dr["CssPostfix"] = "";
                    }
                    if (unchanged)
                    {
                        dr.AcceptChanges();
                    }
                }
                if (res.PrimaryKey.Length == 0)
                {
                    res.PrimaryKey = new[] { res.Columns["PK_KontrolleCheckListeZuAbweichungMassnahme"] };
                }
            }
            // With refreshSort, the visible rows are re-sorted using the node's own sort column
            // and order.
            if (refreshSort && tn != null)
            {
                var sortCol = tn.DataManager.GetSortCol();
                var sortString = tn.DataManager.GetSortString();

                SortMassnahmen(res.Select(res.DefaultView.RowFilter, sortString), sortCol);
            }

            // The view is always sorted by SortEx, as SortMassnahmen writes it.
            res.DefaultView.Sort = "SortEx";
            return res;
        }



        /// <summary>
        /// Prüft, ob das Feld in allen zugehörigen Kontrollcheckliste-Zeilen den gleichen Wert hat.<br></br>
        /// <b>Bei einem Fehler, wird eine Exception geworfen!</b>
        /// </summary>
        /// <param name="fk_kclArr"></param>
        /// <returns></returns>
        public bool CheckMergedRowFieldsEqual(string[] fk_kclArr, string fieldName)
        {
            // Compares the string forms of the first mapped column across all rows. Example:
            // values 1, 1, 2 return false at the third row. A field without a mapping, or an empty
            // key list, returns true. A key without a row throws from GetKontrolleChecklisteRows.
            string value = null;
            // Mapping der Spalten in den Datentabellen auflösen
            var alternativ = ChecklisteColunmMappings.GetMappedColumns(fieldName, KontrollModus, KontFertig());
            if (alternativ.Length != 0)
            {
                var kclCol = alternativ[0];
                foreach (var dr in GetKontrolleChecklisteRows(fk_kclArr))
                {
                    if (value == null)
                    {
                        value = dr[kclCol].ToString();
                    }
                    else
                    {
                        if (value != dr[kclCol].ToString())
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Liefert die Kontrollcheckliste-Zeilen zu den Schlüsseln.<br></br>
        /// <b>Bei einem Fehler in der Datenbasis wird eine Exception geworfen.</b>
        /// </summary>
        /// <param name="fk_kclArr">Die Schlüssel Array-Strings</param>
        /// <returns>IEnumerable object von DataRows</returns>
        public IEnumerable<DataRow> GetKontrolleChecklisteRows(string[] fk_kclArr)
        {
            // This is an iterator, so nothing runs until enumeration. Rows before a missing key
            // have already been handed out when the exception is thrown. Keys equal to the empty
            // GUID are skipped, and Rows.Find relies on the key set in the constructor.
            foreach (var pk in fk_kclArr)
            {
                if (pk != Guid.Empty.ToString())
                {
                    DataRow dr = Storage.Dt_KontrolleCheckListe.Rows.Find(pk);
                    if (dr == null)
                    {
                        throw new Exception("No row with ID " + pk + " found!");
                    }
                    yield return dr;
                }
            }
        }
        /// <summary>
        /// Verlinkung der Datatables der Tabelle KCLZuAbwMassnahme
        /// mit der Kon-ZERT-Checklisten-Tree-Modell.<br></br>
        /// <b>Bei einem Fehler wird eine Exception geworfen.</b>
        /// </summary>
        /// <param name="fk_kclArr"></param>
        /// <returns></returns>
        public DataRow[] GetChecklistDataRows(string[] fk_kclArr)
        {
            // Searches the cached tree by substring on FK_KontrolleChecklisteArr, and Distinct
            // removes a merged row found through several of its keys. It throws
            // KeyNotFoundException without a cached tree, and an Exception for a key without a
            // match.
            var dt = NavTrees[FilterData.CurrentTreeKey].Data;

            var _retValue = new List<DataRow>();
            foreach (var pk in fk_kclArr)
            {
                if (pk != Guid.Empty.ToString())
                {
                    DataRow[] dr = dt.Select("FK_KontrolleChecklisteArr like '%" + pk + "%'");
                    if (dr.Length == 0)
                    {
                        throw new Exception("No row with ID " + pk + " found!");
                    }
                    _retValue.Add(dr[0]);
                }
            }
            return _retValue.Distinct().ToArray();
        }

        /// <summary>
        /// SetToAbweichungMassnahme calls this before replacing MassnahmeNode, so the previous
        /// node's measure edits reach the measure table.
        /// </summary>
        public void WriteMassnahmeToDS()
        {
            if (MassnahmeNode != null)
            {
                MassnahmeNode.UpdateMassnahmenFromDataSource(Storage.Dt_KontrolleCheckListeZuAbweichungMassnahme);
            }
        }

        /// <summary>
        /// Returns the shared measure table itself, so changes made by callers land directly in
        /// storage.
        /// </summary>
        public DataTable GetKontrolleCheckListeZuAbweichungMassnahme(Guid[] pk_Kontrollecheckliste)
        {
            return Storage.Dt_KontrolleCheckListeZuAbweichungMassnahme;
        }

        public DataTable GetKontrolleCheckListeZuAbweichungMassnahmeReihung(Guid fk_letifadenReihungDetail)
        {
            // Sets the row filter on the shared table's DefaultView and returns the whole table.
            // The filter stays until the next call replaces it, and only the view shows the
            // restriction.
            var dt = Storage.Dt_KontrolleCheckListeZuAbweichungMassnahmeReihung;
            string rowFilter = $"FK_LeitfadenReihungDetail = '{fk_letifadenReihungDetail}'";
            dt.DefaultView.RowFilter = rowFilter;
            return dt;
        }


        /// <summary>
        /// Builds an edit table of the remarks of the given checklist rows, reading the first
        /// column mapped for Anmerkung. Leitfaden and checklist text come from the cached tree and
        /// stay empty when it has no matching row. LoadDataRow with true leaves rows Unchanged, so
        /// later edits show as Modified.
        /// </summary>
        public DataTable CreateAnmerkungEditTable(Guid PK_Tree, string[] fk_kclArr)
        {
            var dt = new DataTable("ChecklisteAnmerkungEdit");
            dt.Columns.Add("PK_KontrolleCheckliste", typeof(string));
            dt.Columns.Add("Leitfaden", typeof(string));
            dt.Columns.Add("Checklist", typeof(string));
            dt.Columns.Add("Anmerkung", typeof(string));
            var anmCol = ChecklisteColunmMappings.GetMappedColumns("Anmerkung", KontrollModus, KontFertig())[0];
            var currentTree = NavTrees[FilterData.CurrentTreeKey].Data;
            foreach (var dr in GetKontrolleChecklisteRows(fk_kclArr))
            {
                var id = dr["PK_KontrolleCheckliste"].ToString();
                var dr2 = currentTree.Select("PK_KontrolleCheckliste = '" + id + "'");
                if (dr2.Length != 0)
                    dt.LoadDataRow(new object[] { id, dr2[0]["Leitfaden"], dr2[0]["KontrollCheckliste_Text"], dr[anmCol] }, true);
                else
                    dt.LoadDataRow(new object[] { id, "", "", dr[anmCol] }, true);
            }
            return dt;
        }

        /// <summary>
        /// Same layout for Comment2. The table keeps the name ChecklisteAnmerkungEdit.
        /// </summary>
        public DataTable CreateComment2EditTable(Guid PK_Tree, string[] fk_kclArr)
        {
            var dt = new DataTable("ChecklisteAnmerkungEdit");
            dt.Columns.Add("PK_KontrolleCheckliste", typeof(string));
            dt.Columns.Add("Leitfaden", typeof(string));
            dt.Columns.Add("Checklist", typeof(string));
            dt.Columns.Add("Comment2", typeof(string));
            var anmCol = ChecklisteColunmMappings.GetMappedColumns("Comment2", KontrollModus, KontFertig())[0];
            var currentTree = NavTrees[FilterData.CurrentTreeKey].Data;
            foreach (var dr in GetKontrolleChecklisteRows(fk_kclArr))
            {
                var id = dr["PK_KontrolleCheckliste"].ToString();
                var dr2 = currentTree.Select("PK_KontrolleCheckliste = '" + id + "'");
                if (dr2.Length != 0)
                    dt.LoadDataRow(new object[] { id, dr2[0]["Leitfaden"], dr2[0]["KontrollCheckliste_Text"], dr[anmCol] }, true);
                else
                    dt.LoadDataRow(new object[] { id, "", "", dr[anmCol] }, true);
            }
            return dt;
        }

        /// <summary>
        /// Writes each edited remark into every column mapped for Anmerkung, so all mode-specific
        /// copies get the same text; a key missing from storage throws. The node is then re-read
        /// from the filtered tree and its row returned, which requires SetUpNavTree to have run.
        /// </summary>
        public DataRow WriteDaten_AnmerkungEdit(Guid PK_Tree, DataTable table)
        {
            var AnmCols = ChecklisteColunmMappings.GetMappedColumns("Anmerkung", KontrollModus, KontFertig());
            foreach (DataRow srcDr in table.Rows)
            {
                var trgDr = Storage.Dt_KontrolleCheckListe.Rows.Find(srcDr["PK_KontrolleCheckliste"]);
                foreach (var col in AnmCols)
                {
                    trgDr[col] = srcDr["Anmerkung"];
                }
            }
            var tn = KontrolleChecklisteTree.find(PK_Tree);
            tn.ReadKCLData(KontrolleChecklisteTree.DictKCL, KontrollModus, 0, ChecklisteColunmMappings.GetColumnMappings(KontrollModus, KontrolleChecklisteTree.Data, KontrolleChecklisteTree.DictKCL.DtKCL));
            return tn.Data;
        }

        /// <summary>
        /// Comment2 counterpart of WriteDaten_AnmerkungEdit, with the same write-back and re-read.
        /// </summary>
        public DataRow WriteDaten_Comment2Edit(Guid PK_Tree, DataTable table)
        {
            var AnmCols = ChecklisteColunmMappings.GetMappedColumns("Comment2", KontrollModus, KontFertig());
            foreach (DataRow srcDr in table.Rows)
            {
                var trgDr = Storage.Dt_KontrolleCheckListe.Rows.Find(srcDr["PK_KontrolleCheckliste"]);
                foreach (var col in AnmCols)
                {
                    trgDr[col] = srcDr["Comment2"];
                }
            }
            var tn = KontrolleChecklisteTree.find(PK_Tree);
            tn.ReadKCLData(KontrolleChecklisteTree.DictKCL, KontrollModus, 0, ChecklisteColunmMappings.GetColumnMappings(KontrollModus, KontrolleChecklisteTree.Data, KontrolleChecklisteTree.DictKCL.DtKCL));
            return tn.Data;
        }
        /// <summary>
        /// Here the key is looked up as a checklist row key in Dt_KontrolleCheckListe. An unknown
        /// key changes nothing.
        /// </summary>
        public void WriteDaten_Comment2Edit(Guid PK_Tree, string value)
        {
            var colNames = ChecklisteColunmMappings.GetMappedColumns("Comment2", KontrollModus, KontFertig());
            var dr = Storage.Dt_KontrolleCheckListe.Rows.Find(PK_Tree);
            if (dr != null)
            {
                foreach (var colName in colNames)
                {
                    dr[colName] = value;
                }
            }
        }


        /// <summary>
        /// Builds one row per check method across the given checklist rows. Methods listed for the
        /// checklist but missing on a checklist row are first created in storage; then rows of the
        /// same method are merged. Example: method 3 unselected on row A and selected on row B
        /// gives one row with Selected true and FK_KontrolleChecklisteArr A|B.
        /// </summary>
        public DataTable GetDaten_UeberpruefungsMethode(DataRow[] drKontrolleChecklisteArr)
        {

            var dtKontrolleChecklisteUeberpruefungsMethode = Storage.Dt_KontrolleChecklisteUeberpruefungsMethode;
            var dtCheckListeZuUeberpruefungsMethode = Storage.Dt_CheckListeZuUeberpruefungsMethode;
            var dtSTUeberpruefungsmethoden = Storage.Dt_STUeberpruefungsmethoden;
            var dtLeitfaden = Storage.Dt_KontrolleCheckListeLeitfaden;

            DataTable dt = null;
            dt = new DataTable(dtKontrolleChecklisteUeberpruefungsMethode.TableName);
            dt.Columns.Add("FK_Ueberpruefungsmethode", typeof(int));
            dt.Columns.Add("Selected", typeof(bool));
            dt.Columns.Add("Ueberpruefungsmethod", typeof(string));
            dt.Columns.Add("Anmerkung", typeof(string));
            dt.Columns.Add("Leitfaden", typeof(string));
            dt.Columns.Add("FK_KontrolleChecklisteArr", typeof(string));
            // Keyed by method, so Rows.Find merges the rows of different checklist entries.
            dt.PrimaryKey = new DataColumn[] { dt.Columns["FK_Ueberpruefungsmethode"] };

            for (int i = 0; i < drKontrolleChecklisteArr.Length; i++)
            {
                var drKontrolleCheckliste = drKontrolleChecklisteArr[i];
                var PK_KontrolleCheckliste = (Guid)drKontrolleCheckliste["PK_KontrolleCheckliste"];
                var PK_Checkliste = (Guid)drKontrolleCheckliste["FK_Checkliste"];
                var PK_Kontrolle = (Guid)drKontrolleCheckliste["FK_Kontrolle"];

                var current = new Dictionary<int, DataRow>();
                foreach (var drUem in dtKontrolleChecklisteUeberpruefungsMethode.Select(String.Format("FK_KontrolleCheckliste = '{0}'", PK_KontrolleCheckliste)))
                {
                    // Dictionary.Add throws if storage holds the same method twice for one
                    // checklist row.
                    current.Add((int)drUem["FK_Ueberpruefungsmethode"], drUem);
                }

                foreach (var drCheckLZu in dtCheckListeZuUeberpruefungsMethode.Select(String.Format("FK_Checkliste = '{0}'", PK_Checkliste)))
                {
                    var fk_UeberpruefungsMethode = (int)drCheckLZu["FK_Ueberpruefungsmethode"];
                    // Neue Datensätze in Kontrollcheckliste(2) hinzufügen, wenn in Checkliste(1) aber nicht in 2
                    if (!current.ContainsKey(fk_UeberpruefungsMethode))
                    {
                        DataRow dr = dtKontrolleChecklisteUeberpruefungsMethode.NewRow();
                        dr["PK_KontrolleChecklisteUeberpruefungsMethode"] = Guid.NewGuid();
                        dr["PK_Kontrolle"] = PK_Kontrolle;
                        dr["FK_Checkliste"] = PK_Checkliste;
                        dr["FK_KontrolleCheckListe"] = PK_KontrolleCheckliste;
                        dr["FK_Ueberpruefungsmethode"] = fk_UeberpruefungsMethode;
                        dr["Selected"] = false;

                        // Accepting and then calling SetModified leaves the new storage row
                        // Modified rather than Added.
                        dtKontrolleChecklisteUeberpruefungsMethode.Rows.Add(dr);
                        dr.AcceptChanges();
                        dr.SetModified();

                        // Abgleich in der aktuellen Fremdschlüssel-Datenstruktur
                        current.Add(fk_UeberpruefungsMethode, dr);
                    }
                }

                // Erst die Daten extrahieren
                var TableFilter = String.Format("FK_KontrolleCheckliste = '{0}'", PK_KontrolleCheckliste);
                // Selected again after the additions, so the new method rows are included.
                var drsCC = dtKontrolleChecklisteUeberpruefungsMethode.Select(TableFilter);
                var leitfadenTxt = string.Empty;
                // The first Leitfaden row of the checklist supplies the text. With none, the text
                // stays empty.
                var drsLeitfaden = dtLeitfaden.Select(String.Format("FK_Checkliste = '{0}'", PK_Checkliste));
                if (drsLeitfaden.Length > 0)
                    leitfadenTxt = drsLeitfaden[0]["Leitfaden"].ToString();

                // Schauen ob die Umsetzungsmöglichkeit: 
                //  a) schon für ein Checklistenelement umgesetzt wurde
                //  b) potentiell umgesetzt werden könnte
                foreach (var drsCcUem in drsCC)
                {
                    var fk_UeberPruefspProp = (int)drsCcUem["FK_Ueberpruefungsmethode"];
                    var drUemBind = dt.Rows.Find(fk_UeberPruefspProp);
                    if (drUemBind == null)
                    {
                        var row = dtSTUeberpruefungsmethoden.Rows.Find(fk_UeberPruefspProp);
                        // The method's row in Dt_STUeberpruefungsmethoden is read without a null
                        // check, so it must exist. LoadDataRow with true leaves the new row
                        // Unchanged.
                        drUemBind = dt.LoadDataRow(new object[] { fk_UeberPruefspProp, drsCcUem["Selected"], row["Bezeichnung"], drsCcUem["Anmerkung"], leitfadenTxt, PK_KontrolleCheckliste }, true);
                    }
                    else
                    {
                        // In a merged row, the method counts as selected if any checklist row has it selected.
                        if ((bool)drsCcUem["Selected"]) drUemBind["Selected"] = true;
                        // Editing the loaded row here makes it Modified, so
                        // WriteDaten_UeberpruefungsMethode also writes back merged rows that were
                        // never edited in the UI.
                        drUemBind["FK_KontrolleChecklisteArr"] = drUemBind["FK_KontrolleChecklisteArr"].ToString() + "|" + PK_KontrolleCheckliste;
                        // Leitfaden texts are joined with a comma, unless the text already occurs
                        // in the joined string.
                        if (!drUemBind["Leitfaden"].ToString().Contains(leitfadenTxt))
                        {
                            drUemBind["Leitfaden"] = drUemBind["Leitfaden"].ToString() + ", " + leitfadenTxt;
                        }
                    }
                }

            }
            return dt;
        }
        /// <summary>
        /// Writes back only Modified rows, copying Selected and Anmerkung to each checklist row
        /// listed in FK_KontrolleChecklisteArr. A merged row therefore gives all its checklist rows
        /// the same values. A missing storage row makes the [0] index throw.
        /// </summary>
        public void WriteDaten_UeberpruefungsMethode(DataTable table)
        {
            var AbsDtChanged = table.Select("", "", DataViewRowState.ModifiedCurrent);
            for (int i = 0; i < AbsDtChanged.Length; i++)
            {
                var sourceDr = AbsDtChanged[i];
                // The key list is split on the pipe character, as GetDaten_UeberpruefungsMethode
                // builds it.
                var chKListArr = sourceDr["FK_KontrolleChecklisteArr"].ToString().Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                foreach (var chKList in chKListArr)
                {
                    var filter = String.Format("FK_KontrolleCheckListe = '{0}' and FK_Ueberpruefungsmethode = {1}", chKList, sourceDr["FK_Ueberpruefungsmethode"]);
                    var targetDr = Storage.Dt_KontrolleChecklisteUeberpruefungsMethode.Select(filter)[0];
                    targetDr["Selected"] = sourceDr["Selected"];
                    targetDr["Anmerkung"] = sourceDr["Anmerkung"];
                }
            }
        }

        /// <summary>
        /// Moves the selection to the previous sibling in the cached tree and sets it as
        /// FilterData.PK_Tree before rebuilding, so the new filtered tree starts there; its
        /// measures are then shown. Nothing happens when the current node is the root.
        /// </summary>
        public void MoveUp(IDictionary<string, string> einstellungen)
        {
            var fd = FilterData;
            var masterTree = NavTrees[FilterData.CurrentTreeKey];
            var tn = masterTree.find(FilterData.PK_Tree);
            if (masterTree.Root != tn)
            {
                var pk_Before = fd.PK_Tree = masterTree.moveToPreviousSibling(tn).PK_Tree;
                SetUpNavTree(fd, einstellungen);
                SetToAbweichungMassnahme(pk_Before, false);
            }
        }

        /// <summary>
        /// Mirror of MoveUp that uses the next sibling.
        /// </summary>
        public void MoveDown(IDictionary<string, string> einstellungen)
        {
            var fd = FilterData;
            var masterTree = NavTrees[FilterData.CurrentTreeKey];
            var tn = masterTree.find(FilterData.PK_Tree);
            if (masterTree.Root != tn)
            {
                var pk_Before = fd.PK_Tree = masterTree.moveToNextSibling(tn).PK_Tree;
                SetUpNavTree(fd, einstellungen);
                SetToAbweichungMassnahme(pk_Before, false);
            }
        }


        /// <summary>
        /// True when every listed measure row has the same values as the first row in all named
        /// fields. An empty string and DBNull both count as missing and equal each other; otherwise
        /// Equals compares the boxed values. Example: Punkte 3, 3 and empty gives false. Fewer than
        /// two keys return true.
        /// </summary>
        public static bool CheckMergeMassnahmeFieldEqual(
            DataTable Dt_KontrolleCheckListeZuAbweichungMassnahme,
            string[] pk_AbsMassnArr,
            params string[] fieldNames)
        {

            // Variables
            bool iid = true;

            var dt = Dt_KontrolleCheckListeZuAbweichungMassnahme;

            if (pk_AbsMassnArr != null && pk_AbsMassnArr.Length > 1)
            {
                var dr = dt.Rows.Find(pk_AbsMassnArr[0]);
                var modelArr = new object[fieldNames.Length];
                for (int iA = 0; iA < fieldNames.Length; iA++)
                {
                    modelArr[iA] = dr[fieldNames[iA]];
                    if (modelArr[iA].ToString() == "") modelArr[iA] = null;
                }
                for (int i = 1; i < pk_AbsMassnArr.Length; i++)
                {
                    dr = dt.Rows.Find(pk_AbsMassnArr[i]);
                    for (int iA = 0; iA < fieldNames.Length; iA++)
                    {
                        var current = dr[fieldNames[iA]];
                        if (current.ToString() == "") current = null;
                        if (CompareEx.IsNull(modelArr[iA]))
                        {
                            if (CompareEx.IsNotNull(current)) iid = false;
                        }
                        else if (CompareEx.IsNull(current))
                        {
                            iid = false;
                        }
                        else if (!modelArr[iA].Equals(current))
                        {
                            iid = false;
                        }
                    }
                    // Stops at the first row that differs.
                    if (!iid) break;
                }
            }

            return iid;
        }

        /// <summary>
        /// Collects the distinct sanction models and steps of the measure rows behind fk_kclm,
        /// skipping keys without a row. With one step, isEqual is true and the filter is returned
        /// unchanged. With several steps, isEqual is false; if the models also differ,
        /// isModellEqual becomes false and the filter becomes FK_SanktionsStufenmodell = the empty
        /// GUID.
        /// </summary>
        public static string GetMergeLeitfadenRowFilter(DataRow dr, string[] fk_kclm, Guid FK_sanktionsstufenmodell, string sanktionsstufeFilter, DataTable HilSanktionsStufe, out bool isEqual, out bool isModellEqual)
        {
            var models = new List<Guid>();
            var steps = new List<Guid>();

            var dt = dr.Table;
            for (int i = 0; i < fk_kclm.Length; i++)
            {
                var selDr = dt.Rows.Find(fk_kclm[i]);
                if (selDr != null)
                {
                    var FK_SanktionsstufenmodellCur = ConvertEx.GuidFromValue(selDr["FK_Sanktionsstufenmodell"]);
                    if (!models.Contains(FK_SanktionsstufenmodellCur))
                    {
                        models.Add(FK_SanktionsstufenmodellCur);
                    }

                    var FK_SanktionsstufeCur = ConvertEx.GuidFromValue(selDr["FK_Sanktionsstufe"]);
                    if (!steps.Contains(FK_SanktionsstufeCur))
                    {
                        steps.Add(FK_SanktionsstufeCur);
                    }
                }
            }

            bool inEqual = true; // Problem
            isModellEqual = true;
            if (steps.Count > 1)
            {
                inEqual = false;
                if (models.Count > 1)
                {
                    isModellEqual = false;
                    sanktionsstufeFilter = String.Format("FK_SanktionsStufenmodell = '{0}'", Guid.Empty);
                }
                // else:
                //  rowFilter bleibt immer wahr
                //  im Ausgangszustand, es sei denn es wurden Extremzuodnungen abgespeichert.
            }
            isEqual = inEqual;
            return sanktionsstufeFilter;
        }

        /// <summary>
        /// Switches Punkte and FK_Sanktionsstufe between the repeat and normal columns, and returns
        /// the chosen values through the out parameters.
        /// </summary>
        public static void SetMassnahmeWiederholung(DataRow dr, bool check, out object punkte, out object sStufe)
        {
            dr["Wiederholung"] = check;
            if (check)
            {
                dr["Punkte"] = punkte = dr["PunkteWiederholung"];
                dr["FK_Sanktionsstufe"] = sStufe = dr["FK_SanktionsstufeWiederholung"];
            }
            else
            {
                dr["Punkte"] = punkte = dr["PunkteNormal"];
                dr["FK_Sanktionsstufe"] = sStufe = dr["FK_SanktionsstufeNormal"];
            }
        }

        /// <summary>
        /// Only drops the settings reference.
        /// </summary>
        public void Dispose()
        {
            if (Einstellungen != null)
            {
                Einstellungen = null;
            }
        }


        /// <summary>
        /// Returns a new view object each time.
        /// </summary>
        public GRASPView GetGRASP()
        {
            return new Erfuellungsgrad.GRASPView();
        }


        /// <summary>
        /// Copies active rows (Del = 0), sorted by Sort, into a new table keyed by PK_IFS_Rating
        /// inside a fresh DataSet. The row filter and sort also remain on the view of the table
        /// that Storage returned.
        /// </summary>
        public IFSRatingSuche GetIFSRatingDataSource()
        {
            var retValue = new DataSet();
            var res = Storage.GetIFS_Rating_KO();
            res.DefaultView.RowFilter = "Del = 0";
            res.DefaultView.Sort = "Sort";
            res = res.DefaultView.ToTable("IFSRatingSuche");
            res.PrimaryKey = new DataColumn[] { res.Columns["PK_IFS_Rating"] };
            retValue.Tables.Add(res);
            return new IFSRatingSuche(retValue, res, false);
        }

        /// <summary>
        /// Same steps as the IFS rating source, for Syrivo scores, wrapped in the same
        /// IFSRatingSuche type.
        /// </summary>
        public IFSRatingSuche GetSyrivo_ScoreDataSource()
        {
            var retValue = new DataSet();
            var res = Storage.GetSyrivo_Score_KO();
            res.DefaultView.RowFilter = "Del = 0";
            res.DefaultView.Sort = "Sort";
            res = res.DefaultView.ToTable("Syrivo_ScoreSuche");
            res.PrimaryKey = new DataColumn[] { res.Columns["PK_Syrivo_Score"] };
            retValue.Tables.Add(res);
            return new IFSRatingSuche(retValue, res, false);
        }


        /// <summary>
        /// Problem, wenn mehr als ein wert Enabled ist für Kontrolle/Leitfadenreihung, vor allem Zertifizieren
        /// </summary>
        /// <returns></returns>
        public string GetCustomBoolValueText()
        {
            // Without a Reihung, the first Kontrolle with CustomBoolValueEnabled and a non-empty
            // name wins. An empty string comes back when none qualifies, and missing columns give
            // null. With a Reihung, the name comes from that Reihung's row, and a missing table,
            // column or row gives null.
            var theKonLfr = FilterData.FK_LeitfadenReihung;
            string customFieldName = "";
            if (theKonLfr == Guid.Empty)
            {
                if (!Storage.Dt_Kontrolle.Columns.Contains("CustomBoolValueEnabled"))
                {
                    return null; // existiert nicht
                }
                if (!Storage.Dt_Kontrolle.Columns.Contains("CustomBoolValueName"))
                {
                    return null;
                }
                foreach (DataRow dr in Storage.Dt_Kontrolle.Rows)
                {
                    if (dr.FieldI("CustomBoolValueEnabled", false))
                    {
                        customFieldName = dr.FieldI<string>("CustomBoolValueName", null);
                        if (!string.IsNullOrEmpty(customFieldName)) break;
                    }
                }
            }
            else
            {
                if (Storage.Dt_LeitfadenReihungZuCheckliste == null) return null;
                if (!Storage.Dt_LeitfadenReihungZuCheckliste.Columns.Contains("CustomBoolValueName")) // -> Spalte vorhanden
                {
                    return null;
                }
                var dr = Storage.Dt_LeitfadenReihungZuCheckliste.Select($"PK_LeitfadenReihung='{theKonLfr}'").FirstOrDefault();
                if (dr == null)
                {
                    return null;
                }
                customFieldName = dr.FieldI<string>("CustomBoolValueName", null);
            }

            return customFieldName;
        }


        /// <summary>
        /// Findet alle Nodes, die den gesuchten Leitfadentext besitzen und die die Checkbox CustomBoolValueEnabled sollen.
        /// Das sind die Nodes im Unter- sowie im Parentast des Eltern-Nodes, und selbst noch der Elter; außerdem alle Nodes, die das Abhängig-von-Feature nutzen (indirekte Eltern-Nodes).
        /// </summary>
        /// <param name="pkTree"></param>
        /// <returns></returns>
        public List<KontrolleNavTreeNode> GetCustomBoolNodesForPkTree(Guid pkTree)
        {
            // Collects the node itself, all its children and every dependent node of each child,
            // keeping those with CustomBoolValueEnabled. The list is not de-duplicated, so a node
            // reached both as child and as dependent appears twice.
            var parentNode = KontrolleChecklisteTree.find(pkTree);
            var parentsSubnodes = parentNode.GetAllChildren();

            var allCustomBoolNodes = new List<KontrolleNavTreeNode>();

            if (parentNode.CustomBoolValueEnabled)
            {
                allCustomBoolNodes.Add(parentNode);
            }

            foreach (var child in parentsSubnodes)
            {
                if (child.CustomBoolValueEnabled)
                {
                    allCustomBoolNodes.Add(child);
                }
                foreach (var abhaengige in child.GetAllAbhaengige())
                {
                    if (abhaengige.CustomBoolValueEnabled)
                    {
                        allCustomBoolNodes.Add(abhaengige);
                    }
                }
            }

            return allCustomBoolNodes;
        }

        /// <summary>
        /// Sets value of CustomBool on nodes, so that openAccordion is set in UI
        /// </summary>
        /// <param name="nodes"></param>
        /// <param name="valueBoolean"></param>
        /// <returns></returns>
        public List<string> UpdateCustomBoolNodes(List<KontrolleNavTreeNode> nodes, bool valueBoolean)
        {
            // Every node's key is reported, but ValueBool is set only on enabled nodes. ToList
            // runs the sequence returned by WriteKCLData to its end, and the list is then
            // discarded.
            var affectedNodes = new List<string>();
            foreach (var node in nodes)
            {
                affectedNodes.Add("" + node.PK_Tree);
                if (node.CustomBoolValueEnabled)
                {
                    node.ValueBool = valueBoolean;
                }
                node.WriteKCLData(node.Tree.DictKCL, KontrollModus, KontFertig()).ToList();
            }

            return affectedNodes;
        }


    }//CLASS ENDE
}
