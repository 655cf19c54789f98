/*
 * Holds the working data of one checklist session for a KonZertSammelAuftrag. It loads checklist
 * items, answers, dependencies, measures and lookups into DsDaten, builds KontrolleNavTreeModel
 * trees over them, keeps edits in those tables and saves them in Update. Trees are cached in
 * NavTrees, under PK_KonZertSammelAuftrag for the unordered tree or under an FK_LeitfadenReihung,
 * and FilterData.CurrentTreeKey names the tree most methods use. GetDaten_KontrolleCheckliste
 * loads the tables, and InitNavTree (also run by FillChecklisteTree) picks the tree and sets
 * CurrentTreeKey before FillNavTreeSource, SetToAbweichungMassnahme and the edit methods can index
 * NavTrees. Measures are fetched lazily and recorded in the loadedKCL_* lists, which
 * ClearCheckliste and ClearMassnahmen reset.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Data;
using ValnoVio.eCInterfaces.Checkliste;
using ValnoVio.eCInterfaces;
using ValnoVio.eCInterfaces.Wizard;
using System.Diagnostics;
using Midetec.Core;
using Midetec.Core.Data;
using ValnoVio.Shared.CustomFields;
using ValnoVio.Shared.Checkliste;
using ValnoVio.Shared.Checkliste.Erfuellungsgrad;

using BusinessLayerBase;

#endregion

namespace Midetec.eCLib
{
    /// <summary>
    /// Builds on eCDataLib, whose DsDaten set holds every table loaded here, and serves IDataLib,
    /// IErfGradBerechnValues (read access for the fulfilment-degree calculation), IWizardLogik and
    /// IKontrolleSammelkontrolle from the same loaded state.
    /// </summary>
    public class KonZertCheckliste : eCDataLib, IDataLib, IErfGradBerechnValues, ValnoVio.eCInterfaces.Wizard.IWizardLogik, IKontrolleSammelkontrolle
    {
        #region kontrollmember
        /// <summary>
        /// Backing cache for CustomFieldDict; read it only through that property, which builds it
        /// on first access. ClearCheckliste disposes it and sets it back to null, so the next
        /// access rebuilds it from the reloaded custom-field table.
        /// </summary>
        private ValnoVio.Shared.CustomFields.CustomFieldSetDict _DonotUseFieldDict;

        /// <summary>
        /// Table names inside DsDaten and, for most of them, also the keys passed to
        /// getDataAccessObject; the same string serves both purposes, so renaming one changes both
        /// the loader and the lookup in the matching Dt_ property.
        /// </summary>
        public const string _Kontrolle = "Kontrolle";
        public const string _KonZertSammelAuftragLeitfadenReihung = "KonZertSammelAuftragLeitfadenReihung";
        public const string _KonZertCheckliste = "KonZertCheckliste";
        public const string _KontrolleLeitfaden = "KontrolleLeitfaden";
        public const string _KontrollergebnisZuKontrolle = "KontrollergebnisZuKontrolle";
        public const string _KonZertPrioritaeten = "KonZertPrioritaeten";
        public const string _KontrolleCheckListe = "KontrolleCheckListe";
        public const string _KontrolleLeitfadenReihung = "KontrolleLeitfadenReihung";
        public const string _KontrolleCheckListeZuAbweichungMassnahme = "KontrolleCheckListeZuAbweichungMassnahme";
        public const string _KontrolleCheckListeZuAbweichungMassnahmeReihung = "KontrolleCheckListeZuAbweichungMassnahmeReihung";
        public const string _AbwMassnahmenNachweismethode = "KontrolleChecklisteZuAbweichungMassnahmeZuConformationMethod";
        /// <summary>
        /// This is the data-access key for the source rows, which are stored under the table name
        /// KontrolleChecklisteUeberpruefungsMethodeSource; the name itself labels the aggregated
        /// table that GetDaten_UeberpruefungsMethode builds in Daten.
        /// </summary>
        public const string _UeberpruefungsMethode = "KontrolleChecklisteUeberpruefungsMethode";
        public const string _KontrolleChecklisteAntworten = "KontrolleChecklisteAntworten";
        public const string _KontrolleChecklisteAbhaengigVon = "KontrolleChecklisteAbhaengigVon";
        public const string _LeitfadenReihungZuCheckliste = "LeitfadenReihungZuCheckliste";
        public const string _KontrolleChecklisteCustomFieldResultSet = "KontrolleChecklisteCustomFieldResultSet";

        /// <summary>
        /// These flags are read once from settings in the parameterised constructor and later
        /// handed to EvalChecklisteErgebnisChange; the parameterless constructor leaves them at
        /// their default values (false or null).
        /// </summary>
        public bool FragenWennMassnahmenVorhandenSind { get; private set; }
        /// <summary>
        /// Lower-cased once in the constructor; the default is "immer".
        /// </summary>
        public string FragenWennKategorieGeändertWird { get; private set; }
        public bool AllowUnTickAnswerInCertMode { get; private set; }
        /// <summary>
        /// True only when the chosen setting is exactly "1". FillNavTreeSource and GetTreeSourceOld
        /// then leave out structure nodes (master, chapter, sub-chapter and dependent nodes)
        /// because their filterStructur flag becomes false.
        /// </summary>
        public bool NurKapitelImTree { get; private set; }
        /// <summary>
        /// Any stored value other than exactly "true" (case-sensitive) turns autoselect off; see
        /// InitFilterData for what it selects.
        /// </summary>
        public bool FK_LeitfadenReihung_Autoselect { get; private set; }

        /// <summary>
        /// Texts for this instance; the trees built later take their texts from their own GetTexte
        /// or GetTexteGereiht call, not from this property.
        /// </summary>
        public ValnoVio.Shared.Checkliste.ChecklisteTextInfo TextInfo { get; private set; }

        #endregion

        /// <summary>
        /// Key of the collective order. It is a parameter of nearly every loader and the NavTrees
        /// key of the unordered tree, and it is set only by the constructor,
        /// SetToKonZertSammelauftrag or copyMembers.
        /// </summary>
        public Guid PK_KonZertSammelAuftrag { get; private set; }
        /// <summary>
        /// Optional restriction to one Kontrolle; Guid.Empty means no restriction and is sent to
        /// the loaders as null.
        /// </summary>
        public Guid FK_KontrolleLoadFilter { get; set; }

        /// <summary>
        /// When true, Update returns at once and nothing is saved, not even the ChecklistEdited
        /// flag.
        /// </summary>
        public bool isReadOnly { get; set; }
        /// <summary>
        /// Derived from KontrollModus in UpdateKontrollModus: Inspection for the four modes listed
        /// there, AuditFreezed for every other mode.
        /// </summary>
        public ValnoVio.Shared.Checkliste.Erfuellungsgrad.ErfGradCalcModus Modus { get; private set; }
        /// <summary>
        /// Sent as an int to almost every loader, so a different mode needs freshly loaded data;
        /// SetKontrollModus clears and reloads for that reason.
        /// </summary>
        public KontrollModusEnum KontrollModus { get; private set; }
        public Midetec.eCLib.Kontrolle.KontrollRechteEnum KontrollRecht { get; private set; }
        public bool CanWrite { get; private set; }

        public ValnoVio.Shared.Checkliste.KonZertChecklisteFilterData FilterData { get; private set; }
        /// <summary>
        /// Tree cache: PK_KonZertSammelAuftrag maps to the tree from GetDaten_KontrolleLeitfaden,
        /// an FK_LeitfadenReihung to the ordered tree for it. Only the parameterised constructor
        /// creates the dictionary, so methods that use it need that constructor.
        /// </summary>
        private Dictionary<Guid, ValnoVio.Shared.Checkliste.KontrolleNavTreeModel> NavTrees { get; set; }

        /// <summary>
        /// Display tree built by FillChecklisteTree; many edit methods dereference it without a
        /// check, so FillChecklisteTree must have run before them.
        /// </summary>
        public ValnoVio.Shared.Checkliste.KontrolleNavTreeModel KontrolleChecklisteTree { get; private set; }

        //Node für die Massnahmenbearbeitung
        public ValnoVio.Shared.Checkliste.KontrolleNavTreeNode MassnahmeNode { get; private set; }
        /// <summary>
        /// Created in GetDaten_KontrolleCheckliste from the freshly loaded Kontrolle table and null
        /// until then; EvalChecklisteErgebnisChange passes it on.
        /// </summary>
        public ValnoVio.Shared.Checkliste.MassnahmeBegruendungChecker BegrChecker { get; private set; }

        /// <summary>
        /// Handed to BuidlChecklisteDataSource in FillChecklisteTree.
        /// </summary>
        public bool UseNavEbene { get; set; }
        /// <summary>
        /// Set to the local time at the end of each Update that gets past the read-only check.
        /// </summary>
        public DateTime LastSaveTime { get; set; }

        /// <summary>
        /// Builds the custom-field dictionary from DtKontrolleChecklisteCustomFieldResultSet on
        /// first access and reuses it until ClearCheckliste disposes it.
        /// </summary>
        public CustomFieldSetDict CustomFieldDict
        {
            get
            {
                var d = _DonotUseFieldDict;
                if (d == null)
                {
                    d = new ValnoVio.Shared.CustomFields.CustomFieldSetDict();
                    // These column names must match the ones used with SaveToTable in Update
                    // (PK_KontrolleCheckListe, FieldSet, ResultSet), because the dictionary is
                    // written back into the same table.
                    d.LoadFromTable(DtKontrolleChecklisteCustomFieldResultSet, "PK_KontrolleCheckListe", "FK_CustomFieldSet", "FieldSet", "PK_CustomFieldResultSet", "ResultSet");

                    _DonotUseFieldDict = d;
                }
                return d;
            }
        }

        /// <summary>
        /// Read from the first row of the header table KonZertSammelAuftragLeitfadenReihung;
        /// Guid.Empty when that table is missing or has no rows.
        /// </summary>
        public Guid FK_LeitfadenReihungMerge
        {
            get
            {
                var result = Guid.Empty;
                var daTable = Dt_KonZertSammelAuftragLeitfadenReihung;
                if (daTable != null && daTable.Rows.Count > 0)
                {
                    result = ConvertEx.GuidFromValue(daTable.Rows[0]["FK_LeitfadenReihungMerge"]);
                }
                return result;
            }
        }

        /// <summary>
        /// The selected guide ordering stored in the header row; null when the header table is
        /// missing, empty, or the column holds DBNull.
        /// </summary>
        public Guid? FK_LeitfadenReihung
        {
            get
            {

                Guid? result = null;
                var daTable = Dt_KonZertSammelAuftragLeitfadenReihung;
                if (daTable != null && daTable.Rows.Count > 0)
                {
                    DataRow dr = daTable.Rows[0];
                    if (dr["FK_LeitfadenReihung"] != System.DBNull.Value)
                        result = ConvertEx.GuidFromValue(dr["FK_LeitfadenReihung"]);
                }
                return result;
            }
            set
            {
                var daTable = Dt_KonZertSammelAuftragLeitfadenReihung;
                if (daTable != null && daTable.Rows.Count > 0)
                {
                    DataRow dr = daTable.Rows[0];
                    // Writes only when the stored value differs, so assigning the Guid already
                    // stored leaves the row untouched; a null value is written as DBNull.
                    if (!(dr["FK_LeitfadenReihung"] != System.DBNull.Value && ConvertEx.GuidFromValue(dr["FK_LeitfadenReihung"]) == value))
                    {
                        dr["FK_LeitfadenReihung"] = (object)value ?? DBNull.Value;
                    }
                }
                else
                    Debug.Fail("KonZertSammelauftrag wurde nicht geladen");
            }
        }

        /// <summary>
        /// Reads the KontFertig flag of the header row and returns false when the header is not
        /// loaded. The flag is passed to the column mappings and change questions, so its value can
        /// change which checklist columns are read and written.
        /// </summary>
        public bool KontFertig()
        {
            var result = false;
            var daTable = Dt_KonZertSammelAuftragLeitfadenReihung;
            if (daTable != null && daTable.Rows.Count > 0)
            {
                DataRow dr = daTable.Rows[0];
                // Direct cast: the column must hold a boolean, a DBNull value throws
                // InvalidCastException.
                result = (bool)dr["KontFertig"];
            }
            return result;
        }

        /// <summary>
        /// Returns the ChecklistEdited flag. With setEdit it also sets the flag to true when it was
        /// false and then returns true; Update calls it this way, so the flag is saved with the
        /// header table in the same call.
        /// </summary>
        public bool ChecklistEdited(bool setEdit)
        {
            var result = false;
            var daTable = Dt_KonZertSammelAuftragLeitfadenReihung;
            if (daTable != null && daTable.Rows.Count > 0)
            {
                DataRow dr = daTable.Rows[0];
                result = (bool)dr["ChecklistEdited"];
                if (!result && setEdit)
                {
                    // BeginEdit and EndEdit wrap the single write; the header row becomes Modified
                    // and is picked up by the header save in Update.
                    dr.BeginEdit();
                    dr["ChecklistEdited"] = result = true;
                    dr.EndEdit();
                }
            }
            return result;
        }


        // Merkt welche Items schon geladen wurden
        private List<Guid> loadedKCL_UM = new List<Guid>();
        /// <summary>
        /// Together with loadedKCL_UM these lists record what has already been fetched:
        /// loadedKCL_Massnahmen holds PK_KontrolleCheckliste ids, loadedKCL_MassnahmenReihung holds
        /// ordering and ordering-detail ids, loadedKCL_Massnahmen_CM holds
        /// FK_CheckListeZuAbweichungMassnahme ids. ClearMassnahmen empties all four with the tables
        /// they describe.
        /// </summary>
        private List<Guid> loadedKCL_Massnahmen = new List<Guid>();
        private List<Guid> loadedKCL_MassnahmenReihung = new List<Guid>();
        private List<Guid> loadedKCL_Massnahmen_CM = new List<Guid>();
        /// <summary>
        /// Only these tables are handed to CopyDataSet by cloneBackAgain; tables outside this list
        /// are not part of that copy.
        /// </summary>
        private readonly string[] cloneTables = { _Kontrolle, _KontrolleCheckListe, _KontrolleCheckListeZuAbweichungMassnahme, _AbwMassnahmenNachweismethode, "KontrolleChecklisteUeberpruefungsMethodeSource", _KonZertSammelAuftragLeitfadenReihung };

        #region constructor

        /// <summary>
        /// Leaves NavTrees, FilterData and the settings unset; methods that use NavTrees or
        /// FilterData need the other constructor.
        /// </summary>
        public KonZertCheckliste()
            : base()
        {

        }

        /// <summary>
        /// Stores the keys, sets both mode properties through UpdateKontrollModus and reads the
        /// settings; no checklist data is loaded here, that happens in
        /// GetDaten_KontrolleCheckliste.
        /// </summary>
        public KonZertCheckliste(Guid pk_KonZertSammelAuftrag, KontrollModusEnum kontrollModus, Guid fk_Kontrolle, bool useNavEbene)
            : base()
        {
            this.PK_KonZertSammelAuftrag = pk_KonZertSammelAuftrag;
            this.UseNavEbene = useNavEbene;
            this.FK_KontrolleLoadFilter = fk_Kontrolle;
            UpdateKontrollModus(kontrollModus);

            // One FilterData object lives for the whole instance; InitFilterData updates it in
            // place and returns the same object.
            FilterData = new ValnoVio.Shared.Checkliste.KonZertChecklisteFilterData();
            NavTrees = new Dictionary<Guid, ValnoVio.Shared.Checkliste.KontrolleNavTreeModel>();

            FragenWennMassnahmenVorhandenSind = LoadEinstellung<bool>("ChecklisteNachfragenWennJa", false);
            FragenWennKategorieGeändertWird = LoadEinstellung("KontrolleCheckliste.KategorieAntwortCheck", "immer").ToLowerInvariant();
            AllowUnTickAnswerInCertMode = LoadEinstellung<bool>("KontrolleCheckliste.AllowUnTickAnswerInCertMode", true);

            TextInfo = ValnoVio.Shared.Checkliste.ChecklisteTextInfo.GetTexte(Ticket.SysEinstellungen);

            // The tree-structure setting has separate keys for web and client and for the
            // KN_ModusFinal_ZU_SA mode; for example a web app in that mode reads
            // Checkliste.NurKapitelImTreeSA_Web.
            string key = "";
            bool isSAModus = kontrollModus == KontrollModusEnum.KN_ModusFinal_ZU_SA;
            if (IDataAccessLayerBase.ApplicationSettings.IsWebApp)
                key = isSAModus ? "Checkliste.NurKapitelImTreeSA_Web" : "Checkliste.NurKapitelImTree_Web";
            else
                key = isSAModus ? "Checkliste.NurKapitelImTreeSA_Client" : "Checkliste.NurKapitelImTree_Client";

            NurKapitelImTree = LoadEinstellung(key, "0") == "1";
            FK_LeitfadenReihung_Autoselect = LoadEinstellung("KontrolleCheckliste.FK_LeitfadenReihung.Autoselect", "true") == "true";
        }

        #endregion
        #region override metaDaten

        /// <summary>
        /// Static, so the lookup metadata is shared by all instances of this class through the
        /// _DsMeta override.
        /// </summary>
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        /// <summary>
        /// Builds a fresh DataSet with currency, deviation category, accompaniment, time unit and
        /// mode lookups. Only currencies and time units go through InsertRowForNothingSelected; the
        /// time-unit table is passed in after being added, looked up under the name hilZeitEinheit.
        /// </summary>
        public override void GetMetaDaten()
        {
            DataSet ds = DsMeta = new DataSet();
            DataTable t;

            t = GetAlleWaehrungen();
            InsertRowForNothingSelected(t);
            ds.Tables.Add(t);

            t = GetHilfsDatenLeer("AbweichungKategorie", StDeletedRow.Show);
            ds.Tables.Add(t);
            t = GetHilfsDatenLeer("Kontrollbegleitung", StDeletedRow.Show);
            ds.Tables.Add(t);

            t = GetHilfsDatenText("ZeitEinheit");
            ds.Tables.Add(t);
            InsertRowForNothingSelected(ds.Tables["hilZeitEinheit"]);

            t = GetHilfsDaten("KontrollModus", StDeletedRow.Show);
            ds.Tables.Add(t);
        }

        #endregion

        #region get only Datatable

        // der Kontrollsammelauftrag
        public DataTable DtKontrolle { get { return DsDaten.Tables[_Kontrolle]; } }

        //Kontrollsammelauftrag Leitfaden zum kontrollieren
        public DataTable DtKontrolleLeitfadenReihung { get { return DsDaten.Tables[_KontrolleLeitfadenReihung]; } }

        //Kontrollsammelauftrag Leitfaden zum kontrollieren
        public DataTable Dt_KontrolleLeitfaden { get { return DsDaten.Tables[_KontrolleLeitfaden]; } }

        #region gets
        //ergebnisse zum anzeigen im DatapaCheckliste

        public DataTable Dt_KontrollergebnisZuKontrolle { get { return DsDaten.Tables[_KontrollergebnisZuKontrolle]; } }

        // CheckListe  prioritäten
        public DataTable Dt_KonZertPrioritaeten { get { return DsDaten.Tables[_KonZertPrioritaeten]; } }

        //CheckListe checkliste   kontrolle CheckListe
        public DataTable Dt_KontrolleCheckListe { get { return DsDaten.Tables[_KontrolleCheckListe]; } }

        //CheckListe checkliste antworten   KontrolleCheckListeZuAbweichungMassnahme
        public DataTable Dt_KontrolleCheckListeZuAbweichungMassnahme { get { return DsDaten.Tables[_KontrolleCheckListeZuAbweichungMassnahme]; } }

        //CheckListe checkliste reigung   KontrolleCheckListeZuAbweichungMassnahmeReihung
        public DataTable Dt_KontrolleCheckListeZuAbweichungMassnahmeReihung { get { return DsDaten.Tables[_KontrolleCheckListeZuAbweichungMassnahmeReihung]; } }

        /// <summary>
        /// Like the other getters in this region, this returns null until the matching loader has
        /// run, because a missing name yields null from the table collection.
        /// </summary>
        public DataTable DtKontrolleChecklisteCustomFieldResultSet { get { return DsDaten.Tables[_KontrolleChecklisteCustomFieldResultSet]; } }

        /// <summary>
        /// TreeSource is handed to addDsTable only in the web-app branch of FillNavTreeSource and
        /// GetTreeSourceOld, so in the client this usually returns null.
        /// </summary>
        public DataTable DtKontrolleTreeSource { get { return DsDaten.Tables.Contains("TreeSource") ? DsDaten.Tables["TreeSource"] : null; } }
        #endregion
        #region load only table
        //ergebisse
        public DataTable HilErgebnis { get { return DsDaten.Tables["hilErgebnis"]; } }

        //Hierarchische Daten - Daten aus Berechnungsarten
        public DataTable HilSanktionsStufeZuLeitfaden { get { return DsDaten.Tables["hilSanktionsStufeZuLeitfaden"]; } }

        /// <summary>
        /// hilSanktionsstufenModell and hilSanktionsStufe are loaded by
        /// GetDaten_KontrolleCheckliste; CreateFrist and IErfGradBerechnValues.GetSanktionsStufe
        /// read the latter.
        /// </summary>
        public DataTable HilSanktionsstufenModell { get { return DsDaten.Tables["hilSanktionsstufenModell"]; } }

        public DataTable HilSanktionsStufe { get { return DsDaten.Tables["hilSanktionsStufe"]; } }

        //KontrolleChecklisteUeberpruefungsMethode
        public DataTable Dt_UeberpruefungsMethode { get { return DsDaten.Tables["KontrolleChecklisteUeberpruefungsMethodeSource"]; } }

        public DataTable Dt_AbwMassnahmenNachweismethode { get { return DsDaten.Tables[_AbwMassnahmenNachweismethode]; } }

        /// <summary>
        /// Header table of the collective order; FK_LeitfadenReihung, KontFertig, ChecklistEdited,
        /// the filter flags and RestoreFilterDataWeb all work on its Rows[0].
        /// </summary>
        public DataTable Dt_KonZertSammelAuftragLeitfadenReihung { get { return DsDaten.Tables[_KonZertSammelAuftragLeitfadenReihung]; } }

        //Checklisten Antworten
        public DataTable Dt_KontrolleChecklisteAntworten { get { return DsDaten.Tables[_KontrolleChecklisteAntworten]; } }

        //Checklisten abhaengige Knoten
        public DataTable Dt_KontrolleChecklisteAbhaengigVon { get { return DsDaten.Tables[_KontrolleChecklisteAbhaengigVon]; } }

        //alle fristen bezuegs zeitpunkte
        public DataTable HilFristBezugZeitpunktCmb { get { return DsDaten.Tables["hilFristBezugZeitpunktCmb"]; } }

        //Reihung des Leitfadens zur Checkliste, wird zum belegen der selectBox aufgerufen
        public DataTable HilLeitfadenReihungZuCheckliste { get { return DsDaten.Tables["hilLeitfadenReihungZuCheckliste"]; } }

        #endregion
        #endregion


        /// <summary>
        /// Maps a logical field such as Anmerkung or Comment2 to the checklist columns used in the
        /// current mode and KontFertig state; writers set every returned column, readers take the
        /// first one.
        /// </summary>
        string[] GetMappedColumns(string column)
        {
            return ChecklisteColunmMappings.GetMappedColumns(column, this.KontrollModus, KontFertig());
        }

        #region IDataLib_Member

        //IDataLib
        void IDataLib.GetDaten(string[] param)
        {
        }

        #endregion

        /// <summary>
        /// Switches to another collective order and discards all loaded data, trees and measure
        /// tracking; nothing is reloaded here.
        /// </summary>
        public void SetToKonZertSammelauftrag(Guid pk_KonZertSammelAuftag, Guid fk_Kontrolle)
        {
            PK_KonZertSammelAuftrag = pk_KonZertSammelAuftag;
            FK_KontrolleLoadFilter = fk_Kontrolle;

            ClearCheckliste();
        }

        /// <summary>
        /// Creates one deadline row in the measure table from the single row
        /// KontrolleChecklisteFristCreate returns for the item, copying every column both tables
        /// share. The row gets the mode, Fristen = true and a new FK_FristenMassnahmeKey; with
        /// setSanktionsstufeStageOne the first StageOneDefault level of its sanction model sets
        /// FK_SanktionsStufe, Frist and Zeiteinheit. The source row comes back through
        /// fristSourceData and the new row goes into every cached tree.
        /// </summary>
        public DataRow CreateFrist(Guid PK_KontrolleCheckliste, KontrollModusEnum kontrollModus, out DataRow fristSourceData, Guid? fk_mergeGruppeMassnahme = null, bool setSanktionsstufeStageOne = false)
        {
            DataTable dateAbs = Dt_KontrolleCheckListeZuAbweichungMassnahme;
            Guid PK_CheckListeZuAbweichungMassnahme = Guid.Empty, PK_KontrolleCheckListeZuAbweichung = Guid.Empty;

            IDataAccessLayerBase.IDataAccessObject doDatum = getDataAccessObject("KontrolleChecklisteFristCreate");
            DataTable dt = doDatum.GetDaten(new string[] { PK_KontrolleCheckliste.ToString() });


            DataRow dr = Dt_KontrolleCheckListeZuAbweichungMassnahme.NewRow();
            // An empty result from the procedure makes Rows[0] throw; the method expects exactly
            // one source row.
            DataRow sourceRow = dt.Rows[0];

            dr["Modus"] = (int)kontrollModus;
            dr["Fristen"] = true;
            dr["FK_FristenMassnahmeKey"] = Guid.NewGuid();

            if (fk_mergeGruppeMassnahme.HasValue)
            {
                dr["FK_MergeGroupFreieMassnahme"] = fk_mergeGruppeMassnahme.Value;
            }



            fristSourceData = sourceRow;
            // Copies by column name, so source columns missing from the measure table are ignored.
            // This runs after the tags above, so a source column named Modus, Fristen or
            // FK_FristenMassnahmeKey would replace those values.
            foreach (DataColumn dc in dt.Columns)
            {
                if (dr.Table.Columns.Contains(dc.ColumnName))
                    dr[dc.ColumnName] = sourceRow[dc.ColumnName];
            }

            if (setSanktionsstufeStageOne)
            {
                // Only the first matching level is used when several rows of the model carry
                // StageOneDefault = 1.
                var sanktionStufenRows = HilSanktionsStufe.Select($"StageOneDefault = 1 and FK_SanktionsStufenModell='{dr["FK_SanktionsStufenModell"]}'");
                if (sanktionStufenRows.Length > 0)
                {
                    var id = sanktionStufenRows[0].FieldI("PK_SanktionsStufe", Guid.Empty);
                    dr.SetFieldI("FK_SanktionsStufe", id);
                    dr.SetFieldI("Frist", sanktionStufenRows[0].FieldI("Frist", 0));
                    dr.SetFieldI("Zeiteinheit", sanktionStufenRows[0].FieldI("Zeiteinheit", (string)null));
                }


            }

            // AcceptChanges followed by SetModified leaves the new row in state Modified rather
            // than Added when Update later saves the measure table.
            Dt_KontrolleCheckListeZuAbweichungMassnahme.Rows.Add(dr);
            dr.AcceptChanges();
            dr.SetModified();
            // Every cached tree receives the row, so the deadline appears in whichever tree is
            // shown next.
            foreach (Guid id in NavTrees.Keys)
            {
                var tree = NavTrees[id];
                tree.AddMassnahme(dr);
            }
            return dr;
        }

        /// <summary>
        /// Creates one deadline row per template that applies to fkKdl, all from the same source
        /// row of KontrolleChecklisteFristCreate. A template with an empty TemplateKdls list
        /// applies to every KDL. Null or empty templateItems returns an empty array without
        /// touching the database.
        /// </summary>
        public DataRow[] CreateFristenVonTemplate(
            Guid PK_KontrolleCheckliste,
            KontrollModusEnum kontrollModus,
            Guid fkKdl,
            List<FristenManagementTemplateItem> templateItems,
            Dictionary<Guid, Guid> templateZuMergeGroup = null)
        {

            // Ohne Templates kein Template
            if (templateItems == null || templateItems.Count == 0)
                return new DataRow[0];

            var result = new List<DataRow>();
            DataTable dateAbs = Dt_KontrolleCheckListeZuAbweichungMassnahme;
            Guid PK_CheckListeZuAbweichungMassnahme = Guid.Empty, PK_KontrolleCheckListeZuAbweichung = Guid.Empty;

            IDataAccessLayerBase.IDataAccessObject doDatum = getDataAccessObject("KontrolleChecklisteFristCreate");
            DataTable dt = doDatum.GetDaten(new string[] { PK_KontrolleCheckliste.ToString() });

            // As in CreateFrist, the procedure must return at least one row.
            DataRow sourceRow = dt.Rows[0];

            var sanktionsTable = HilSanktionsStufe;


            // A single manager applies all templates, using the deviation category.
            var sanktionsUndFristenManagement =
                new SanktionUndFristenManagement(SanktionUndFristenManagement.FristenKategorie.Abweichung);



            // Frist pro Template anlegen

            foreach (var template in templateItems)
            {
                // Item muss auf den Leitfaden anwendbar sein.
                // Der Leitfaden wird über die KDL identifiziert. Daher wird die KDL der Abweichung geprüft                
                if (template.TemplateKdls.Length > 0 && !template.TemplateKdls.ToList().Contains(fkKdl))
                    continue;

                DataRow dr = Dt_KontrolleCheckListeZuAbweichungMassnahme.NewRow();

                dr["Modus"] = (int)kontrollModus;
                dr["Fristen"] = true;
                dr["FK_FristenMassnahmeKey"] = Guid.NewGuid();

                if (templateZuMergeGroup != null)
                {
                    // When a map is passed it must contain the PkFristenmanagementTemplate of
                    // every applicable template; a missing key throws KeyNotFoundException.
                    dr["FK_MergeGroupFreieMassnahme"] = templateZuMergeGroup[template.PkFristenmanagementTemplate];
                }


                // The shared source row gets fresh comb Guids on every pass before its columns are
                // copied, so each created row has its own keys although the source row is reused.
                sourceRow["PK_KontrolleCheckListeZuAbweichungMassnahme"] = GuidEx.NewCombGuid();
                sourceRow["PK_KontrolleCheckListeZuAbweichung"] = GuidEx.NewCombGuid();


                foreach (DataColumn dc in dt.Columns)
                {
                    if (dr.Table.Columns.Contains(dc.ColumnName))
                        dr[dc.ColumnName] = sourceRow[dc.ColumnName];
                }

                Dt_KontrolleCheckListeZuAbweichungMassnahme.Rows.Add(dr);
                // Accepted before the template data is applied, so any value set on the row
                // afterwards turns its state to Modified instead of Added; SetModified is not
                // called here.
                dr.AcceptChanges();

                // Sanktion, Frist, Verantwortlicher ergänzen.
                sanktionsUndFristenManagement.ApplyTemplateData(dr, template, FristenManagementTemplateApplyInfo.FromRow(sourceRow));
                foreach (Guid id in NavTrees.Keys)
                {
                    var tree = NavTrees[id];
                    tree.AddMassnahme(dr);
                }

                result.Add(dr);

            }

            return result.ToArray();
        }

        //Checkliste löschen
        public void ClearCheckliste()
        {
            // Disposes every cached tree before emptying the cache, then clears the data set:
            // Reset in the web app removes the tables themselves, Clear in the client keeps tables
            // and schema and removes their rows. In the client the empty tables stay, so checks
            // such as Dt_KontrolleCheckListe == null do not trigger a reload afterwards.
            MassnahmeNode = null;
            foreach (Guid pk in NavTrees.Keys)
            {
                NavTrees[pk].Dispose();
            }
            KontrolleChecklisteTree = null;
            NavTrees.Clear();

            if (IDataAccessLayerBase.ApplicationSettings.IsWebApp)
                DsDaten.Reset();
            else
                DsDaten.Clear();

            ClearMassnahmen();

            var fs = _DonotUseFieldDict;
            if (fs != null)
            {
                fs.Dispose();
                _DonotUseFieldDict = null;
            }
        }

        //Massnahmen War lin nur geladen wenn es ein bearbeitbares Datenelement gab
        //keine Abhängigkeiten sind dabei
        public void ClearMassnahmen()
        {
            // Forgets which measures, orderings, verification and conformation methods were loaded
            // and empties the three measure tables, which stay in the set; the next Get call for
            // those items fetches them again.
            MassnahmeNode = null;
            loadedKCL_UM.Clear();
            loadedKCL_Massnahmen.Clear();
            loadedKCL_MassnahmenReihung.Clear();
            loadedKCL_Massnahmen_CM.Clear();

            if (Dt_KontrolleCheckListeZuAbweichungMassnahmeReihung != null) Dt_KontrolleCheckListeZuAbweichungMassnahmeReihung.Clear();
            if (Dt_AbwMassnahmenNachweismethode != null) Dt_AbwMassnahmenNachweismethode.Clear();
            if (Dt_KontrolleCheckListeZuAbweichungMassnahme != null) Dt_KontrolleCheckListeZuAbweichungMassnahme.Clear();

        }
        /// <summary>
        /// Collects the PK_KontrolleCheckliste of every loaded item. When nothing is tracked yet it
        /// loads all measures of the collective order in one call (loadAll), still recording every
        /// id as loaded; otherwise it goes through GetKontrolleCheckListeZuAbweichungMassnahme,
        /// which fetches only ids not yet loaded.
        /// </summary>
        private DataTable getAlleMassnahmen()
        {            
            List<Guid> pkCL_ToLoad = new List<Guid>();
            foreach (DataRow dr in Dt_KontrolleCheckListe.Rows)
            {
                Guid kclID = (Guid)dr["PK_KontrolleCheckliste"];
                pkCL_ToLoad.Add(kclID);
            }
            if (Dt_KontrolleCheckListeZuAbweichungMassnahme == null || loadedKCL_Massnahmen.Count == 0)
                return LoadMassnahmen(pkCL_ToLoad, true, null, false);
            else
                return GetKontrolleCheckListeZuAbweichungMassnahme(pkCL_ToLoad.ToArray());
        }
        #region Checkliste

        /// <summary>
        /// Holt die Inforamtionen zu den Massnahmen und Abweichungen für den Baum
        /// Mergeinformationen und aktuelle Info zu den Massnahmen werden miten reingeholt
        /// </summary>
        /// <param name="navTree"></param>
        /// <param name="setSanktionsStufe"></param>
        public void FetchMassnahmen(ValnoVio.Shared.Checkliste.KontrolleNavTreeModel navTree, bool setSanktionsStufe)
        {
            // Measures and their full ordering are read into a tree only once
            // (MassnDict.IsLoaded), while SpreadMassnahmen runs on every call.
            if (!navTree.MassnDict.IsLoaded)
            {
                var massnahmenTable = getAlleMassnahmen();
                var reihungsTable = GetFullKontrolleCheckListeZuAbweichungMassnahmeReihung(navTree.FK_LeitfadenReihung);
                navTree.ReadMassnahmen(massnahmenTable, reihungsTable);
            }


            navTree.SpreadMassnahmen();
        }

        /// <summary>
        /// Loads the ordering list and the result lookup, decides which ordering to show and copies
        /// the header's filter flags into the shared FilterData, which it returns.
        /// </summary>
        public ValnoVio.Shared.Checkliste.KonZertChecklisteFilterData InitFilterData()
        {

            DataTable dt = GetDaten_LeitfadenReihungZuCheckliste();
            DataTable dtErg = GetDaten_Ergebnisse();

            var selectedChecklisteGuid = FK_LeitfadenReihung ?? Guid.Empty;

            var row = dt.Rows.Find(selectedChecklisteGuid);
            // Autoselect takes the second row, Rows[1], and needs more than one row. Example:
            // header ordering null and rows [X, A, B] select A, which is also written to the
            // header. When the header already holds an ordering that is not in the list, the
            // filter below still keeps that stored value, because FK_LeitfadenReihung wins over
            // the selection.
            if (FK_LeitfadenReihung_Autoselect && (row == null || selectedChecklisteGuid == Guid.Empty) && dt.Rows.Count > 1)
            {
                selectedChecklisteGuid = (Guid)dt.Rows[1]["PK_LeitfadenReihung"];
                if (!FK_LeitfadenReihung.HasValue)
                    FK_LeitfadenReihung = selectedChecklisteGuid;
            }

            var filter = FilterData;
            filter.TreeReload = true;
            filter.PK_Tree = Guid.Empty;
            filter.FK_LeitfadenReihung = FK_LeitfadenReihung ?? selectedChecklisteGuid;

            var div = Dt_KonZertSammelAuftragLeitfadenReihung;
            if (div != null && div.Rows.Count > 0)
            {
                // Direct casts: the three flag columns must hold non-null booleans in the header
                // row.
                filter.IncludeDeviationsInFilter = (bool)div.Rows[0]["IncludeDeviations"];
                filter.ExcludeFilterNotMatching = (bool)div.Rows[0]["ExcludeResults"];
                filter.ShowCustomBoolValueResults = (bool)div.Rows[0]["ShowCustomBoolValueResults"];
            }

            return filter;

        }

        /// <summary>
        /// Queries the reference points on every call. The first time it passes them through
        /// InsertRowForNothingSelected and stores the table keyed by FK_WfSchritt; later calls
        /// merge the fresh rows into it. AcceptChanges at the end keeps this lookup out of change
        /// tracking.
        /// </summary>
        public DataTable GetDaten_FristBezugZeitpunktCmb()
        {
            DataTable daTable = HilFristBezugZeitpunktCmb;
            DataTable hil = getDataAccessObject("FristBezugZeitpunktCmb").GetDaten(new string[] { PK_KonZertSammelAuftrag.ToString() }, "hilFristBezugZeitpunktCmb");

            if (daTable == null)
            {
                InsertRowForNothingSelected(hil, 0);
                daTable = addDsTable(hil);
                // The key is set only when the table is first stored; Merge on later calls then
                // updates rows with the same FK_WfSchritt and adds new ones instead of duplicating
                // them.
                daTable.PrimaryKey = new DataColumn[] { daTable.Columns["FK_WfSchritt"] };
            }
            else
            {
                hil.PrimaryKey = new DataColumn[] { hil.Columns["FK_WfSchritt"] };
                daTable.Merge(hil, false);
            }

            daTable.AcceptChanges();
            return daTable;
        }




        public void SetKontrollRecht(Midetec.eCLib.Kontrolle.KontrollRechteEnum recht, bool canWrite)
        {
            KontrollRecht = recht;
            CanWrite = canWrite;
        }

        /// <summary>
        /// Does nothing for the current mode. Otherwise it updates both mode properties, discards
        /// all data and trees and reloads the checklist tables for the new mode; trees are rebuilt
        /// only when next requested.
        /// </summary>
        public void SetKontrollModus(KontrollModusEnum kontrollModus)
        {
            if (KontrollModus == kontrollModus)
                return;
            UpdateKontrollModus(kontrollModus);
            ClearCheckliste();
            GetDaten_KontrolleCheckliste();
        }

        private void UpdateKontrollModus(KontrollModusEnum modus)
        {

            this.KontrollModus = modus;
            // Example: Kn_ModusQM gives Inspection, KN_Modus_KO is not in this list and gives
            // AuditFreezed.
            if (modus == KontrollModusEnum.KN_Modus ||
                modus == KontrollModusEnum.KN_ModusFinal_ZU_SA ||
                modus == KontrollModusEnum.KN_ModusFinal_SA ||
                modus == KontrollModusEnum.Kn_ModusQM
                )
                Modus = ValnoVio.Shared.Checkliste.Erfuellungsgrad.ErfGradCalcModus.Inspection;
            else
                Modus = ValnoVio.Shared.Checkliste.Erfuellungsgrad.ErfGradCalcModus.AuditFreezed;

        }

        /// <summary>
        /// Setzt die Dokumenten Anzahl für einen Knoten
        /// </summary>
        /// <param name="pk_tree"></param>
        /// <param name="anzahl"></param>
        /// <returns>true wenn im aktuellen Tree der Statuswchsel zu -0 oder 0-  </returns>
        public bool SetTreeNodeDokumenteAnzahl(Guid pk_tree, int anzahl)
        {
            // Updates the document count on the unordered cached tree and on the display tree;
            // only the display node's old count decides the return value. Example: 0 → 3 returns
            // true, 3 → 0 true, 2 → 5 false, equal counts false. KontrolleChecklisteTree is
            // dereferenced without a check, so it must be set.
            var statuswechsel = false;
            if (NavTrees.ContainsKey(PK_KonZertSammelAuftrag))
            {
                var tab = NavTrees[PK_KonZertSammelAuftrag];
                var node = tab.find(pk_tree);
                if (node != null)
                    node.Dokumente = anzahl;
            }

            var node2 = KontrolleChecklisteTree.find(pk_tree);
            // es wird nur der Asanzeigewert gesetzt, die anzahl im Treenode kommt aus dem
            // Treenode, der gleichzusetzen mit dem Masternode PK_LeitfadenReihung = null
            // Da korrespondierender Treenode ist KontrolleChecklisteTree

            if (node2 != null && node2.Dokumente != anzahl)
            {
                if ((node2.Dokumente == 0 && anzahl > 0) || (node2.Dokumente > 0 && anzahl == 0))
                    statuswechsel = true;
                node2.Dokumente = anzahl;
            }

            return statuswechsel;

        }

        #region GetDaten_KontrolleLeitfaden

        //Neu frisch von 0 holen
        public ValnoVio.Shared.Checkliste.KontrolleNavTreeModel GetDaten_KontrolleLeitfaden()
        {
            // Returns the cached unordered tree or builds it once: loads the guide rows for order,
            // mode and optional Kontrolle filter, adds the checklist columns, fills the tree from
            // them and the loaded tables and spreads custom fields. The checklist tables are
            // loaded first when missing, since FillLeitfaden reads them.
            if (Dt_KontrolleCheckListe == null)
                GetDaten_KontrolleCheckliste();

            ValnoVio.Shared.Checkliste.KontrolleNavTreeModel tree = null;
            if (NavTrees.ContainsKey(PK_KonZertSammelAuftrag))
            {
                tree = NavTrees[PK_KonZertSammelAuftrag];
            }
            else
            {
                DataTable hil = getDataAccessObject(_KontrolleLeitfaden)
                                .GetDaten(new string[] { PK_KonZertSammelAuftrag.ToString(), ((int)KontrollModus).ToString(), (FK_KontrolleLoadFilter == Guid.Empty) ? null : FK_KontrolleLoadFilter.ToString() });
                // The loaded table is passed twice to FillLeitfaden with Guid.Empty as ordering
                // key, unlike getDaten_KontrolleLeitfadenReihung, which passes the ordering id.
                hil = addDsTable(hil, true, false, false);
                ValnoVio.Shared.Checkliste.ChecklistenDaten.AddKontrolleChecklisteCols(hil, IDataAccessLayerBase.ApplicationSettings.IsWebApp);
                

                //Reihung erzeugen
                tree = new ValnoVio.Shared.Checkliste.KontrolleNavTreeModel(ValnoVio.Shared.Checkliste.ChecklisteTextInfo.GetTexte(Ticket.SysEinstellungen));
                // The result lookup is loaded before FillLeitfaden, which receives it as
                // hilErgebnisse.
                DataTable hilErgebnisse = GetDaten_Ergebnisse();
                tree.FillLeitfaden(hil, Guid.Empty, hil, PK_KonZertSammelAuftrag, Dt_KontrolleChecklisteAntworten, Dt_KontrolleChecklisteAbhaengigVon, DtKontrolle, Dt_KontrolleCheckListe, hilErgebnisse);
                
                tree.SpreadCustomFields(CustomFieldDict);
                NavTrees.Add(PK_KonZertSammelAuftrag, tree);
            }
            return tree;
        }

        //Neu frisch von 0 holen
        //Reihung aus Kontrollsammelauftrag und Leitfaden-Reihung muss vorhanden sein
        private ValnoVio.Shared.Checkliste.KontrolleNavTreeModel getDaten_KontrolleLeitfadenReihung(Guid fk_LeitfadenReihung)
        {
            // Same steps as GetDaten_KontrolleLeitfaden for one ordering: the guide rows are
            // stored in a table named after the ordering Guid, where GetPkTreeListForIdCheckliste
            // and the root lookups find them, the tree uses GetTexteGereiht, and it is cached
            // under the ordering key. This variant does not load the checklist tables itself.
            DataTable dt = DtKontrolleLeitfadenReihung;
            Debug.Assert(fk_LeitfadenReihung != Guid.Empty);
            ValnoVio.Shared.Checkliste.KontrolleNavTreeModel tree = null;
            if (!NavTrees.ContainsKey(fk_LeitfadenReihung))
            {
                dt = getDataAccessObject(_KontrolleLeitfadenReihung)
                    .GetDaten(new string[] { PK_KonZertSammelAuftrag.ToString(), fk_LeitfadenReihung.ToString(), ((int)KontrollModus).ToString(), (FK_KontrolleLoadFilter == Guid.Empty) ? null : FK_KontrolleLoadFilter.ToString() });
                dt.TableName = fk_LeitfadenReihung.ToString();
                dt = addDsTable(dt, true, false, false);
                ValnoVio.Shared.Checkliste.ChecklistenDaten.AddKontrolleChecklisteCols(dt, IDataAccessLayerBase.ApplicationSettings.IsWebApp);

                //Reihung erzeugen
                tree = new ValnoVio.Shared.Checkliste.KontrolleNavTreeModel(ValnoVio.Shared.Checkliste.ChecklisteTextInfo.GetTexteGereiht(Ticket.SysEinstellungen));
                DataTable hilErgebnisse = GetDaten_Ergebnisse();
                tree.FillLeitfaden(dt, fk_LeitfadenReihung, dt, PK_KonZertSammelAuftrag, Dt_KontrolleChecklisteAntworten, Dt_KontrolleChecklisteAbhaengigVon, DtKontrolle, Dt_KontrolleCheckListe, hilErgebnisse);
                var tmpCFC = DtKontrolleChecklisteCustomFieldResultSet;
                tree.SpreadCustomFields(CustomFieldDict);
                NavTrees.Add(fk_LeitfadenReihung, tree);
            }
            else
            {
                tree = NavTrees[fk_LeitfadenReihung];
            }
            return tree;
        }

        #endregion
        #region GetDaten_KontrolleCheckliste

        /// <summary>
        /// Reloads only the checklist table with the same parameters as
        /// GetDaten_KontrolleCheckliste, leaving answers, dependencies, lookups and header as they
        /// are.
        /// </summary>
        public void GetDaten_NurKontrolleCheckliste()
        {
            int kM = (int)KontrollModus;
            DataTable dt = addDsTable(_KontrolleCheckListe, _KontrolleCheckListe, true, true, new string[] { PK_KonZertSammelAuftrag.ToString(), kM.ToString(), (FK_KontrolleLoadFilter == Guid.Empty) ? null : FK_KontrolleLoadFilter.ToString() });
        }

        //KontrolleCheckListe
        public void GetDaten_KontrolleCheckliste()
        {
            // Loads everything the trees and the calculation read for the current order and mode:
            // items, answers, dependencies, priorities, results per Kontrolle, three sanction
            // lookups, the Kontrolle rows, the header row, deadline reference points and
            // custom-field results. Most calls pass (order, mode, optional Kontrolle); the
            // Kontrolle table takes a leading null and no Kontrolle filter.
            int kM = (int)KontrollModus;
            DataTable dt = addDsTable(_KontrolleCheckListe, _KontrolleCheckListe, true, true, new string[] { PK_KonZertSammelAuftrag.ToString(), kM.ToString(), (FK_KontrolleLoadFilter == Guid.Empty) ? null : FK_KontrolleLoadFilter.ToString() });
            addDsTable(_KontrolleChecklisteAntworten, new string[] { PK_KonZertSammelAuftrag.ToString(), kM.ToString(), (FK_KontrolleLoadFilter == Guid.Empty) ? null : FK_KontrolleLoadFilter.ToString() });
            addDsTable(_KontrolleChecklisteAbhaengigVon, new string[] { PK_KonZertSammelAuftrag.ToString(), kM.ToString(), (FK_KontrolleLoadFilter == Guid.Empty) ? null : FK_KontrolleLoadFilter.ToString() });
            addDsTable(_KonZertPrioritaeten);
            //ergebnisse zum darstellen
            addDsTable(_KontrollergebnisZuKontrolle, PK_KonZertSammelAuftrag.ToString());

            // Sanction levels per guide are loaded with LeerGuid first and the order second;
            // Sprache and User are set on this data-access object only.
            IDataAccessLayerBase.IDataAccessObject doHil = getDataAccessObject("SanktionsStufeZuLeitfaden");
            doHil.Sprache = Sprache;
            doHil.User = User;
            DataTable hil = doHil.GetDaten(new string[] { LeerGuid, PK_KonZertSammelAuftrag.ToString() });
            hil.TableName = "hilSanktionsStufeZuLeitfaden";
            InsertRowForNothingSelected(hil);
            addDsTable(hil, true, false, false);

            IDataAccessLayerBase.IDataAccessObject doSanktionsStufenModell = getDataAccessObject("SanktionsstufenModell");
            DataTable hilSanktionstufenModelle = doSanktionsStufenModell.GetDaten(new string[0]);
            hilSanktionstufenModelle.TableName = "hilSanktionsstufenModell";
            InsertRowForNothingSelected(hilSanktionstufenModelle);
            addDsTable(hilSanktionstufenModelle, true, false, false);

            IDataAccessLayerBase.IDataAccessObject doSanktionsStufe = getDataAccessObject("SanktionsStufe");
            DataTable hilSanktionstufe = doSanktionsStufe.GetDaten();
            hilSanktionstufe.TableName = "hilSanktionsStufe";
            InsertRowForNothingSelected(hilSanktionstufe);
            addDsTable(hilSanktionstufe, true, false, false);

            //kontrollablauf ZusatzInfos u.a. FK_LeitfadenReihung
            DataTable dtKontrolle = addDsTable(_Kontrolle, new string[] { null, PK_KonZertSammelAuftrag.ToString(), kM.ToString() });

            // Rebuilt on every call from the Kontrolle table just loaded, so it always matches the
            // current mode.
            this.BegrChecker = new ValnoVio.Shared.Checkliste.MassnahmeBegruendungChecker(KontrollModus, dtKontrolle);

            //Kontrollsammelauftrag Leitfadenreihung
            DataTable dtLeitfadenReihung = addDsTable(_KonZertSammelAuftragLeitfadenReihung, new string[] { PK_KonZertSammelAuftrag.ToString() });
            // Reference points are loaded here as well, so ImportFristData can find
            // HilFristBezugZeitpunktCmb.
            GetDaten_FristBezugZeitpunktCmb();

            DataTable dtCustomFields = addDsTable(_KontrolleChecklisteCustomFieldResultSet, new string[] { PK_KonZertSammelAuftrag.ToString(), kM.ToString() });

        }

        /// <summary>
        /// Writes edits from the aggregated table of GetDaten_UeberpruefungsMethode back to the
        /// source rows: each modified row lists the items it stands for, and JaNein and Anmerkung
        /// go to the source row of each item with the same method. Example:
        /// FK_KontrolleChecklisteArr "a|b" with method 3 updates the method-3 rows of a and b. Each
        /// pair must exist, since row[0] is read without a check.
        /// </summary>
        public void WriteDaten_UeberpruefungsMethode(DataTable table)
        {
            foreach (DataRow dr in table.Select("", "", DataViewRowState.ModifiedCurrent))
            {
                string[] pkArray = dr["FK_KontrolleChecklisteArr"].ToString().Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string pk in pkArray)
                {
                    string sql = string.Format("FK_KontrolleCheckListe = '{0}' and FK_Ueberpruefungsmethode = {1}", pk, dr["FK_Ueberpruefungsmethode"]);
                    DataRow[] row = Dt_UeberpruefungsMethode.Select(sql);
                    row[0]["JaNein"] = dr["JaNein"];
                    row[0]["Anmerkung"] = dr["Anmerkung"];
                }
            }

        }

        /// <summary>
        /// Merges the verification methods of several items into one row per method for joint
        /// editing. Ids not yet in loadedKCL_UM are fetched in one call and recorded; then the
        /// result table in Daten is rebuilt from the source rows of the requested items.
        /// </summary>
        public DataTable GetDaten_UeberpruefungsMethode(string[] pk_KontrolleChecklisteArr, string[] fk_ChecklisteArr)
        {
            DataTable baseTable = Dt_UeberpruefungsMethode;
            List<string> missing = new List<string>();
            List<string> missingFK = new List<string>();

            for (int i = 0; i < pk_KontrolleChecklisteArr.Length; i++)
            {
                string pk_KontrolleChecklisteArr1 = pk_KontrolleChecklisteArr[i];
                string sql = string.Format("FK_KontrolleCheckliste = '{0}'", pk_KontrolleChecklisteArr1);
                bool load = ((baseTable == null || !loadedKCL_UM.Contains(new Guid(pk_KontrolleChecklisteArr1))));

                if (load)
                {
                    missing.Add(pk_KontrolleChecklisteArr1);
                    missingFK.Add(fk_ChecklisteArr[i]);
                }
            }
            if (missing.Count > 0)
            {
                baseTable = addDsTable(_UeberpruefungsMethode, "KontrolleChecklisteUeberpruefungsMethodeSource", true, true, new string[] { string.Join("|", missing.ToArray()), string.Join("|", fk_ChecklisteArr.ToArray()), ((int)KontrollModus).ToString() });
                loadedKCL_UM.AddRange(missing.Select(s => new Guid(s)));
            }


            DataTable resultTable = null;

            //Tablle anlegen
            if (!Daten.Tables.Contains(_UeberpruefungsMethode))
            {
                resultTable = new DataTable(_UeberpruefungsMethode);
                resultTable.Columns.Add("FK_Ueberpruefungsmethode", typeof(int));
                resultTable.Columns.Add("JaNein", typeof(Boolean));
                resultTable.Columns.Add("Ueberpruefungsmethod", typeof(string));
                resultTable.Columns.Add("Anmerkung", typeof(string));
                resultTable.Columns.Add("Leitfaden", typeof(string));
                resultTable.Columns.Add("FK_KontrolleChecklisteArr", typeof(string));
                // Keyed by method id, so rows for the same method from different items fold into
                // one row through Rows.Find.
                resultTable.PrimaryKey = new DataColumn[] { resultTable.Columns["FK_Ueberpruefungsmethode"] };

                Daten.Tables.Add(resultTable);
            }
            resultTable = Daten.Tables[_UeberpruefungsMethode];
            // Emptied on every call, so rows from an earlier selection never remain.
            resultTable.Rows.Clear();


            foreach (string kcl in pk_KontrolleChecklisteArr)
            {
                //alle getriggert zeugs aus der letzten sitzung entfernen
                string sql = string.Format("FK_KontrolleCheckliste = '{0}'", kcl);


                //alle zu der row gehörigen items holen
                DataRow[] rowsCL = baseTable.Select(sql);

                //Tabele aktuell aufbereiten
                foreach (DataRow dr in rowsCL)
                {
                    // The first item with a method creates its row; later items set JaNein to true
                    // if any of them is true, append their id to FK_KontrolleChecklisteArr and
                    // append their Leitfaden unless the text already contains it. Example: items a
                    // (false, "L1") and b (true, "L2") for method 3 give true, "a|b", "L1, L2".
                    int fk = (int)dr["FK_Ueberpruefungsmethode"];

                    DataRow rowMaster = resultTable.Rows.Find(fk);
                    if (rowMaster == null)
                        rowMaster = resultTable.LoadDataRow(new object[] { fk, dr["JaNein"], dr["Ueberpruefungsmethod"], dr["Anmerkung"], dr["Leitfaden"], kcl }, true);
                    else
                    {
                        if ((Boolean)dr["JaNein"]) rowMaster["JaNein"] = true;
                        rowMaster["FK_KontrolleChecklisteArr"] += "|" + kcl;
                        if (!rowMaster["Leitfaden"].ToString().Contains(dr["Leitfaden"].ToString()))
                            rowMaster["Leitfaden"] += ", " + dr["Leitfaden"].ToString();
                    }

                }

            }

            return resultTable;
        }


        /// <summary>
        /// holt die Reihenfolge die in der Auftragsmaske gewählt wurde
        /// </summary>
        /// <returns></returns>
        public DataTable GetDaten_LeitfadenReihungZuCheckliste()
        {
            // Loads the orderings chosen for this order and mode into
            // hilLeitfadenReihungZuCheckliste and passes the table through
            // InsertRowForNothingSelected on every call; InitFilterData uses Rows.Find on it,
            // which needs a primary key on that table.
            DataTable hil = InsertRowForNothingSelected(addDsTable(_LeitfadenReihungZuCheckliste, "hilLeitfadenReihungZuCheckliste", true, false, new string[] { PK_KonZertSammelAuftrag.ToString(), ((int)KontrollModus).ToString() }));
            return hil;
        }

        public DataTable GetDaten_Ergebnisse()
        {
            // Loads the result lookup only when it is missing or empty; in the client it also goes
            // through InsertRowForNothingSelected, in the web app it does not.
            DataTable hil = HilErgebnis;
            if (hil == null || hil.Rows.Count == 0)
            {
                hil = addDsTable("STKontrollErgebnis", "hilErgebnis", true, false, new string[] { "" });
                if (!IDataAccessLayerBase.ApplicationSettings.IsWebApp)
                    hil = InsertRowForNothingSelected(hil);

            }
            return hil;
        }

        #endregion

        /// <summary>
        /// Neues Infomodell bauen weil der Filter sich geändert hatte
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public ValnoVio.Shared.Checkliste.KontrolleNavTreeModel InitNavTree(ValnoVio.Shared.Checkliste.KonZertChecklisteFilterData data)
        {
            // Picks the tree for the filter: an ordering id gives the ordered tree, Guid.Empty the
            // unordered one, and CurrentTreeKey is set to the key used so later calls find the
            // tree in NavTrees. A text search that includes deviations needs the measures, so they
            // are read into the tree here if not yet loaded.
            ValnoVio.Shared.Checkliste.KontrolleNavTreeModel tree = null;
            if (data.FK_LeitfadenReihung != Guid.Empty)
            {
                tree = getDaten_KontrolleLeitfadenReihung(data.FK_LeitfadenReihung);
                data.CurrentTreeKey = data.FK_LeitfadenReihung;

            }
            else
            {
                tree = GetDaten_KontrolleLeitfaden();
                data.CurrentTreeKey = PK_KonZertSammelAuftrag;
            }

            //im falle einer solchen suche muss der baum geladen sein
            if (!string.IsNullOrEmpty(data.FilterText) && data.IncludeDeviationsInFilter)
            {
                if (!tree.MassnDict.IsLoaded)
                {
                    tree.ReadMassnahmen(getAlleMassnahmen(), GetFullKontrolleCheckListeZuAbweichungMassnahmeReihung(tree.FK_LeitfadenReihung));
                    tree.SpreadMassnahmen();
                }
            }

            return tree;
        }

        public void ClearKontrolleChecklisteTree()
        {
            // Disposes only the display tree; the cached trees in NavTrees stay.
            if (KontrolleChecklisteTree != null)
            {
                KontrolleChecklisteTree.Dispose();
                KontrolleChecklisteTree = null;
            }
        }

        public void ResetErgebnisse(ValnoVio.Shared.Checkliste.KontrolleNavTreeModel tree)
        {
            // Resolves the tree from FilterData through InitNavTree, which loads it if needed, and
            // resets its results.
            var source = InitNavTree(FilterData);
            source.ResetResults();
        }
        public ValnoVio.Shared.Checkliste.KontrolleNavTreeModel FillChecklisteTree(ValnoVio.Shared.Checkliste.KonZertChecklisteFilterData data)
        {
            // Builds the display tree from the tree for the filter and the loaded tables and
            // stores it in KontrolleChecklisteTree. In the web app its table is placed in DsDaten
            // as KontrolleChecklisteWeb, replacing an earlier one because a DataSet cannot hold
            // two tables with the same name, and its default view is sorted by EintragIndex.
            ValnoVio.Shared.Checkliste.KontrolleNavTreeModel tree = InitNavTree(data);

            DataTable hilErgebnisse = HilErgebnis ?? GetDaten_Ergebnisse();

            KontrolleChecklisteTree = ValnoVio.Shared.Checkliste.ChecklistenDaten.BuidlChecklisteDataSource(PK_KonZertSammelAuftrag, tree, data, Dt_KontrolleCheckListe, KontrollModus,
                hilErgebnisse, Dt_KontrolleChecklisteAntworten, Dt_KontrolleChecklisteAbhaengigVon, DtKontrolle, Ticket.SysEinstellungen, UseNavEbene);

            if (IDataAccessLayerBase.ApplicationSettings.IsWebApp)
            {
                var kclTreeDaTable = KontrolleChecklisteTree.Data;
                kclTreeDaTable.TableName = "KontrolleChecklisteWeb";
                if (DsDaten.Tables.Contains("KontrolleChecklisteWeb"))
                    DsDaten.Tables.Remove("KontrolleChecklisteWeb");
                DsDaten.Tables.Add(kclTreeDaTable);
                kclTreeDaTable.DefaultView.Sort = "EintragIndex";
            }


            return KontrolleChecklisteTree;
        }

        //nur für den Webbaum benutzen, die andere methode gibteine liste von daten zum einfügen
        public ValnoVio.Shared.Checkliste.KontrolleNavTreeModel SetUpNavTreeOld(ValnoVio.Shared.Checkliste.KonZertChecklisteFilterData data)
        {


            // After FillChecklisteTree, the web branch sets display values on the display rows:
            // master rows brRed, root, category, template and subcategory rows bgGrayBold, Notiz 1
            // where a description exists, Dokumente cleared, and search classes by FilterMatch 1
            // or 2. The default view finally shows only rows with Hidden = 0.
            var navtree = FillChecklisteTree(data);

            if (IDataAccessLayerBase.ApplicationSettings.IsWebApp)
            {
                var modelTable = navtree.Data;

                var s = modelTable.Select($"Art = {(int)LeitfadenKnotenType.masterKnoten}"); // Master
                foreach (var row in s)
                {
                    // Remembering RowState and calling AcceptChanges when it was Unchanged keeps
                    // these display-only values from marking rows as edited; rows that already had
                    // changes keep their state.
                    var state = row.RowState;
                    row["CssPostFix"] = "brRed";
                    if (state == DataRowState.Unchanged)
                        row.AcceptChanges();
                }

                s = modelTable.Select($"Art in ({(int)LeitfadenKnotenType.rootKnoten},{(int)LeitfadenKnotenType.kategorieKnoten},{(int)LeitfadenKnotenType.vorlageKnoten},{(int)LeitfadenKnotenType.subKategorieKnoten})");
                for (var row = 0; row < s.Length; row++)
                {
                    var drow = s[row];
                    var state = drow.RowState;
                    s[row]["CssPostFix"] = "bgGrayBold";

                    if (state == DataRowState.Unchanged)
                        drow.AcceptChanges();
                }

                s = modelTable.Select($"CheckListe_Beschreibung is not null and CheckListe_Beschreibung <> ''");
                for (var row = 0; row < s.Length; row++)
                {
                    var drow = s[row];
                    var state = drow.RowState;

                    s[row]["Notiz"] = 1;
                    if (state == DataRowState.Unchanged)
                        drow.AcceptChanges();
                }

                s = modelTable.Select($"Dokumente >= 0");
                for (var row = 0; row < s.Length; row++)
                {
                    var drow = s[row];
                    var state = drow.RowState;

                    s[row]["Dokumente"] = DBNull.Value;
                    if (state == DataRowState.Unchanged)
                        drow.AcceptChanges();
                }

                s = modelTable.Select($"FilterMatch > 0");
                for (var row = 0; row < s.Length; row++)
                {
                    var drow = s[row];
                    var state = drow.RowState;
                    int mark = (int)drow["FilterMatch"];
                    if (mark == 1)
                    {
                        drow["CssPostFix"] = "SearchFilterMatching";
                    }
                    else if (mark == 2)
                    {
                        drow["CssPostFix"] = "SearchFilterMatchingDeviation";
                    }
                }

                modelTable.DefaultView.RowFilter = "Hidden = 0";
            }
            return navtree;
        }

        /// <summary>
        /// Writes edits of the current display tree back to the checklist table, then returns the
        /// unordered tree refreshed from that table; its result columns are set up once, while
        /// AllResults is still null.
        /// </summary>
        public ValnoVio.Shared.Checkliste.KontrolleNavTreeModel GetChecklisteTree()
        {
            if (KontrolleChecklisteTree != null)
            {
                //Änderungen vom alten Tree in Quell Tabelle schreiben
                KontrolleChecklisteTree.WriteKCLData(KontrollModus, KontFertig());
            }
            ValnoVio.Shared.Checkliste.KontrolleNavTreeModel tree = GetDaten_KontrolleLeitfaden();
            DataTable hilErgebnisse = HilErgebnis;
            if (hilErgebnisse == null) hilErgebnisse = GetDaten_Ergebnisse();

            //neue Änderungen in den neuen Tree schreiben
            tree.ReadKCLData(KontrollModus);
            if (tree.AllResults == null)
            {
                tree.InitErgebnisCols(hilErgebnisse);
            }

            return tree;
        }

        #region Mail Ausgabe

        /// <summary>
        /// For mail output: for each answer column that has a deviation, adds a column with the
        /// suffix Abw and fills it with the deviation text; returns result id → new column name.
        /// Example: result 4 mapped to column Erg4 yields Erg4Abw. getAlleMassnahmen runs first so
        /// the measure table is loaded before the walk.
        /// </summary>
        public Dictionary<int, string> AddErsteAbweichungTextAlsSpalte(ValnoVio.Shared.Checkliste.KontrolleNavTreeModel tree)
        {
            Dictionary<int, string> alleAntwortenAbweichung = new Dictionary<int, string>();
            Dictionary<int, string> alleAntworten = tree.AllResults;
            DataTable dt = tree.Data;
            DataTable dtMassnahmen = getAlleMassnahmen();

            addErsteAbweichungText(tree.Root, dt, tree.AllResults, alleAntwortenAbweichung);


            return alleAntwortenAbweichung;
        }

        /// <summary>
        /// Recursive and depth-first. For each measure of a node whose result id has an answer
        /// column, writes Abweichung_Text into that node's Abw column; the column is added once per
        /// result id. When a node has several measures for the same result, the last one written
        /// remains.
        /// </summary>
        private void addErsteAbweichungText(ValnoVio.Shared.Checkliste.KontrolleNavTreeNode node, DataTable dt, Dictionary<int, string> alleAntworten, Dictionary<int, string> abwCols)
        {
            var cqs = new ValnoVio.Shared.Checkliste.KontrolleChecklisteChangeQuestions(GetKontrolleCheckListeZuAbweichungMassnahme, GetKontrolleCheckListeZuAbweichungMassnahmeReihung, KontFertig());
            if (node.DataManager.hasMassnahmen)
            {
                DataRow[] rows = node.GetMassnahmen(cqs).ToArray();
                foreach (DataRow dr in rows)
                {
                    int fk = (int)dr["FK_STKontrollErgebnis"];
                    //Antwortspalte
                    if (alleAntworten.ContainsKey(fk))
                    {
                        string checkListeCol = alleAntworten[fk];
                        string abwCol = string.Format("{0}Abw", checkListeCol);

                        if (!abwCols.ContainsKey(fk))
                        {
                            abwCols.Add(fk, abwCol);
                            dt.AddColumn(abwCol, string.Empty);
                        }
                        node.Data[abwCol] = dr["Abweichung_Text"];
                    }
                }
            }

            for (int i = 0; i < node.Count; i++)
            {
                addErsteAbweichungText(node[i], dt, alleAntworten, abwCols);
            }

        }

        #endregion

        #region Abweichungen und Massnahmen


        /// <summary>
        /// Holt alle Guids dier zum angeklickten Node gehören.
        /// Dies sind die im treenode vorhandene FK_KontrolleChecklisteArr
        /// </summary>
        /// <param name="pkTree"></param>
        /// <returns></returns>
        public List<Guid> GetPkKontrolleCheclisteListFromPkTree(Guid pkTree)
        {
            // Splits the tree-source row's pipe-separated FK_KontrolleChecklisteArr into distinct
            // non-empty Guids, skipping entries that are not Guids; "a||a|x" with x not a Guid
            // gives [a]. Needs the TreeSource table with a key on PK_Tree; a missing row returns
            // an empty list.
            var result = new List<Guid>();
            var rowOfTeee = DtKontrolleTreeSource.Rows.Find(pkTree);
            if (rowOfTeee == null)
            {
                Debug.Fail("No tree");
                return result;
            }

            var fkKclArr = rowOfTeee.FieldI<string>("FK_KontrolleChecklisteArr", null);
            var clArr = fkKclArr.Split(new char[] { '|' });

            foreach (var resId in clArr)
            {
                if (!string.IsNullOrEmpty(resId) && resId.IsGuid())
                {
                    var tmpguid = new Guid(resId);
                    if (tmpguid != Guid.Empty && !result.Contains(tmpguid))
                        result.Add(tmpguid);
                }
            }
            return result;
        }

        /// <summary>
        /// Maps an item to the tree node that owns its measures. The search uses the display tree's
        /// ParentTree if set, else the cached tree for CurrentTreeKey, else the display tree.
        /// Sub-chapter nodes under a master or chapter node and dependent nodes are moved to their
        /// parent's PK_Tree.
        /// </summary>
        public Guid GetPK_Tree(Guid pk_KontrolleCheckListe)
        {
            var pk_Tree = Guid.Empty;

            var tree = KontrolleChecklisteTree;
            // KontrolleCheckListeZuAbweichungMassnahme ist teil des Kontrollsammelauftrag
            // also der Tree mit FK_LeitfadenReihung = null
            if (tree != null && tree.ParentTree != null)
                tree = tree.ParentTree;
            else if (NavTrees.ContainsKey(FilterData.CurrentTreeKey))
            {
                tree = NavTrees[FilterData.CurrentTreeKey];
            }
            if (tree != null)
            {
                // The exact PK_KontrolleCheckliste match wins; the like search on
                // FK_KontrolleChecklisteArr is used only when no row has the id as its own key.
                var rows = tree.Data.Select($"PK_KontrolleCheckliste = '{pk_KontrolleCheckListe}'");

                if (rows.Length > 0)
                {
                    pk_Tree = (Guid)rows[0]["PK_Tree"];
                }
                else
                {
                    rows = tree.Data.Select($"FK_KontrolleChecklisteArr like '%{pk_KontrolleCheckListe}%'");
                    if (rows.Length > 0)
                        pk_Tree = (Guid)rows[0]["PK_Tree"];
                }
                var node = tree.find(pk_Tree);



                switch (node.KnotenTyp)
                {
                    case LeitfadenKnotenType.unterKapitelKnoten:
                        // die Massnahme und Abweichung wird immer auf das Kapitel gesetzt lediglich die Unterkapitle werden nicht angezeigt
                        // daher muss der Tree verschoben werden
                        if (node.Parent != null && node.Parent.KnotenTyp == LeitfadenKnotenType.masterKnoten || node.Parent.KnotenTyp == LeitfadenKnotenType.kapitelKnoten)
                        {
                            pk_Tree = node.Parent.PK_Tree;
                        }
                        break;
                    case LeitfadenKnotenType.abhaengigeKnoten:
                        pk_Tree = node.Parent.PK_Tree;

                        break;

                }
            }
            Debug.Assert(pk_Tree != Guid.Empty);
            return pk_Tree;
        }

        /// <summary>
        /// Setzt die MergeGruppe korrekt, wenn ein Filter gesetzt und wieder aufgehoben wird
        /// </summary>
        public void ResetFilterMatch()
        {
            // Sets FilterMatch back to 0 on the current tree and on the measure table, keeping
            // rows that were unchanged before unchanged. Needs CurrentTreeKey in NavTrees and the
            // measure table loaded.
            var navtree = NavTrees[FilterData.CurrentTreeKey];
            DataRow[] drarr = navtree.Data.Select("FilterMatch  > 0");
            foreach (DataRow m10 in drarr)
            {
                var state = m10.RowState;
                m10["FilterMatch"] = 0;
                if (state == DataRowState.Unchanged)
                    m10.AcceptChanges();
            }

            var dt = Dt_KontrolleCheckListeZuAbweichungMassnahme;
            drarr = dt.Select("FilterMatch  > 0");
            foreach (DataRow m10 in drarr)
            {
                var state = m10.RowState;
                m10["FilterMatch"] = 0;
                if (state == DataRowState.Unchanged)
                    m10.AcceptChanges();
            }
        }


        public DataTable FillNavTreeSource()
        {
            // Produces the flat node list a tree control binds to: rereads the current tree from
            // the checklist table, sets checkbox and active state, then imports the nodes
            // getAllSubNodes returns for the filter into an empty clone of the tree's table and
            // sets isNode on each.
            var navtree = NavTrees[FilterData.CurrentTreeKey];
            //frage für die Ändeung
            if (FilterData.ChangeQuestions is null)
            {
                // Created once per FilterData, with the measure loaders and KontFertig handed over
                // as delegates and value.
                FilterData.ChangeQuestions = new KontrolleChecklisteChangeQuestions(GetKontrolleCheckListeZuAbweichungMassnahme, GetKontrolleCheckListeZuAbweichungMassnahmeReihung, KontFertig());
            }


            var masternav = navtree.ParentTree;
            if (masternav == null)
                masternav = navtree;

            // For an ordered tree the master is its ParentTree; result columns are set up there
            // once, while AllResults is null.
            if (masternav != null && masternav.AllResults == null)
            {
                DataTable hilErg = HilErgebnis;
                if (hilErg == null) hilErg = GetDaten_Ergebnisse();
                masternav.InitErgebnisCols(hilErg);
            }

            var root = navtree.Root;
            navtree.ReadKCLData(KontrollModus);
            //tanken volll mit antworten und auszeichnen
            navtree.SetUpCheckBoxUndAktiv(navtree.Root, navtree.AllResults, null);

            // With NurKapitelImTree false, structure nodes (master, sub-chapter, dependent,
            // chapter) are included with isNode false and all others get isNode true. With it
            // true, structure nodes are left out and other nodes get isNode true only if at least
            // one child is not a structure node.
            var filterStructur = !NurKapitelImTree; // das sind immer die Heierarchischen Dummy Treenodes
            DataTable dtbl = navtree.Data.Clone();

            //Kapitel als untermasterknoten werden nicht mehr gezeigt kommen mit .KnotenTyp == LeitfadenKnotenType.abhaengigeKnoten 
            // die Resultate der Hierarchischen Datensätze entfernen de komplett auf false stehen
            var nodes = navtree.getAllSubNodes(root, FilterData.CorrespondendsFilter, true, FilterData.ExcludeChildKat);


            foreach (var node in nodes)
            {
                if (node.hasData)
                {
                    switch (node.KnotenTyp)
                    {
                        case LeitfadenKnotenType.masterKnoten:
                        case LeitfadenKnotenType.unterKapitelKnoten:
                        case LeitfadenKnotenType.abhaengigeKnoten:
                        case LeitfadenKnotenType.kapitelKnoten:
                            if (filterStructur)
                            {
                                // ImportRow keeps values and state; Rows.Find then uses the
                                // primary key that Clone copied from the tree's table.
                                dtbl.ImportRow(node.Data);
                                DataRow rowD = dtbl.Rows.Find(node.PK_Tree);
                                rowD["isNode"] = false;
                            }
                            continue;
                        default:
                            dtbl.ImportRow(node.Data);
                            DataRow row = dtbl.Rows.Find(node.PK_Tree);
                            if (filterStructur)
                            {
                                row["isNode"] = true;
                            }
                            else
                            {
                                var hasChild = false;
                                for (int x = 0; x < node.Count; x++)
                                {
                                    switch (node[x].KnotenTyp)
                                    {
                                        case LeitfadenKnotenType.masterKnoten:
                                        case LeitfadenKnotenType.unterKapitelKnoten:
                                        case LeitfadenKnotenType.abhaengigeKnoten:
                                        case LeitfadenKnotenType.kapitelKnoten:
                                            break;
                                        default:
                                            hasChild = true;
                                            break;
                                    }

                                    if (hasChild) break;
                                }

                                row["isNode"] = hasChild;
                            }
                            break;
                    }
                }
            }

            // AcceptChanges makes every imported row Unchanged, so the isNode values are not
            // edits. In the web app the table is named TreeSource and handed to addDsTable, and
            // DtKontrolleTreeSource reads it under that name.
            dtbl.AcceptChanges();
            if (IDataAccessLayerBase.ApplicationSettings.IsWebApp)
            {
                dtbl.TableName = "TreeSource";

                DataRow[] rows = dtbl.Select();

                dtbl.AcceptChanges();

                addDsTable(dtbl, false, false, false);
            }

            //die daten werden im hinterbau aufbereitet und versteckt
            return dtbl;
        }




        public DataTable GetTreeSourceOld(bool fillMassnahmen)
        {
            // Variant of FillNavTreeSource that can first read the measures into the tree and sets
            // no isNode. In the web app it adds Bezeichnung, CSS and ImageIndex columns and fills
            // Bezeichnung from the caption and CSS from FilterMatch (1 → SearchFilterMatching, 2 →
            // SearchFilterMatchingDeviation). Structure nodes are included only when
            // NurKapitelImTree is false.
            var navtree = NavTrees[FilterData.CurrentTreeKey];

            
            // FetchMassnahmen reads measures into a tree only once, so repeating this is cheap
            // after the first time.
            if (fillMassnahmen) FetchMassnahmen(navtree, false);
            if (FilterData.ChangeQuestions is null)
            {
                FilterData.ChangeQuestions = new KontrolleChecklisteChangeQuestions(GetKontrolleCheckListeZuAbweichungMassnahme, GetKontrolleCheckListeZuAbweichungMassnahmeReihung, KontFertig());
            }


            var masternav = navtree.ParentTree;
            if (masternav == null)
                masternav = navtree;

            if (masternav != null && masternav.AllResults == null)
            {
                DataTable hilErg = HilErgebnis;
                if (hilErg == null) hilErg = GetDaten_Ergebnisse();
                masternav.InitErgebnisCols(hilErg);
            }

            var root = navtree.Root;
            navtree.ReadKCLData(KontrollModus);
            //tanken volll mit antworten und auszeichnen
            navtree.SetUpCheckBoxUndAktiv(navtree.Root, navtree.AllResults, null);
            DataTable dtbl = navtree.Data.Clone();

            var filterStructur = !NurKapitelImTree; // das sind immer die Heierarchischen Dummy Treenodes
            //Kapitel als untermasterknoten werden nicht mehr gezeigt kommen mit .KnotenTyp == LeitfadenKnotenType.abhaengigeKnoten 
            // die Resultate der Hierarchischen Datensätze entfernen de komplett auf false stehen
            var nodes = navtree.getAllSubNodes(root, FilterData.CorrespondendsFilter, true, FilterData.ExcludeChildKat);


            foreach (var node in nodes)
            {
                if (node.hasData)
                {
                    if (filterStructur)
                    {
                        dtbl.ImportRow(node.Data);
                    }
                    else
                    {
                        switch (node.KnotenTyp)
                        {
                            case LeitfadenKnotenType.masterKnoten:
                            case LeitfadenKnotenType.unterKapitelKnoten:
                            case LeitfadenKnotenType.abhaengigeKnoten:
                            case LeitfadenKnotenType.kapitelKnoten:
                                continue;
                        }
                        dtbl.ImportRow(node.Data);
                    }
                }
            }

            dtbl.AcceptChanges();
            if (IDataAccessLayerBase.ApplicationSettings.IsWebApp)
            {
                dtbl.TableName = "TreeSource";
                if (!dtbl.Columns.Contains("Bezeichnung"))
                {
                    dtbl.Columns.Add("Bezeichnung", typeof(string));
                }
                if (!dtbl.Columns.Contains("CSS"))
                {
                    dtbl.Columns.Add("CSS", typeof(string));
                }
                if (!dtbl.Columns.Contains("ImageIndex"))
                {
                    dtbl.Columns.Add("ImageIndex", typeof(int));
                }
                // FilterMatch is cast directly, so every row needs a non-null integer there.
                var rows = dtbl.Select();
                for (var m = 0; m < rows.Length; m++)
                {
                    rows[m]["Bezeichnung"] = rows[m]["KontrolleTree_Caption"];
                    int mark = (int)rows[m]["FilterMatch"];
                    if (mark == 1)
                        rows[m]["CSS"] = "SearchFilterMatching";
                    else if (mark == 2)
                        rows[m]["CSS"] = "SearchFilterMatchingDeviation";
                }
                dtbl.AcceptChanges();


                addDsTable(dtbl, false, false, false);

            }

            //die daten werden im hinterbau aufbereitet und versteckt
            return dtbl;
        }
        /// <summary>
        /// Calls moveToPreviousSibling on the selected node (FilterData.PK_Tree), selects the node
        /// it returns, rebuilds the web display and reloads that node's measures; nothing happens
        /// when the root is selected.
        /// </summary>
        public void MoveUp()
        {
            var filterData = FilterData;
            var navtree = NavTrees[FilterData.CurrentTreeKey];
            var node = navtree.find(FilterData.PK_Tree);
            if (navtree.Root == node)
                return;
            var pk_Tree = filterData.PK_Tree = navtree.moveToPreviousSibling(node).PK_Tree;
            SetUpNavTreeOld(filterData);
            SetToAbweichungMassnahme(pk_Tree, false);
        }

        /// <summary>
        /// Mirror of MoveUp using moveToNextSibling.
        /// </summary>
        public void MoveDown()
        {
            var filterData = FilterData;
            var navtree = NavTrees[FilterData.CurrentTreeKey];
            var node = navtree.find(FilterData.PK_Tree);
            if (navtree.Root == node)
                return;
            var pk_Tree = filterData.PK_Tree = navtree.moveToNextSibling(node).PK_Tree;
            SetUpNavTreeOld(filterData);
            SetToAbweichungMassnahme(pk_Tree, false);
        }

        /// <summary>
        /// Asks the node whose measures are shown whether the given result is set and returns its
        /// PK_Tree and answer column; without such a node the result is false with Guid.Empty and
        /// an empty column.
        /// </summary>
        public bool IsEqualChecklistResult(int fk_KontrollErgebnis, out Guid PK_Tree, out string ergCol)
        {
            Debug.Assert(MassnahmeNode != null);
            bool isequal = false;
            PK_Tree = Guid.Empty;
            ergCol = "";

            if (MassnahmeNode != null)
            {
                PK_Tree = MassnahmeNode.PK_Tree;
                return MassnahmeNode.IsResultSet(fk_KontrollErgebnis, out ergCol);
            }
            return isequal;
        }

        /// <summary>
        /// Evaluates the questions an answer change on the display tree raises, using the measure
        /// loaders, BegrChecker, Modus and the settings read in the constructor; the returned
        /// object is the data argument ChecklisteErgebnisChange takes.
        /// </summary>
        public ValnoVio.Shared.Checkliste.KontrolleChecklisteChangeQuestions EvalChecklisteErgebnisChange(Guid pk_Tree, string ergCol)
        {
            // Checklisten Änderungsbedingungen evaluieren


            var cqs = ValnoVio.Shared.Checkliste.ChecklistenDaten.EvalChecklisteErgebnisChange(KontrolleChecklisteTree, pk_Tree, ergCol, GetKontrolleCheckListeZuAbweichungMassnahme, GetKontrolleCheckListeZuAbweichungMassnahmeReihung, KontFertig(),
                BegrChecker, Modus, FragenWennKategorieGeändertWird, FragenWennMassnahmenVorhandenSind, AllowUnTickAnswerInCertMode);

            return cqs;
        }
        public string SubAntwortenCheckFrage()
        {
            return AttributBez("StatusTexte", "CheckpunktUpdate");
        }
        public string MassnahmenBeibehaltenFrage(string code)
        {
            return string.Format(AttributBez("StatusTexte", "AbweichungenBeibehaltenBeiAntwortJa"), code);
        }
        /// <summary>
        /// Maps a justification reason to its text from the KCAmGrund localisation object; both
        /// merge-group reasons share SetOne, and reasons not listed give an empty string.
        /// </summary>
        public string getBegruendungText(MassnahmenBegruendungEnum sd)
        {
            string result = string.Empty;
            IBusinessLayerBase.ILocObject lo = LocObjectStore["KCAmGrund"];
            switch (sd)
            {
                case MassnahmenBegruendungEnum.checkListeAntwortGeaendert:
                    result = lo.GetText("DelOn");
                    break;
                // MergeGruppe loses lösen
                case MassnahmenBegruendungEnum.keineMergeGruppeMerged:
                case MassnahmenBegruendungEnum.keineMergeGruppeNodeIsChild:
                    result = lo.GetText("SetOne");
                    break;
                // Abweichungtext ändert
                case MassnahmenBegruendungEnum.AbweichungTextChanged:
                    result = lo.GetText("EditAbw");
                    break;
                case MassnahmenBegruendungEnum.massnahmeTextChanged:
                    result = lo.GetText("EditMassn");
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Applies an answer change to a node and returns the table whose rows changed. It uses the
        /// display tree or, if that is null, the cached tree for CurrentTreeKey.
        /// </summary>
        public System.Data.DataTable ChecklisteErgebnisChange(Guid pk_Tree, string ergCol, ValnoVio.Shared.Checkliste.KontrolleChecklisteChangeQuestions data)
        {
            var nav = KontrolleChecklisteTree;
            Debug.Assert(nav != null);
            if (nav == null)
                nav = NavTrees[FilterData.CurrentTreeKey];

            var node = nav.find(pk_Tree);
            Debug.Assert(node.hasData && node.PK_Tree == pk_Tree);
            // Tree Merge Kapitel - Leitfden drehen
            ValnoVio.Shared.Checkliste.KontrolleNavTreeModel masterTree = null;
            // When answers go to the master tree and a root node of an ordered tree is changed,
            // the change is made on the parent tree; masterTree keeps the ordered tree so its rows
            // can be updated afterwards.
            if (nav.AntwortLeitfadenAufMasterTreeSetzen && node.KnotenTyp == LeitfadenKnotenType.rootKnoten && nav.ParentTree != null)
            {
                masterTree = nav;
                nav = nav.ParentTree;
                node = nav.find(pk_Tree);
            }
            if (node.hasData && node.PK_Tree == pk_Tree)
            {
                // wenn der alte oder neue Part ein measure ist
                // wird die vorhandene Massnahme nachgeladen
                var chk = node.GetAllPK_KCL4AbwMassnahme(false);
                // Loaded before SetErgebnis so the measures of all items of the node are in the
                // measure table; the shown measure node first takes the current table content.
                var dt = GetKontrolleCheckListeZuAbweichungMassnahme(chk.ToArray());
                if (MassnahmeNode != null)
                    MassnahmeNode.UpdateMassnahmenFromDataSource(dt);

                data.Modified = nav.SetErgebnis(node, data, Dt_KontrolleCheckListe, KontrollModus);
                if (data.Modified.Count > 0)
                {
                    // After a change the tree is reread from the checklist table and checkbox
                    // state recomputed for the modified rows, then results are reset and the
                    // display tree's result columns rebuilt.
                    nav.ReadKCLData(KontrollModus);
                    nav.SetUpCheckBoxUndAktiv(nav.Root, nav.AllResults, data.Modified);
                    ResetErgebnisse(nav);
                    if (HilErgebnis != null) KontrolleChecklisteTree.InitErgebnisCols(HilErgebnis);
                }
                //ansonsten auf die alte Massnahme zurücksetzen
                if ((MassnahmeNode != null && MassnahmeNode.PK_Tree != node.PK_Tree) || !node.ShowAlleMassnahmen)
                    SetToAbweichungMassnahme(pk_Tree, false);
            }

            // sollte es ein Masternod zum expliziten Leitfaden sein müssen die KDLZeilen
            // angepasst werden
            if (masterTree != null)
            {
                // Starts at index 1, so Modified[0] is not copied; the other modified rows are
                // copied into the matching nodes of the ordered tree, which then reread their
                // data.
                for (int i = 1; i < data.Modified.Count; i++)
                {
                    var id = data.Modified[i].Field<Guid>("PK_Tree");

                    if (masterTree.DictNodesByKey.ContainsKey(id))
                    {
                        var xnode = masterTree.DictNodesByKey[id];
                        data.Modified[i].CopyValuesToDataRow(xnode.Data);
                        xnode.ReadDataRow();
                    }
                }
                return masterTree.Data;
            }
            else
            {
                return nav.Data;
            }
        }



        /// <summary>
        /// Writes one column value to a display-tree node through SetValue with rekursiv passed on;
        /// only a node whose data row matches pk_Tree is changed.
        /// </summary>
        public void ChecklisteValueChange(Guid pk_Tree, string colName, object value, bool rekursiv = false)
        {
            ValnoVio.Shared.Checkliste.KontrolleNavTreeModel nav = KontrolleChecklisteTree;
            Debug.Assert(nav != null);


            // wenn keine CheckBox wird es im SetValue nicht gesetzt aber auch nicht der Liste entfernt
            // jetzt muss aber geprüft werden ob durch ein MergeChange eine Massnahme ins Spiel kommt
            var node = nav.find(pk_Tree);
            Debug.Assert(pk_Tree == Guid.Empty || (node.hasData && node.PK_Tree == pk_Tree));
            if (node.hasData && node.PK_Tree == pk_Tree)
            {
                nav.SetValue(node, colName, value, KontrollModus, KontFertig(), rekursiv);
            }
        }
        /// <summary>
        /// Copies Anmerkung from each edit row to every mapped column of its item, then rereads the
        /// display node from the checklist table and returns its row. Every PK_KontrolleCheckliste
        /// in the edit table must exist in the loaded checklist table.
        /// </summary>
        public DataRow WriteDaten_AnmerkungEdit(Guid PK_Tree, DataTable table)
        {
            string[] myColumns = GetMappedColumns("Anmerkung"); //kann im normalfall leer sein

            foreach (DataRow dr in table.Rows)
            {
                DataRow rowCL = Dt_KontrolleCheckListe.Rows.Find(dr["PK_KontrolleCheckliste"]);
                foreach (string kclCol in myColumns)
                {
                    rowCL[kclCol] = dr["Anmerkung"];
                }

            }

            var node = KontrolleChecklisteTree.find(PK_Tree);
            // ReadKCLData gets the column mappings for the current mode and the tree's checklist
            // table, so the node shows the values just written.
            node.ReadKCLData(KontrolleChecklisteTree.DictKCL, KontrollModus, 0, ChecklisteColunmMappings.GetColumnMappings(KontrollModus, KontrolleChecklisteTree.Data, KontrolleChecklisteTree.DictKCL.DtKCL));
            return node.Data;
        }

        /// <summary>
        /// Single-value form: looks PK_Tree up as a checklist item key; an unknown key is ignored
        /// and no tree node is reread.
        /// </summary>
        public void WriteDaten_Comment2Edit(Guid PK_Tree, string value)
        {
            string[] cols = GetMappedColumns("Comment2"); //kann im normalfall leer sein
            var rowCL = Dt_KontrolleCheckListe.Rows.Find(PK_Tree);
            if (rowCL != null)
            {
                foreach (string kclCol in cols)
                {
                    rowCL[kclCol] = value;
                }
            }
        }

        /// <summary>
        /// Table form, same steps as WriteDaten_AnmerkungEdit for Comment2.
        /// </summary>
        public DataRow WriteDaten_Comment2Edit(Guid PK_Tree, DataTable table)
        {
            string[] myColumns = GetMappedColumns("Comment2"); //kann im normalfall leer sein

            foreach (DataRow dr in table.Rows)
            {
                DataRow rowCL = Dt_KontrolleCheckListe.Rows.Find(dr["PK_KontrolleCheckliste"]);
                foreach (string kclCol in myColumns)
                {
                    rowCL[kclCol] = dr["Comment2"];
                }

            }
            var node = KontrolleChecklisteTree.find(PK_Tree);

            node.ReadKCLData(KontrolleChecklisteTree.DictKCL, KontrollModus, 0, ChecklisteColunmMappings.GetColumnMappings(KontrollModus, KontrolleChecklisteTree.Data, KontrolleChecklisteTree.DictKCL.DtKCL));
            return node.Data;
        }

        /// <summary>
        /// Builds the edit table for WriteDaten_AnmerkungEdit: one row per item with guide and text
        /// from the current tree and the value of the first mapped Anmerkung column. Items without
        /// a tree row get empty guide and text; Guid.Empty ids are skipped and unknown ids throw in
        /// GetKontrolleChecklisteRows.
        /// </summary>
        public DataTable CreateAnmerkungEditTable(Guid PK_Tree, string[] fk_kclArr)
        {
            DataTable dt = new DataTable("ChecklisteAnmerkungEdit");
            dt.Columns.Add("PK_KontrolleCheckliste", typeof(string));
            dt.Columns.Add("Leitfaden", typeof(string));
            dt.Columns.Add("Checklist", typeof(string));
            dt.Columns.Add("Anmerkung", typeof(string));
            string[] cols = GetMappedColumns("Anmerkung"); //kann im normalfall leer sein
            // Only the first mapped column supplies the shown value, while writing goes to all
            // mapped columns.
            Debug.Assert(cols.Length > 0);

            string col = cols[0];
            ValnoVio.Shared.Checkliste.KontrolleNavTreeModel tree = NavTrees[FilterData.CurrentTreeKey];

            var treeData = tree.Data;
            foreach (DataRow drcl in GetKontrolleChecklisteRows(fk_kclArr))
            {
                String pk_kcl = drcl["PK_KontrolleCheckliste"].ToString();
                var rowsTree = treeData.Select("PK_KontrolleCheckliste = '" + pk_kcl + "'");
                if (rowsTree.Length > 0)
                    //der Tree ist die umgebung und zeigt dem Nutzer etwas ander an
                    //der eigentliche Properiaty selber kommt aus der SP
                    dt.LoadDataRow(new object[] { pk_kcl, rowsTree[0]["Leitfaden"], rowsTree[0]["KontrollCheckliste_Text"], drcl[col] }, true);
                else
                    //sollte der node nicht im sammelauftrag enthalten sein
                    //so wird er auch nicht angezeigt über tree["Leitfaden"]
                    dt.LoadDataRow(new object[] { pk_kcl, "", "", drcl[col] }, true);
            }

            return addDsTable(dt, true, false, false);
        }

        /// <summary>
        /// Same as CreateAnmerkungEditTable for Comment2.
        /// </summary>
        public DataTable CreateComment2EditTable(Guid PK_Tree, string[] fk_kclArr)
        {
            DataTable dt = new DataTable("ChecklisteComment2Edit");
            dt.Columns.Add("PK_KontrolleCheckliste", typeof(string));
            dt.Columns.Add("Leitfaden", typeof(string));
            dt.Columns.Add("Checklist", typeof(string));
            dt.Columns.Add("Comment2", typeof(string));
            string[] cols = GetMappedColumns("Comment2"); //kann im normalfall leer sein
            Debug.Assert(cols.Length > 0);

            string col = cols[0];
            ValnoVio.Shared.Checkliste.KontrolleNavTreeModel tree = NavTrees[FilterData.CurrentTreeKey];

            var treeData = tree.Data;
            foreach (DataRow drcl in GetKontrolleChecklisteRows(fk_kclArr))
            {
                string pk_kcl = drcl["PK_KontrolleCheckliste"].ToString();

                var rowsTree = treeData.Select("PK_KontrolleCheckliste = '" + pk_kcl + "'");
                if (rowsTree.Length > 0)
                    //der Tree ist die umgebung und zeigt dem Nutzer etwas ander an
                    //der eigentliche Properiaty selber kommt aus der SP
                    dt.LoadDataRow(new object[] { pk_kcl, rowsTree[0]["Leitfaden"], rowsTree[0]["KontrollCheckliste_Text"], drcl[col] }, true);
                else
                    dt.LoadDataRow(new object[] { pk_kcl, "", "", drcl[col] }, true);
            }

            return addDsTable(dt, true, false, false);
        }


        /// <summary>
        /// Kann ein Item auch aktiv gesetzt werden?
        /// </summary>
        /// <param name="fk_kclArr"></param>
        /// <returns></returns>
        public bool CheckMergedRowFieldsEqual(string[] fk_kclArr, string fieldName)
        {
            // True when the first mapped column of the field holds the same text in all given
            // items. Values compare by ToString, so DBNull and an empty string count as equal; no
            // items or no mapped column also gives true.
            string curVal = null;

            string[] cols = GetMappedColumns(fieldName); //kann im normalfall leer sein
            Debug.Assert(cols.Length > 0);
            if (cols.Length > 0)
            {
                string col = cols[0];
                foreach (DataRow drcl in GetKontrolleChecklisteRows(fk_kclArr))
                {
                    // die erste Runde immer erfolgreich
                    if (curVal == null)
                        curVal = drcl[col].ToString();
                    else if (curVal != drcl[col].ToString()) return false;

                }
            }



            return true;
        }

        
        /// <summary>
        /// Lazy iterator: ids are checked only as rows are consumed, so the exception for an
        /// unknown id comes during enumeration, after earlier rows were returned. Guid.Empty is
        /// compared by its string form, so only the lower-case hyphenated form is skipped.
        /// </summary>
        public IEnumerable<DataRow> GetKontrolleChecklisteRows(string[] fk_kclArr)
        {
            // es kommt vor das einige fk von den überbleibseln des MergeProzesses noch nicht da sind, diese also
            // getrust mit continue übersprungen werden müssen
            foreach (var fk in fk_kclArr)
            {
                if (fk == Guid.Empty.ToString())
                    continue;
                DataRow row = Dt_KontrolleCheckListe.Rows.Find(fk);
                if (row == null)
                    throw new Exception("No row with ID " + fk + " found!");
                yield return row;
            }
        }

        /// <summary>
        /// Holt die datensätze im Tree aber mit sort == CountCheckpoints da die aktuellen Informationen
        /// mit reingenommen werden sollen
        /// </summary>
        /// <param name="fk_kclArr"></param>
        /// <returns></returns>
        public DataRow[] GetChecklistDataRows(string[] fk_kclArr)
        {
            // For each id takes the first tree row, ordered by CountCheckpoints, whose
            // FK_KontrolleChecklisteArr contains it; merged rows can match several ids, so
            // duplicates are removed. Ids that convert to Guid.Empty are skipped, an id without a
            // row throws.
            ValnoVio.Shared.Checkliste.KontrolleNavTreeModel tree = NavTrees[FilterData.CurrentTreeKey];

            DataTable tbl = tree.Data;
            List<DataRow> rows = new List<DataRow>();
            foreach (string fk in fk_kclArr)
            {
                Guid tmpKclId = ConvertEx.GuidFromString(fk);

                if (tmpKclId == Guid.Empty) continue;
                var foundRow = tbl.Select(string.Format("FK_KontrolleChecklisteArr like '%{0}%'", fk), "CountCheckpoints");
                if (foundRow.Length == 0)
                {
                    throw new Exception("No row with ID " + fk + " found!");
                }

                rows.Add(foundRow[0]);
            }
            return rows.Distinct().ToArray();
        }


        /// <summary>
        /// Findet die Leitfaden ID's für die Masselektion des
        /// aktuellen Knotens bzw aller Knoten mit der gleichen MergeGruppe
        /// </summary>
        /// <param name="FK_KontrolleChecklisteArr"></param>
        /// <returns></returns>
        public string[] GetLeitfaeden(string[] FK_KontrolleChecklisteArr)
        {
            // Returns the distinct FK_Leitfaden values in first-seen order; each id must exist in
            // the checklist table.
            List<string> fk_leitfaden = new List<string>();
            foreach (var fk_cl in FK_KontrolleChecklisteArr)
            {
                var rowCl = Dt_KontrolleCheckListe.Rows.Find(fk_cl);
                string leitfaden_fk = rowCl["FK_Leitfaden"].ToString();
                if (!fk_leitfaden.Contains(leitfaden_fk))
                    fk_leitfaden.Add(leitfaden_fk);
            }
            return fk_leitfaden.ToArray();
        }

        /// <summary>
        /// Findet alle PK_Tree zu einer Checkliste
        /// </summary>
        /// <param name="previousNode"></param>
        /// <param name="fillDataTable">holt die Info ein eine Datatable und zwar über alle TreeNodes</param>
        /// <returns></returns>
        public List<Guid> GetPkTreeListForIdCheckliste(ValnoVio.Shared.Checkliste.KontrolleNavTreeNode previousNode, bool fillDataTable)
        {
            // Collects every row with the node's ID_Checkliste from the ordering table named after
            // FK_LeitfadenReihung or else the guide table; a null ordering has an empty ToString,
            // so the guide table is used. With several hits it keeps the one whose root row has
            // the guide Voraudits returns; if none matches all stay, and fillDataTable lists them
            // with caption paths in SelectTreeVoraudits.
            var findAlso = new List<Guid>(); // merkt die PK_Tree's für Checklist Knoten die auch gesucht werden müssen
            var idchk = previousNode.ID_Checkliste;
            DataTable hilTble = null;
            if (Daten.Tables.Contains(FK_LeitfadenReihung.ToString()))
                hilTble = Daten.Tables[FK_LeitfadenReihung.ToString()];
            else if (Dt_KontrolleLeitfaden != null)
                hilTble = Dt_KontrolleLeitfaden;

            if (hilTble == null) return findAlso;

            // es wird in der Vorraudis tabelle mit FK_LeitfadenReihung gesucht
            // bzw etwaig in der KontrolleLeitfaden Tabelle wenn kein expliziter Vorrauidtsleitfaden
            // aufgerufen wurde --> FK_LeitfadenReihung is null & Kontrollsammelauftrag Leitfaden klick
            //der non aktive Knoten mit der ID ist der MasterKnoten
            var rows = hilTble.Select($"ID_Checkliste='{idchk}'");

            foreach (DataRow row in rows)
            {
                var pk_tree = row.FieldI("PK_Tree", Guid.Empty);
                findAlso.Add(pk_tree);
            }
            // Checklist kann durch mehrere Leitfäden kommen
            // der node ist in findAlso
            if (findAlso.Count > 1)
            {
                var parentNode = previousNode;
                // Walks up to the nearest root node, or to the top node when none is found.
                while (parentNode.Parent != null)
                {
                    parentNode = parentNode.Parent;
                    if (parentNode.KnotenTyp == LeitfadenKnotenType.rootKnoten)
                    {
                        //root ist klar
                        // beim Knoten darein alle erweiterungen
                        break;
                    }
                }


                var fk_Leitfaden = Guid.Empty;
                var leitfaden = parentNode.FK_Leitfaden;

                if (leitfaden != Guid.Empty)
                {

                    var voraudits = new Voraudits();
                    // fk_Leitfaden stays Guid.Empty when the root has no guide; then only a
                    // candidate whose root row has no FK_Leitfaden matches.
                    fk_Leitfaden = voraudits.GetLeitfadenForSammelauftrag(PK_KonZertSammelAuftrag, leitfaden);
                }
                //auf den richtigen PK_Tree reduzieren
                foreach (var key in findAlso)
                {
                    //um die FK_Leitfaden zu holen wird die alte Dt_Kontrolle... aufgerufen, aber dort sind nicht alle Leitfäden vorhanden
                    var root = GetPkTreeRootFromPkTree(key);

                    var row = hilTble.Rows.Find(root);
                    if (row == null) continue;
                    var leitfadengefunden = row.FieldI("FK_Leitfaden", Guid.Empty);
                    if (leitfadengefunden == fk_Leitfaden)
                    {
                        findAlso = new List<Guid> { key };
                        break;
                    }
                }

            }
            // SelectTreeVoraudits is created only for more than one candidate and is handed to
            // addDsTable before its rows are added.
            if (findAlso.Count > 1 & fillDataTable)
            {
                DataTable dtSelect = new DataTable("SelectTreeVoraudits");
                AddColumnWithValuesToDataTable(dtSelect, "PK_Tree", typeof(Guid), null, false);
                AddColumnWithValuesToDataTable(dtSelect, "Bezeichnung", typeof(String), null, false);



                addDsTable(dtSelect);

                foreach (var nodeGuid in findAlso)
                {
                    var newRow = dtSelect.NewRow();
                    newRow.SetFieldI("PK_Tree", nodeGuid);
                    string pathName = "";
                    GetVorgaengerPathName(hilTble, nodeGuid, ref pathName);
                    newRow.SetFieldI("Bezeichnung", pathName);
                    dtSelect.Rows.Add(newRow);
                }
            }

            return findAlso;
        }

        /// <summary>
        /// Follows FK_Vorgaenger upward in the ordering or guide table until a rootKnoten row is
        /// found. It stops at a predecessor missing from the table or Guid.Empty and returns the
        /// last id reached. Example: c → b → a with a as root returns a; if b's predecessor is
        /// absent, b is returned.
        /// </summary>
        private Guid GetPkTreeRootFromPkTree(Guid pkTreeSource)
        {
            DataTable hilTble = null;
            if (FK_LeitfadenReihung != null && Daten.Tables.Contains(FK_LeitfadenReihung.ToString()))
                hilTble = Daten.Tables[FK_LeitfadenReihung.ToString()];
            else if (Dt_KontrolleLeitfaden != null)
                hilTble = Dt_KontrolleLeitfaden;

            var result = Guid.Empty;

            var newPK = Guid.NewGuid();
            var pkTree = pkTreeSource;

            // solange vorgänger vorhanden suchen
            DataRow row;
            while (pkTree != Guid.Empty)
            {
                row = hilTble.Rows.Find(pkTree);
                if (row.FieldI("Art", 0) == (int)LeitfadenKnotenType.rootKnoten)
                    return pkTree;
                var ok = row.FieldI("FK_Vorgaenger", Guid.Empty);
                if (hilTble.Rows.Find(ok) == null)
                    break;
                if (ok == Guid.Empty)
                    break;
                pkTree = ok;
            }
            return pkTree;
        }

        /// <summary>
        /// Builds a path by prepending each ancestor's trimmed caption with " | " between them,
        /// recursing through FK_Vorgaenger until a key is not found; empty captions are skipped.
        /// Example: root "A", child "B", node "C" gives "A | B | C".
        /// </summary>
        private void GetVorgaengerPathName(DataTable dtTree, Guid pkTree, ref string fullPath)
        {
            var row = dtTree.Rows.Find(pkTree);
            if (row is null) return;
            var caption = row.FieldI<string>("KontrolleTree_Caption", null);
            if (!string.IsNullOrEmpty(caption))
            {
                if (!string.IsNullOrEmpty(fullPath))
                    fullPath = " | " + fullPath;
                fullPath = caption.TrimStart(new char[] { }).TrimEnd(new char[] { }) + fullPath;
            }
            var ok = row.FieldI<Guid>("FK_Vorgaenger"); ;
            GetVorgaengerPathName(dtTree, ok, ref fullPath);
        }
        /// <summary>
        /// Finds a root node for a guide, trying in turn: root nodes of the display tree with that
        /// FK_Leitfaden, an Art = 0 row for the guide in the ordering table, then the first Art = 0
        /// row of the guide table for any guide. Guid.Empty when none applies.
        /// </summary>
        public Guid GetPkTreeRootForFkLeitfaden(Guid pkLeitfaden, Guid? fkLeitfadenReihung)
        {
            Guid result = Guid.Empty;
            var masterTree = KontrolleChecklisteTree;

            if (masterTree != null)
            {
                var nodes = masterTree.findAll(pkLeitfaden, "FK_Leitfaden");
                if (nodes != null)
                {
                    var node = nodes.Where(x => x.KnotenTyp == LeitfadenKnotenType.rootKnoten).FirstOrDefault();
                    if (node != null) return node.PK_Tree;
                }
            }

            if (fkLeitfadenReihung != null && Daten.Tables.Contains(fkLeitfadenReihung.ToString()))
            {
                var hilTble = Daten.Tables[fkLeitfadenReihung.ToString()];
                var row = hilTble.Select($"Art = 0 AND FK_Leitfaden='{pkLeitfaden}'").FirstOrDefault();
                if (row != null) return row.FieldI<Guid>("PK_Tree");
            }
            if (Dt_KontrolleLeitfaden != null)
            {
                var hilTble = Dt_KontrolleLeitfaden;
                var row = hilTble.Select("Art = 0").FirstOrDefault();
                if (row != null) return row.FieldI<Guid>("PK_Tree");
            }


            return result;
        }


        /// <summary>
        /// Sucht sich alle Root Nodes und ladet die Infos mit ein
        /// </summary>
        /// <param name="fillDataTable"></param>
        /// <returns></returns>
        public List<Guid> GetPkTreeRoot(bool fillDataTable)
        {
            // Returns the PK_Tree of every Art = 0 row in the ordering or guide table; with more
            // than one and fillDataTable, it also builds SelectTreeVoraudits with their captions.
            List<Guid> findAlso = new List<Guid>(); // merkt die PK_Tree's für Checklist Knoten die auch gesucht werden müssen
            DataTable hilTble = null;
            if (FK_LeitfadenReihung != null && Daten.Tables.Contains(FK_LeitfadenReihung.ToString()))
                hilTble = Daten.Tables[FK_LeitfadenReihung.ToString()];
            else if (Dt_KontrolleLeitfaden != null)
                hilTble = Dt_KontrolleLeitfaden;

            if (hilTble == null) return findAlso;

            // es wird in der Vorraudis tabelle mit FK_LeitfadenReihung gesucht
            // bzw etwaig in der KontrolleLeitfaden Tabelle wenn kein expliziter Vorrauidtsleitfaden
            // aufgerufen wurde --> FK_LeitfadenReihung is null & Kontrollsammelauftrag Leitfaden klick
            //der non aktive Knoten mit der ID ist der MasterKnoten
            var rows = hilTble.Select($"Art = 0");

            foreach (DataRow row in rows)
            {
                Guid pk_tree = row.FieldI("PK_Tree", Guid.Empty);
                findAlso.Add(pk_tree);
            }

            if (findAlso.Count > 1 & fillDataTable)
            {
                DataTable dtSelect = new DataTable("SelectTreeVoraudits");
                AddColumnWithValuesToDataTable(dtSelect, "PK_Tree", typeof(Guid), null, false);
                AddColumnWithValuesToDataTable(dtSelect, "Bezeichnung", typeof(String), null, false);
                addDsTable(dtSelect);

                foreach (var nodeGuid in findAlso)
                {
                    var newRow = dtSelect.NewRow();
                    newRow.SetFieldI("PK_Tree", nodeGuid);
                    var captionRow = hilTble.Rows.Find(nodeGuid);

                    var captionStr = captionRow.FieldI<string>("KontrolleTree_Caption", null);
                    newRow.SetFieldI("Bezeichnung", captionStr);
                    dtSelect.Rows.Add(newRow);
                }
            }

            return findAlso;
        }

        #endregion

        #region Massnahmen

        /// <summary>
        /// Forces the measures of the given items to be fetched again: they are removed from
        /// loadedKCL_Massnahmen (in the web app also from every cached tree), refetched and merged
        /// by GetKontrolleCheckListeZuAbweichungMassnahme, and their rows added to every tree. Null
        /// or empty input returns the current table; items never loaded are fetched as well.
        /// </summary>
        public DataTable ReloadMassnahmen(Guid[] pk_Kontrollecheckliste)
        {
            var dt = Dt_KontrolleCheckListeZuAbweichungMassnahme;
            if (pk_Kontrollecheckliste == null || pk_Kontrollecheckliste.Length == 0)
            {
                return dt;
            }
            else
            {
                for (var i = 0; i < pk_Kontrollecheckliste.Length; i++)
                {
                    if (loadedKCL_Massnahmen.Contains(pk_Kontrollecheckliste[i]))
                    {
                        loadedKCL_Massnahmen.Remove(pk_Kontrollecheckliste[i]);

                        // Massnahmen aus dem Baum entfernen wegne GridUpdate
                        if (IDataAccessLayerBase.ApplicationSettings.IsWebApp)
                        {
                            foreach (var treeKey in NavTrees.Keys)
                            {
                                var tree = NavTrees[treeKey];

                                tree.RemoveMassnahmen(dt.Select($"FK_KontrolleCheckliste = '{pk_Kontrollecheckliste[i]}'"), pk_Kontrollecheckliste[i]);

                            }
                        }
                    }
                }

                List<DataRow> rowsToSpread;
                dt = GetKontrolleCheckListeZuAbweichungMassnahme(pk_Kontrollecheckliste);

                rowsToSpread = new List<DataRow>();
                for (var i = 0; i < pk_Kontrollecheckliste.Length; i++)
                {
                    rowsToSpread.AddRange(dt.Select($"FK_KontrolleCheckliste = '{pk_Kontrollecheckliste[i]}'"));
                }

                // Massnahmen update im Baum
                foreach (var treeKey in NavTrees.Keys)
                {
                    var tree = NavTrees[treeKey];

                    for (var i = 0; i < rowsToSpread.Count; i++)
                    {
                        tree.AddMassnahme(rowsToSpread[i]);
                    }
                }
                return dt;
            }

        }




        //holt sich die daten zur aktuellen ChecklisteID zu den Massnahmen
        // wegen Merge muss die gesamte tabelle geholt werden
        public DataTable GetKontrolleCheckListeZuAbweichungMassnahme(Guid[] pk_Kontrollecheckliste)
        {
            // Fetches only items not yet loaded, ignoring Guid.Empty, and merges them into the
            // measure table; the whole table is returned. A missing table causes a load even for
            // an empty id list, which is how SetToAbweichungMassnahme gets the table when it
            // passes no ids.
            List<Guid> pkCL_ToLoad = new List<Guid>();
            var dt = Dt_KontrolleCheckListeZuAbweichungMassnahme;
            bool load = dt == null;
            for (int i = 0; i < pk_Kontrollecheckliste.Length; i++)
            {
                //Die nachzuladenden guids
                if ((pk_Kontrollecheckliste[i] != Guid.Empty) && (!loadedKCL_Massnahmen.Contains(pk_Kontrollecheckliste[i])))
                {
                    pkCL_ToLoad.Add(pk_Kontrollecheckliste[i]);
                    load = true;
                }
            }
            if (load)
            {
                dt = LoadMassnahmen(pkCL_ToLoad, false, dt, false);
            }

            return dt;
        }

        /// <summary>
        /// Queries measures for the whole order (loadAll, mode and order only) or for the
        /// pipe-joined item ids, ensures the measure columns and hands the rows ordered by item,
        /// JaNein descending and Sort to SortMassnahmen. An existing table gets them by Merge on a
        /// four-column key, updating matching rows and adding others; otherwise the new table is
        /// stored. The key then becomes PK_KontrolleCheckListeZuAbweichungMassnahme alone and the
        /// ids are recorded.
        /// </summary>
        private DataTable LoadMassnahmen(List<Guid> pkCL_ToLoad, bool loadAll, DataTable dt, bool setSanktionsStufe)
        {
            IDataAccessLayerBase.IDataAccessObject doDatum = getDataAccessObject(_KontrolleCheckListeZuAbweichungMassnahme);

            DataTable dataTable;
            if (loadAll)
                dataTable = doDatum.GetDaten(new string[] { null, ((int)KontrollModus).ToString(), PK_KonZertSammelAuftrag.ToString() });
            else
                dataTable = doDatum.GetDaten(new string[] { string.Join("|", pkCL_ToLoad), ((int)KontrollModus).ToString(), null });

            ChecklistenDaten.CheckMassnahmeCols(dataTable);


            ChecklistenDaten.SortMassnahmen(dataTable.Select("", "FK_Kontrollecheckliste, JaNein Desc, Sort"), "Sort");


            if (dt != null)
            {
                // BeginLoadData suspends notifications, index upkeep and constraints during the
                // merge; EndLoadData turns them back on.
                dt.BeginLoadData();
                dataTable.PrimaryKey = new DataColumn[] {
                    dataTable.Columns["FK_CheckListeZuAbweichungMassnahme"]
                    ,dataTable.Columns["FK_KontrolleCheckListe"]
                    ,dataTable.Columns["FK_FristenMassnahmeKey"]
                    ,dataTable.Columns["PK_KontrolleCheckListeZuAbweichungMassnahme"]
                };

                dt.PrimaryKey = new DataColumn[] {
                    dt.Columns["FK_CheckListeZuAbweichungMassnahme"]
                    ,dt.Columns["FK_KontrolleCheckListe"]
                    ,dt.Columns["FK_FristenMassnahmeKey"]
                    ,dt.Columns["PK_KontrolleCheckListeZuAbweichungMassnahme"]
                };

                dt.Merge(dataTable);
                dt.EndLoadData();
            }
            else
                dt = addDsTable(dataTable, true, true, false);

            // PK muss vorhanden sein
            dt.PrimaryKey = new DataColumn[] { dt.Columns["PK_KontrolleCheckListeZuAbweichungMassnahme"] };
            loadedKCL_Massnahmen.AddRange(pkCL_ToLoad);
            return dt;
        }

        /// <summary>
        /// Es kann durchaus vorkommen, das der Filter bedingung
        /// Merge Info und evtl. andere nicht mehr funktionieren wenn die Tabelle
        /// mit anderen Massnahmen gefiltert wurde
        /// daher ist eine vollständige Tabelle erwünscht
        /// </summary>
        /// <param name="fk_LeitfadenReihung"></param>
        /// <returns></returns>
        public DataTable GetFullKontrolleCheckListeZuAbweichungMassnahmeReihung(Guid fk_LeitfadenReihung)
        {
            // Returns the measure-ordering table with its DefaultView filtered to one ordering. On
            // the first request for that ordering, its old rows are deleted and accepted (which
            // removes them), all rows of the ordering are loaded, and the ordering id plus every
            // FK_LeitfadenReihungDetail found are recorded so the per-detail method does not fetch
            // them again.
            var dt = Dt_KontrolleCheckListeZuAbweichungMassnahmeReihung;
            string filterSQL = string.Format("FK_LeitfadenReihung = '{0}'", fk_LeitfadenReihung);

            bool load = dt == null || !loadedKCL_MassnahmenReihung.Contains(fk_LeitfadenReihung);
            if (load)
            {
                if (dt != null)
                {
                    var rows = dt.Select(filterSQL);
                    for (int i = 0; i < rows.Length; i++)
                    {
                        rows[i].Delete();
                    }
                    dt.AcceptChanges();
                }

                dt = addDsTable(
                    _KontrolleCheckListeZuAbweichungMassnahmeReihung,
                    _KontrolleCheckListeZuAbweichungMassnahmeReihung, true, true, new string[] { null, fk_LeitfadenReihung.ToString() });

                loadedKCL_MassnahmenReihung.Add(fk_LeitfadenReihung);
                var rows2 = dt.Select(filterSQL);
                for (int i = 0; i < rows2.Length; i++)
                {
                    var detail = rows2[i].Field<Guid>("FK_LeitfadenReihungDetail");
                    if (!loadedKCL_MassnahmenReihung.Contains(detail))
                        loadedKCL_MassnahmenReihung.Add(detail);

                }
            }
            // The filter lives on DefaultView, which every caller shares, so a later call for
            // another ordering changes what earlier callers see.
            dt.DefaultView.RowFilter = filterSQL;
            return dt;

        }

        /// <summary>
        /// Per-detail variant: loads once per detail id, passed as the only parameter, and filters
        /// the view to it; the returned table itself still holds every loaded ordering.
        /// </summary>
        public DataTable GetKontrolleCheckListeZuAbweichungMassnahmeReihung(Guid fk_letifadenReihungDetail)
        {
            var dt = Dt_KontrolleCheckListeZuAbweichungMassnahmeReihung;
            string filterSQL = string.Format("FK_LeitfadenReihungDetail = '{0}'", fk_letifadenReihungDetail);

            bool load = dt == null || !loadedKCL_MassnahmenReihung.Contains(fk_letifadenReihungDetail);
            if (load)
            {
                dt = addDsTable(
                    _KontrolleCheckListeZuAbweichungMassnahmeReihung,
                    _KontrolleCheckListeZuAbweichungMassnahmeReihung, true, true, new string[] { fk_letifadenReihungDetail.ToString() });

                loadedKCL_MassnahmenReihung.Add(fk_letifadenReihungDetail);
            }
            dt.DefaultView.RowFilter = filterSQL;
            return dt;
        }

        #endregion


        /// <summary>
        /// True when the shown measure node is not the node for pk_Tree, including when none is
        /// shown or it has no data.
        /// </summary>
        public bool isMassnahmeChanged(Guid pk_Tree)
        {
            return (MassnahmeNode == null || !MassnahmeNode.hasData || MassnahmeNode.PK_Tree != pk_Tree);
        }

        /// <summary>
        /// Switches the measure grid to node pk_Tree and returns the view to bind. A missing node
        /// gives the whole measure table with a view that shows nothing; otherwise it gets the
        /// node's measures for its current answer, formats deviation and measure texts, sets
        /// MassnahmeNode, applies the node's order if asked and sorts by SortEx.
        /// </summary>
        public DataTable SetToAbweichungMassnahme(Guid pk_Tree, bool refreshSort)
        {
            // Runs before MassnahmeNode changes, so the previous node receives the current table
            // content first.
            WriteMassnahmeToDS();

            var navtree = NavTrees[FilterData.CurrentTreeKey];
            var node = navtree.find(pk_Tree);
            Debug.Assert(pk_Tree == Guid.Empty || (node.hasData && node.PK_Tree == pk_Tree));

            int fk_ChecklisteAntwort = 0;
            var dt = Dt_KontrolleCheckListeZuAbweichungMassnahme;
            DataTable dtView = null; // hilfstabelle für den Sortparamter
            if (node != null)
            {
                // A missing FK_STKontrollErgebnis becomes int.MinValue, which the change-questions
                // object receives as the answer.
                fk_ChecklisteAntwort = ConvertEx.ValueOrDefault<int>(node.Data["FK_STKontrollErgebnis"], int.MinValue);

                dtView = node.GetMassnahmenDataSource(new KontrolleChecklisteChangeQuestions(GetKontrolleCheckListeZuAbweichungMassnahme, GetKontrolleCheckListeZuAbweichungMassnahmeReihung, KontFertig()) { FK_STKontrollErgebnis = fk_ChecklisteAntwort });
            }

            if (dtView == null)
            {
                if (dt == null)
                    dtView = dt = GetKontrolleCheckListeZuAbweichungMassnahme(new Guid[] { });
                else
                    dtView = dt;

                // "0 = 1" is always false, so the grid shows no rows while the table keeps its
                // data.
                dtView.DefaultView.RowFilter = "0 = 1"; //es soll nix angezeigt werden
            }
            else
            {
                // Abweichung- und Massnahmetext für die Merge Version aufsplitten
                var TranslatedString = "{3}";

                // The format "{3}" uses only the raw text (index 3 below is AbwTxt or MassnTxt),
                // so texts are formatted only when at least one of the four formats differs from
                // it.
                var MergeAbwText = navtree.TextInfo.MergeAbweichungText;
                var MergeMaTexText = navtree.TextInfo.MergeMassnahmeText;
                var NormalAbwText = navtree.TextInfo.AbweichungText;
                var NormalMaTexText = navtree.TextInfo.MassnahmeText;

                if (MergeAbwText != TranslatedString
                    || MergeMaTexText != TranslatedString
                    || NormalAbwText != TranslatedString
                    || NormalMaTexText != TranslatedString)
                {
                    // ursprungstext für die beiden dynamischen Abweichung_Text und Massnahme_Text merken

                    var rows = dtView.Select(dtView.DefaultView.RowFilter + " and AbwTxt is null");
                    // Only rows without AbwTxt are handled, so the raw texts are saved once and
                    // later calls do not format text that is already formatted. The node's view
                    // needs a non-empty RowFilter here, since it is joined with "and".
                    for (var m = 0; m < rows.Length; m++)
                    {
                        var row = rows[m];
                        var state = row.RowState;
                        row["AbwTxt"] = row["Abweichung_Text"];
                        row["MassnTxt"] = row["Massnahme_Text"];

                        // A text is formatted only while it still equals its Original column.
                        // Arguments: {0} Code, {1} guide, {2} deviation or measure code, {3} raw
                        // text, {4} description. Example: "{0} {3}" with Code 1.2 and text "Leak"
                        // gives "1.2 Leak", stored in both columns so the next comparison still
                        // matches.
                        bool isAbwText = (row["Abweichung_Text"].ToString() == row["Abweichung_TextOriginal"].ToString());
                        bool isMaText = (row["Massnahme_Text"].ToString() == row["Massnahme_TextOriginal"].ToString());

                        if (isAbwText || isMaText)
                        {
                            // leitfaden aus dem Knoten und nicht aus der Reihung
                            var leitfaden = node.Leitfaden;
                            // For a master node the guide comes from the child whose first item is
                            // this row's item; if several match, the last one wins.
                            if (node.KnotenTyp == LeitfadenKnotenType.masterKnoten)
                            {
                                var pkCheckListe = (Guid)row["FK_KontrolleCheckliste"];
                                for (var ni = 0; ni < node.Count; ni++)
                                {
                                    if (node[ni].DataManager.PK_Kontrollecheckliste.Length > 0 &&
                                        node[ni].DataManager.PK_Kontrollecheckliste[0] == pkCheckListe)
                                        leitfaden = node[ni].Leitfaden;
                                }
                            }

                            // MergeGruppe is cast directly and must be a non-null boolean.
                            if ((bool)row["MergeGruppe"])
                            {
                                if (isAbwText && MergeAbwText != TranslatedString)
                                    row["Abweichung_TextOriginal"] =
                                        row["Abweichung_Text"] =
                                        string.Format(MergeAbwText, row["Code"], leitfaden, row["CodeAbweichung"], row["AbwTxt"], row["Abweichung_Beschreibung"]);
                                if (isMaText && MergeMaTexText != TranslatedString)
                                    row["Massnahme_TextOriginal"] =
                                        row["Massnahme_Text"] =
                                            string.Format(MergeMaTexText, row["Code"], leitfaden, row["CodeMassnahme"], row["MassnTxt"], row["MassnahmeBeschreibung"]);
                            }
                            else
                            {
                                if (isAbwText && NormalAbwText != TranslatedString)
                                    row["Abweichung_TextOriginal"] =
                                        row["Abweichung_Text"] =
                                        string.Format(NormalAbwText, row["Code"], leitfaden, row["CodeAbweichung"], row["AbwTxt"], row["Abweichung_Beschreibung"]);
                                if (isMaText && NormalMaTexText != TranslatedString)
                                    row["Massnahme_TextOriginal"] =
                                             row["Massnahme_Text"] =
                                                 string.Format(NormalMaTexText, row["Code"], leitfaden, row["CodeMassnahme"], row["MassnTxt"], row["MassnahmeBeschreibung"]);
                            }
                        }


                        // Rows that were unchanged before stay unchanged, so text formatting does
                        // not count as an edit.
                        if (state == DataRowState.Unchanged)
                            row.AcceptChanges();
                    }
                }

            }

            MassnahmeNode = node;
            if (IDataAccessLayerBase.ApplicationSettings.IsWebApp)
            {
                // The web grid needs a primary key; it is set here only when the view's table has
                // none.
                if (dtView.PrimaryKey.Length == 0)
                {
                    dtView.PrimaryKey = new DataColumn[] { dtView.Columns["PK_KontrolleCheckListeZuAbweichungMassnahme"] };
                }
            }
            // refreshSort passes the node's rows, ordered by its own sort string, to
            // SortMassnahmen for its sort column before the view sorts by SortEx.
            if (refreshSort && node != null)
            {
                var colName = node.DataManager.GetSortCol();
                var sortOrder = node.DataManager.GetSortString();
                var cl_Row = dtView.Select(dtView.DefaultView.RowFilter, sortOrder);

                // Massnahmensortierung
                ChecklistenDaten.SortMassnahmen(cl_Row, colName);
            }
            dtView.DefaultView.Sort = "SortEx";
            return dtView;
        }

        /// <summary>
        /// Start date of a deadline: for reference code ED the row's TimeStampAnl, otherwise the
        /// reference point's Datum. It falls back to today when either row or the chosen value is
        /// missing, and the time part is always dropped.
        /// </summary>
        public DateTime GetFristVonDatum(DataRow drZP, DataRow dr)
        {

            // bzw das zugehörige Datum
            var fristVonDatum = DateTime.Today.Date;
            if (dr != null && drZP != null)
            {
                switch (drZP["Code"].ToString())
                {
                    case "ED":
                        if (dr["TimeStampAnl"].IsNotNull())
                            fristVonDatum = (DateTime)dr["TimeStampAnl"];
                        break;
                    default:
                        if (drZP["Datum"].IsNotNull())
                            fristVonDatum = (DateTime)drZP["Datum"];

                        break;
                }
            }
            return fristVonDatum.Date;
        }

        /// <summary>
        /// falls vor dem Neuladen der MassnahmenGriddaten noch schnell was gespeichert werden muss
        /// </summary>
        public void WriteMassnahmeToDS()
        {
            // Hands the measure table to the shown node; SetToAbweichungMassnahme calls this
            // before the shown node changes, and Update makes the same call before saving.
            if (MassnahmeNode != null)
                MassnahmeNode.UpdateMassnahmenFromDataSource(Dt_KontrolleCheckListeZuAbweichungMassnahme);
        }

        /// <summary>
        /// Loads conformation methods once per FK_CheckListeZuAbweichungMassnahme, tracked in
        /// loadedKCL_Massnahmen_CM, and filters the view to it; the other two values are only load
        /// parameters.
        /// </summary>
        public DataTable GetDatenKontrolleChecklisteZuAbweichungMassnahmeZuConformationMethod(Guid pk_KontrolleCheckListeZuAbweichungMassnahme, Guid pk_CheckListeZuAbweichungMassnahme)
        {
            DataTable dt = Dt_AbwMassnahmenNachweismethode;
            string sql = string.Format("FK_CheckListeZuAbweichungMassnahme = '{0}'", pk_CheckListeZuAbweichungMassnahme);

            bool load = dt == null || !loadedKCL_Massnahmen_CM.Contains(pk_CheckListeZuAbweichungMassnahme);
            if (load)
            {
                dt = addDsTable(_AbwMassnahmenNachweismethode, _AbwMassnahmenNachweismethode, true, true, new string[] { pk_KontrolleCheckListeZuAbweichungMassnahme.ToString(), pk_CheckListeZuAbweichungMassnahme.ToString(), ((int)KontrollModus).ToString() });
                loadedKCL_Massnahmen_CM.Add(pk_CheckListeZuAbweichungMassnahme);
            }
            dt.DefaultView.RowFilter = sql;
            return dt;
        }


        /// <summary>
        /// True when any of the six tables Update saves has pending changes; missing tables count
        /// as unchanged. Only table state is checked, so custom-field values count only after
        /// SaveToTable has written them.
        /// </summary>
        public bool HasChanges()
        {
            if (Dt_KontrolleCheckListe != null && Dt_KontrolleCheckListe.GetChanges() != null)
                return true;

            if (Dt_UeberpruefungsMethode != null && Dt_UeberpruefungsMethode.GetChanges() != null)
                return true;

            if (Dt_KontrolleCheckListeZuAbweichungMassnahme != null && Dt_KontrolleCheckListeZuAbweichungMassnahme.GetChanges() != null)
                return true;

            if (Dt_AbwMassnahmenNachweismethode != null && Dt_AbwMassnahmenNachweismethode.GetChanges() != null)
                return true;

            if (Dt_KonZertSammelAuftragLeitfadenReihung != null && Dt_KonZertSammelAuftragLeitfadenReihung.GetChanges() != null)
                return true;

            if (DtKontrolleChecklisteCustomFieldResultSet != null && DtKontrolleChecklisteCustomFieldResultSet.GetChanges() != null)
                return true;

            return false; ;
        }

        /// <summary>
        /// Speichert die Ergenisse, mit einem Visualisierer zum anzeigen des Zustandes
        /// </summary>
        /// <param name="visualizer"></param>
        public void Update(Allgemein.IDataUpdateVisualizer visualizer, bool setChecklistEdited, bool isAutoSave = false)
        {
            // Saves all checklist changes unless read-only. The shown node's measures and the
            // custom fields go into their tables first, and the fulfilment-degree tables are
            // computed unless isAutoSave. Then checklist, verification methods, measures,
            // conformation methods, header and custom fields are saved, followed by the computed
            // tables; last, the shown node is reread and the measures re-sorted.
            if (isReadOnly) return;

            if (MassnahmeNode != null)
                MassnahmeNode.UpdateMassnahmenFromDataSource(Dt_KontrolleCheckListeZuAbweichungMassnahme);

            // Reading CustomFieldDict builds the dictionary if needed; only a loaded dictionary is
            // written back into the table.
            if (DtKontrolleChecklisteCustomFieldResultSet != null && CustomFieldDict != null && CustomFieldDict.IsLoaded)
            {
                CustomFieldDict.SaveToTable(
                    DtKontrolleChecklisteCustomFieldResultSet,
                    "PK_KontrolleCheckListe",
                    "FieldSet",
                    "ResultSet",
                    "isValid");
            }

            IDataAccessLayerBase.IDataAccessObject doCheckliste = getDataAccessObject(_KontrolleCheckListe);
            IDataAccessLayerBase.IDataAccessObject doUeberpruefungsmethode = getDataAccessObject(_UeberpruefungsMethode);
            IDataAccessLayerBase.IDataAccessObject doMassnahmen = getDataAccessObject(_KontrolleCheckListeZuAbweichungMassnahme);
            IDataAccessLayerBase.IDataAccessObject doAbwMassnahmenNachweismethode = getDataAccessObject(_AbwMassnahmenNachweismethode);
            IDataAccessLayerBase.IDataAccessObject doRootData = getDataAccessObject(_KonZertSammelAuftragLeitfadenReihung);
            IDataAccessLayerBase.IDataAccessObject doCustom = getDataAccessObject(_KontrolleChecklisteCustomFieldResultSet);

            // Set before the header table is saved, so the flag is stored in the same call.
            if (setChecklistEdited)
                ChecklistEdited(true);

            // The visualizer is attached to five of the data-access objects; the custom-field
            // object is not among them.
            if (visualizer != null) visualizer.Attach(new IDataAccessLayerBase.IDataAccessObject[] { doCheckliste, doUeberpruefungsmethode, doMassnahmen, doAbwMassnahmenNachweismethode, doRootData });

            var errResults = new List<Tuple<string, DataTable>>();

            // Speichern der Ergebnisse aus den Bewerungsmodellen
            if (!isAutoSave)
            {
                // Each calculation result lists pairs of a table name in DsDaten and a target
                // data-access key; the tables found are collected here and saved after the main
                // tables.
                var erfGrade = ErfuellungsGradCalc.BerechneErfuellungsGrad(this);

                foreach (var erfGrad in erfGrade)
                {

                    for (var i = 0; i < erfGrad.DataTables.Length; i++)
                    {

                        var dataTableToCall = erfGrad.DataTables[i];
                        string procedure = dataTableToCall.Item1;
                        string tableterget = dataTableToCall.Item2;


                        var dthlp = DsDaten.Tables[procedure];
                        Debug.Assert(dthlp != null);
                        if (dthlp != null)
                        {
                            errResults.Add(new Tuple<string, DataTable>(tableterget, dthlp));
                        }
                    }
                }
            }

            if (Dt_KontrolleCheckListe != null) doCheckliste.Update(Dt_KontrolleCheckListe); ;
            // Benutzerabhängige Ueberprüfugnsmethode
            if (Dt_UeberpruefungsMethode != null) doUeberpruefungsmethode.Update(Dt_UeberpruefungsMethode);

            if (Dt_KontrolleCheckListeZuAbweichungMassnahme != null)
            {
                // Mergegruppe nicht löschen
                var suchRows = Dt_KontrolleCheckListeZuAbweichungMassnahme.Select("MergeGruppe = 1", "", DataViewRowState.ModifiedCurrent);
                for (var i = 0; i < suchRows.Length; i++)
                {
                    suchRows[i].AcceptChanges();
                }

                doMassnahmen.BulkUpdate(Dt_KontrolleCheckListeZuAbweichungMassnahme);
            }
            if (Dt_AbwMassnahmenNachweismethode != null) doAbwMassnahmenNachweismethode.Update(Dt_AbwMassnahmenNachweismethode);

            if (Dt_KonZertSammelAuftragLeitfadenReihung != null) doRootData.Update(Dt_KonZertSammelAuftragLeitfadenReihung);

            // Speichern der Customfields
            if (DtKontrolleChecklisteCustomFieldResultSet != null)
            {
                doCustom.Update(DtKontrolleChecklisteCustomFieldResultSet);
            }

            // trigger Update
            foreach (var erg in errResults)
            {
                getDataAccessObject(erg.Item1, true).Update(erg.Item2);
            }

            // wenn noch eine Massnahme ediert wird, dann muss die Masssnahme neu eingelesen werden
            // da MergeGruppen beim Editieren auseinanderSplitten können
            // und das auch in der Visualisierung berücksichtigt werden muss
            if (MassnahmeNode != null)
            {
                // Rereads the shown node from its tree's checklist table starting at EintragIndex
                // minus Count and re-sorts the whole measure table with its sort string and
                // column; without a shown node the order by item, JaNein descending and Sort from
                // LoadMassnahmen is used.
                var tree = MassnahmeNode.Tree;
                MassnahmeNode.ReadKCLData(tree.DictKCL, KontrollModus, MassnahmeNode.EintragIndex - MassnahmeNode.Count, ChecklisteColunmMappings.GetColumnMappings(KontrollModus, tree.Data, tree.DictKCL.DtKCL));
                ChecklistenDaten.SortMassnahmen(
                    Dt_KontrolleCheckListeZuAbweichungMassnahme.Select("",
                    MassnahmeNode.DataManager.GetSortString()), MassnahmeNode.DataManager.GetSortCol());
            }
            else if (Dt_KontrolleCheckListeZuAbweichungMassnahme != null)
            {
                ChecklistenDaten.SortMassnahmen(Dt_KontrolleCheckListeZuAbweichungMassnahme.Select("", "FK_Kontrollecheckliste, JaNein Desc, Sort"), "Sort");
            }

            LastSaveTime = DateTime.Now;
        }

        //Speichert für den Nachtraglichen Abschluss der selben KontrollsammelID
        void IDataLib.Update()
        {
            // The interface save always marks the checklist as edited and runs the full
            // calculation, since isAutoSave stays false.
            Update(null, true);
        }

        public void UpdateBerechnungsArten()
        {
            // Saves once in the current mode when any Kontrolle row has a checklist calculation
            // type greater than 0. For the three modes in the switch it then calls
            // SetKontrollModus with the mode given per case (a different mode clears and reloads
            // all data), rebuilds the unordered tree and saves again.
            var copyKontrolle = getDataAccessObject(_Kontrolle).GetDaten(new string[] { null, this.PK_KonZertSammelAuftrag.ToString(), ((int)this.KontrollModus).ToString() });

            try
            {
                //Gibt es Checklisten mit Berechnungsart?
                if (copyKontrolle.Select("FK_ChecklistenBerechungsart is not null and FK_ChecklistenBerechungsart > 0").Length > 0)
                {
                    var navtree = GetDaten_KontrolleLeitfaden();
                    //speichern wegen den "neuen" Checklisten
                    Update(null, false, false);

                    switch (KontrollModus)
                    {
                        case KontrollModusEnum.KN_Modus_KO:
                            this.SetKontrollModus(KontrollModusEnum.KN_Modus);
                            navtree = GetDaten_KontrolleLeitfaden();
                            Update(null, false, false);
                            break;
                        case KontrollModusEnum.KN_ModusFinal_ZU_SA_KO:
                            this.SetKontrollModus(KontrollModusEnum.KN_ModusFinal_ZU_SA);
                            navtree = GetDaten_KontrolleLeitfaden();
                            Update(null, false, false);
                            break;
                        case KontrollModusEnum.KN_Modus_SixPack:
                            this.SetKontrollModus(KontrollModusEnum.KN_Modus_SixPack);
                            navtree = GetDaten_KontrolleLeitfaden();
                            Update(null, false, false);
                            break;
                    }
                }
            }
            finally
            {
                // The copy is used only for the check and is disposed even when a save throws.
                if (copyKontrolle != null)
                    copyKontrolle.Dispose();
            }


        }


        #region Checkliste Reset

        //Setzt unter Angabe von Primarrykeys das angegebene Ergebnislevel e-rt
        public void ResetChecklist(List<Guid> KontrolleChecklisteList, int FK_KontrollModus)
        {
            // Registers the ids through PreparePrintJob, passes the job id with mode and current
            // user to eCert_ChecklisteReset@Upd, then calls CleanUpPrintJob; loaded tables and
            // trees are not refreshed here.
            int PrintJobID = PreparePrintJob(KontrolleChecklisteList);
            ExecuteProcedurNonQuery("eCert_ChecklisteReset@Upd", "", new IDataAccessLayerBase.ProzedurParameter[]{
                new IDataAccessLayerBase.ProzedurParameter("@PrintJobId", PrintJobID),
                new IDataAccessLayerBase.ProzedurParameter("@FK_KontrollModus",FK_KontrollModus),
                new IDataAccessLayerBase.ProzedurParameter("@FK_User",Midetec.eCLib.User.PK_Person)
            }, Midetec.eCLib.User.Sprache);
            CleanUpPrintJob(PrintJobID, 10);
        }


        #endregion

        #region  IErfGradBerechnValues Member
        /// <summary>
        /// The getters of this interface return the loaded tables themselves, not copies.
        /// </summary>
        Guid IErfGradBerechnValues.PK_KonZertSammelAuftrag
        {
            get { return this.PK_KonZertSammelAuftrag; }
        }

        System.Data.DataSet IErfGradBerechnValues.DsDaten
        {
            get { return DsDaten; }
        }

        DataTable IErfGradBerechnValues.GetKontrolle()
        {
            return DtKontrolle;
        }

        DataTable IErfGradBerechnValues.GetKontrolleCheckliste()
        {
            return Dt_KontrolleCheckListe;
        }

        DataTable IErfGradBerechnValues.GetKontrolleChecklisteErgebnisse()
        {
            return Dt_KontrolleChecklisteAntworten;
        }

        DataTable IErfGradBerechnValues.GetSanktionsStufe()
        {
            return HilSanktionsStufe;
        }

        DataTable IErfGradBerechnValues.GetKontrollErgebnisZuKontrolle()
        {
            return Dt_KontrollergebnisZuKontrolle;
        }

        /// <summary>
        /// Goes through the lazy measure loader, so requested items are fetched if not yet loaded.
        /// </summary>
        DataTable IErfGradBerechnValues.GetAbweichungMassnahme(Guid[] pk_KontrolleCheckliste)
        {
            return GetKontrolleCheckListeZuAbweichungMassnahme(pk_KontrolleCheckliste);
        }

        DataTable IErfGradBerechnValues.GetKonZertPrioritaeten()
        {
            return Dt_KonZertPrioritaeten;
        }

        /// <summary>
        /// Each calculation table is loaded once under its own name and registered with
        /// RegisterAutoSetPK; later calls return the stored table. The KO and ZE pairs below load
        /// from one source with 0 or 1 as second parameter.
        /// </summary>
        DataTable IErfGradBerechnValues.GetErfGradGlobalGap()
        {
            DataTable dt = DsDaten.Tables["ErfGradGlobalGap"];
            if (dt == null)
            {
                dt = addDsTable("ErfGradGlobalGapCalc", "ErfGradGlobalGap", true, false, new string[] { this.PK_KonZertSammelAuftrag.ToString() });
                RegisterAutoSetPK(dt);
            }
            return dt;
        }

        DataTable IErfGradBerechnValues.GetErfGradGlobalGapKo()
        {
            DataTable dt = DsDaten.Tables["ErfGradGlobalGapKo"];
            if (dt == null)
            {
                dt = addDsTable("ErfGradGlobalGapKoCalc", "ErfGradGlobalGapKo", true, false, new string[] { this.PK_KonZertSammelAuftrag.ToString() });
                RegisterAutoSetPK(dt);
            }
            return dt;
        }

        /// <summary>
        /// Returns the same table as the ...Ko getter above it.
        /// </summary>
        DataTable IErfGradBerechnValues.GetErfGradGRASPKO()
        {
            return (this as IErfGradBerechnValues).GetErfGradGlobalGapKo();
        }

        DataTable IErfGradBerechnValues.GetErfGradTNC()
        {
            DataTable dt = DsDaten.Tables["ErfGradTNC"];
            if (dt == null)
            {
                dt = addDsTable("ErfGradTNCCalc", "ErfGradTNC", true, false, new string[] {
                                                                          this.PK_KonZertSammelAuftrag.ToString()});
                RegisterAutoSetPK(dt);
            }
            return dt;

        }

        DataTable IErfGradBerechnValues.GetErfGradTNCKo()
        {
            DataTable dt = DsDaten.Tables["ErfGradTNCKo"];
            if (dt == null)
            {
                dt = addDsTable("ErfGradTNCKoCalc", "ErfGradTNCKo", true, false, new string[] {
                                                                          this.PK_KonZertSammelAuftrag.ToString()});
                RegisterAutoSetPK(dt);
            }
            return dt;
        }

        DataTable IErfGradBerechnValues.GetErfGradBRC()
        {
            DataTable dt = DsDaten.Tables["ErfGradBRC"];
            if (dt == null)
            {
                dt = addDsTable("ErfGradBRC", "ErfGradBRC", true, false, new string[] {
                    this.PK_KonZertSammelAuftrag.ToString()});
                RegisterAutoSetPK(dt);
            }
            return dt;
        }

        DataTable IErfGradBerechnValues.GetErfGradFoodAliance()
        {
            DataTable dt = DsDaten.Tables["ErfGradFoodAliance"];
            if (dt == null)
            {
                dt = addDsTable("ErfGradFoodAliance", "ErfGradFoodAliance", true, false, new string[] {
                    this.PK_KonZertSammelAuftrag.ToString()});
                RegisterAutoSetPK(dt);
            }
            return dt;
        }

        DataTable IErfGradBerechnValues.GetIFS_Rating_KO()
        {
            DataTable dt = DsDaten.Tables["IFS_Rating_KO"];
            if (dt == null)
            {
                dt = addDsTable("IFS_Rating", "IFS_Rating_KO", true, false, new string[] {
                    this.PK_KonZertSammelAuftrag.ToString(), 0.ToString()});
                RegisterAutoSetPK(dt);
            }
            return dt;
        }

        DataTable IErfGradBerechnValues.GetIFS_Rating_ZE()
        {
            DataTable dt = DsDaten.Tables["IFS_Rating_ZE"];
            if (dt == null)
            {
                dt = addDsTable("IFS_Rating", "IFS_Rating_ZE", true, false, new string[] {
                    this.PK_KonZertSammelAuftrag.ToString(), 1.ToString()});
                RegisterAutoSetPK(dt);
            }
            return dt;
        }

        DataTable IErfGradBerechnValues.GetSyrivo_Score_KO()
        {
            DataTable dt = DsDaten.Tables["Syrivo_Score_KO"];
            if (dt == null)
            {
                dt = addDsTable("Syrivo_Score", "Syrivo_Score_KO", true, false, new string[] {
                    this.PK_KonZertSammelAuftrag.ToString(), 0.ToString()});
                RegisterAutoSetPK(dt);
            }
            return dt;
        }

        DataTable IErfGradBerechnValues.GetSyrivo_Score_ZE()
        {
            DataTable dt = DsDaten.Tables["Syrivo_Score_ZE"];
            if (dt == null)
            {
                dt = addDsTable("Syrivo_Score", "Syrivo_Score_ZE", true, false, new string[] {
                    this.PK_KonZertSammelAuftrag.ToString(), 1.ToString()});
                RegisterAutoSetPK(dt);
            }
            return dt;
        }

        /// <summary>
        /// Loads criteria types when the table is missing or has no row for this guide; otherwise
        /// the existing table is returned unchanged.
        /// </summary>
        DataTable IErfGradBerechnValues.GetKriterienArt(Guid fk_Leitfaden)
        {
            DataTable dt = DsDaten.Tables["Kriterienart"];
            if (dt == null ||
                (dt.Select(string.Format("FK_Leitfaden = '{0}'", fk_Leitfaden)).Length == 0))
                dt = addDsTable("Kriterienart", "Kriterienart", true, true, new string[] { fk_Leitfaden.ToString() });
            return dt;
        }

        /// <summary>
        /// Same rule as GetKriterienArt, keyed by FK_KonZertDienstleistung.
        /// </summary>
        DataTable IErfGradBerechnValues.GetKonZertErgebnisseJeKDL(Guid fk_KDL)
        {
            DataTable dt = DsDaten.Tables["KonZertErgebnisseZuKDL"];
            if (dt == null ||
                (dt.Select(string.Format("FK_KonZertDienstleistung = '{0}'", fk_KDL)).Length == 0))
                dt = addDsTable("KonZertErgebnisseZuKDL", "KonZertErgebnisseZuKDL", true, true, new string[] { fk_KDL.ToString() });
            return dt;
        }


        #endregion

        #region IWizardLogik Member

        void IWizardLogik.LoadData(Guid pk_Wizard, Guid fk_Objekt)
        {
        }

        /// <summary>
        /// Saves only when a display tree exists, after writing its edits into the checklist table;
        /// it reports success in every case.
        /// </summary>
        bool IWizardLogik.SaveData(WizardItem item)
        {
            if (KontrolleChecklisteTree != null)
            {
                //Änderungen vom alten Tree in Quell Tabelle schreiben
                KontrolleChecklisteTree.WriteKCLData(KontrollModus, KontFertig());
                Update(null, false);
            }
            return true;
        }

        #endregion

        #region Web Baum
        //wird für Detailschutz auf eine und mehrfachauswahl benötigt
        public bool isDetailProtected { get; set; }

        #endregion

        #region Klon Funktionalität
        /// <summary>
        /// für das Sammeldetail, um an dem Client ein "klon" der Sammelauftragsdaten zu behalten
        /// falls abgebrochen werden soll.
        /// </summary>
        public KonZertCheckliste clone(KonZertCheckliste clone)
        {
            // Makes this instance a working copy: copyMembers puts clone's member references into
            // this instance, so FilterData and the loadedKCL lists are then the same objects in
            // both. The data sets are copied with Kontrolle.CopyDataSet and clone is kept for
            // cloneBackAgain; returns this.
            copyMembers(clone, this);

            Kontrolle.CopyDataSet(clone.DsDaten, DsDaten, true);

            // The tree cache is emptied and only the tree for FilterData.CurrentTreeKey is
            // rebuilt; Guid.Empty or the order key means the unordered tree.
            NavTrees.Clear();
            if (FilterData.CurrentTreeKey == Guid.Empty || FilterData.CurrentTreeKey == PK_KonZertSammelAuftrag)
                GetDaten_KontrolleLeitfaden();
            else
                getDaten_KontrolleLeitfadenReihung(FilterData.CurrentTreeKey);
            MassnahmeNode = null;    
            klon = clone;
            return this;
        }

        /// <summary>
        /// Instance passed to clone; cloneBackAgain works with it and does nothing while it is
        /// null.
        /// </summary>
        private KonZertCheckliste klon = null;

        /// <summary>
        /// für das Sammeldetail, um an dem Client ein "klon" der Sammelauftragsdaten zu behalten
        /// falls abgebrochen werden soll.
        /// </summary>
        public void cloneBackAgain()
        {
            // Copies this instance's members into the kept instance and passes only the
            // cloneTables to CopyDataSet.
            if (klon != null)
            {
                copyMembers(this, klon);
                Kontrolle.CopyDataSet(DsDaten, klon.DsDaten, false, cloneTables);
            }
        }
        /// <summary>
        /// Copies the listed members from src to dest by reference; KontrollModus, NavTrees,
        /// MassnahmeNode and the settings other than FragenWennMassnahmenVorhandenSind are not
        /// copied.
        /// </summary>
        private static void copyMembers(KonZertCheckliste src, KonZertCheckliste dest)
        {
            dest.isDetailProtected = src.isDetailProtected;
            dest.PK_KonZertSammelAuftrag = src.PK_KonZertSammelAuftrag;
            dest.FragenWennMassnahmenVorhandenSind = src.FragenWennMassnahmenVorhandenSind;
            dest.isReadOnly = src.isReadOnly;
            dest.Modus = src.Modus;

            dest.FilterData = src.FilterData;
            dest.KontrolleChecklisteTree = src.KontrolleChecklisteTree;

            dest.loadedKCL_UM = src.loadedKCL_UM;
            dest.loadedKCL_Massnahmen = src.loadedKCL_Massnahmen;
            dest.loadedKCL_MassnahmenReihung = src.loadedKCL_MassnahmenReihung;
            dest.loadedKCL_Massnahmen_CM = src.loadedKCL_Massnahmen_CM;

            dest.BegrChecker = src.BegrChecker;
        }
        public void copyFromSammel(Einstiegsseite sammelEinstiegsseite)
        {
        }

        /// <summary>
        /// Wird für kontrollwechsel benutzt
        /// </summary>
        /// <param name="massnahmenRow"></param>
        /// <param name="fristRow"></param>
        public void ImportFristData(DataRow massnahmenRow, DataRow fristRow)
        {
            // Copies deadline fields into a measure row; some names differ between the rows
            // (Anmerkung → AnmerkungM, FristVerantwortlich → FK_Funktion, MassnahmenBegruendung →
            // Begruendung). A null Wiederholung becomes false and JaNein is always set to true.
            massnahmenRow["Wiederholung"] = fristRow["Wiederholung"];
            if (massnahmenRow["Wiederholung"] == DBNull.Value)
                massnahmenRow["Wiederholung"] = false;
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
            massnahmenRow["Frist"] = fristRow["Frist"];
            massnahmenRow["ZeitEinheit"] = fristRow["Zeiteinheit"];
            // With a reference point (FK_FristVon not 0) the start date is recomputed from the
            // matching FK_WfSchritt row through GetFristVonDatum, which gives today when none
            // matches; without one it is cleared. If the reference-point table is not loaded, the
            // copied FristVonDatum stays.
            if (ConvertEx.ToInt32(fristRow["FK_FristVon"]) != 0)
            {
                DataTable dt = HilFristBezugZeitpunktCmb;
                if (dt != null)
                {
                    var fristBezugRows = dt.Select(string.Format("FK_WfSchritt = '{0}'", fristRow["FK_FristVon"]));
                    massnahmenRow["FristVonDatum"] = GetFristVonDatum(fristBezugRows.Length > 0 ? fristBezugRows[0] : null, massnahmenRow);
                }
            }
            else
            {
                massnahmenRow["FristVonDatum"] = DBNull.Value;
            }
        }

        #region nicht mehr editierbare bereichsdaten müssen vom Client/Server übertragen werden

        /// <summary>
        /// Writes the web filter into the header row so Update saves it: result ids joined by
        /// commas, search text and the custom-bool flag, each only when different. Empty result
        /// lists and empty search text are not written, so they never clear a stored value.
        /// </summary>
        public void RestoreFilterDataWeb(ValnoVio.Shared.Checkliste.KonZertChecklisteFilterData filter)
        {
            //Zugrifsfehler
            if (Dt_KonZertSammelAuftragLeitfadenReihung == null) return;
            // Needs exactly one header row; otherwise nothing is written.
            if (Dt_KonZertSammelAuftragLeitfadenReihung.Rows.Count != 1) return;

            string ergebnisse = "";
            if (filter.FK_KontrollErgebnis.Count > 0)
                ergebnisse = string.Join(",", filter.FK_KontrollErgebnis);

            if (!string.IsNullOrEmpty(ergebnisse)
                && Dt_KonZertSammelAuftragLeitfadenReihung.FieldWithCheck<string>("Ergebnis", 0, "") != ergebnisse)
                Dt_KonZertSammelAuftragLeitfadenReihung.Rows[0].SetFieldI("Ergebnis", ergebnisse);

            if (!string.IsNullOrEmpty(filter.FilterText)
                && Dt_KonZertSammelAuftragLeitfadenReihung.FieldWithCheck<string>("SearchText", 0, "") != filter.FilterText)
                Dt_KonZertSammelAuftragLeitfadenReihung.Rows[0].SetFieldI("SearchText", filter.FilterText);

            if (Dt_KonZertSammelAuftragLeitfadenReihung.FieldWithCheck<bool>("ShowCustomBoolValueResults", 0, false) != filter.ShowCustomBoolValueResults)
                Dt_KonZertSammelAuftragLeitfadenReihung.Rows[0].SetFieldI("ShowCustomBoolValueResults", filter.ShowCustomBoolValueResults);


        }


        /// <summary>
        /// Without an ordering it returns the first non-empty CustomBoolValueName of an enabled
        /// Kontrolle row; if none is non-empty, the value of the last enabled row read, or "" when
        /// no row is enabled. With an ordering it returns that ordering's name, or null when the
        /// ordering list or row is missing.
        /// </summary>
        public string GetCustomBoolValueText()
        {
            var tmp = FilterData.FK_LeitfadenReihung;
            string result = "";
            if (tmp == Guid.Empty)
            {
                foreach (DataRow dr in DtKontrolle.Rows)
                {
                    if (dr.FieldI<bool>("CustomBoolValueEnabled", false))
                    {
                        result = dr.FieldI<string>("CustomBoolValueName", null);
                        if (!string.IsNullOrEmpty(result))
                        {
                            break;

                        }
                    }
                }
            }
            else
            {
                if (!Daten.Tables.Contains("hilLeitfadenReihungZuCheckliste")) return null;


                var hilLeitfadenReihungZuCheckliste = Daten.Tables["hilLeitfadenReihungZuCheckliste"];

                var row = hilLeitfadenReihungZuCheckliste.Rows.Find(tmp);
                if (row == null) return null;

                result = row.FieldI<string>("CustomBoolValueName", null);
            }
            return result;
        }

        /// <summary>
        /// Gathers the node and its children with CustomBoolValueEnabled, plus each child's
        /// dependent nodes that have it; the display tree must be set and contain pkTree.
        /// </summary>
        public List<KontrolleNavTreeNode> GetCustomBoolNodesForPkTree(Guid pkTree)
        {
            var tree = this.KontrolleChecklisteTree;
            var node = tree.find(pkTree);
            var children = node.GetAllChildren();
            var result = new List<KontrolleNavTreeNode>();

            if (node.CustomBoolValueEnabled) result.Add(node);
            foreach (var child in children)
            {
                if (child.CustomBoolValueEnabled) result.Add(child);

                foreach (var sub in child.GetAllAbhaengige())
                {
                    if (sub.CustomBoolValueEnabled) result.Add(sub);
                }
            }

            return result;

        }

        /// <summary>
        /// Sets ValueBool only on enabled nodes but writes every node back to its tree's checklist
        /// table; the returned ids include nodes that are not enabled. ToList enumerates the whole
        /// result of WriteKCLData.
        /// </summary>
        public List<string> UpdateCustomBoolNodes(List<KontrolleNavTreeNode> nodes, bool valueBoolean)
        {
            var modifiedRows = new List<string>();
            foreach (var node in nodes)
            {
                modifiedRows.Add(node.PK_Tree.ToString());
                if (node.CustomBoolValueEnabled)
                {
                    node.ValueBool = valueBoolean;
                }
                var aChanged = node.WriteKCLData(node.Tree.DictKCL, KontrollModus, KontFertig()).ToList();
            }
            return modifiedRows;
        }
    }
    #endregion

    #endregion

    #endregion
}
