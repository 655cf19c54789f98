/*
 * Manages deadline and sanction records held as rows of a DataSet, together with the lookup data,
 * history and lock rows that go with them. GetMetaDaten fills a metadata DataSet that every
 * instance shares, because it lives in a static field. GetDaten reads the filter state in SF_Data,
 * picks a procedure adapter by grid type and either replaces the main table or refreshes only
 * selected keys inside it. The current record is the first row of the main table's DefaultView,
 * which setDefaultViewFilter narrows to one key; the property getters, UnlockCurrent and
 * Update(bool, bool) all read that row. Edits made by AddFrist, the mass setters, the deadline
 * calculations and ApplyTemplateData stay in memory until Update saves them and accepts all
 * changes. Record locks are rows in a separate table that is marked with a local flag and saved at
 * once.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Linq;

using ValnoVio.eCInterfaces;
using ValnoVio.eCInterfaces.Checkliste;
using Midetec.eCLib.ProzedurAdapter;
using Midetec.eCLib.Filters;
using IDataAccessLayerBase;
using BusinessLayerBase;
using DataAccessLayerBase;
using Midetec.Core.Data;
using System.Runtime.CompilerServices;
using System.IO.Compression;
using Midetec.Core;

namespace Midetec.eCLib
{
    /// <summary>
    /// Verwaltung der Sanktionen und Friesten
    /// </summary>
    public class SanktionUndFristenManagement : eCDataLib, IDataLib, IAktionAusfuehenDataProvider
    {
        #region constants

        /// <summary>
        /// MDT-Element für FMInfoCombo mit Status-Icons
        /// </summary>
        public const string FMChangeStatusIcon = "FMChangeStatusIcon";

        /// <summary>
        /// Bezeichnung der Kontrollarten
        /// </summary>
        public const string _SankionUndFristenManagementKontrollArten = "SankionUndFristenManagementKontrollArten";

        /// <summary>
        /// Name des TabellenNames für FristenManagement
        /// </summary>
        public const string SuFMgmt = "SanktionUndFristenManagement";

        #endregion

        #region properties

        /// <summary>
        /// Outside Sanktionen und Fristen
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        public bool HideDeleteButton
        {
            // DefaultValueAttribute only informs designers and serializers; the auto-property
            // starts as false because that is the default for bool, not because of the attribute.
            get;
            set;
        }

        /// <summary>
        /// Legt fest, ob FMMaster oder FMChildClient aktiv ist
        /// </summary>
        public bool FMMasterCLMode
        {
            // Stored as an extended property of the metadata DataSet rather than in a field, so it
            // travels with that DataSet. When the key has never been written the mode counts as
            // master (true); GetMetaDaten writes it from a setting.
            get { return !DsMetaDaten.ExtendedProperties.Contains("MasterCode") || (bool)DsMetaDaten.ExtendedProperties["MasterCode"]; }
            private set { DsMetaDaten.ExtendedProperties["MasterCode"] = value; }
        }
        public enum ChecklistModus
        {
            Master_CL = 3054778,
            Child_CL = 3054779
        }

        /// <summary>
        /// holt die Daten für die Riesten
        /// </summary>
        public DataSet DsHistory
        {
            // Holds the workflow history built by BuildWFHistory; that method reuses and clears
            // this DataSet instead of replacing it, so callers holding a reference see the new
            // rows.
            get { return _dsHistory; }
            set
            {
                _dsHistory = value;
            }
        }

        /// <summary>
        /// check whether sanktionen oder fristen
        /// </summary>
        public FristenKategorie FristKategorie
        {
            get
            {
                // Depends on the current view row; returns NotSet until setDefaultViewFilter or a
                // load has put at least one row into the view. The unboxing cast works only while
                // the column holds Int32 values and throws on DBNull.
                DataRow dr = getCurrentRow();
                if (dr != null)
                {
                    return (FristenKategorie)dr["FK_FristenKategorie"];      // Interger-Wert
                }
                return FristenKategorie.NotSet;
            }
        }

        public bool ParentCluster
        {
            get
            {
                // Unboxes the column straight to bool, so the current row must carry a non-null
                // ParentCluster value or the getter throws InvalidCastException.
                DataRow dr = getCurrentRow();
                if (dr != null)
                {
                    return (bool)dr["ParentCluster"];
                }
                return false;
            }
        }

        public bool ReadonlyKzaCheckedout
        {
            get
            {
                // True when the current row references a checked-out KZA; false when the key is
                // null or when there is no current row.
                var dr = getCurrentRow();
                if (dr != null)
                {
                    return !dr.IsNull("FK_KzaCheckedOut");
                }
                else return false;
            }
        }

        /// <summary>
        /// check whether workflow in effect
        /// </summary>
        public bool WithWorkflow
        {
            get
            {
                // Reads CM_WorkFlows, which only exists after GetMetaDaten has run; any row in it
                // counts as workflow being active.
                return DsMeta.Tables["CM_WorkFlows"].Rows.Count > 0;
            }
        }

        /// <summary>
        /// holt die FK_WfInstanz
        /// </summary>
        public Guid FK_WfInstanz
        {
            get
            {
                DataRow dr = getCurrentRow();
                if (dr != null)
                {
                    // Returns Guid.Empty when there is no current row; the null handling of the
                    // column itself is left to FieldI.
                    return dr.FieldI<Guid>("FK_WfInstanz");
                }
                return Guid.Empty;
            }
        }

        /// <summary>
        /// holt den Typ der Frist
        /// </summary>
        public FristenTyp FristTyp
        {
            get
            {
                DataRow dr = getCurrentRow();
                if (dr != null)
                {
                    // Derives a missing type from the keys in a fixed order and writes it back
                    // into the row, so reading this getter can turn an Unchanged row into
                    // Modified. An audit project wins first; a KZA without FK_ID gives Inspection;
                    // any FK_ID gives Checklist; otherwise Person. Example: FK_AuditProject null,
                    // FK_Konzertsammelauftrag set, FK_ID set gives Checklist.
                    if (dr["FK_FristenTyp"].IsNull())
                    {
                        if(dr["FK_AuditProject"].IsNotNull())
                        {
                            dr["FK_FristenTyp"] = (int)FristenTyp.AuditProject;
                        }
                        else if (dr["FK_Konzertsammelauftrag"].IsNotNull() && dr["FK_ID"].IsNull())
                        {
                            dr["FK_FristenTyp"] = (int)FristenTyp.Inspection;
                        }
                        else if (dr["FK_ID"].IsNotNull())
                        {
                            dr["FK_FristenTyp"] = (int)FristenTyp.Checklist;
                        }
                        else
                        {
                            dr["FK_FristenTyp"] = (int)FristenTyp.Person;
                        }
                    }
                    int val = dr.FieldI<int>("FK_FristenTyp");      // Interger-Wert
                    // Enum.Parse accepts any integer string, so a stored value outside the
                    // declared members comes back as that raw number instead of failing.
                    return (FristenTyp)Enum.Parse(typeof(FristenTyp), val.ToString());

                }
                return FristenTyp.NotSet;
            }
        }

        /// <summary>
        /// Chooses a filter template name from the grid type. A hidden filter area always yields
        /// the no-filter template; only Person, Infoportal and Workflow have their own templates,
        /// every other grid type falls back to no-filter. Example: gridArt Workflow with the area
        /// visible returns the Workflow template.
        /// </summary>
        public string GetFilterTemplate(GridArtEnum gridArt, bool filterAreaVisible = true)
        {
            if (!filterAreaVisible)
                return "DeadlineManagementDontFilter";

            if (gridArt == GridArtEnum.Person)
            {
                return "DeadlineManagementPerson";
            }
            else if (gridArt == GridArtEnum.Infoportal)
            {
                return "DeadlineManagementInfoPortal";
            }
            else if (gridArt == GridArtEnum.Workflow)
            {
                return "DeadlineManagementWorkflow";
            }
            else return "DeadlineManagementDontFilter";
        }

        #endregion

        #region fields

        /// <summary>
        /// Category given to the constructor; GetClone4Detail passes it on so the clone is built
        /// with the same category.
        /// </summary>
        private FristenKategorie _FristenKategorie = FristenKategorie.Abweichung;

        private Dictionary<Guid, bool> Dict_CheckPersonHatFristenrelevanteVerknuepfungen = new Dictionary<Guid, bool>();

        /// <summary>
        /// Schema for this table is cloned from the history table on the first BuildWFHistory call
        /// and reused afterwards.
        /// </summary>
        private DataTable _dtWFHist = null;

        private DataSet _dsHistory = null;

        /// <summary>
        /// Created lazily in setDefaultViewFilter, and only in the web application when a record
        /// has pending data; Update writes through it only when it exists.
        /// </summary>
        private FristenManagementPending objPending;

        /// <summary>
        /// Visibility and rights information, reloaded in GetMetaDaten and in setDefaultViewFilter;
        /// HasPendingData is read from it.
        /// </summary>
        public readonly FristenManagementVisibilityInfo vInfo = new FristenManagementVisibilityInfo();

        #endregion

        #region ctor
        /// <summary>
        /// Ctor
        /// </summary>
        public SanktionUndFristenManagement(FristenKategorie fristKat = FristenKategorie.Abweichung)
        {
            // Builds the filter state from the logged-in user: configured season, user person and
            // client, no KZA, KontrollModus NotSet, menu 0, Infoportal grid and TimeStatus.Alle.
            // FMMasterCLMode is read at this point, so it reflects whatever the shared metadata
            // holds right now.
            SF_Data = new SanktionUndFristData(Midetec.eCLib.User.FK_KonzertSaisonGuid.ToString(), Midetec.eCLib.User.PK_Person, null, KontrollModusEnum.NotSet, FMMasterCLMode, Midetec.eCLib.User.FK_Client, 0, GridArtEnum.Infoportal, TimeStatus.Alle, fristKat);
            _FristenKategorie = fristKat;
        }

        /// <summary>
        /// Ctor fuer InLine-Einstieg
        /// </summary>
        /// <param name="fk_KonZertSaison"></param>
        /// <param name="pk_Person"></param>
        /// <param name="pk_KonZertSammelauftrag"></param>
        public SanktionUndFristenManagement(string fk_KonZertSaison, string pk_Person, string pk_KonZertSammelauftrag, KontrollModusEnum kontrollModus,
                                            FristenKategorie fristKat = FristenKategorie.Abweichung, int fkMenue = 0, GridArtEnum gridArt = GridArtEnum.Infoportal, TimeStatus timestatus = TimeStatus.Alle)
        {
            // Entry point with explicit season, person and KZA given as strings; the client still
            // comes from the logged-in user.
            SF_Data = new SanktionUndFristData(fk_KonZertSaison, pk_Person, pk_KonZertSammelauftrag, kontrollModus, FMMasterCLMode, Midetec.eCLib.User.FK_Client, fkMenue, gridArt, timestatus, fristKat);
            _FristenKategorie = fristKat;
        }
        #endregion

        #region public Methods

        /// <summary>
        /// Liefert einen identischen Datensatz ohne Aktionen
        /// </summary>
        public SanktionUndFristenManagement GetClone4Detail(Guid pk_Fristenmanagement)
        {
            // The clone shares this instance's SF_Data object, not a copy, so filter changes made
            // through either instance are seen by both. DsDaten is merged row by row into the
            // clone's own DataSet.
            var suFMgmnt = new SanktionUndFristenManagement(_FristenKategorie);
            suFMgmnt.SF_Data = SF_Data;
            suFMgmnt.DsDaten.Merge(DsDaten);
            return suFMgmnt;
        }

        /// <summary>
        /// The backing field is static, so metadata loaded by one instance is what every other
        /// instance of this class reads, including clones.
        /// </summary>
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        static DataSet _dsMeta;

        /// <summary>
        /// holt die MD-Daten
        /// </summary>
        public override void GetMetaDaten()
        {
            // Replaces the shared metadata with a freshly built DataSet; the lookup tables and
            // combos used by the filters, CSS marking and defaults are all loaded here. Call this
            // before anything that reads DsMeta or DsMetaDaten tables.
            DataSet dsMeta = DsMeta = new DataSet();

            //Info für Ampeln in der Combo
            dsMeta.Tables.Add(GetHilfsDaten("FMInfo1", true, StDeletedRow.Show));
            dsMeta.Tables.Add(GetHilfsDaten("FMInfo2", true, StDeletedRow.Show));
            dsMeta.Tables.Add(GetHilfsDaten("FMInfo3", true, StDeletedRow.Show));
            dsMeta.Tables.Add(GetHilfsDaten("FristStatus", true, StDeletedRow.Show));

            dsMeta.Tables.Add(GetHilfsDaten("Massnahmenstatus", true, StDeletedRow.Show));
            dsMeta.Tables.Add(GetHilfsDaten("CARIssue", true, StDeletedRow.Show));
            dsMeta.Tables.Add(GetHilfsDaten("CARCategory", true, StDeletedRow.Show));
            dsMeta.Tables.Add(GetHilfsDaten("Kriterienart", true, StDeletedRow.Show));

            dsMeta.Tables.Add(GetHilfsDaten("FristenCopyFields", StDeletedRow.Hide));
            dsMeta.Tables.Add(GetHilfsDaten("Fristart", true, StDeletedRow.Show));
            dsMeta.Tables.Add(GetHilfsDaten("Fristentyp", true, StDeletedRow.Show));
            dsMeta.Tables.Add(GetHilfsDaten("AbweichungKategorie", true, StDeletedRow.Show));
            dsMeta.Tables.Add(GetHilfsDaten("Kontrollergebnis", true, StDeletedRow.Show));

            DataTable dtZeitEinheit = GetHilfsDatenText("ZeitEinheit", true);
            // A primary key on the first column allows lookups of a time unit by its key.
            dtZeitEinheit.PrimaryKey = new DataColumn[] { dtZeitEinheit.Columns[0] };
            dsMeta.Tables.Add(dtZeitEinheit);

            // Workflow steps are loaded with an empty two-element parameter array and then get a
            // nothing-selected row for combo use.
            var da = getDataAccessObject("WorkFlowSchrittLoc");
            DataTable dt = da.GetDaten(new string[2]);
            InsertRowForNothingSelected(dt);
            dt.TableName = "hilWfSchrittCmb";
            dsMeta.Tables.Add(dt);

            dsMeta.Tables.Add(GetAlleKonZertDienstleistungen("KonZertDienstleistungen", false, true));

            dsMeta.Tables.Add(GetKonZertSaison("KonZertSaisonen", false, true));

            dsMeta.Tables.Add(GetHilfsDaten("Kontrollbegleitung", StDeletedRow.Show));

            var tb = GetHilfsDaten("FMStatusIcon", StDeletedRow.Show);
            // The default view hides negative Reihung values and deleted entries; checkWebPostfix
            // reads the Rows collection instead, so it still sees deleted entries.
            tb.DefaultView.RowFilter = "Reihung > -1 and Del = 0";
            dsMeta.Tables.Add(tb);

            dsMeta.Tables.Add(GetHilfsDaten("MasterCLFMModus", StDeletedRow.Show));

            dsMeta.Tables.Add(GetHilfsDaten("ActivityLogActivity", StDeletedRow.Show));
            dsMeta.Tables.Add(GetHilfsDaten("ActivityLogStep", StDeletedRow.Show));

            var daSSM = getDataAccessObject("SanktionsstufenModell");
            var dtSSM = daSSM.GetDaten();

            InsertRowForNothingSelected(dtSSM);
            dtSSM.TableName = "hilSanktionsstufenModell";
            dsMeta.Tables.Add(dtSSM);

            dsMeta.Tables.Add(GetHilfsDatenLeer("ErfuellungsnachweisStatus", StDeletedRow.Show));

            dsMeta.Tables.Add(GetAlleKonZertSaisonen("Konzertsaison", false));

            var daSSTF = getDataAccessObject("SanktionsStufe");
            var dtSSTF = daSSTF.GetDaten();
            dtSSTF.TableName = "hilSanktionsstufe";
            InsertRowForNothingSelected(dtSSTF);
            dsMeta.Tables.Add(dtSSTF);

            var daVK = getDataAccessObject("VerantwortlichkeitenMitHauptVerantw");
            var dtVK = daVK.GetDaten();
            dtVK.TableName = "hilVerantwortlichkeit";
            InsertRowForNothingSelected(dtVK);
            dsMeta.Tables.Add(dtVK);

            DsMeta.Tables.Add(FillDatenTable("CM_WorkFlows"));

            dsMeta.Tables.Add(GetHilfsDaten("KontrollModus", StDeletedRow.Show));

            bool masterModel;
            // An unparsable setting falls back to master mode, the same as a missing setting.
            if (Boolean.TryParse(LoadEinstellung("FMMasterCLMode", "true"), out masterModel))
                FMMasterCLMode = masterModel;
            else FMMasterCLMode = true;

            DataTable dtCombo = getDataAccessObject("FristBezugZeitpunktCmb").GetDaten();
            dtCombo.TableName = "hilFristBezugZeitpunktCmb";
            // Keyed by FK_WfSchritt, so each workflow step can appear only once in this combo.
            dtCombo.PrimaryKey = new DataColumn[] { dtCombo.Columns["FK_WfSchritt"] };
            InsertRowForNothingSelected(dtCombo, 0);
            dsMeta.Tables.Add(dtCombo);

            DataTable dtKontrollartenCmb = GetAlleKontrollArten("KontrollArten", false);
            // The primary key is removed and the first column made nullable so that a "---" row
            // with DBNull in the key column can be inserted at the top; a key column would reject
            // the null value.
            dtKontrollartenCmb.PrimaryKey = new DataColumn[] { };
            DataRow newRow = dtKontrollartenCmb.NewRow();
            newRow[0] = System.DBNull.Value;
            newRow["Bezeichnung"] = "---";
            dtKontrollartenCmb.Columns[0].AllowDBNull = true;
            dtKontrollartenCmb.Rows.InsertAt(newRow, 0);
            dsMeta.Tables.Add(dtKontrollartenCmb);

            DataTable dtFristenKategorie = GetHilfsDaten("FristenKategorie", StDeletedRow.Show);
            dsMeta.Tables.Add(dtFristenKategorie);

            // Menu entries for deadline management are loaded twice with flag 0 and flag 1; the
            // second result is renamed so both tables can sit side by side in the DataSet.
            var daCMWM = getDataAccessObject("CMWorkflowMenue");
            string[] param = new string[] { "Fristenmanagement", "0" };
            DataTable dtMenue = daCMWM.GetDaten(param);
            dsMeta.Tables.Add(dtMenue);


            // weiter Filter
            var daCMWMui = getDataAccessObject("CMWorkflowMenue");
            string[] param2 = new string[] { "Fristenmanagement", "1" };
            DataTable dtMenueui = daCMWMui.GetDaten(param2);
            dtMenueui.TableName = "CMWorkflowMenueUI";
            dsMeta.Tables.Add(dtMenueui);

            // Rights are reloaded together with the metadata from the localized object store for
            // the main table name.
            vInfo.LoadRights(LocObjectStore[SuFMgmt]);

        }

        /// <summary>
        /// Holt die Aktuelle aus der Tabelle hilKonzertsaison
        /// </summary>
        /// <returns></returns>
        public string getAktuelleKonZertSaison()
        {
            // Prefers the row flagged Aktuell = 1, then the first row, and returns LeerGuid when
            // the table is empty.
            DataTable dt = DsMetaDaten.Tables["hilKonzertsaison"];
            DataRow[] drAktuell = dt.Select("Aktuell = 1");
            if (drAktuell.Length > 0)
                return drAktuell[0]["PK_KonZertSaison"].ToString();
            else if (dt.Rows.Count > 0)
                return dt.Rows[0]["PK_KonZertSaison"].ToString();
            else return LeerGuid;
        }

        /// <summary>
        /// Markiert alle Rows in den Metadaen mit __check
        /// </summary>
        /// <param name="pk_Frist"></param>
        /// <returns></returns>
        public DataSet GetFlaggedMetaDaten(SanktionUndFristData sfData, Guid pk_Frist)
        {
            // Loads grid data for the given filter first, because the flagging below marks lookup
            // rows according to the values present in the freshly loaded main table.
            GetDaten(sfData, pk_Frist);

            flagMetadataBySearchResultTable(DtSanktionUndFristenManagement, "FK_SanktionsstufenModell", "hilSanktionsstufenModell");
            flagMetadataBySearchResultTable(DtSanktionUndFristenManagement, "FK_Sanktionsstufe", "hilSanktionsstufe");
            flagMetadataBySearchResultTable(DtSanktionUndFristenManagement, "FK_Konzertsaison", "hilKonZertSaisonen");            
            return DsDaten;
        }
        #endregion

        #region properties
        /// <summary>
        /// Fk_WF_Schritt - derzeit Liste der SchrittIds aus der Anzeige
        /// </summary>
        public Guid Fk_WF_Schritt { get; private set; }

        /// <summary>
        /// Set to false and recomputed by every setDefaultViewFilter call.
        /// </summary>
        public bool HasPendingData
        {
            get { return vInfo.HasPendingData; }
        }

        /// <summary>
        /// Filter state shared by the loaders; ExecInstanceFilterSystemLoadFuction overwrites its
        /// fields from filter parameters and AddFrist updates its season.
        /// </summary>
        public SanktionUndFristData SF_Data { get; set; }



        /// <summary>
        /// Rückgabewert DataTable
        /// </summary>
        public DataTable DtSanktionUndFristenManagement { get { return DsDaten.Tables[SuFMgmt]; } }

        /// <summary>
        /// Rückgabewert DataTable
        /// </summary>
        public DataTable DtSankionUndFristenManagementKontrollArten
        {
            get { return DsDaten.Tables[_SankionUndFristenManagementKontrollArten]; }
        }


        /// <summary>
        /// History-Datenbanktabelle
        /// </summary>
        public DataTable DtFristenManagementHistory
        {
            get { return DsDaten.Tables["FristenManagementHistory"]; }
        }

        public DataTable DtVerantwortlichen
        {
            get { return DsDaten.Tables["Verantwortlichkeiten"]; }
        }

        public DataTable DtVerantwortlich
        {
            get { return DsDaten.Tables["Verantwortlich"]; }
        }

        /// <summary>
        /// Sets sort and filter on the shared metadata view itself, so those settings stay on the
        /// lookup table after the call. Returns a detached copy with empty stages dropped, ordered
        /// by StufeLocOrig. The table name differs in case from the one added in GetMetaDaten;
        /// DataSet table lookup resolves it case-insensitively when only one table matches.
        /// </summary>
        public DataTable DtSanktionsStufe
        {
            get
            {
                DsMetaDaten.Tables["hilSanktionsStufe"].DefaultView.Sort = " StufeLocOrig ";
                DsMetaDaten.Tables["hilSanktionsStufe"].DefaultView.RowFilter = " Stufe <> '' ";
                DataTable dt = DsMetaDaten.Tables["hilSanktionsStufe"].DefaultView.ToTable().Copy();
                dt.TableName = "SanktionsStufe";
                return dt;
            }
        }

        /// <summary>
        /// Same pattern as DtSanktionsStufe: changes the shared view, then returns a sorted copy
        /// without empty model names.
        /// </summary>
        public DataTable DtSanktionsstufenModell
        {
            get
            {
                DsMetaDaten.Tables["hilSanktionsstufenModell"].DefaultView.Sort = " ModellLocOrig ";
                DsMetaDaten.Tables["hilSanktionsstufenModell"].DefaultView.RowFilter = " Modell <> '' ";
                DataTable dt = DsMetaDaten.Tables["hilSanktionsstufenModell"].DefaultView.ToTable().Copy();
                dt.TableName = "SanktionsstufenModell";
                return dt;
            }
        }

        public DataTable DtFristenManagementZuUser
        {
            get { return DsDaten.Tables["FristenManagementZuUser"]; }
        }

        public DataTable HilKDLZuFristenManagement
        {
            get { return DsDaten.Tables["hilKDLZuFristenManagement"]; }
        }


        public DataTable Dt_CMWorkflowMenue
        {
            get { return DsMetaDaten.Tables["CMWorkflowMenue"]; }
        }
        public DataTable Dt_CMWorkflowMenueUI
        {
            get { return DsMetaDaten.Tables["CMWorkflowMenueUI"]; }
        }

        
        /// <summary>
        /// Turns the menu table into a flat combo list. The children of the Fristenmanagement entry
        /// become top-level entries, and menu entry 1136 or a new entry with key 0 supplies the
        /// "---" choice.
        /// </summary>
        public DataTable GetMenuFilterFramework(DataTable dtMenue, bool ignoreRolleVisible = false)
        {
            // man nimmt die Knoten unterhalb von Fristenmanagement
            // Alle Vorgaenger auf 0 setzen
            DataRow[] editRows = dtMenue.Select("ItemName = 'Fristenmanagement'");
            // Only when the parent entry exists is the table replaced by a filtered copy;
            // otherwise the caller's table itself is modified below and renamed.
            if (editRows.Length > 0)
            {
                string s = string.Empty;
                string rollevisible = "";
                if (!ignoreRolleVisible) rollevisible = " and RolleVisible=true ";

                // The filter keeps direct, visible children of the parent entry; with
                // ignoreRolleVisible the role visibility is not checked. The second placeholder
                // always receives an empty string.
                dtMenue.DefaultView.RowFilter = string.Format("FK_Vorgaenger = {0} and Visible=true " + rollevisible + " {1}", editRows[0]["PK_MenueEintrag"], s);
                dtMenue = dtMenue.DefaultView.ToTable();

                // Resetting FK_Vorgaenger to 0 makes every remaining entry a top-level node.
                for (int i = 0; i < dtMenue.Rows.Count; i++)
                    dtMenue.Rows[i]["FK_Vorgaenger"] = 0;
            }

            DataRow[] dRows = null;

            // Entry 1136 is relabelled "---" and moved to index 0 by copying its values into a new
            // row, removing the old row and inserting the copy, since a DataRow cannot be
            // re-inserted at another position.
            if ((dRows = dtMenue.Select("PK_MenueEintrag = 1136")).Length > 0)
            {
                dRows[0]["Bezeichnung"] = "---";
                DataRow dr = dtMenue.NewRow();
                dr.ItemArray = dRows[0].ItemArray;
                dtMenue.Rows.Remove(dRows[0]);
                dtMenue.Rows.InsertAt(dr, 0);
            }
            else
            {
                // Without entry 1136 the "---" entry gets key 0 and is appended at the end, not
                // placed at the top.
                DataRow nRow = dtMenue.NewRow();
                nRow["PK_MenueEintrag"] = 0;
                nRow["Bezeichnung"] = "---";
                dtMenue.Rows.Add(nRow);
            }
            dtMenue.TableName = "CMWorkflowMenue";
            return dtMenue;
        }

        /// <summary>
        /// Loaded once and then cached in DsDaten; later calls return the cached table whatever
        /// person key they pass.
        /// </summary>
        public DataTable GetKundenMenueItems(Guid pk_PersonKune)
        {
            var table = DsDaten.Tables["FristenManagementKundenPortalMenue"];
            if (table == null)
            {
                table = this.addDsTable("FristenManagementKundenPortalMenue", pk_PersonKune.ToString());
            }
            return table;
        }
        #endregion

        #region Fristen

        /// <summary>
        /// holt die Daten aus der DB
        /// </summary>
        /// <param name="param"></param>
        void IDataLib.GetDaten(string[] param)
        {
            // hier nix tun aktuell
        }

        /// <summary>
        /// holt die Daten aus der DB auf bassis einer PK_FM
        /// </summary>
        /// <param name="pk_Frist"></param>
        public DataTable GetDatenFrist(Guid pk_Frist, bool mergeData = true)
        {
            // Convenience overload that loads a single record through the array version.
            return GetDatenFrist(new Guid[] { pk_Frist }, mergeData);
        }

        public DataTable GetDatenFrist(Guid[] pk_Frist, bool mergeData = true)
        {
            var dao = getDataAccessObject("Fristenmanagement");
            // All keys travel as one parameter joined by "|"; two keys a and b become "a|b".
            DataTable dtFristen = dao.GetDaten(new String[] { String.Join("|", pk_Frist.Select(f => f.ToString()).ToArray()) });
            dtFristen.TableName = SuFMgmt;
            // With mergeData the result is named like the main grid table and merged into DsDaten,
            // which setDefaultViewFilter relies on when a new record is not yet in the grid.
            if (mergeData)
                addDsTable(dtFristen, true, true, false);
            return dtFristen;
        }

        /// <summary>
        /// Empties an existing table of that name before merging so no old rows survive; the
        /// incoming table is renamed as a side effect.
        /// </summary>
        public void MergeFilter(DataTable dataTable, string tableMergeName)
        {
            if (DsDaten.Tables.Contains(tableMergeName))
            {
                DsDaten.Tables[tableMergeName].Clear();
            }
            dataTable.TableName = tableMergeName;
            DsDaten.Merge(dataTable);
        }


        /// <summary>
        /// Callback used by FilterData.ExecInstance; it copies the filter parameters into SF_Data
        /// and then loads the full grid. Names are compared in lower case, and a parameter that is
        /// absent leaves the earlier SF_Data value in place.
        /// </summary>
        public DataTable ExecInstanceFilterSystemLoadFuction(FilterInstance instance, IDataAccessLayerBase.ProzedurParameter[] parameters)
        {
            // An empty or unparsable GUID is stored as null so that the procedures receive no
            // restriction.
            var paramFk_kdl = parameters.FirstOrDefault(x => x.Name.ToLowerInvariant() == "@fk_kdl");
            if(paramFk_kdl != null)
            {
                Guid rv = ConvertEx.GuidFromValue((object)paramFk_kdl.Value);
                SF_Data.FK_Konzertdienstleistung = rv == Guid.Empty ? null : rv.ToString();
            }

            var paramFk_konzertsaison = parameters.FirstOrDefault(x => x.Name.ToLowerInvariant() == "@fk_konzertsaison");
            if (paramFk_konzertsaison != null)
            {
                Guid rv = ConvertEx.GuidFromValue((object)paramFk_konzertsaison.Value);
                SF_Data.FK_KonZertSaison = rv == Guid.Empty ? null : rv.ToString();
            }

            var paramKunde = parameters.FirstOrDefault(x => x.Name.ToLowerInvariant() == "@kunde");
            if (paramKunde != null)
            {
                string rv = ((object)paramKunde.Value).ToString();
                SF_Data.Kunde = rv == "" ? null : rv;
            }
            
            var paramFk_friststatus = parameters.FirstOrDefault(x => x.Name.ToLowerInvariant() == "@fk_friststatus");
            if (paramFk_friststatus != null)
                SF_Data.FK_FristStatus = ConvertEx.ToInt32((object)paramFk_friststatus.Value);

            //wenn das von CL Sanktionen und Fristen (suFM_C_Filter%) aufgerufen wird, sind die Controls mit Datum im Filter nicht vorhanden        
            var paramFk_datefrom = parameters.FirstOrDefault(x => x.Name.ToLowerInvariant() == "@datefrom");
            if (paramFk_datefrom != null)
            {
                DateTime dtDatefrom;
                // An unparsable date becomes DateTime.MinValue and is still passed on to the
                // procedure as text.
                if (DateTime.TryParse(((object)paramFk_datefrom.Value).ToString(), out dtDatefrom))
                    SF_Data.DateFrom = dtDatefrom;
                else
                    SF_Data.DateFrom = DateTime.MinValue;
            }
            var paramFk_Dateto = parameters.FirstOrDefault(x => x.Name.ToLowerInvariant() == "@dateto");
            if (paramFk_Dateto != null)
            {
                DateTime dtDateto;
                if (DateTime.TryParse(((object)paramFk_Dateto.Value).ToString(), out dtDateto))
                    SF_Data.DateTo = dtDateto;
                else
                    SF_Data.DateTo = DateTime.MinValue;
            }

            var paramFk_DateNoDateCheckbox = parameters.FirstOrDefault(x => x.Name.ToLowerInvariant() == "@datenodatecheckbox");
            if (paramFk_DateNoDateCheckbox != null)
            {
                bool bDateNoDateCheckbox;
                // An unparsable checkbox value leaves DateNoDateCheckbox unchanged.
                if (Boolean.TryParse(((object)paramFk_DateNoDateCheckbox.Value).ToString(), out bDateNoDateCheckbox))

                    SF_Data.DateNoDateCheckbox = bDateNoDateCheckbox;
            }

            var paramFk_menue = parameters.FirstOrDefault(x => x.Name.ToLowerInvariant() == "@fk_menue");
            if(paramFk_menue != null)
            {
                // While SF_Data holds menu 1136, an incoming DBNull or 0 does not overwrite it;
                // any other incoming value always does. Example: current 1136, incoming 0 keeps
                // 1136; current 5, incoming 0 sets 0.
                if (SF_Data.FK_Menue != 1136 || ((object)paramFk_menue.Value != DBNull.Value && ConvertEx.ToInt32((object)paramFk_menue.Value) != 0)) //#8036: Filter Info-Portal -> Alte Aufgaben bei Neustart-Anzeige bleiben trotdem gesetzt.
                { 
                    SF_Data.FK_Menue = ConvertEx.ToInt32((object)paramFk_menue.Value);    //Wenn der Kontext noch eingestellt ist und alle angezeigt werden, dann soll es nicht auf nichts gesetzt werden
                }
            }

            var paramJahrVon = parameters.FirstOrDefault(x => x.Name.ToLowerInvariant() == "@jahrvon");
            // Null, DBNull or 0 years mean no year bound and are stored as null; other values are
            // stored as their text.
            if (paramJahrVon != null)
                SF_Data.JahrVon = ((object)paramJahrVon.Value != DBNull.Value && ConvertEx.ToInt32((object)paramJahrVon.Value) != 0) ? ((object)paramJahrVon.Value).ToString() : null;

            var paramJahrBis = parameters.FirstOrDefault(x => x.Name.ToLowerInvariant() == "@jahrbis");
            if (paramJahrBis != null)
                SF_Data.JahrBis = ((object)paramJahrBis.Value != DBNull.Value && ConvertEx.ToInt32((object)paramJahrBis.Value) != 0) ? ((object)paramJahrBis.Value).ToString() : null;

            var allowedVerantw = ChooseVerantwortlichAllowed(instance);     //wenn der Filter geschlossen ist, und keine Rechte gesetzt sind, kann der Verantwortlich auch nicht gesetzt werden.
            var paramFk_Verantw = parameters.FirstOrDefault(x => x.Name.ToLowerInvariant() == "@fk_verantwortlich");
            // The responsible person is taken over only when the template attribute is both
            // enabled and visible; otherwise the previous SF_Data value stays.
            if (paramFk_Verantw != null && allowedVerantw)
            {
                Guid rv = ConvertEx.GuidFromValue((object)paramFk_Verantw.Value);
                SF_Data.FK_Verantwortlich = rv == Guid.Empty ? null : rv.ToString();
            }

            // must be processed after the Verantwortlichen
            var paramSanktionsStufe = parameters.FirstOrDefault(x => x.Name.ToLowerInvariant() == "@fk_sanktionsstufe");
            if (paramSanktionsStufe != null)
            {
                Guid rv = ConvertEx.GuidFromValue((object)paramSanktionsStufe.Value);
                if (rv != Guid.Empty)
                {
                    SF_Data.FK_Sanktionsstufe = rv;
                }
                else
                {
                    SF_Data.FK_Sanktionsstufe = Guid.Empty;
                }
            }

            var paramSanktionsModell = parameters.FirstOrDefault(x => x.Name.ToLowerInvariant() == "@fk_sanktionsstufenmodell");
            if (paramSanktionsModell != null)
            {
                Guid rv = ConvertEx.GuidFromValue((object)paramSanktionsModell.Value);
                if (rv != Guid.Empty)
                {
                    SF_Data.FK_SanktionsstufenModell = rv;
                }
                else
                {
                    SF_Data.FK_SanktionsstufenModell = Guid.Empty;
                }

            }

            // Guid.Empty as the key means a list load, not a single-record load.
            return GetDaten(SF_Data, Guid.Empty);
        }

        /// <summary>
        /// Both checks refer to the FK_Verantwortlich attribute of the filter template's object.
        /// </summary>
        public bool ChooseVerantwortlichAllowed(FilterInstance instance)
        {
            return this.AttributIsEnabled(instance.Template.Objekt, "FK_Verantwortlich")
                && this.AttributIsVisible(instance.Template.Objekt, "FK_Verantwortlich");
        }

        /// <summary>
        /// Runs the filter instance with this class's load callback and returns the main grid
        /// table.
        /// </summary>
        public DataTable GetDatenSucheFilterSystemSelf(FilterInstance filterInstance, bool init, SanktionUndFristData sfData)
        {
            // The callback works on SF_Data, not on the sfData argument, so the two are expected
            // to be the same object.
            Debug.Assert(sfData == SF_Data, "SanktionUndFristData sfData different. wrong?");

            var filter = new FilterData();
            var rv = filter.ExecInstance(filterInstance, init, ExecInstanceFilterSystemLoadFuction);

            // A result that is a different table object (for example a combined filter result) is
            // merged into the grid table and flagged; when the callback's own table comes back, no
            // merge is needed.
            if (rv != this.DtSanktionUndFristenManagement)
            {
                MergeFilter(rv, this.DtSanktionUndFristenManagement.TableName);
                LastExecutedFilterWasCombined = true;
            }
            else
                LastExecutedFilterWasCombined = false;

            return DtSanktionUndFristenManagement;
        }
        public bool LastExecutedFilterWasCombined { get; private set; }

        /// <summary>
        /// Central loader: picks the procedure by grid type, prepares web CSS columns, then either
        /// refreshes only the keys in PK_FristenManagementLoadFilter or replaces the grid content.
        /// The returned table is the one stored in DsDaten, not the raw result.
        /// </summary>
        public DataTable GetDaten(SanktionUndFristData sfData, Guid pk_Frist)
        {
            DataTable dtResult = null;

            switch (sfData.gridArt)
            {
                case GridArtEnum.Infoportal:
                    dtResult = GetDatenInfoPortal(sfData, pk_Frist);
                    break;

                case GridArtEnum.Person:
                case GridArtEnum.PersonMultiple:
                    dtResult = GetDatenPerson(sfData, pk_Frist);
                    break;

                case GridArtEnum.WorkflowKunde:
                    dtResult = GetDatenKunde(sfData, pk_Frist);
                    break;

                case GridArtEnum.HistFrist:
                    dtResult = GetDatenHist(sfData);
                    break;

                case GridArtEnum.Workflow:
                    dtResult = GetDatenWorkFlow(sfData, pk_Frist);
                    break;

                case GridArtEnum.Kontrollstatus:
                    dtResult = GetDatenKontrollStatus(sfData, pk_Frist);
                    break;

                case GridArtEnum.AuditProjectTask:
                case GridArtEnum.AuditProjectAbweichung:
                    dtResult = GetDatenAuditProject(sfData, pk_Frist);
                    break;
                case GridArtEnum.KorrespondenzLink:
                    dtResult = GetDatenKorrespondenzLink(sfData);
                    break;
                // A grid type without a loader, such as None, leaves the result null.
                default:
                    Debug.Fail("WTF");
                    break;
            }

            // Web-only CSS and icon columns are added before merging so they become part of the
            // grid table.
            checkWebPostfix(dtResult);

            DataTable currentGridData = DtSanktionUndFristenManagement;
            // Keeps the selection column of the current grid so the schemas still match;
            // AcceptChanges keeps the new column from marking rows as modified.
            if (currentGridData != null && currentGridData.Columns.Contains("__check"))
            {
                dtResult.Columns.Add("__check", typeof(bool)).DefaultValue = false;
                dtResult.AcceptChanges();
            }

            // Partial refresh: for each key in the load filter the grid row is updated, inserted
            // or deleted to match the new result. Rows.Find needs a primary key on both tables.
            // History grids never take this path.
            if (sfData.gridArt != GridArtEnum.HistFrist && sfData.PK_FristenManagementLoadFilter != null && currentGridData != null)
            {
                //Index der Spalten
                var columnOrdinalNamePair = currentGridData.Columns.Cast<DataColumn>().ToDictionary(dc => dc.ColumnName, dc => dc.Ordinal);

                currentGridData.BeginLoadData();
                foreach (var item in sfData.PK_FristenManagementLoadFilter)
                {
                    DataRow sourcerow = dtResult.Rows.Find(item);
                    DataRow destiRow = currentGridData.Rows.Find(item);

                    // Absent in both tables: nothing to do. Absent only in the result: the grid
                    // row is deleted, and the AcceptChanges below then removes it for good.
                    // Present in the result: the grid row is updated or created.
                    if (sourcerow == null && destiRow == null)
                    {
                        continue;
                    }
                    else if (sourcerow == null)
                    {
                        //delete row
                        destiRow.Delete();
                    }
                    else
                    {
                        if (destiRow == null)
                            destiRow = currentGridData.NewRow();

                        // Values are collected into one array and assigned at once so the row
                        // changes in a single step; result columns unknown to the grid are
                        // skipped.
                        object[] rowValues = destiRow.ItemArray;

                        foreach (DataColumn col in sourcerow.Table.Columns)
                        {
                            if (!destiRow.Table.Columns.Contains(col.ColumnName))
                            {
                                continue;   //zusätzliche Spalten im Ergebnis werden ignoriert
                            }
                            var ordinal = columnOrdinalNamePair[col.ColumnName];    //schneller als wiederholtes Columns[ColumnName].Ordinal
                            rowValues[ordinal] = sourcerow[col];
                        }
                        destiRow.ItemArray = rowValues;

                        // Only new rows are added; an existing row is already in the collection.
                        if(destiRow.RowState == DataRowState.Detached)
                            currentGridData.Rows.Add(destiRow);     //Add schlägt fehl, wenn die Zeile bereits in der Collection ist
                    }
                    // Refreshed rows are accepted so they count as unchanged and are not sent back
                    // to the database by Update.
                    destiRow.AcceptChanges();
                }
                currentGridData.EndLoadData();

                return currentGridData;
            }

            // Desktop only, when the grid has more columns than the result: keep the table object,
            // drop surplus columns, then merge. Other cases replace the table through addDsTable.
            if (currentGridData != null && currentGridData.Columns.Count > dtResult.Columns.Count && !ApplicationSettings.IsWebApp)
            {
                currentGridData.DefaultView.RowFilter = "";
                currentGridData.Clear();
                List<string> removeColumns = new List<string>();
                foreach (DataColumn column in currentGridData.Columns)
                {
                    // Columns.Contains ignores case, so a result column whose name differs only in
                    // case is renamed to the grid's spelling before the merge.
                    if (!dtResult.Columns.Contains(column.ColumnName))
                        removeColumns.Add(column.ColumnName);
                    else if (String.Compare(column.ColumnName, dtResult.Columns[column.ColumnName].ColumnName, false) != 0)
                        dtResult.Columns[column.ColumnName].ColumnName = column.ColumnName;
                }
                foreach (var remCol in removeColumns)
                {
                    if (currentGridData.Columns.Contains(remCol))
                        currentGridData.Columns.Remove(remCol);

                }
                // Columns that the result has and the grid lacks are added by the merge.
                currentGridData.Merge(dtResult, false, MissingSchemaAction.Add);
                currentGridData.AcceptChanges();
            
            }
            else
                currentGridData = addDsTable(dtResult);

            // In the web application the metadata tables are merged into DsDaten so that data and
            // lookups travel together. The result's own table name and the season list are removed
            // first, the former from the shared metadata itself, so the merge does not bring back
            // stale copies.
            if (ApplicationSettings.IsWebApp)
            {
                if (DsDaten.Tables.Contains("hilKonZertSaisonen"))
                    DsDaten.Tables.Remove("hilKonZertSaisonen");
                if (DsMeta.Tables.Contains(dtResult.TableName))
                    DsMeta.Tables.Remove(dtResult.TableName);

                DsDaten.Merge(DsMeta);                
                // Only Reihung values 0 and 1 are offered as control modes in the web application.
                DsDaten.Tables["hilKontrollModus"].DefaultView.RowFilter = "Reihung in (0, 1)";

            }

            return currentGridData;
        }

        /// <summary>
        /// Controls-status grid; a setting switches to the customer variant, whose procedure
        /// expects a different parameter list and order.
        /// </summary>
        private DataTable GetDatenKontrollStatus(SanktionUndFristData sfData, Guid pk_Frist)
        {
            //Anpassung für den per Einstellung für Abweichungen und Massnahmen einstellbarer Default Modus: [Kunde, Standard]
            var auspraegung = ProzedurAdapter.ProzedurAdapterAuspraegung.Standard;
            if (String.Equals(LoadEinstellung("AnzeigeFMAbwMassnModusKo"), "true", StringComparison.InvariantCultureIgnoreCase))
                auspraegung = ProzedurAdapter.ProzedurAdapterAuspraegung.Kunde;

            var dao = getProzedurAdapter(ProzedurAdapter.ProzedurAdapterModul.FristenManagement, ProzedurAdapter.ProzedurAdapterKategorie.KontrollStatus, auspraegung);
            var currentMenuId = sfData.FK_Menue;
            if (currentMenuId == 1136)      //allow search for running kontrollen #8036
            {
                currentMenuId = 0;
            }

            // The positions of the values in both arrays follow the procedure parameters;
            // reordering them passes values into the wrong parameters.
            if (auspraegung == ProzedurAdapter.ProzedurAdapterAuspraegung.Kunde)
                return dao.GetDaten(new string[]
                {
                    pk_Frist.ToString(),
                    sfData.PK_FristenManagementLoadFilter == null ? null : String.Join("|", sfData.PK_FristenManagementLoadFilter.ToArray()),
                    getKontrollModus(sfData.KontrollModus),
                    sfData.FK_PersonKunde,
                    sfData.PK_KonZertSammelauftrag,
                    sfData.Aktiv ? "1" : "0",
                    ((int)sfData.FK_TimeStatus).ToString(),
                    currentMenuId.ToString(),
                    sfData.MasterCLMode ? "1" : "0",
                    "",
                    ""

                }, SuFMgmt);

            else
                return dao.GetDaten(new string[]
                {
                    pk_Frist.ToString(),
                    sfData.PK_FristenManagementLoadFilter == null ? null : String.Join("|", sfData.PK_FristenManagementLoadFilter.ToArray()),
                    sfData.PK_KonZertSammelauftrag,
                    getKontrollModus(sfData.KontrollModus),
                    sfData.FK_Verantwortlich,
                    sfData.FK_FristStatus.ToString(),
                    GuidEx.ToSelParamStr(sfData.FK_SanktionsstufenModell),
                    GuidEx.ToSelParamStr(sfData.FK_Sanktionsstufe),
                    ((int)sfData.FK_TimeStatus).ToString(),
                    sfData.FK_Konzertdienstleistung,
                    sfData.Aktiv ? "1" : "0",
                    currentMenuId.ToString(),
                    sfData.MasterCLMode ? "1" : "0"
                }, SuFMgmt);
        }

        /// <summary>
        /// Replaces the Verantwortlich table in DsDaten with the one that the filter business
        /// object produces for the given filter state.
        /// </summary>
        public void GetVerantwortlich(SanktionUndFristData sfData)
        {
            DataSet ds = sfData.bl_FristenFilter.Init(sfData);
            if (DsDaten.Tables.Contains("Verantwortlich"))
                DsDaten.Tables["Verantwortlich"].Clear();
            DsDaten.Merge(ds.Tables["Verantwortlich"]);
        }


        /// <summary>
        /// Reduces KontrollModusEnum to the procedure's mode value: Korrespondenz passes its own
        /// numeric value, the plan and rights modes pass "0", and every other mode, including
        /// NotSet and future values, passes "1".
        /// </summary>
        static string getKontrollModus(KontrollModusEnum modus)
        {
            switch (modus)
            {
                // + 10     Korrespondenz (Prüfungs und Frist Art)
                case KontrollModusEnum.Korrespondenz:
                    return ((int)KontrollModusEnum.Korrespondenz).ToString();

                // + 0	RegulärerPlan
                // + 2      Kompletter Plan
                // + 6	ExtraRollen
                // + 9	AccessRightsUndCreationOnly
                //          soll die ganzen Fristen liefern (+ Massenauslösungsmodus per Person-Infoportal)
                case KontrollModusEnum.KompletterPlan:
                case KontrollModusEnum.ExtraRollen:
                case KontrollModusEnum.AccessRightsUndCreationOnly:
                case KontrollModusEnum.RegulärerPlan:
                    return "0";

                // Sonstige liefern nur Kontrollen
                //          KontrolleFührt (für Kunde), 1
                //          KontrolleBegleitet (für Kunde), 3
                //          Readonly (für Kunde), 4
                case KontrollModusEnum.NotSet:
                case KontrollModusEnum.KontrolleFührt:
                case KontrollModusEnum.KontrolleBegleitet:
                case KontrollModusEnum.ReadOnly:
                default:
                    return "1";
            }
        }

        /// <summary>
        /// Workflow grid; a TimeStatus of notSet is replaced with Alle on the shared sfData object
        /// itself, so the change remains after the call.
        /// </summary>
        private DataTable GetDatenWorkFlow(SanktionUndFristData sfData, Guid pk_Frist)
        {
            var dao = getProzedurAdapter(ProzedurAdapter.ProzedurAdapterModul.FristenManagement, ProzedurAdapter.ProzedurAdapterKategorie.WorkFlow, ProzedurAdapter.ProzedurAdapterAuspraegung.Standard);

            if (sfData.FK_TimeStatus == TimeStatus.notSet)
                sfData.FK_TimeStatus = TimeStatus.Alle;

            var currentMenuId = sfData.FK_Menue;
            if (currentMenuId == 1136)      //allow search for running kontrollen #8036
            {
                currentMenuId = 0;
            }

            return dao.GetDaten(new string[]
            {
                pk_Frist.ToString(),
                sfData.PK_FristenManagementLoadFilter == null ? null : String.Join("|", sfData.PK_FristenManagementLoadFilter.ToArray()),
                sfData.PK_KonZertSammelauftrag,
                getKontrollModus(sfData.KontrollModus),
                sfData.FK_Verantwortlich,
                sfData.FK_FristStatus.ToString(),
                GuidEx.ToSelParamStr(sfData.FK_SanktionsstufenModell),
                GuidEx.ToSelParamStr(sfData.FK_Sanktionsstufe),
                ((int)sfData.FK_TimeStatus).ToString(),
                sfData.FK_Konzertdienstleistung,
                sfData.Aktiv ? "1" : "0",
                currentMenuId.ToString(),
                sfData.MasterCLMode ? "1" : "0"

            }, SuFMgmt);
        }

        private DataTable GetDatenHist(SanktionUndFristData sfData)
        {
            var dao = getProzedurAdapter(ProzedurAdapter.ProzedurAdapterModul.FristenManagement, ProzedurAdapter.ProzedurAdapterKategorie.Historisch, ProzedurAdapter.ProzedurAdapterAuspraegung.Standard);

            if (sfData.FK_TimeStatus == TimeStatus.notSet)
                sfData.FK_TimeStatus = TimeStatus.Alle;

            // On the desktop the responsible person, season and service are not passed, status is
            // "0" and time status is "5", the numeric value of TimeStatus.Alle; the web
            // application passes the filter values.
            return dao.GetDaten(new string[]
                {
                    sfData.FK_PersonKunde,
                    sfData.PK_KonZertSammelauftrag,
                    getKontrollModus(sfData.KontrollModus),
                    ApplicationSettings.IsWebApp ? sfData.FK_Verantwortlich : null,
                    ApplicationSettings.IsWebApp ? sfData.FK_KonZertSaison : null,
                    ApplicationSettings.IsWebApp ? sfData.FK_FristStatus.ToString() : "0",
                    ApplicationSettings.IsWebApp ? ((int)sfData.FK_TimeStatus).ToString() : "5",
                    ApplicationSettings.IsWebApp ? sfData.FK_Konzertdienstleistung : null,
                    sfData.Aktiv ? "1" : "0",
                    sfData.MasterCLMode ? "1" : "0",
                    sfData.KontrollNummer,
                    ((sfData.FK_KontrolleCheckliste_Filter!= null  && sfData.FK_KontrolleCheckliste_Filter.Any()) ? String.Join("|", sfData.FK_KontrolleCheckliste_Filter) : null)
                }, SuFMgmt);
        }
                
        /// <summary>
        /// Chooses the procedure variant: a list load without a responsible person uses the variant
        /// without responsibility, and a season further selects the variant with season; a single
        /// record or a responsible person uses Standard.
        /// </summary>
        private DataTable GetDatenInfoPortal(SanktionUndFristData sfData, Guid pk_Frist)
        {
            var auspraegung = ProzedurAdapter.ProzedurAdapterAuspraegung.Standard;
            if (pk_Frist == Guid.Empty && ConvertEx.GuidFromString(sfData.FK_Verantwortlich) == Guid.Empty)
            {
                if (ConvertEx.GuidFromString(sfData.FK_KonZertSaison) == Guid.Empty)
                    auspraegung = ProzedurAdapter.ProzedurAdapterAuspraegung.OhneVerantw;
                else
                    auspraegung = ProzedurAdapter.ProzedurAdapterAuspraegung.OhneVerantwMitSaison;
            }
            var dao = getProzedurAdapter(ProzedurAdapter.ProzedurAdapterModul.FristenManagement, ProzedurAdapter.ProzedurAdapterKategorie.InfoPortal, auspraegung);           
            var currentMenuId = sfData.FK_Menue;
            if (currentMenuId == 1136)      //allow search for running kontrollen #8036
            {
                currentMenuId = 0;
            }

            // Dates are passed as DateTime.ToString text, which follows the current culture, so
            // the procedure receives whatever format that culture produces.
            return dao.GetDaten(new string[]
                {
                    pk_Frist.ToString(),
                    sfData.PK_FristenManagementLoadFilter == null ? null : String.Join("|", sfData.PK_FristenManagementLoadFilter.ToArray()),
                    getKontrollModus(sfData.KontrollModus),
                    sfData.FK_Verantwortlich,
                    sfData.FK_KonZertSaison,
                    sfData.FK_FristStatus.ToString(),
                    ((int)sfData.FK_TimeStatus).ToString(),
                    sfData.Kunde,
                    sfData.FK_Konzertdienstleistung,
                    sfData.Aktiv ? "1" : "0",
                    currentMenuId.ToString(),
                    sfData.MasterCLMode ? "1" : "0",
                    sfData.KontrollNummer,
                    sfData.FK_Mandant.ToString(),
                    sfData.DateFrom.ToString(),
                    sfData.DateTo.ToString(),
                    sfData.DateNoDateCheckbox.ToString(),
                    sfData.JahrVon,
                    sfData.JahrBis,
                    GuidEx.ToSelParamStr(sfData.FK_SanktionsstufenModell),
                    GuidEx.ToSelParamStr(sfData.FK_Sanktionsstufe)
                }, SuFMgmt);
        }

        /// <summary>
        /// Customer workflow grid; Guid.Empty becomes null here, and a category of NotSet also
        /// becomes null.
        /// </summary>
        private DataTable GetDatenKunde(SanktionUndFristData sfData, Guid pk_Frist)
        {
            var dao = getProzedurAdapter(ProzedurAdapter.ProzedurAdapterModul.FristenManagement, ProzedurAdapter.ProzedurAdapterKategorie.WorkflowKunde, ProzedurAdapter.ProzedurAdapterAuspraegung.Standard);
            var currentMenuId = sfData.FK_Menue;
            if (currentMenuId == 1136)      //allow search for running kontrollen #8036
            {
                currentMenuId = 0;
            }

            return dao.GetDaten(new string[]
                {
                    (pk_Frist == Guid.Empty) ? null : pk_Frist.ToString(),
                    sfData.PK_FristenManagementLoadFilter == null ? null : String.Join("|", sfData.PK_FristenManagementLoadFilter.ToArray()),
                    sfData.FK_PersonKunde,
                    ((int)sfData.FK_TimeStatus).ToString(),
                    sfData.FK_KonZertSaison,
                    sfData.Aktiv ? "1" : "0",
                    currentMenuId.ToString(),
                    sfData.MasterCLMode ? "1" : "0",
                    sfData.KontrollNummer,
                    (sfData.FristenKategorie != FristenKategorie.NotSet) ? ((int)sfData.FristenKategorie).ToString() : null
                }, SuFMgmt);
        }

        /// <summary>
        /// Public because loadDatenDetail reuses it for the detail view. PersonMultiple shares this
        /// loader and is restricted by the "|"-joined person list in the last parameter.
        /// </summary>
        public DataTable GetDatenPerson(SanktionUndFristData sfData, Guid pk_Frist)
        {
            var currentMenuId = sfData.FK_Menue;
            if (currentMenuId == 1136)      //allow search for running kontrollen #8036
            {
                currentMenuId = 0;
            }
            var dao = getProzedurAdapter(ProzedurAdapter.ProzedurAdapterModul.FristenManagement, ProzedurAdapter.ProzedurAdapterKategorie.Person, ProzedurAdapter.ProzedurAdapterAuspraegung.Standard);
            return dao.GetDaten(new string[]
            {
                (pk_Frist == Guid.Empty) ? null : pk_Frist.ToString(),
                sfData.PK_FristenManagementLoadFilter == null ? null : String.Join("|", sfData.PK_FristenManagementLoadFilter.ToArray()),
                sfData.FK_PersonKunde,
                sfData.FK_Verantwortlich, 
                sfData.FK_KonZertSaison,
                sfData.FK_FristStatus.ToString(),
                sfData.FK_Konzertdienstleistung,
                currentMenuId.ToString(),
                sfData.DateFrom.ToString(),
                sfData.DateTo.ToString(),
                sfData.DateNoDateCheckbox.ToString(),
                sfData.JahrVon,
                sfData.JahrBis,
                GuidEx.ToSelParamStr(sfData.FK_SanktionsstufenModell),
                GuidEx.ToSelParamStr(sfData.FK_Sanktionsstufe),
                sfData.Aktiv ? "1" : "0", 
                sfData.MasterCLMode ? "1" : "0",
                (sfData.FK_PersonMultiple==null ? null:String.Join("|", sfData.FK_PersonMultiple.ToArray()))
                }, SuFMgmt);
        }

        /// <summary>
        /// Correspondence links: each key array is joined with "|", and null or empty arrays are
        /// passed as null.
        /// </summary>
        private DataTable GetDatenKorrespondenzLink(SanktionUndFristData sfData)
        {
            var dao = getProzedurAdapter(
                ProzedurAdapter.ProzedurAdapterModul.FristenManagement, 
                ProzedurAdapter.ProzedurAdapterKategorie.KorrespondenzLink, 
                ProzedurAdapter.ProzedurAdapterAuspraegung.Standard);
            return dao.GetDaten(new string[]
            {
                sfData.PK_FristenManagementLoadFilter == null ? null : String.Join("|", sfData.PK_FristenManagementLoadFilter.ToArray()),
                ((sfData.FK_PosteintragPersonen != null && sfData.FK_PosteintragPersonen.Length > 0) ? String.Join("|", sfData.FK_PosteintragPersonen) : null),
                ((sfData.FK_Posteintrag != null && sfData.FK_Posteintrag.Length > 0) ? String.Join("|", sfData.FK_Posteintrag) : null),
                ((sfData.PK_FristenManagementKorr != null && sfData.PK_FristenManagementKorr.Length > 0) ? String.Join("|", sfData.PK_FristenManagementKorr) : null),
                sfData.Aktiv ? "1" : "0",
            }, SuFMgmt);
        }

        /// <summary>
        /// Audit project task and deviation grids share this loader and differ through the category
        /// value passed.
        /// </summary>
        private DataTable GetDatenAuditProject(SanktionUndFristData sfData, Guid pk_Frist)
        {
            var da = getProzedurAdapter(
                ProzedurAdapter.ProzedurAdapterModul.FristenManagement,
                ProzedurAdapter.ProzedurAdapterKategorie.FristManagementAuditProject,
                ProzedurAdapter.ProzedurAdapterAuspraegung.Standard);
            return da.GetDaten(new string[] {
                pk_Frist.ToString(),
                sfData.PK_FristenManagementLoadFilter == null ? null : String.Join("|", sfData.PK_FristenManagementLoadFilter.ToArray()),
                sfData.PK_AuditProject.ToString(),
                ((int)sfData.FristenKategorie).ToString(),
                sfData.Aktiv.ToBitStr()
            }, SuFMgmt);
        }

        /// <summary>
        /// Web application only: adds display helpers to the loaded table and returns the same
        /// table. CssPostFix collects CSS class names per row, and StatusIconName receives the
        /// localized icon label.
        /// </summary>
        private DataTable checkWebPostfix(DataTable dt)
        {
            if (IDataAccessLayerBase.ApplicationSettings.IsWebApp)
            {
                // EditInspection is removed from web results.
                if (dt.Columns.Contains("EditInspection"))
                    dt.Columns.Remove("EditInspection");

                if (!dt.Columns.Contains("CssPostFix"))
                {
                    dt.Columns.Add(new DataColumn("CssPostFix", typeof(string)));
                }

                var hasErledigt = dt.Columns.Contains("Erledigt");
                var hasStatusICon = dt.Columns.Contains("StatusIcon");

                // Both settings are compared to "true" ignoring case; anything else, including a
                // missing setting, switches the marking off.
                var crossOutErledigt = "true".Equals(LoadEinstellung("InaktiveAbweichungenDurchstreichen"), StringComparison.InvariantCultureIgnoreCase);
                var borderOverdue = "true".Equals(LoadEinstellung("FristenManagement.DisplayOverdueRed"), StringComparison.InvariantCultureIgnoreCase);   //Default ist aus

                bool erledigtFlag = false, ueberfaelligFlag = false;

                if(hasStatusICon && !dt.Columns.Contains("StatusIconName"))
                    dt.Columns.Add("StatusIconName");

                // Maps Reihung to a label from the icon metadata; the first row per Reihung wins
                // and negative Reihung values are skipped.
                var dicIcon_BezeichungLoc = new Dictionary<int, string>();
                var dtMDIcon = this.DsMeta.Tables["hilFMStatusIcon"];
                foreach (DataRow dr in dtMDIcon.Rows)
                {
                    var reihung = dr.FieldI<int>("Reihung");

                    // Needs GetMetaDaten to have loaded the icon table; a negative Reihung never
                    // gets a label.
                    if (reihung < 0)
                        continue;
                    if (!dicIcon_BezeichungLoc.ContainsKey(reihung))
                        dicIcon_BezeichungLoc.Add(reihung, dr.FieldI<string>("Bezeichnung"));
                }

                // Classes accumulate per row with a trailing space. Example: overdue and done with
                // both settings on gives "brRedBold brInactive ". An icon of 3 appends "brInactive
                // " as well, even when it is already present.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string p = string.Empty;
                    DataRow dr = dt.Rows[i];

                    if (borderOverdue)
                    {
                        ueberfaelligFlag = System.Convert.ToBoolean(dr["Ueberfaellig"]);

                        if (ueberfaelligFlag)
                            p = "brRedBold ";
                    }

                    if((crossOutErledigt && hasErledigt))
                    {
                        erledigtFlag = System.Convert.ToBoolean(dr["Erledigt"]);
                        if (erledigtFlag)
                            p += "brInactive ";
                    }

                    // Rows whose icon value has no label keep an empty StatusIconName.
                    if (hasStatusICon)
                    {
                        var statusIcon = dr.FieldI<int>("StatusIcon");
                        if(statusIcon == 3)
                            p += "brInactive ";

                        if (dicIcon_BezeichungLoc.ContainsKey(statusIcon))
                            dr.SetFieldI("StatusIconName", dicIcon_BezeichungLoc[statusIcon]);
                    }

                    dr["CssPostFix"] = p;
                }
                // The display values are accepted so they do not count as pending edits.
                dt.AcceptChanges();
            }
            return dt;
        }

        /// <summary>
        /// Loads one record through the person procedure and names it so that Update saves it as
        /// the detail table.
        /// </summary>
        public DataTable loadDatenDetail(SanktionUndFristData sfData, Guid pk_Frist)
        {
            DataTable dtResult = GetDatenPerson(sfData, pk_Frist);
            dtResult.TableName = SuFMgmt   + "Detail";
            return dtResult;
        }

        /// <summary>
        /// Replaces the FMZuConformationMethod rows; Update saves this table whenever it exists.
        /// </summary>
        public void GetDatenFMZuConformationMethod(string[] param)
        {
            var daFMZCM = getDataAccessObject("FMZuConformationMethod");
            if (DsDaten.Tables.Contains("FMZuConformationMethod"))
            {
                DsDaten.Tables["FMZuConformationMethod"].Clear();
            }
            DsDaten.Merge(daFMZCM.GetDaten(param));
        }

        /// <summary>
        /// History-Tabelle mithilfe der Prozedur bilden
        /// </summary>
        /// <param name="param">Parameter: PK_Frist, FristenKategorie, FK_Sanktionsstufe, FK_SanktionStufenModell</param>
        public void GetDatenHistory(string[] param)
        {
            // Replaces the history table in DsDaten with the result for the given parameters.
            DataTable dtResult = null;

            dtResult = (getDataAccessObject("FristenManagementHistory")).GetDaten(param);
            if (ApplicationSettings.IsWebApp)
            {
                // Web only: with two or more history rows the first row is marked with a grey bold
                // class; a single row gets no CssPostFix column.
                if (dtResult.Rows.Count > 1)
                {
                    dtResult.Columns.Add("CssPostFix", typeof(string));
                    dtResult.Rows[0]["CssPostFix"] = "bgGrayBold";
                }
            }
            // An existing table object is kept and refilled so that views bound to it stay
            // attached; otherwise the result is added directly.
            if (DsDaten.Tables.Contains("FristenManagementHistory"))
            {
                DsDaten.Tables["FristenManagementHistory"].Clear();
                DsDaten.Merge(dtResult);
            }
            else
            {
                DsDaten.Tables.Add(dtResult);
            }
            // On the desktop the view is narrowed to the record in param[0] and the workflow-only
            // history is rebuilt.
            if (!ApplicationSettings.IsWebApp)
            {
                DsDaten.Tables["FristenManagementHistory"].DefaultView.RowFilter = "FK_FristenManagement = '" + param[0] + "'";
                BuildWFHistory();
            }
        }

        /// <summary>
        /// Copies the workflow entries of the history table into DsHistory, ordered by RowStateID.
        /// It depends on GetDatenHistory having filled the history table first.
        /// </summary>
        private void BuildWFHistory()
        {
            if (_dsHistory == null)
                _dsHistory = new DataSet();
            else _dsHistory.Clear();

            // The schema is cloned once and renamed to the main table name, so later changes to
            // the history columns are not picked up.
            if (_dtWFHist == null)
            {
                _dtWFHist = DsDaten.Tables["FristenManagementHistory"].Clone();
                _dtWFHist.TableName = SuFMgmt;
            }
            else _dtWFHist.Clear();

            foreach (DataRow row in DsDaten.Tables["FristenManagementHistory"].Select("IsWorkflowHist=true", "RowStateID"))
            {
                _dtWFHist.ImportRow(row);
            }
            _dsHistory.Merge(_dtWFHist);
        }

        /// <summary>
        /// Übergibt und merged die Verantwortlichen
        /// </summary>
        /// <param name="fk_verantwortlicheit"></param>
        /// <param name="fk_person"></param>
        /// <returns></returns>
        public DataTable GetVerantwortlichen(Guid fk_verantwortlicheit, Guid fk_person)
        {
            // Loads the responsibilities for a person and responsibility and puts them into
            // DsDaten under the result's table name, replacing earlier rows. The fetched table is
            // returned, not the copy held in DsDaten.
            var dao = getDataAccessObject("Verantwortlichkeiten");
            var tbl = dao.GetDaten(fk_person.ToString(), fk_verantwortlicheit.ToString());
            if (DsDaten.Tables.Contains(tbl.TableName))
            {
                DsDaten.Tables[tbl.TableName].Clear();
                DsDaten.Merge(tbl);
            }
            else
            {
                DsDaten.Tables.Add(tbl);
            }

            return tbl;
        }

        /// <summary>
        /// Übergibt und merged die Verantwortlichen
        /// </summary>
        /// <param name="fk_person"></param>
        /// <returns></returns>
        public DataTable GetVerantwortlichen(Guid fk_person)
        {
            // Same as the other overload, without restricting the responsibility.
            var dao = getDataAccessObject("Verantwortlichkeiten");
            var tbl = dao.GetDaten(fk_person.ToString());
            if (DsDaten.Tables.Contains(tbl.TableName))
            {
                DsDaten.Tables[tbl.TableName].Clear();
                DsDaten.Merge(tbl);
            }
            else
            {
                DsDaten.Tables.Add(tbl);
            }

            return tbl;
        }

        /// <summary>
        /// Marks a row after a cell edit: text edits set the change marker and the italic flags,
        /// while due date, responsible person and type are accepted without changes. Unknown column
        /// keys and a null row return false and leave the row alone.
        /// </summary>
        public bool updateValuesAfterEdit(DataRow dr, string key)
        {
            if (dr == null) return false;

            //if erledigt           = E
            //if abweichung         = M
            //if massnahme          = M
            //if anmerkung          = A
            switch (key)
            {
                case "Erledigt":
                    dr["AktText"] = "E";
                    break;
                case "AbweichungText":
                    dr["AbwKursiv"] = 1;
                    dr["AktText"] = "M";
                    break;
                case "Anmerkung":
                    dr["AktText"] = "A";
                    break;
                case "FaelligAm":

                    break;
                case "FristVerantwortlich":

                    break;
                case "MassnahmeText":
                    dr["MassKursiv"] = 1;
                    dr["AktText"] = "M";
                    break;
                case "FK_Fristart":

                    break;
                default:
                    return false;
            }
            // An empty edit cycle closes the change for the row.
            dr.BeginEdit();
            dr.EndEdit();
            return true;
        }

        /// <summary>
        /// Refreshes only rows whose table has a ZertStatus column; the result is looked up by
        /// person, season and service of the row.
        /// </summary>
        public void RefreshZertErgebnis(DataRow drFrist)
        {
            if (drFrist.Table.Columns.Contains("ZertStatus"))
            {
                Guid fk_Person = ConvertEx.GuidFromValue(drFrist["FK_Person"]);
                Guid fk_KonzertSaison = ConvertEx.GuidFromValue(drFrist["FK_Konzertsaison"]);
                Guid fk_KDL = ConvertEx.GuidFromValue(drFrist["FK_KonZertDienstleistung"]);
                using (var dtTmp = this.getDataAccessObject("GetZertErgebnisZuKDL").GetDaten(new string[] { 
                    fk_Person.ToString(), 
                    fk_KonzertSaison.ToString(), 
                    fk_KDL.ToString()}))
                {
                    // The first result row supplies the status; no result clears it to an empty
                    // string.
                    if (dtTmp.Rows.Count > 0)
                    {
                        drFrist["ZertStatus"] = dtTmp.Rows[0]["ZertStatus"];
                    }
                    else
                    {
                        drFrist["ZertStatus"] = String.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Creates a new record in the main table with defaults and returns it. The row is added
        /// with state Added, so getMultiNewRows and Update pick it up.
        /// </summary>
        public DataRow AddFrist(out Guid newPK, string fk_kza, string fk_person, GridArtEnum gridArt, string fk_saison, string saison, string nr1, string name, string spracheKunde, KontrollModusEnum kontrollModus,
                                string FK_AuditProject, FristenKategorie fristenkategorie = FristenKategorie.Abweichung, string nr2 = "")
        {
            var dtNow = DateTime.Now;
            // One comb GUID based on the current time is used both as primary key and as ID.
            newPK = GuidEx.NewCombGuid(dtNow);

            DataRow dr;
            DataTable dtFristen;
            dtFristen = DtSanktionUndFristenManagement;
            dr = dtFristen.NewRow();
            dr["PK_Fristenmanagement"] = newPK;
            dr["ID_Fristenmanagement"] = newPK;
            dr["FK_KontrollModus"] = (int)kontrollModus;
            if (fk_person != null)
                dr["FK_Person"] = new Guid(fk_person);
            dr["Nr1"] = nr1;
            dr["Nr2"] = nr2;
            dr["Kunde"] = name;
            dr["SpracheKunde"] = spracheKunde;
            dr["Saison"] = saison;
            dr["Online"] = true;

            bool setFristVon = true;
            // A record tied to a KZA takes its reference point from the default setting only;
            // without a KZA a reference point is always chosen.
            if (fk_kza != null)
            {
                dr["FK_Konzertsammelauftrag"] = new Guid(fk_kza);
                setFristVon = false;
            }

            DataTable dtFristVonCmb = this.DsMetaDaten.Tables["hilFristBezugZeitpunktCmb"];
            var fristBezugDefault = LoadEinstellung("FristenManagement.FristBezugZeitpunktDefault", String.Empty);
            // With no setting the code ED is used. Example: KZA given and no setting leaves
            // FK_FristVon empty; no KZA and no setting looks up code ED; a setting is used in both
            // cases. If the code is not in the combo, FK_FristVon stays empty.
            if (setFristVon || !String.IsNullOrWhiteSpace(fristBezugDefault))
            {
                if (String.IsNullOrWhiteSpace(fristBezugDefault))
                    fristBezugDefault = "ED";

                var codeRows = dtFristVonCmb.Select(String.Format("Code = '{0}'", fristBezugDefault));
                if (codeRows.Length > 0)
                {
                    var defaultPk = codeRows[0][0];
                    dr["FK_FristVon"] = defaultPk;
                }
            }

            //ohne Vorgabe wird die eingestellte Saison verwendet
            var defaultFK_Saison = ConvertEx.GuidFromString(fk_saison);
            // An empty or invalid season falls back to the configured season, and the chosen
            // season is also written into SF_Data so later loads filter by it.
            if (defaultFK_Saison == Guid.Empty)
                defaultFK_Saison = KonzertSaisonInfo.EingestellteKonzertSaison.PK_KonzertSaison;

            dr["FK_Konzertsaison"] = defaultFK_Saison;
            if (SF_Data != null)
                SF_Data.FK_KonZertSaison = defaultFK_Saison == Guid.Empty ? null : defaultFK_Saison.ToString();



            dr["AbwKursiv"] = 1;
            dr["MassKursiv"] = 1;
            dr["Erledigt"] = 0;
            dr["FK_Friststatus"] = 1026299;
            dr["CanEditQuestion"] = true;

            // FK_Art is set only for the grid types listed; other grid types leave it unset.
            switch(gridArt)
            {
                case GridArtEnum.HistFrist:
                case GridArtEnum.Workflow:
                case GridArtEnum.Kontrollstatus:
                    dr["FK_Art"] = 2;
                    break;
                case GridArtEnum.Infoportal:
                case GridArtEnum.Person:
                    dr["FK_Art"] = 3;
                    break;

                default:
                    break;
            }
                            
            dr["RelevantFolgeAudit"] = false;

            // The audit project key is written only when the table has that column.
            if (!String.IsNullOrEmpty(FK_AuditProject))
            {
                if (dr.Table.Columns.Contains("FK_AuditProject"))
                    dr["FK_AuditProject"] = FK_AuditProject;
                else
                    Debug.Fail("Unable to set auditproject");
            }

            dr["FK_FristenKategorie"] = (int)fristenkategorie;
            dtFristen.Rows.Add(dr);

            return dr;
        }

        /// <summary>
        /// Loads history rows for an ID and mode into base.Daten, removing an older table first;
        /// the data access object gets the current language and user before the query.
        /// </summary>
        public void GetDatenHist(string fk_id, string mode)
        {
            if (base.Daten.Tables.Contains("FristmanagementHist"))
                base.Daten.Tables.Remove("FristmanagementHist");
            var daSuFH = getDataAccessObject("SanktionUndFristHist");
            daSuFH.Sprache = Sprache;
            daSuFH.User = User;
            base.Daten.Tables.Add(daSuFH.GetDaten(new string[] { fk_id, mode }));

        }

        /// <summary>
        /// Saves the given rows through the status-icon data access object only, separate from
        /// Update.
        /// </summary>
        public void UpdateStatusIcon(DataRow[] rows)
        {
            getDataAccessObject(FMChangeStatusIcon, false).Update(rows);
        }

        /// <summary>
        /// Saves without the detail merge.
        /// </summary>
        public void Update()
        {
            Update(false, false);
        }

        /// <summary>
        /// Resets the customer and contact display fields of each row to placeholders.
        /// </summary>
        public void setMultiTextEmpty(IEnumerable<DataRow> drSanktionen)
        {
            foreach (System.Data.DataRow dr in drSanktionen)
            {
                dr["Nr1"] = string.Empty;
                dr["Kunde"] = "---";
                dr["AnsprechPersonKundeNr"] = "";
                dr["AnsprechPersonKunde"] = "---";
            }
        }

        /// <summary>
        /// Setzt die Verantwortlichkeit für mehrere Fristen
        /// </summary>
        /// <param name="drSanktionen"></param>
        /// <param name="rm"></param>
        /// <param name="fk_Verantwortlichkeit"></param>
        /// <param name="fk_PersonHauptVerantwortlich"></param>
        /// <param name="fixePerson"></param>
        /// <param name="fk_person"></param>
        public void setMultiVerantworktlichkeiten(IEnumerable<DataRow> drSanktionen, DataRow rm, Guid fk_Verantwortlichkeit, Guid fk_PersonHauptVerantwortlich, bool fixePerson, Guid fk_person)
        {
            // Applies one responsibility to every row except the master row rm. The responsible
            // person is either the fixed person or looked up per row from that row's FK_Person.
            foreach (System.Data.DataRow dr in drSanktionen)
            {
                // The master's display name is set to "---" on each pass through the loop.
                rm["PersonVerantwortlich"] = "---";

                //der master braucht nicht verändert werden.
                if (rm["PK_Fristenmanagement"].Equals(dr["PK_Fristenmanagement"]))
                    continue;

                dr["FK_Verantwortlichkeit"] = (fk_Verantwortlichkeit == Guid.Empty) ? DBNull.Value : (object)fk_Verantwortlichkeit;

                // With a fixed person, Guid.Empty clears the person to DBNull.
                if (fixePerson)
                {
                    dr["FK_PersonVerantwortlich"] = (fk_person == Guid.Empty) ? DBNull.Value : (object)fk_person;
                }
                else
                {
                    // Each lookup replaces the responsibilities table in DsDaten, so after the
                    // loop that table holds the last row's result. FK_Person must be non-null for
                    // the cast to succeed.
                    using (var dtVerantwortlichkeitenTmp = GetVerantwortlichen(fk_Verantwortlichkeit, (Guid)dr["FK_Person"]))
                    {
                        if (dtVerantwortlichkeitenTmp.Rows.Count > 0)
                        {
                            DataRow drTmp = dtVerantwortlichkeitenTmp.Rows[0];
                            dr["FK_PersonVerantwortlich"] = drTmp["FK_PersonMitarbeiter"];
                        }
                        else
                        {
                            // Without a matching employee the main responsible person is used;
                            // Guid.Empty clears the field.
                            dr["FK_PersonVerantwortlich"] = (fk_PersonHauptVerantwortlich == Guid.Empty) ? DBNull.Value : (object)fk_PersonHauptVerantwortlich;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies deadline and unit to the rows other than rm; rm may be null here.
        /// </summary>
        public void setMultiSanktionsstufe(IEnumerable<DataRow> drSanktionen, DataRow rm, object zeitEinheit, object frist)
        {
            foreach (System.Data.DataRow dr in drSanktionen)
            {
                // A row is filled only when both the deadline is empty and the unit is empty or
                // "---", so rows that already carry a deadline keep it.
                if (rm != null && rm["PK_Fristenmanagement"].Equals(dr["PK_Fristenmanagement"]))
                    continue;
                // frist setzen, wenn leer, weil nur dann macht er einen Sinn.
                if ((dr["Frist"].IsNull() || dr["Frist"].ToString().Length == 0)
                    && (dr["Zeiteinheit"].IsNull() || dr["Zeiteinheit"].ToString() == "---"))
                {
                    dr["Frist"] = frist;
                    dr["Zeiteinheit"] = zeitEinheit;
                }
            }
        }

        /// <summary>
        /// Saves the main table, the detail table and the conformation-method table, then accepts
        /// all changes in DsDaten. Any other table in DsDaten also loses its change state at that
        /// point.
        /// </summary>
        public void Update(bool detail, bool merge)
        {
            var dt = DsDaten.Tables[SuFMgmt];

            // speichert die neuen Daten
            if (ApplicationSettings.IsWebApp && objPending != null)
            {
                // In the web application, pending workflow data is written through the pending
                // object before the main save.
                objPending.UpdatePendingDaten(dt);
            }

            // With merge, the values of the current view row are copied into every added row,
            // except the key, ID, person and responsibility columns, which are matched by caption.
            if (merge)
            {
                DataRow drSelected = getCurrentRow();

                var ReadOnlyColumns = new List<string> { "PK_FristenManagement", "ID_Fristenmanagement", "FK_Person", "FK_Verantwortlichkeit", "FK_PersonVerantwortlich" };

                foreach (DataRow rm in getMultiNewRows())
                {
                    if (drSelected["PK_Fristenmanagement"] == rm["PK_Fristenmanagement"])
                        continue;

                    foreach (DataColumn col in dt.Columns)
                    {
                        if (ReadOnlyColumns.Contains(col.Caption))
                            continue;

                        if (rm[col] == drSelected[col])
                            continue;

                        rm[col] = drSelected[col];
                    }
                }
            }

            // speichert die Fristen
            getDataAccessObject(SuFMgmt, false).Update(dt);

            // The detail table, if loaded through loadDatenDetail, is saved with the same data
            // access object as the main table.
            if (DsDaten.Tables.Contains("SanktionUndFristenManagementDetail"))
                getDataAccessObject(SuFMgmt, false).Update(DsDaten.Tables["SanktionUndFristenManagementDetail"]);

            if (DsDaten.Tables.Contains("FMZuConformationMethod"))
                getDataAccessObject("FMZuConformationMethod", false).Update(DsDaten.Tables["FMZuConformationMethod"]);

            // After this call every row in DsDaten is Unchanged, which is also the state
            // CheckRowsModifiedInDb compares against.
            DsDaten.AcceptChanges();
        }

        /// <summary>
        /// Optimistic concurrency check before saving: for each modified or deleted row the
        /// database timestamp is compared with the row's timestamp. Every mismatch yields a
        /// FristChangeInfo with the database user and number. Added rows are not checked.
        /// </summary>
        public FristChangeInfo[] CheckRowsModifiedInDb()
        {
            var dao = getDataAccessObject("SanktionUndFristenManagementChangeInfo");

            //changed or deleted rows
            var rowArry = DtSanktionUndFristenManagement.Select("", "", DataViewRowState.ModifiedCurrent | DataViewRowState.Deleted);
            // A deleted row only allows reading the Original version, so its key is taken from
            // there.
            var pkFristenManagements = rowArry.Select(r => r["PK_Fristenmanagement", r.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Current].ToString());

            // All keys go as one "|"-joined parameter.
            DataTable dtResult = dao.GetDaten(String.Join("|", pkFristenManagements));
            List<FristChangeInfo> rv = new List<FristChangeInfo>();

            foreach (DataRow currentDbRow in dtResult.Rows)
            {
                var guid = (Guid)currentDbRow["PK_Fristenmanagement"];
                // Rows.Find may skip a deleted row (Mono does), so that row is taken from the rows
                // sent.
                var hasRowInOurTable = DtSanktionUndFristenManagement.Rows.Find(guid) ?? rowArry.First(r => r.RowState == DataRowState.Deleted && guid.Equals(r["PK_Fristenmanagement", DataRowVersion.Original]));

                // The row's own timestamp comes from the Original version for deleted rows, for
                // the same reason as the key.
                var dbTimeStamp = (DateTime)currentDbRow["Timestamp"];
                var ourTimeStamp = (DateTime)hasRowInOurTable["Timestamp", hasRowInOurTable.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Current];

                if (ourTimeStamp != dbTimeStamp)
                {
                    var username = currentDbRow["Username"].ToString();
                    var number = currentDbRow["Number"].ToString();
                    rv.Add(new FristChangeInfo
                    {
                        ChangeDate = dbTimeStamp,
                        Username = username,
                        Number = number
                    });
                }
            }
            return rv.ToArray();
        }

        /// <summary>
        /// Makes the given record the current row by narrowing the default view to its key. It also
        /// resets the workflow step, the pending state and the rights for that record. Returns
        /// null, with the view left unchanged, when the record cannot be found even after loading
        /// it.
        /// </summary>
        public DataRow setDefaultViewFilter(Guid pk_Frist)
        {
            string filterString = String.Format("PK_Fristenmanagement='{0}'", pk_Frist);
            DataRow dr = null;
            DataRow[] drSelected = DtSanktionUndFristenManagement.Select(filterString);

            // A record missing from the grid, for example a freshly created one, is loaded and
            // merged before the second search.
            if (drSelected.Length == 0)
            {
                GetDatenFrist(pk_Frist, true);    //falls eine neue frist angelegt wird.
                drSelected = DtSanktionUndFristenManagement.Select(filterString);
            }

            Guid FK_WFSchritt = Guid.Empty;
            // Reset first so a record without pending data never keeps the previous record's
            // state.
            vInfo.HasPendingData = false;
            if (drSelected.Length > 0)
            {
                DtSanktionUndFristenManagement.DefaultView.RowFilter = filterString;
                dr = drSelected[0];

                // Column lookup ignores case, so the check and the read refer to the same column
                // despite the different spelling.
                if (dr.Table.Columns.Contains("FK_WFSchritt") && dr["FK_WfSchritt"] != DBNull.Value)
                    FK_WFSchritt = (Guid)dr["FK_WfSchritt"];

                Guid FK_FristenManagementPending = Guid.Empty;
                if (dr.Table.Columns.Contains("FK_FristenManagementPending"))
                    FK_FristenManagementPending = ConvertEx.GuidFromValue(dr["FK_FristenManagementPending"]);

                // Rights are loaded from the localization object for every record found, then
                // overridden from the pending row when the web application has pending data.
                this.vInfo.LoadRights(LocObjectStore[SuFMgmt]);
                if (FK_FristenManagementPending != Guid.Empty) //WF-Workflow-Bearbeitung
                {
                    vInfo.HasPendingData = true;

                    if (ApplicationSettings.IsWebApp)
                    {
                        if (objPending == null)
                            objPending = new FristenManagementPending();

                        DataRow drPending = objPending.GetPendingDaten(dr);
                        this.vInfo.LoadRights(drPending, LocObjectStore[SuFMgmt]);
                    }
                }
            }

            // Assigned on every call; Guid.Empty when no record was found or the step is null.
            Fk_WF_Schritt = FK_WFSchritt;

            return dr;
        }

        /// <summary>
        /// Rows with state Added, that is rows from AddFrist that have not been saved yet.
        /// </summary>
        public IEnumerable<DataRow> getMultiNewRows()
        {
            DataTable dt = DsDaten.Tables[SuFMgmt];
            return dt.Select("", "", DataViewRowState.Added);
        }

        /// <summary>
        /// Searches without changing the default view, unlike setDefaultViewFilter; returns null
        /// when absent.
        /// </summary>
        public DataRow getCurrentRow(Guid pk_Frist)
        {
            string filterString = String.Format("PK_Fristenmanagement='{0}'", pk_Frist);
            DataRow[] drSelected = DtSanktionUndFristenManagement.Select(filterString);
            if (drSelected.Length > 0)
                return drSelected[0];
            return null;
        }

        /// <summary>
        /// Liefert die selektierte Frist (DataRow) aus dem defaultView
        /// </summary>
        /// <returns></returns>
        public DataRow getCurrentRow()
        {
            // Returns the first row of the view, which is the selected record after
            // setDefaultViewFilter; it honours any row filter and sort set elsewhere.
            if (DtSanktionUndFristenManagement.DefaultView.Count > 0)
                return DtSanktionUndFristenManagement.DefaultView[0].Row;
            return null;
        }

        /// <summary>
        /// Sets an AdminUnlock flag on the current view row and adds the column if needed. Throws
        /// when the view is empty.
        /// </summary>
        public void UnlockCurrent()
        {
            var suFM = DtSanktionUndFristenManagement;
            if (!suFM.Columns.Contains("AdminUnlock"))
            {
                var dc = new DataColumn("AdminUnlock", typeof(bool));
                dc.DefaultValue = false;
                suFM.Columns.Add(dc);
            }
            var drSel = suFM.DefaultView[0].Row;
            // When the row was unchanged before, its changes are accepted again so the flag alone
            // does not make the row count as modified.
            var unchanged = drSel.RowState == DataRowState.Unchanged;
            drSel["AdminUnlock"] = true;
            if (unchanged)
                drSel.AcceptChanges();
        }

        /// <summary>
        /// Erstellt den Fenstermessage aus der Einstellungen.
        /// </summary>
        /// <returns>Gibt den Text vom Detail-Fenster</returns>
        public string buildFMDetailWindowTitle(DataRow drFrist)
        {
            // Fills placeholders in the configured window text from the record's columns. Example:
            // "{Nr1} / {Kunde}" becomes the two values joined by " / "; a name that is not a
            // column becomes "---".
            var dt = drFrist.Table;

            //Einstellung aus der MD_Einstellung holen
            string windowText = LoadEinstellung("FM WindowText", "");
            // The original text is kept for replacing, while windowText is consumed one
            // placeholder at a time.
            string result = windowText;
            // Einstellung benutzen
            while (windowText.LastIndexOf("}") > 0)
            {
                //String extrahieren und die Einstellung entsprechend zurückschneiden
                string s = windowText.Substring(windowText.IndexOf("{") + 1, windowText.IndexOf("}") - 1 - windowText.IndexOf("{"));
                // Cutting after the first closing brace moves on to the next placeholder; the loop
                // ends when no closing brace is left past the first character.
                windowText = windowText.Substring(windowText.IndexOf("}") + 1);

                // wenn ist Spalte vorhanden ist, dann ersetzen, ansonsten --- (zB Outinside)
                if (dt.Columns.Contains(s))
                    result = result.Replace("{" + s + "}", System.Convert.ToString(drFrist[s]));
                else
                    result = result.Replace("{" + s + "}", "---");
            }
            return result;
        }

        #endregion

        #region Detail

        /// <summary>
        /// Looks up a localized text for the detail window by key.
        /// </summary>
        public string getTitle(string fault)
        {
            return LocObjectStore[SuFMgmt +"Detail"].GetText(SuFMgmt + "Detail", fault);
        }

        #endregion

        #region FristLocking

        /// <summary>
        /// Holt die FristenInformation. 
        /// wenn die Tabelle noch nicht vorhanden ist wird diese initialisert und mit der Spalte "Local" ergänzt.
        /// </summary>
        /// <param name="FK_Fristenmanagement"></param>
        private void GetFristLock(Guid FK_Fristenmanagement)
        {
            // Loads the lock rows for one record and adds the client-only Local column if it is
            // missing. Rows that come from the database have Local null, which is how foreign
            // locks are told apart from this client's own.
            var dao = getDataAccessObject("FristenManagementZuUser", false);
            addDsTable("FristenManagementZuUser", "FristenManagementZuUser", true, true, Midetec.Core.GuidEx.ToSelParamStr(FK_Fristenmanagement));
            if (!DtFristenManagementZuUser.Columns.Contains("Local"))
            {
                DtFristenManagementZuUser.Columns.Add("Local", typeof(bool));
            }
        }

        /// <summary>
        /// Prüft die datatable, ob bereits lokaler Eintrag vorhanden ist.
        /// </summary>
        /// <param name="FK_Fristenmanagement"></param>
        /// <returns></returns>
        private bool HasLocked(Guid FK_Fristenmanagement)
        {
            // True only for a lock this client created and still holds in memory for that record.
            var dr = DtFristenManagementZuUser.Select(String.Format("FK_Fristenmanagement = '{0}' and Local = true", FK_Fristenmanagement));
            return dr.Any();
        }

        /// <summary>
        /// Gibt die Einträge im LoackingDataSet oder ein Leeren Array wenn man sie selber gelockt hat.
        /// Falls es die Locking-Tabelleniformation nicht vorhanden, wird sie initialiseirt (GetFristLock)
        /// </summary>
        /// <param name="FK_Fristenmanagement"></param>
        /// <returns></returns>
        public DataRow[] CheckFristLock(Guid FK_Fristenmanagement)
        {
            // Reloads from the database unless this client already holds the lock, then returns
            // only the foreign lock rows for the record; an empty array means no one else holds
            // it.
            if (DtFristenManagementZuUser == null || (HasLocked(FK_Fristenmanagement) == false))
                GetFristLock(FK_Fristenmanagement);

            DataRow[] dtFristenManagementZuUser = DtFristenManagementZuUser.Select(String.Format("FK_Fristenmanagement = '{0}' and Local is null", FK_Fristenmanagement));

            return dtFristenManagementZuUser;
        }

        /// <summary>
        /// Entfernt die lokalen Sperreinträge (optional nur den der angegebenen Frist)
        /// und speichert die Änderung in der Datenbank.
        /// </summary>
        public void UnlockFrist(Guid? FK_Fristenmanagement = null)
        {
            // Nothing to release before any lock table has been loaded.
            if (DtFristenManagementZuUser == null)
                return;

            // Only this client's locks are deleted; with a key given, only the one for that
            // record.
            DataRow[] dtFrstenManagement = DtFristenManagementZuUser.Select("Local = true");
            foreach (DataRow item in dtFrstenManagement)
            {
                if (FK_Fristenmanagement.HasValue)
                {
                    if (((Guid)item["FK_Fristenmanagement"]) != FK_Fristenmanagement.Value)
                    {
                        continue;
                    }
                }
                item.Delete();
            }
            // Saves when any local lock row exists, even if the key filter skipped all of them.
            if (dtFrstenManagement.Any())
            {
                var dao = getDataAccessObject("FristenManagementZuUser", false);
                dao.Update(DtFristenManagementZuUser);
            }
        }

        /// <summary>
        /// Erstellt ein Locking-Information im DB-System
        /// </summary>
        /// <param name="FK_Fristenmanagement"></param>
        public void LockFrist(Guid FK_Fristenmanagement)
        {
            // Loads the lock table on first use; later calls reuse it without reloading.
            if (DtFristenManagementZuUser == null)
                GetFristLock(FK_Fristenmanagement);

            // wenn der Datensetz vorhanden ist, dann ist man fertig
            if (HasLocked(FK_Fristenmanagement) == true)
                return;

            // A new lock row carries the user and machine information and is saved at once, so
            // other clients see it on their next check.
            DataRow dr = DtFristenManagementZuUser.NewRow();

            var currentPK = Guid.NewGuid();
            dr["PK_FristenManagementZuUser"] = currentPK;
            dr["FK_Fristenmanagement"] = FK_Fristenmanagement;
            dr["FK_User"] = new Guid(Midetec.eCLib.User.PK_Person);
            dr["ComputerName"] = Midetec.eCLib.User.ComputerInfo.ComputerName;
            dr["UserDomainName"] = Midetec.eCLib.User.ComputerInfo.ComputerDomain;
            dr["UserName"] = Midetec.eCLib.User.ComputerInfo.ComputerUser;
            dr["Local"] = true;     // wegen dem Laden der Locks erforderlich

            DtFristenManagementZuUser.Rows.Add(dr);

            var dao = getDataAccessObject("FristenManagementZuUser", false);
            dao.Update(DtFristenManagementZuUser);
        }

        #endregion

        #region FristBerechnungen
        /// <summary>
        /// Uses the row's FK_FristVon as reference point.
        /// </summary>
        public object fetchVonDatum(DataRow drFrist)
        {
            return fetchVonDatum(drFrist, TB.toGuid(drFrist["FK_FristVon"]));
        }

        public object fetchVonDatum(DataRow drFrist, Guid fk_FristVon)
        {

            // Deleted and detached rows return DBNull, since their current values cannot be read.
            if (drFrist.RowState != DataRowState.Deleted && drFrist.RowState != DataRowState.Detached)
            {
                var sfk_FristVon = fk_FristVon.ToString();
                if (String.IsNullOrEmpty(sfk_FristVon)) sfk_FristVon = null;            //die Prozedur unterscheidet zwischen string.Empty und NULL
                var sfk_FristVonDatum = drFrist["FristVonDatum"].ToString();
                if (String.IsNullOrEmpty(sfk_FristVonDatum)) sfk_FristVonDatum = null;
                var sfk_KonzertSammelAuftrag = drFrist["FK_KonZertSammelauftrag"].ToString();
                if (String.IsNullOrEmpty(sfk_KonzertSammelAuftrag)) sfk_KonzertSammelAuftrag = null;
                var sZeitEinheit = drFrist["ZeitEinheit"].ToString();
                if (String.IsNullOrEmpty(sZeitEinheit)) sZeitEinheit = null;
                var sFrist = drFrist["Frist"].ToString();
                if (String.IsNullOrEmpty(sFrist)) sFrist = null;

                // Empty values are passed as null so the procedure treats them as not set.
                // Parameter order: key, KZA, reference point, unit, deadline, reference date.
                using (var dt = getDataAccessObject("FetchFristVonDatum").GetDaten(new string[]{
                    drFrist["PK_FristenManagement"].ToString(), 
                    sfk_KonzertSammelAuftrag, 
                    sfk_FristVon, 
                    sZeitEinheit, 
                    sFrist, 
                    sfk_FristVonDatum
                }))
                {
                    // The first cell of the first result row is the reference date; an empty
                    // result throws IndexOutOfRangeException.
                    return dt.Rows[0][0];
                }
            }
            else
                return DBNull.Value;

        }

        /// <summary>
        /// Fälligkeitsdatum für die Frist berechnen
        /// Wenn ein MaxDatum gesetzt ist, wird dieses übernommen,
        /// ansonsten wird das Datum aus Frist und Zeiteinheit berechnet
        /// </summary>
        /// <param name="row"></param>
        public void UpdateFaelligkeitsdatum(DataRow row)
        {
            // MaxDatum takes priority over the calculation. Without it, the due date is derived
            // from FristVonDatum, or today when that is null; with Frist or Zeiteinheit null the
            // due date is left unchanged. Example: Frist 3, unit M gives FristVonDatum plus three
            // months.
            if (!row.IsNull("MaxDatum"))
            {
                row["FaelligAm"] = row["MaxDatum"];
            }
            else
            {
                DateTime WfFristVonDatum = row.IsNull("FristVonDatum") ? DateTime.Today : (DateTime)row["FristVonDatum"];
                if (!row.IsNull("Zeiteinheit") && !row.IsNull("Frist"))
                {
                    row["FaelligAm"] = this.CalcFrist(Convert.ToInt32(row["Frist"]), row["Zeiteinheit"].ToString(), WfFristVonDatum);
                }
            }
        }

        /// <summary>
        /// Holt die Datums-Berechung
        /// </summary>
        /// <returns>DateTime</returns>
        public DateTime CalcFrist(int zeit, string einheit, DateTime vonDatum)
        {
            // Unit codes: T days, W weeks as seven days, M calendar months, J years; any other
            // code returns the start date unchanged. Example: zeit 2, unit W adds 14 days.
            switch (einheit)
            {
                //Tag
                case "T":
                    return vonDatum.AddDays(zeit);
                //Woche
                case "W":
                    return vonDatum.AddDays(zeit * 7);
                //Monat
                case "M":
                    // AddMonths keeps the day of month where possible and otherwise clamps to the
                    // last day of the target month, so the 31st plus one month can land on the
                    // 30th.
                    return vonDatum.AddMonths(zeit);
                //Jahr
                case "J":
                    return vonDatum.AddYears(zeit);
                default:
                    return vonDatum;
            }
        }

        /// <summary>
        /// Berechnung der Frist (ggfs Datum anpassen Veändern
        /// </summary>
        /// <param name="row"></param>
        /// <param name="zeiteinheit"></param>
        /// <param name="frist"></param>
        /// <param name="isMaxDatum"></param>
        /// <param name="maxDatum"></param>
        public void fristVerlaengern(DataRow row, string zeiteinheit, int frist, bool isMaxDatum, DateTime maxDatum)
        {
            // Kommt der Wert aus einer Combobox ist dieser nicht immer vorhanden
            if (frist > 0 && !String.IsNullOrEmpty(zeiteinheit))
            {
                // Extends a deadline and then expresses the whole span from the reference date in
                // the largest exact unit. Values come from combos and may be missing, in which
                // case only the MaxDatum step below applies.
                if (row["FaelligAm"] == null || row["FaelligAm"] == DBNull.Value)
                    row["FaelligAm"] = DateTime.Today;

                row["Frist"] = frist;
                row["Zeiteinheit"] = zeiteinheit;

                #region Die sanktionskurve soll sich auch bei Änderung der Frist aktualisieren
                var faelligAm = (DateTime)row["FaelligAm"];

                DateTime vonDatum;
                DateTime berechneVon;
                
                // With reference setting CD the extension is counted from today and today is also
                // the new reference date; otherwise it is counted from the current due date, with
                // the reference date fetched from the database or today.
                if (LoadEinstellung("FristenManagement.FristBezugZeitpunktDefault", String.Empty) == "CD")
                {
                    berechneVon = vonDatum = DateTime.Today;
                }
                else
                {
                    berechneVon = faelligAm;

                    var val = this.fetchVonDatum(row);
                    if (val != null && val != DBNull.Value)
                        vonDatum = (DateTime)val;
                    else
                        vonDatum = DateTime.Today;
                }

                // The new due date is the old base plus the extension. Example: base is the
                // current due date 10 days after the reference date, extension 1 W, so the new due
                // date is 17 days after it.
                row["FaelligAm"] = faelligAm = this.CalcFrist(frist, zeiteinheit, berechneVon);

                // The span is only rewritten when the due date lies after the reference date;
                // otherwise Frist and unit stay as passed in.
                if (faelligAm > vonDatum)
                {
                    TimeSpan ts;

                    int diffDays = (ts = faelligAm.Subtract(vonDatum)).Days;
                    // Years need at least 366 days and an exact match, months at least 30 days and
                    // an exact match, weeks a multiple of 7, everything else is days. Example: 17
                    // days gives T 17; 14 gives W 2; 60 gives M 2 only if two months from the
                    // reference date land exactly on the due date, else T 60.
                    if (diffDays >= 366 && faelligAm.Date == vonDatum.AddYears(diffDays / 365))
                    {
                        zeiteinheit = "J";
                        frist = diffDays / 365;
                    }
                    else if (diffDays >= 30 && faelligAm.Date == vonDatum.AddMonths(diffDays / 30).Date)
                    {
                        zeiteinheit = "M";
                        frist = diffDays / 30;
                    }
                    else if (diffDays >= 7 && diffDays % 7 == 0)
                    {
                        zeiteinheit = "W";
                        frist = diffDays / 7;
                    }
                    else
                    {
                        zeiteinheit = "T";
                        frist = diffDays;
                    }

                    // Frist now holds the whole span from the reference date, not the extension,
                    // and FristVonDatum is stored with it.
                    row["ZeitEinheit"] = zeiteinheit;
                    row["Frist"] = frist;
                    row["FristVonDatum"] = vonDatum;
                }
                #endregion
            }

            // A given maximum date is applied last and overrides the calculated due date.
            if (isMaxDatum && maxDatum != DateTime.MinValue)
            {
                row["FaelligAm"] = maxDatum;
                row["MaxDatum"] = maxDatum;
            }
        }

        #endregion

        #region  messages

        #endregion

        #region template

        /// <summary>
        /// Modus 1 = bei mehreren Sprachen immer nachfragen
        /// sonst = nachfragen, wenn die Sprache der Kontaktperson abweicht oder unbekannt ist
        /// </summary>
        /// <param name="templateSprachen"></param>
        /// <param name="personSprachen"></param>
        /// <returns></returns>
        public bool ShouldShowLanguagePopup(string[] templateSprachen, string[] personSprachen)
        {
            // Mode defaults to 2 when the setting is missing; the organisation language is read
            // from a fresh template object.
            var showLanguagePopup = this.LoadEinstellung<Int32>("FMTempl.LanguagePopupMode", 2);
            //on client level.
            var sprCode = new SanktionUndFristenManagementTemplate().GetOrgLanguage();

            // A single template language never asks. Mode 1 asks whenever there are several, so
            // zero template languages also returns false in that mode.
            if (templateSprachen.Length == 1)
                return (false);     //there is only one language, therefore no popup
            else if (showLanguagePopup == 1)
            //1 : immer nachfragen
            {
                return (templateSprachen.Length > 1);
            }
            else
            {
                // In other modes it asks when any person language differs from the organisation
                // language. Example: template de and en, organisation de, person de gives false;
                // person fr gives true.
                if (personSprachen != null && templateSprachen.Length > 1)
                {
                    foreach (var item in personSprachen)
                    {
                        if (item != sprCode)
                        {
                            return (true);
                        }
                    }
                }
                // No known person language always asks, even for a template with no languages.
                if (personSprachen == null || personSprachen.Length == 0)
                {
                    //Wenn es keine Sprachen gibt, weil wf.sprache NULL in DB, dann fragen.
                    return (true);
                }
                else
                {
                    return (false);
                }
            }
        }

        /// <summary>
        /// wendet die Vorlage auf die Datenbanksätze an
        /// </summary>
        /// <param name="row"></param>
        /// <param name="templateItem"></param>
        /// <param name="applyInfo"></param>
        public void ApplyTemplateData(DataRow row, FristenManagementTemplateItem templateItem, FristenManagementTemplateApplyInfo applyInfo)
        {
            // Copies a template onto a record row. Columns that are not per-language are copied by
            // name or through the rename table; then each language row is processed, and string
            // values are appended under a separator. Further steps check the service against the
            // allowed list and pick a single selected sanction level.
            var renameDict = new Dictionary<string, string> {
                { "PK_FristenManagementTemplate", "FK_FristenManagementTemplate" },
                
                { "AbweichungText", "Abweichung_Text" },
                { "MassnahmeText", "Massnahme_Text" },
                { "Anmerkung", "AnmerkungM" }};

            //insert central information.
            foreach (DataColumn templateCol in templateItem.TemplateRow.Table.Columns)
            {
                //exclude irrelevant columns. 
                if (templateItem.TemplateTextRows[0].Table.Columns.Contains(templateCol.ColumnName))
                    continue;

                // Template columns that are also in the language text table are skipped here,
                // using the first text row's table; TemplateTextRows must not be empty.
                var val = templateItem.TemplateRow[templateCol.ColumnName];
                if (row.Table.Columns.Contains(templateCol.ColumnName))
                    row[templateCol.ColumnName] = val;
                else if (renameDict.ContainsKey(templateCol.ColumnName))
                    row[renameDict[templateCol.ColumnName]] = val;
            }

            // Default separator between language blocks, replaced by the localized separator text
            // when one exists for that language.
            string textTrenner = Environment.NewLine + " ================== " + Environment.NewLine;

            //combine to denormToAllLanguages
            var tabPopulatedLanguagesTitle = getDataAccessObject("AttributLocalisierungDenormAllLanguages").GetDaten("SanktionUndFristenManagementTemplate", "LanguageTextSeparator");
            foreach (DataRow row4Language in templateItem.TemplateTextRows)
            {
                string textTrennerTmp = textTrenner;
                // The separator is chosen by the text row's language code.
                var row2 = tabPopulatedLanguagesTitle.Select(string.Format("Sprache = '{0}'", row4Language["SpracheText"].ToString()));
                if (row2.Length > 0)
                {
                    textTrennerTmp = Environment.NewLine + row2[0]["Text"].ToString() + Environment.NewLine;
                }

                foreach (DataColumn col in row4Language.Table.Columns)
                {
                    var val = row4Language[col.ColumnName];

                    var columnName = "";
                    if (row.Table.Columns.Contains(col.ColumnName))
                        columnName = col.ColumnName;
                    else if (renameDict.ContainsKey(col.ColumnName))
                        columnName = renameDict[col.ColumnName];

                    if (columnName != "")
                    {
                        //if string, append the text.
                        if (row.Table.Columns[columnName].DataType == typeof(string))
                        {
                            // Text is appended to what the row already holds. Example:
                            // AbweichungText empty, languages de then en give the de text, the
                            // separator, then the en text; the order follows TemplateTextRows.
                            var currVal = row[columnName].ToString();
                            if (currVal != "")
                                currVal += textTrennerTmp;
                            currVal += val;
                            row[columnName] = currVal;
                        }
                        else
                        {
                            // Non-text values are overwritten, so the last language row wins.
                            row[columnName] = val;
                        }
                    }               
                }
            }

            // A service from the template is kept only if the combo for this record's context
            // offers it; otherwise it is cleared.
            var pk_konzertdienstleistung = ConvertEx.GuidFromValue(templateItem.TemplateRow["FK_KonzertDienstleistung"]);
            if(pk_konzertdienstleistung != Guid.Empty && row.Table.Columns.Contains("FK_KonzertDienstleistung"))
            {
                var kdlDao = this.getDataAccessObject("KDLZuFristenManagementCmb");
                var kdlDt = kdlDao.GetDaten(GuidEx.ToSelParamStr(applyInfo.PK_FristenManagement), applyInfo.FK_KZA, applyInfo.FK_KonzertSaison, applyInfo.FK_Person);
                if (kdlDt.Select("PK_KonzertDienstleistung = '" + pk_konzertdienstleistung.ToString() + "'").Length == 0)
                    row["FK_KonzertDienstleistung"] = DBNull.Value;
            }


            // With a model and no stage, the template's selected stage for that model is taken,
            // but only when exactly one is selected; none or several leave the stage empty.
            var pk_sanktionsModell = ConvertEx.GuidFromValue(row["FK_SanktionsstufenModell"]);
            if (pk_sanktionsModell != Guid.Empty && ConvertEx.GuidFromValue(row["FK_Sanktionsstufe"]) == Guid.Empty)
            {
                var sfTemplate = new SanktionUndFristenManagementTemplate();
               
                using (var dtFMTMSSTF = sfTemplate.GetDatenSanktionsStufe((Guid)templateItem.TemplateRow["PK_FristenmanagementTemplate"]))
                {
                    var rows = dtFMTMSSTF.Select(string.Format("FK_SanktionsStufenModell = '{0}' and Selected = 1", pk_sanktionsModell));
                    if (rows.Length == 1)
                    {
                        row["FK_Sanktionsstufe"] = rows[0]["FK_Sanktionsstufe"];
                    }
                }
            }
        }

        public FristenManagementTemplateItem CreateFristenManagementTemplateItem(Guid pk_FristenManagementTemplate, string[] templateLanguages)
        {
            SanktionUndFristenManagementTemplate sfTemplate;
            //Master-Datensatz / nicht wählbar 
            //Zeile 1 
            //Datensatz mit den Default
            sfTemplate = new SanktionUndFristenManagementTemplate();
            sfTemplate.GetDaten(pk_FristenManagementTemplate);
            // The first template row supplies the base language passed to each language lookup.
            string baseLanguageCode = sfTemplate.DT_FristenManagementTemplate.Rows[0]["SpracheText"].ToString();

            var result = new FristenManagementTemplateItem();
            result.TemplateRow = sfTemplate.GetRow();
            result.TemplateKdls = sfTemplate.GetKdls();
            result.PkFristenmanagementTemplate = pk_FristenManagementTemplate;


            // One text row per requested language, in the order given; ApplyTemplateData appends
            // the texts in this order.
            var dtTemplateSprachen = new List<DataRow>();
            //Weitere Zeilen je Sprache
            foreach (var itemSprache in templateLanguages)
            {
                DataTable dtTemplateText = sfTemplate.GetLanguageTexts(pk_FristenManagementTemplate, itemSprache, baseLanguageCode);
                dtTemplateSprachen.Add(dtTemplateText.Rows[0]);
            }
            result.TemplateTextRows = dtTemplateSprachen.ToArray();
            return result;
        }


        #endregion



        /// <summary>
        /// Keyed by Sprache so languages can be found by code with Rows.Find.
        /// </summary>
        public DataTable GetAllLanguages()
        {
            DataTable dt = GetAlleSprachen("Sprachen");
            dt.PrimaryKey = new DataColumn[] { dt.Columns["Sprache"] };
            return dt;
        }

        #region Kontrollart

        /// <summary>
        /// Liefert bei Bedarf auch die Outside Kontrollarten (+3.11)
        /// Aktuell nicht im Spiel
        /// </summary>
        /// <param name="pk_KonZertSammelfauftrag"></param>
        /// <param name="kontrollModus"></param>
        /// <returns></returns>
        public bool GetSankionUndFristenManagementKontrollArten(Guid pk_KonZertSammelfauftrag, KontrollModusEnum kontrollModus)
        {
            // Loads the control types into DsDaten and reports whether any of them is hidden.
            var dtKontrollArten = addDsTable(_SankionUndFristenManagementKontrollArten, new string[] { pk_KonZertSammelfauftrag.ToString(), ((int)kontrollModus).ToString() });
            return dtKontrollArten.Select("Ausgeblendet = 1").Length > 0;
        }
        #endregion

        /// <summary>
        /// Liefert sowohl die hilKDLZuFristenManagement(M)
        /// und die FM-Tabelle.
        /// Es ist beim hilKDLZuFristenManagement aber auch eine korrespondierende MetaDatenTabelle.
        /// Wenn die Kontrolle nicht frei gefunden wird, dann steht die PK_Col noch nicht auf DBNull.Value. 
        /// In diesem Fall wird ein Wert von false geliefert und die ensprechende 
        ///             this.DsDaten.Tables["hilKDLZuFristenManagement"].Columns["PK_KonzertDienstleistung"].AllowDBNull
        ///             Zeilen geltend.
        /// </summary>
        /// <param name="pk_Frist"></param>
        /// <param name="fk_KZA"></param>
        /// <param name="fk_Konzertsaison"></param>
        /// <param name="fk_Person"></param>
        public bool GetDatenKDLZuFristenManagementCmb(Guid pk_Frist, string fk_KZA, string fk_Konzertsaison, string fk_Person)
        {
            // Returns false and leaves the table as loaded when the first row is a checklist
            // entry. Otherwise it inserts a nothing-selected row, removes the key and allows nulls
            // so the first row's service key can be set to DBNull, then returns true.
            var dtKDLZuFM = addDsTable("KDLZuFristenManagementCmb", "hilKDLZuFristenManagement", true, new string[] { pk_Frist.ToString(), fk_KZA, fk_Konzertsaison, fk_Person });
            if (dtKDLZuFM.Rows.Count > 0 && (bool)dtKDLZuFM.Rows[0]["Checkliste"])
            {
                return false;
            }
            else
            {
                InsertRowForNothingSelected(dtKDLZuFM);
                dtKDLZuFM.PrimaryKey = new DataColumn[] { };
                dtKDLZuFM.Columns["PK_KonZertDienstleistung"].AllowDBNull = true;
                dtKDLZuFM.Rows[0]["PK_KonZertDienstleistung"] = System.DBNull.Value;
                return true;
            }
        }

        /// <summary>
        /// Wraps the current view row; throws when the view is empty.
        /// </summary>
        public AktionAusfuehenData getAktionAusfuehenData(MenueEintrag me)
        {
            return new AktionAusfuehenData(this.DtSanktionUndFristenManagement.DefaultView[0].Row);
        }


        /// <summary>
        /// Loads controls of a KZA; the first parameter is passed as null.
        /// </summary>
        public DataTable GetKontrollen(string PK_KonzertSammelauftrag)
        {
            var da = getDataAccessObject("Kontrolle");
            return da.GetDaten(new string[] { null, PK_KonzertSammelauftrag });
        }


        /// <summary>
        /// Both keys are passed as text; the login defaults to Guid.Empty.
        /// </summary>
        public DataTable GetDatenPersonInContextKonCheckZuPersonZuLieferant(Guid personContext, Guid pkUserLogin = new Guid())
        {
            var da = getDataAccessObject("PersonInContextKonCheckZuPersonZuLieferant");
            return da.GetDaten(personContext.ToString(), pkUserLogin.ToString());
        }

        /// <summary>
        /// The scalar result is unboxed to bool, so the procedure must return a non-null bit.
        /// </summary>
        public bool CheckIfPersonIsSupplier(Guid pk_person)
        {
            return (bool)ExecuteProcedurScalar("eCert_SupplierAssigned@Sel",
                new IDataAccessLayerBase.ProzedurParameter("@FK_SupplierPerson", pk_person));
        }

        /// <summary>
        /// Asks the database which of the allowed menus a record should open in; the candidates go
        /// as one "|"-joined parameter, e.g. 10 and 20 become "10|20". The menu key is read from
        /// the first result row.
        /// </summary>
        public int GetFristenmanagementRedirectMenu(Guid pkFristenmanagement, List<Int32> liPossibleMenues)
        {
            string tableName = "FristenmanagementRedirectMenu";

            var possibleMenus = string.Join("|", liPossibleMenues);

            this.FillDaten(tableName, new String[] { pkFristenmanagement.ToString(), possibleMenus });
            var dr = this.GetDataRow(tableName);

            return dr.FieldI<int>("PK_MenueEintrag");
        }

        /// <summary>
        /// Reads the person to redirect to from the first result row of the redirect query.
        /// </summary>
        public Guid GetFristenmanagementRedirectFkPerson(Guid pkFristenmanagement)
        {
            string tableName = "FristenmanagementRedirectPerson";

            this.FillDaten(tableName, pkFristenmanagement);
            var dr = this.GetDataRow(tableName);

            return dr.FieldI<Guid>("FK_Person");
        }

        #region nested types

        /// <summary>
        /// One entry per record whose database timestamp differs from the loaded one; filled by
        /// CheckRowsModifiedInDb.
        /// </summary>
        public class FristChangeInfo
        {
            public string Number { get; set; }

            public string Username { get; set; }

            public DateTime ChangeDate { get; set; }
        }

        /// <summary>
        /// Numeric values are stored in FK_FristenKategorie and passed to the procedures; NotSet is
        /// never stored and makes the customer loader skip the restriction.
        /// </summary>
        public enum FristenKategorie
        {
            Abweichung = 3102958,
            Task = 3102957,
            DevelopmentScoreCriteria = 3142724,
            NotSet = -1
        }

        /// <summary>
        /// Stored in FK_FristenTyp; FristTyp derives the value when it is missing.
        /// </summary>
        public enum FristenTyp
        {
            AuditProject = 3102569,
            Person = 3102570,
            Inspection = 3102571,
            Checklist = 3102572,
            NotSet = 0
        }

        /// <summary>
        /// Selects the loader in GetDaten and the filter template; None has no loader.
        /// </summary>
        public enum GridArtEnum
        {
            None = -1,
            HistFrist = 0,
            Workflow = 1,
            Infoportal = 2,
            Person = 3,
            Kontrollstatus = 4,
            WorkflowKunde = 5,
            AuditProjectTask = 6,
            AuditProjectAbweichung = 7,
            KorrespondenzLink = 8,
            PersonMultiple = 9
        }

        /// <summary>
        /// Passed to the procedures as its integer value; notSet is replaced with Alle by the
        /// workflow and history loaders.
        /// </summary>
        public enum TimeStatus
        {
            notSet = -1,
            Ueberfaellig = 0,
            HeuteFaellig = 1,
            Naechsten7Tage = 2,
            ktuellerMonat = 3,
            NaechsterMonat = 4,
            Alle = 5
        }

        #endregion
    }
}
