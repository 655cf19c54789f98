/*
 * Loads, compares and saves the workflow rows of a collective order and its service rows in
 * DsDaten. GetDaten stores the collective-order key and control mode, loads the workflow table
 * and, depending on its flags, guideline versions, control types and the audit plan, and merges
 * the metadata from GetMetaDaten last. GetKontrollErgebnisZuAuftragStatusWorkflow and the
 * checklist recalculation in Update read the stored key and mode, so GetDaten (or clone) must set
 * them first. compareWorkFlows checks several loaded instances against a template instance and
 * records equality per instance in EqualKDLs.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using BusinessLayerBase;
using Midetec.Core;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces;
using ValnoVio.eCInterfaces.Checkliste;
using IBusinessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class KonZertAuftragStatusWorkFlow : eCDataLib, ValnoVio.eCInterfaces.IDataLib, IKontrolleSammelkontrolle
    {
        #region Felder
        public const string DataTableName = "KonZertAuftragStatusWorkFlow";
        public const string _Auditplan = "Auditplan";
        /// <summary>
        /// Static, so the metadata DataSet is shared by every instance of this class, and each
        /// GetMetaDaten call replaces it for all of them.
        /// </summary>
        private static DataSet _dsMeta;
        public const string FK_KDL = "fk_KonzertDienstleistung";

        public const string PK_KZA = "PK_KZA";
        public const string KZA_SWF = "KonZertAuftragStatusWorkFlow";
        #endregion Felder

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        /// <summary>
        /// Hauptobjekt clonen.
        /// </summary>
        private KonZertAuftragStatusWorkFlow klon = null;

        /// <summary>
        /// Stays false until compareWorkFlows has run; it is only written there.
        /// </summary>
        private bool _equalKDL = false;
        #region Constructor

        public KonZertAuftragStatusWorkFlow()
        {
        } 

        public bool EqualKDLs
        {
            get { return _equalKDL; }
        }
        #region cloneLogic

        /// <summary>
        /// Set by GetDaten and carried over by clone/cloneBackAgain; the result loaders and Update
        /// pass it on as the collective-order key.
        /// </summary>
        public System.Guid PK_KonZertSammelAuftrag { get; set; }

        public KontrollModusEnum KontrollModus { get; set; }

        public DataTable DtAuditplan
        {
            get
            {
                // Null until GetDaten has loaded the Auditplan table.
                return DsDaten.Tables[_Auditplan];
            }
        }
        public DataTable DtKonZertAuftragStatusWorkflow
        {
            get
            {
                return Daten.Tables["KonZertAuftragStatusWorkflow"];
            }
        }
        public DataRow CurrentDrAuditplan
        {
            get
            {
                if (this.DtAuditplan != null && this.DtAuditplan.Rows.Count > 0)
                {
                    // Takes the first row of the DefaultView, so any sort or filter set on the
                    // view decides which audit-plan row counts as current.
                    return this.DtAuditplan.DefaultView[0].Row;
                }
                return null;
            }           
        }

        public bool IsInterviewActive
        {
            get
            {
                if (this.CurrentDrAuditplan != null)
                {                   
                    // Without an audit-plan row the interview counts as inactive.
                    return this.CurrentDrAuditplan.FieldI<bool>("IsInterviewActive");
                  
                }
                return false;
            }
        }
        /// <summary>
        /// Diese Methode klont alle Member in das übergebene Objekt. Wird das übergebene Objekt
        /// auf null gesetzt, dann wird das klone-Objekt verwendet oder (wenn vorhanden) neu
        /// angelegt und die Felder entsprechend gesetzt. Das Rückgabe-Objekt ist dasjenige, welches
        /// auch verändert wurde.
        /// </summary>
        /// <param name="clone">Das zu clonende Objekt.</param>
        /// <returns>Nicht das parameterisierte, sondern das geklonte Objekt</returns>
        public KonZertAuftragStatusWorkFlow clone(KonZertAuftragStatusWorkFlow clone)
        {
            // Either a non-null argument or a clone stored by an earlier call is required, because
            // copyMembers dereferences the source. The members of that object are copied into this
            // instance, and the object is kept in klon for cloneBackAgain.
            if (clone == null && klon != null) clone = klon;
            copyMembers(clone, this);
            Kontrolle.CopyDataSet(clone.DsDaten, this.DsDaten, true);
            klon = clone;
            return this;
        }
        /// <summary>
        /// Löscht das geklonte Objekt und "holt" die klonbaren Felder des
        /// Hauptobjekts zurück. Das klonbare Objekt wird anstatt mit der Methode
        /// delete() mit dieser Methode gelöscht. Es existiert also nichtmehr.
        /// </summary>
        public void cloneBackAgain()
        {
            if (klon != null)
            {
                // Copies this instance's key and mode into the stored clone and hands its DataSet
                // to CopyDataSet; it does nothing if clone was never called.
                copyMembers(this, klon);
                Kontrolle.CopyDataSet(this.DsDaten, klon.DsDaten, false);
            }
        }
        /// <summary>
        /// Diese Methode kopiert alle Member von dieser Instanz in die 
        /// Parameter-Instanz.
        /// </summary>
        /// <param name="src"></param>
        /// <param name="dest"></param>
        private static void copyMembers(KonZertAuftragStatusWorkFlow src, KonZertAuftragStatusWorkFlow dest)
        {

            dest.PK_KonZertSammelAuftrag = src.PK_KonZertSammelAuftrag;
            dest.KontrollModus = src.KontrollModus;
        }
        #endregion 

        #endregion

        #region Methods
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet dsMetaTmp = DsMeta;
            if (ApplicationSettings.IsWebApp)
            {
                // Only in the web application do the foreign-key columns get the visibility,
                // enabled state and caption of the matching result columns.
                copyRights(base.LocObjectStore["KonZertAuftragStatusWorkFlow"], "KontrollorErgebniss", "FK_KontrollorErgebniss");
                copyRights(base.LocObjectStore["KonZertAuftragStatusWorkFlow"], "ZertifiziererErgebniss", "FK_ZertifiziererErgebniss");
            }
            // Lookup tables for control mode, result reasons and risk rating; the last two come
            // from GetHilfsDatenLeer.
            dsMetaTmp.Tables.Add(GetHilfsDaten("KontrollModus", StDeletedRow.Show));
            dsMetaTmp.Tables.Add(GetHilfsDatenLeer("ErgebnisBegruendung", StDeletedRow.Show));
            dsMetaTmp.Tables.Add(GetHilfsDatenLeer("InspectionRiskRating", StDeletedRow.Show));
        }

        private static void copyRights(IBusinessLayerBase.ILocObject locObj, string vonCol, string nachCol)
        {
            // Both attributes must exist on the object; only Visible, Enabled and Text are copied.
            IBusinessLayerBase.ILocAttribute von = locObj[vonCol];
            IBusinessLayerBase.ILocAttribute nach = locObj[nachCol];
            nach.Visible = von.Visible;
            nach.Enabled = von.Enabled;
            nach.Text = von.Text;
        }

        void IDataLib.GetDaten(string[] param)
        {
            // The parameterless interface entry is rejected; callers must use the typed overload
            // below, which needs the keys and the mode.
            throw new NotImplementedException("GetDaten - ohne Parameter");
        }
        public void GetDaten(System.Guid fk_Konzertauftrag, System.Guid fk_KonzertSammelauftrag, KontrollModusEnum modus, bool dienstleistungPruefen, bool fillKontrollartenZuDienstleistungen = false)
        {
            // Stored before loading so that later calls (result tables, Update, clone) work on the
            // same collective order and mode.
            PK_KonZertSammelAuftrag = fk_KonzertSammelauftrag;
            KontrollModus = modus;
            DataTable dt = addDsTable(DataTableName,DataTableName, true, false,
                fk_Konzertauftrag.ToSelParamStr(), fk_KonzertSammelauftrag.ToSelParamStr(), dienstleistungPruefen.ToString(), ((int)modus).ToString());
                      
            // With service checking on, the view hides rows that are linked to another order; the
            // table itself still holds all rows.
            if (dienstleistungPruefen)   dt.DefaultView.RowFilter = "FK_KonzertAuftragLinked is null";
            else dt.DefaultView.RowFilter = string.Empty;
            

            DataTable dtPhysSaetze = addDsTable("KonZertAuftragStatusWorkFlowKontrollArten",
                fk_KonzertSammelauftrag.ToString());

            // Reopens FK_KontrollArt for editing in case the loaded schema marks it read-only.
            if (dt.Columns.Contains("FK_KontrollArt"))
                dt.Columns["FK_KontrollArt"].ReadOnly = false;

            if (ApplicationSettings.IsWebApp)
            {
                // One lookup per row that has a service; GetLeitfadenZuKDL skips services whose
                // versions are already in LeitfadenVersionenZuKDL.
                var arrKDL = dt.Select("FK_Konzertdienstleistung is not null");
                for (int i = 0; i < arrKDL.Length; i++)
                {
                    Guid pkKdl = arrKDL[i].Field<System.Guid>("FK_Konzertdienstleistung");
                    GetLeitfadenZuKDL(pkKdl.ToString());
                }
                DataTable dtRef = DsDaten.Tables["LeitfadenVersionenZuKDL"];
                // Sorted by version, so for a guideline listed more than once the first row in
                // that order wins; the dictionary drops later duplicates, which would otherwise
                // break the primary key. Without any service no versions were loaded and the
                // lookup table stays empty.
                var arr = dtRef == null ? new DataRow[0] : dtRef.Select("", "LeitfadenVersion");
                Dictionary<System.Guid, string> versionList = new Dictionary<Guid, string>();
                DataTable dtVersion = new DataTable("hilLeitfaden");
                var dcPk = new DataColumn("PK_Leitfaden", typeof(Guid));
                dtVersion.Columns.Add(dcPk);
                // Keyed on PK_Leitfaden so the table can serve as a lookup by guideline; the
                // dictionary check below keeps the key unique.
                dtVersion.PrimaryKey = new DataColumn[] { dcPk };
                dtVersion.Columns.Add("LeitfadenVersion", typeof(string));
                for (int i = 0; i < arr.Length; i++)
                {
                    Guid pkLeitfaden = arr[i].Field<Guid>("PK_Leitfaden");
                    if (!versionList.ContainsKey(pkLeitfaden))
                    {
                        string Version = arr[i]["LeitfadenVersion"].ToString();
                        versionList.Add(pkLeitfaden, Version);
                        dtVersion.Rows.Add(pkLeitfaden, Version);
                    }
                }
                // Accepting the rows keeps the lookup table from showing up as pending changes.
                dtVersion.AcceptChanges();
                addDsTable(dtVersion);
            }
            // Audit project and audit plan are loaded on every call, independent of the
            // web-application branch.
            addDsTable("KonzertsammelauftragZuAuditProject", fk_KonzertSammelauftrag.ToString());
            DataTable dtAuditplan = addDsTable(_Auditplan, null, fk_KonzertSammelauftrag.ToString());
            if (fillKontrollartenZuDienstleistungen)
                FillKontrollartenZuDienstleistungen();
            // Metadata is merged last so the lookup tables sit next to the freshly loaded data.
            mergeMetadatenToDsDaten();
        }

        public void FillKontrollartenZuDienstleistungen()
        {
            List<Guid> lLftPks = new List<Guid>();
            // Collects every non-empty FK_Leitfaden; duplicates stay in the list.
            foreach (DataRow dr in this.DtKonZertAuftragStatusWorkflow.Rows)
            {
                Guid pkLtf = dr.FieldI("FK_Leitfaden", Guid.Empty);
                if (pkLtf != Guid.Empty)
                    lLftPks.Add(pkLtf);
            }
            // Keys are joined with a pipe, so two guidelines give "key1|key2"; with no guideline
            // the filter is an empty string.
            string lftFilter = string.Join("|", lLftPks);
            FillDaten("KonZertAuftragStatusWorkFlowLeitfadenAll", new string[] { lftFilter },
                BusinessLayerBase.BusinessBaseObject.SearchMethod.LoadAll);
        }
        /// <summary>
        /// Erzeugt die übergründige Kontrollergebnis-Tabelle - "KontrollErgebnisWorkFlowZuDienstleistung", holt für jede angegeben
        /// Dienstleistungsebene die KO-Ergebnisse und createcloned für jede Leitfadenebene die Tabelle dt, die dann eine additive Tabelle wird.
        /// </summary>
        public void GetKontrollErgebnisZuAuftragStatusWorkflow()
        {
            DataTable dtRes = new DataTable();
            // The results loaded are the other side of the mode: in Kontrolle mode the "Z"
            // results, otherwise the "K" results.
            string art = this.KontrollModus == KontrollModusEnum.Kontrolle ? "Z" : "K";
            bool header = false;
            Dictionary<int, string> stellungenHeader = new Dictionary<int, string>();
            Guid pkUnique;
            foreach (DataRow dr in this.DtKonZertAuftragStatusWorkflow.Rows)
            {
                Guid pkKZA = dr.FieldI("PK_Unique", Guid.Empty);
                Guid fkKdl = dr.FieldI("FK_KonZertDienstleistung", Guid.Empty);
                // Rows without a service are skipped, so only service rows contribute result rows.
                if (fkKdl == Guid.Empty) continue;
                DataTable dt = getDTKontrollErgebnisWorkFlow(string.Empty, this.PK_KonZertSammelAuftrag, fkKdl.ToString(), art);
                // PK_Row, FK_Unique and FK_KonZertDienstleistung tie each result row to its
                // workflow row and service.
                AddColumnWithValuesToDataTable(dt, "PK_Row", typeof(System.Guid), System.Guid.NewGuid(), false, 0);
                AddColumnWithValuesToDataTable(dt, "FK_Unique", typeof(Guid), pkKZA, false, 1);
                AddColumnWithValuesToDataTable(dt, "FK_KonZertDienstleistung", typeof(Guid), fkKdl, false, 2);
                // Every row gets its own new key, so merging several services into dtRes appends
                // rows instead of overwriting matches.
                foreach (DataRow row in dt.Rows)
                    row.SetFieldI("PK_Row", Guid.NewGuid());
                dt.PrimaryKey = new DataColumn[] { dt.Columns["PK_Row"] };
                string pkCol, bezeichnungCol;
                pkCol = "FK_ErgebnisKoLinked";
                bezeichnungCol = "ErgebnisKoLinked";
                // The linked result column also follows the mode: ZeLinked for Kontrolle, KoLinked
                // otherwise.
                if (this.KontrollModus == KontrollModusEnum.Kontrolle)
                {
                    pkCol = "FK_ErgebnisZeLinked";
                    bezeichnungCol = "ErgebnisZeLinked";
                }
                int fk = dr.FieldI(pkCol, 0);
                string st = dr.FieldI(bezeichnungCol, (string)null);
                // A linked result that is set (above 0) but missing from the loaded results is
                // added, so it shows up as a selectable row.
                if (fk > 0 && !dt.Select("FK_ST=" + fk.ToString()).Any())
                {
                    DataRow drNew = newRow(dt);
                    drNew.SetFieldI("FK_ST", fk);
                    drNew.SetFieldI("Bezeichnung", st);
                    // KO is set only when the mode is the enum's default value, ZE only in
                    // Kontrolle mode.
                    drNew.SetFieldI("KO", this.KontrollModus == default(KontrollModusEnum));
                    drNew.SetFieldI("ZE", this.KontrollModus == KontrollModusEnum.Kontrolle);
                }
                // The first service seeds the header set with its FK_ST values, which must be
                // unique there because Dictionary.Add throws on a duplicate. Each later service
                // removes the values it lacks, so the set ends as their intersection: {1,2,3} and
                // then {2,3} leaves {2,3}.
                if (!header)
                {
                    foreach (DataRow row in dt.Rows)
                        stellungenHeader.Add(row.FieldI<int>("FK_ST"), row.FieldI<string>("Bezeichnung"));
                    header = true;
                }
                else
                {
                    // The keys are copied to a list first because entries are removed while
                    // iterating.
                    List<int> fks = stellungenHeader.Keys.ToList();
                    foreach (int fkST in fks)
                    {
                        if (!dt.Select("FK_ST=" + fkST.ToString()).Any())
                            stellungenHeader.Remove(fkST);
                    }
                }

                // The first table is copied to set up the schema and primary key; later tables are
                // merged into it.
                if (dtRes.Columns.Count == 0)
                    dtRes = dt.Copy();
                else
                {
                    dt.AcceptChanges();
                    dtRes.Merge(dt);
                }

            }
            // The header rows go to the workflow row on level 0 (EbeneGreater0 = 0).
            pkUnique = DtKonZertAuftragStatusWorkflow.Select("EbeneGreater0 = 0").FirstOrDefault().FieldI("PK_Unique", Guid.Empty);

            if (pkUnique != Guid.Empty)
            {
                // Each FK_ST shared by all services becomes one row under the level-0 row, flagged
                // for the current mode like the added linked rows.
                foreach (var st in stellungenHeader)
                {
                    var dr = newRow(dtRes);
                    dr.SetFieldI("FK_Unique", pkUnique);
                    dr.SetFieldI("FK_ST", st.Key);
                    dr.SetFieldI("Bezeichnung", st.Value);
                    dr.SetFieldI("KO", this.KontrollModus == default(KontrollModusEnum));
                    dr.SetFieldI("ZE", this.KontrollModus == KontrollModusEnum.Kontrolle);
                }
                dtRes.AcceptChanges();
            }
            dtRes.TableName = "KontrollErgebnisWorkFlowZuDienstleistung";
            addDsTable(dtRes);
        }

        public DataTable getDTKontrollErgebnisWorkFlow(string fk_KonzertWorkFlow, Guid fk_KonzertSammelauftrag,
            string fk_KonzertDienstleistung, string art)
        {
            IDataAccessObject dao = getDataAccessObject("KontrollErgebnisWorkFlow");
            dao.Sprache = Sprache;
            dao.User = User;
            // Each call gets its own data access object with the current language and user; the
            // first argument is always empty in the calls in this class.
            return dao.GetDaten(fk_KonzertWorkFlow, fk_KonzertSammelauftrag.ToString(), fk_KonzertDienstleistung, art);
        }

        public void loadDTKontrollergebnisWorkflow(DataTable dt, KontrollModusEnum kontrollModus, Guid fk_KonZertSammelauftrag)
        {
            // Only rows on level 1 or below that have a service are loaded.
            DataRow[] drs = dt.Select("Ebene >= 1 and fk_KonzertDienstleistung is not null");
            for (int i = 0; i < drs.Length; i++)
            {
                string key = Convert.ToString(drs[i][FK_KDL]);
                // K results are always loaded and merged into KontrollErgebnisWorkFlowK, so all
                // services share one table.
                loadDTKontrollergebnisWorkflow(string.Empty, fk_KonZertSammelauftrag, key, "K", true, "KontrollErgebnisWorkFlowK");
                // Z results are loaded as well for both Kontrolle modes.
                if (kontrollModus == KontrollModusEnum.Kontrolle || kontrollModus == KontrollModusEnum.KontrolleKontrolleur)
                {
                    loadDTKontrollergebnisWorkflow(string.Empty, fk_KonZertSammelauftrag, key, "Z", true, "KontrollErgebnisWorkFlowZ");
                }
            }
            
        }

        public DataTable loadDTKontrollergebnisWorkflow(string fk_KonzertWorkFlow, Guid fk_KonzertSammelauftrag,
            string fk_KonzertDienstleistung, string art, bool merge, string tableName)
        {
            IDataAccessObject dao = getDataAccessObject("KontrollErgebnisWorkFlow");
            dao.Sprache = Sprache;
            dao.User = User;
            var dt = dao.GetDaten(fk_KonzertWorkFlow, fk_KonzertSammelauftrag.ToString(), fk_KonzertDienstleistung, art);
            // The primary key is FK_ST, so when merging, a row whose FK_ST is already in the
            // target table updates that row rather than adding a second one.
            dt.PrimaryKey = new System.Data.DataColumn[] { dt.Columns["FK_ST"] };
            DataColumn dc =
                new DataColumn("FK_KonzertDienstleistung", typeof(System.Guid));
            // The column is added after the rows are loaded, so every loaded row gets the service
            // passed in as its value.
            dc.DefaultValue = fk_KonzertDienstleistung;
            dt.Columns.Add(dc);
            if (!string.IsNullOrEmpty(tableName))
                dt.TableName = tableName;
            if (merge)
            {
                // The loaded table is merged into DsDaten and then disposed; the return value
                // below is the merged table in DsDaten.
                DsDaten.Merge(dt);
                dt.Dispose();
            }
            else
            {
                // Without merging, any earlier table of the same name is replaced as a whole.
                if (DsDaten.Tables.Contains(dt.TableName))
                    DsDaten.Tables.Remove(dt.TableName);
                DsDaten.Tables.Add(dt);
            }
            return DsDaten.Tables[dt.TableName];
        }
        void IDataLib.Update()
        {
            
        }

        public void Update(KontrollModusEnum kontrollModus)
        {
            DataTable dt = DsDaten.Tables["KonZertAuftragStatusWorkFlow"];
            // Reset and deletion flags are read from the rows before the save.
            bool reset = (dt.Select("ResetLF = 1").Length != 0 || dt.Select("Del = 1").Length != 0);
            try
            {
                // The save runs in one transaction; on failure it is rolled back and the original
                // exception is rethrown.
                IDataAccessObject dao = getDataAccessObject("KonZertAuftragStatusWorkFlow", true);
                BeginnTran();
                dao.Update(dt);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
            /// Das "ResetLF" seit 01-11-2018 refreshed nicht nur die Leitfadenauswahl nach Änderung des Workflows, sondern auch die Kontrollergebnisse die nicht mehr referenzierbar sind. 

            if (reset)
            {
                // Only after a successful commit with reset or deleted rows are the calculation
                // types of the collective order's checklist recalculated for the given mode.
                new KonZertCheckliste(this.PK_KonZertSammelAuftrag, kontrollModus, System.Guid.Empty, false).UpdateBerechnungsArten();
            }


        }
        /// <summary>
        /// Kopiert die DS und die Values aus Deleted in Del, damit die aktuell im DataSet befindlichen DataRows wieder außerhalb auf
        /// Deleted = false gesetzt werden können und stattdessen Del aussagekräftig ist. Das muss so gemacht werden, weil ein GetChanges
        /// aktuell noch als nicht möglich angesehen wird. Siehe auch Datasettable.ImportRows()
        /// </summary>
        /// <returns></returns>
        public void copyDeltoDelete()
        {
            DataTable dt = Daten.Tables["KonZertAuftragStatusWorkFlow"];
            // Only rows whose Del is not DBNull get Deleted copied into Del; rows with a null Del
            // are left as they are.
            foreach (DataRow dr in dt.Rows)
                if (dr["Del"] != System.DBNull.Value)
                    dr["Del"] = dr["Deleted"];
        }

        /// <summary>
        /// Gibt entspricht zu Gleicheit der Workflows
        /// </summary>
        /// <param name="workFlows"></param>
        /// <param name="vorlage">Index des Vorlage-Workflows in workFlows</param>
        /// <returns></returns>
        public bool compareWorkFlows(KonZertAuftragStatusWorkFlow[] workFlows, Kontrolle[] kontrollen, int vorlage)
        {

            bool result = true;
            DataTable dtResult = DsDaten.Tables["KonZertAuftragStatusWorkFlow"];
            // The result table of this instance is emptied and then filled with the rows of all
            // compared instances.
            dtResult.Clear();
            string[] cols = new string[] { "KDL_Equal", "KontrollArt_Equal", "Leitfaden_Equal" };
            // Only PK_KZA is checked; its absence means the three flag columns and Reihung are
            // missing too, and they are all added together with a default of 0.
            if (!dtResult.Columns.Contains(PK_KZA))
            {
                DataColumn dc = new DataColumn(PK_KZA, typeof(System.Guid));
                dtResult.Columns.Add(dc);
                foreach (string str in cols)
                {
                    dc = new DataColumn(str, typeof(System.Int32));
                    dc.DefaultValue = 0;
                    dtResult.Columns.Add(dc);
                }

                dc = new DataColumn("Reihung", typeof(System.Int32));
                dc.DefaultValue = 0;
                dtResult.Columns.Add(dc);
            }
            //Vorgabe auf Basis des Vorlage-Workflows
            DataTable dtVorgabe = workFlows[vorlage].DsDaten.Tables["KonZertAuftragStatusWorkFlow"];
            // The service rows of the template (level 1 and below) are the reference for every
            // instance, the template included.
            DataRow[] drsKDL = dtVorgabe.Select("Ebene >= 1");
            int count = 0;
            DataRow drRes = null, drHeader=null;
            for (int i = 0; i < workFlows.Length; i++)
            {
                KonZertAuftragStatusWorkFlow tmpWorkFlow = workFlows[i];
                // Each instance starts as equal and is set to unequal by the checks below.
                tmpWorkFlow._equalKDL = true;
                // count becomes the 1-based position of the instance, written to Reihung.
                count++;
                // The instance's rows are merged in first so that the level-0 result row can be
                // looked up below.
                dtResult.Merge(tmpWorkFlow.DsDaten.Tables["KonZertAuftragStatusWorkFlow"]);
                foreach (DataRow dr in tmpWorkFlow.DsDaten.Tables["KonZertAuftragStatusWorkFlow"].Rows)
                {
                    // Expects a BLLevel 0 row for every PK_KonZertAuftrag of the instance, since
                    // drs[0] is read without a check.
                    DataRow[] drs = dtResult.Select("PK_KonZertAuftrag = '" + dr["PK_KonZertAuftrag"].ToString()
                                 + "' and BLLevel = 0");
                    drRes = drs[0];
                    drRes[PK_KZA] = tmpWorkFlow.PK_KonZertSammelAuftrag;
                    drRes["Reihung"] = count;
                    // The level-0 row becomes the header of the instance: it takes the controlled
                    // person from kontrollen at the same index, so both arrays must line up, and
                    // all flags start at 1. It has to come before the service rows in row order,
                    // since they clear flags on drHeader.
                    if (Convert.ToInt32(dr["Ebene"]) == 0)
                    {
                        drHeader = drRes;
                        drRes["Bezeichnung"] = kontrollen[i].KontrolliertePerson;
                        foreach (string str in cols)
                            drHeader[str] = 1;
                    }
                    else
                    {
                        // Stops at the first template row with the same service.
                        for (int j = 0; j < drsKDL.Length; j++)
                        {
                            //KDL-Ebene 
                            if (drsKDL[j][FK_KDL].Equals(dr[FK_KDL]))
                            {
                                // A matching service sets KDL_Equal. A different control type
                                // clears the flag only on the header, while a different guideline
                                // also marks the instance as unequal.
                                drRes["KDL_Equal"] = 1;
                                //KontrollArt
                                if (drsKDL[j]["KontrollArt"].Equals(dr["KontrollArt"]))
                                    drRes["KontrollArt_Equal"] = 1;
                                else
                                    drHeader["KontrollArt_Equal"] = 0;
                                //Leitfaden
                                if (drsKDL[j]["FK_Leitfaden"].Equals(dr["FK_Leitfaden"]))
                                    drRes["Leitfaden_Equal"] = 1;
                                else
                                {
                                    drHeader["Leitfaden_Equal"] = 0;
                                    tmpWorkFlow._equalKDL = false;
                                }
                                // The flags of the service row are copied to its BLLevel 1 rows.
                                drs = dtResult.Select("PK_KonZertAuftrag = '" + dr["PK_KonZertAuftrag"].ToString()
                                + "' and BLLevel = 1");
                                for (int k = 0; k < drs.Length; k++)
                                {
                                    foreach (string str in cols)
                                        drs[k][str] = drRes[str];
                                }
                                break;

                            }
                        }
                        // A service with no match in the template clears all header flags and
                        // makes the instance and the overall result unequal.
                        if (Convert.ToInt32(drRes["KDL_Equal"]) == 0)
                        {
                            foreach (string str in cols)
                                drHeader[str] = 0;
                            tmpWorkFlow._equalKDL = false;
                            result = false;
                        }
                    }
                }
                // Missing services are found by counting: a template with three level-0 rows
                // against an instance with two gives 3 > 2, so the instance is unequal.
                if (dtVorgabe.Select("BLLevel = 0").Length > tmpWorkFlow.DsDaten.Tables["KonZertAuftragStatusWorkFlow"].Select("BLLevel = 0").Length)
                {
                    foreach (string str in cols)
                        drHeader[str] = 0;
                    tmpWorkFlow._equalKDL = false;
                    result = false;

                }
            }
            // The filled result table carries no pending changes; the return value is false only
            // for a missing service or a lower row count, not for control-type or guideline
            // differences.
            dtResult.AcceptChanges();
            return result;
        }
        public void GetLeitfadenZuKDL(string kdl)
        {
            // Versions are cached per service: they are loaded only if no row for this service
            // exists yet.
            string filter = "PK_Konzertdienstleistung = '" + kdl + "'";
            DataTable dtVersionen = DsDaten.Tables["LeitfadenVersionenZuKDL"];
            if (dtVersionen == null || dtVersionen.Select(filter).Length == 0)
            {
                // The first service's table is added as it is; later services are merged into it.
                if (dtVersionen == null)
                    DsDaten.Tables.Add(this.getDataAccessObject("LeitfadenVersionenZuKDL").GetDaten(kdl));
                else
                {
                    using (var dt = this.getDataAccessObject("LeitfadenVersionenZuKDL").GetDaten(kdl))
                    {
                        // The composite key (service, guideline) lets the merge add the new
                        // service's rows without matching other services' rows; the original key
                        // is restored afterwards.
                        var pk = dtVersionen.PrimaryKey;
                        dtVersionen.PrimaryKey = new DataColumn[] {
                                    dtVersionen.Columns["PK_KonZertDienstleistung"],
                                    dtVersionen.Columns["PK_Leitfaden"], };
                        dt.PrimaryKey = new DataColumn[] {
                                    dt.Columns["PK_KonZertDienstleistung"],
                                    dt.Columns["PK_Leitfaden"], };
                        dtVersionen.Merge(dt);
                        dtVersionen.PrimaryKey = pk;
                    }
                }
            }
        }
        #endregion Methoden
    }
}
