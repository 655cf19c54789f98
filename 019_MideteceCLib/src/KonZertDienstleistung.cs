/*
 * Loads, defaults and saves one KonZertDienstleistung record together with its many linked tables,
 * using helpers inherited from eCDataLib (DsDaten, DsMeta, addDsTable, getDataAccessObject,
 * InsertRowForNothingSelected and the transaction calls). GetMetaDaten builds the lookup tables
 * into a DataSet held in a static field, so the lookups are shared by every instance of this
 * class. GetDaten then loads the main row, creating a default row when the database has none, and
 * loads only the child tables that the named tab page needs. It sets column defaults so that rows
 * added in the UI carry the right keys. The document-related getters load their tables lazily and
 * narrow them with DefaultView row filters. Update saves the loaded tables inside one transaction
 * and, after the commit, reorganises group assignments when the group table had pending changes.
 */
#region Using

using System;
using System.Data;
using System.Linq;
using DocumentManagerBase;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces;
using Midetec.eCLib.Allgemein;
using System.Linq.Expressions;
using System.Data.SqlTypes;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Midetec.eCLib.SCM;

#endregion

namespace Midetec.eCLib
{
    /// <summary>
    /// Data library for a single KonZertDienstleistung record. It is filled by GetMetaDaten and
    /// GetDaten and written back by Update. Most tables it touches are named by a string that
    /// serves both as the DsDaten table name and as the data access object name.
    /// </summary>
    public class KonZertDienstleistung: eCDataLib, IDataLib
    {
        # region Properties und Konstant

        /// <summary>
        /// Serves as the DAO name, the table name and the language tag. The tab page
        /// "TierKulturProdukt" loads this table on demand when it is missing.
        /// </summary>
        private const string ZertObjektTypeZuKDL = "ZertObjektTypeZuKDL";
        /// <summary>
        /// Public so that callers can reach the table of certification objects for each document by
        /// name. The same string names its DAO in Update.
        /// </summary>
        public const string KdlZuDocumentZuZertObjekt = "KdlZuDocumentZuZertObjekt";
        /// <summary>
        /// Names both the table and the DAO for the per-document preparation entries of each
        /// Kontrollart. DtKdlZuDocumentVorbereitungZuKontrollArt reads it.
        /// </summary>
        public const string KdlZuDocumentVorbereitungZuKontrollArt = "KdlZuDocumentVorbereitungZuKontrollArt";
        /// <summary>
        /// Holds the status rows of the certificate documents. filterKDLBerichtZertifikatStatus
        /// narrows it to one document.
        /// </summary>
        private const string STR_KDLBerichtZertifikatStatus = "KDLBerichtZertifikatStatus";
        /// <summary>
        /// Table name for documents loaded with Art "Z". Its DAO is
        /// "KonZertDienstleistungZuDocument", not a DAO of the same name.
        /// </summary>
        private const string STR_KDLBerichtZertifikat = "KDLBerichtZertifikat";
        /// <summary>
        /// Names both the custom field set table and its DAO. The tab
        /// "tabKonZertDienstleistung_CustomFields" loads it, keyed by the record's primary key.
        /// </summary>
        private const string STR_KDLCustomFieldSet = "KonzertdienstleistungzuCustomFieldSet";
        private const string STR_KonZertDienstleistungZuSelbstauskunftJob = "KonZertDienstleistungZuSelbstauskunftJob";
        /// <summary>
        /// Used both as the table name and as the DAO name for the duration of each Kontrollart.
        /// The DAO is created inline in Update instead of in the DAO region.
        /// </summary>
        public const string KDLArtDauer = "KDLKontrollArtDauer";
        /// <summary>
        /// The group assignment table. Pending changes in it before a save trigger
        /// ReorganizeKonzertdienstleistungZuGruppe after the commit.
        /// </summary>
        public const string KDLZuGruppe = "KonZertDienstleistungZuGruppe";
        /// <summary>
        /// DAO name for the list of all records. The Details tab stores that list as
        /// "hilKonZertDienstleistungAutoAdd", which HilKonzertDienstleistungCmb exposes.
        /// </summary>
        public const string _KonzertDienstleistungCmb = "KonzertDienstleistungCmb";

        /// <summary>
        /// Exists only after the default branch of GetDaten has run. Until then the property
        /// returns null.
        /// </summary>
        public DataTable HilMasterServiceFormKonzertDienstLeistung { get { return DsDaten.Tables["hilMasterServiceFormKonzertDienstLeistung"]; } }

        /// <summary>
        /// Also filled by the default branch of GetDaten, with a nothing-selected row inserted
        /// once.
        /// </summary>
        public DataTable HilSelfAssessmentServiceFormKonzertDienstLeistung { get { return DsDaten.Tables["hilSelfAssessmentServiceFormKonzertDienstLeistung"]; } }

        /// <summary>
        /// Reads from DsDaten, although GetMetaDaten builds "FieldSetWriteBackTime" in DsMeta. So
        /// the table is present here only once that metadata has been merged into DsDaten.
        /// </summary>
        public DataTable HilFieldSetWriteBackTime { get { return DsDaten.Tables["hilFieldSetWriteBackTime"]; } }

        /// <summary>
        /// The main table. GetDaten ensures it holds the requested key, and UpdateDenormData
        /// expects exactly one row in it.
        /// </summary>
        public DataTable DtKonZertDienstleistung { get { return DsDaten.Tables["KonZertDienstleistung"]; } }

        public DataTable DtKDLCustomFieldSet { get { return DsDaten.Tables[STR_KDLCustomFieldSet]; } }

        public DataTable DtKonZertDienstleistungZuSelbstauskunftJob { get { return DsDaten.Tables[STR_KonZertDienstleistungZuSelbstauskunftJob]; } }

        /// <summary>
        /// Reads SelfAssessment from row 0 of the main table, so it reflects whichever record
        /// GetDaten loaded first.
        /// </summary>
        public bool IsSelfAssessment
        {
            get
            {
                return DtKonZertDienstleistung.FieldWithCheck<bool>("SelfAssessment", 0); 
            }
        }

        /// <summary>
        /// Static, so every KonZertDienstleistung instance sees the same metadata set. Calling
        /// GetMetaDaten from any instance replaces it for all of them.
        /// </summary>
        private static DataSet _dsMeta;

        /// <summary>
        /// Hooks the base class's metadata storage to the static field above.
        /// </summary>
        protected override DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }

        #endregion Properties und Konstant

        #region meta_daten

        /// <summary>
        /// A null tag becomes an empty string. The tag and the list of table names go to the
        /// inherited AddLanguage, together with the DataSet to work on.
        /// </summary>
        public void CheckLanguage(string tag, DataSet ds)
        {
            AddLanguage(tag ?? string.Empty, ds,"KonZertDienstleistung",
                "KonZertDienstleistungZuProdukt", "KonZertDienstleistungZuTierstamm", "KonZertDienstleistungZuKulturstamm"
                , "KonZertDienstleistungZuProduktStamm", "KonZertDienstleistungZuLabel"
                , "KonZertDienstleistungZuKategorie", "KonZertDienstleistungZuStatus","KonzertDienstleistungZuArtikel"
                , "KonZertDienstleistungZuSaison", "KDLBerichtAudit", "KDLAuditPlanReport", "MembershipZuKDLZuStatus", "Membership"
                , STR_KDLBerichtZertifikat, STR_KDLBerichtZertifikatStatus, "KontrollErgebnisZuGrund1", "VertragsStatus", "KonZertDienstleistungZuVertragsstatus"
                , ZertObjektTypeZuKDL, "ZertAuftragType", "KonzertDienstleistungZuProduktStatus", "KonZertDienstleistungZuPruefungsaufsicht"
                , KdlZuDocumentZuZertObjekt, KdlZuDocumentVorbereitungZuKontrollArt, "KdlZuDocumentZuLogo", KDLArtDauer, "KontrollStelleZuKonZertDienstLeistungInKDL", "KonZertDienstleistungZuAuditReportSection","AuditReportSectionZuKontrollart", ZertObjektTypeZuKDL, "KonZertDienstleistungZuCodeArt");
        }

        /// <summary>
        /// Rebuilds the shared lookup set. GetDaten reads "hilZertAuftragType" from DsMeta when it
        /// creates a new record, so this must run before that happens.
        /// </summary>
        public override void GetMetaDaten()
        {
            // The old set is disposed first. Because it is static, instances still holding
            // references to its tables are affected too.
            if (DsMeta != null)
                DsMeta.Dispose();
            // Everything is collected in a local set and published only at the end, so DsMeta
            // never points at a half-filled new set.
            var metaDaten = new DataSet();
            metaDaten.Tables.Add(GetHilfsDaten("AkkreditierungsArt"));
            var dtKategorie = GetHilfsDatenLeer("WZ_ServiceStammKategorie");
            // Renamed so that the category lookup is found as "hilWebKategorie", not under the
            // name derived from its source.
            dtKategorie.TableName = "hilWebKategorie";
            metaDaten.Tables.Add(dtKategorie);
            metaDaten.Tables.Add(GetHilfsDatenLeer("QuotationStatus"));
            metaDaten.Tables.Add(GetLeitfadenKonZertDienstleistung("LeitfadenKonZertDienstleistung", true, false));
            metaDaten.Tables.Add(GetLeitfadenKonZertDienstleistung("LeitfadenKonZertDienstleistungBackOffice", true, true));
            var dataAccessObject = getDataAccessObject("AlleWorkFlowsZuDienst");
            dataAccessObject.Sprache = Sprache;
            dataAccessObject.User = User;
            var dtBerichtZertifikate = GetAlleDokumente(new FilemanagerFormKey[] { FilemanagerFormKey.FormKDL, FilemanagerFormKey.FormKDLMonitor });
            dtBerichtZertifikate.TableName = "hilBerichtZertifikate";
            metaDaten.Tables.Add(dtBerichtZertifikate);
            var dao = getDataAccessObject("KonZertDienstleistungRelevantForExtranet");
            var dt = dao.GetDaten();
            dt.TableName = "hilKonZertDienstleistungRelevantForExtranet";
            metaDaten.Tables.Add(dt);
            var dtBerichtWebZertifikate = GetAlleDokumente(new FilemanagerFormKey[] { FilemanagerFormKey.FormKDL, FilemanagerFormKey.FormKDLMonitor }, false);
            dtBerichtWebZertifikate.TableName = "hilBerichtWebZertifikate";
            metaDaten.Tables.Add(dtBerichtWebZertifikate);
            var dtBerichtKontrolle = GetAlleDokumente(new FilemanagerFormKey[] { FilemanagerFormKey.FormKontrolle }, false);
            dtBerichtKontrolle.TableName = "hilBerichtKontrolle";
            metaDaten.Tables.Add(dtBerichtKontrolle);

            var dtBerichtAuditPlan = GetAlleDokumente(new FilemanagerFormKey[] { FilemanagerFormKey.KonzertdienstleistungAuditPlanReport }, false);
            dtBerichtAuditPlan.TableName = "hilBerichtAuditPlan";
            metaDaten.Tables.Add(dtBerichtAuditPlan);

            // Adds a table that the next line finds under the name "hilAlleNrKreisArt". The copy
            // lets that list get a nothing-selected row while the original stays without one.
            metaDaten.Tables.Add(GetAlleNrKreisArt(3038877, false, false));
            var hilAlleNrKreisArtManZert = metaDaten.Tables["hilAlleNrKreisArt"].Copy();
            hilAlleNrKreisArtManZert.TableName = "hilAlleNrKreisArtManZert";
            InsertRowForNothingSelected(hilAlleNrKreisArtManZert);
            metaDaten.Tables.Add(hilAlleNrKreisArtManZert);
            metaDaten.Tables.Add(GetAlleKontrollArten("KontrollArten"));
            var dao2 = getDataAccessObject("WorkflowStatus");
            // The search parameters are a null first value and a fixed GUID. The result is added
            // under whatever name the DAO gives it.
            var dtWorkflowsStatus = dao2.GetDatenSuche(new string[] { null, "770A1D19-3C89-4C92-BECD-072AB9B5599D" });
            metaDaten.Tables.Add(dtWorkflowsStatus);
            metaDaten.Tables.Add(FillDatenTable("ZertAuftragTypeCmb", "hilZertAuftragType"));
            // The nothing-selected row is added after the table is already in the set, so it is
            // located by its name "hilZertAuftragType".
            InsertRowForNothingSelected(metaDaten.Tables["hilZertAuftragType"]);
            metaDaten.Tables.Add(GetHilfsDatenLeer("KonZertBerichtVorbereitungCondition"));
            metaDaten.Tables.Add(GetHilfsDatenLeer("PersonBerichtVorbereitungCondition"));
            metaDaten.Tables.Add(GetHilfsDatenLeer("ReleaseProdukt"));
            metaDaten.Tables.Add(GetHilfsDatenLeer("FieldSetWriteBackTime"));
            var dao3 = getDataAccessObject("WorkflowUebergangTemplate");
            metaDaten.Tables.Add(GetHilfsDatenLeer("InspectionServiceListField1"));
            metaDaten.Tables.Add(GetHilfsDatenLeer("InspectionServiceListField2"));
            metaDaten.Tables.Add(GetHilfsDatenLeer("InspectionServiceListField3"));
            metaDaten.Tables.Add(GetHilfsDatenLeer("InspectionServiceListField4"));
            metaDaten.Tables.Add(GetHilfsDatenLeer("InspectionServiceListField5"));
            metaDaten.Tables.Add(GetHilfsDatenLeer("InspectionServiceListField6"));
            metaDaten.Tables.Add(GetHilfsDatenLeer("InspectionServiceListField7"));
            metaDaten.Tables.Add(GetHilfsDatenLeer("InspectionServiceListField8"));
            metaDaten.Tables.Add(GetHilfsDatenLeer("InspectionServiceListField9"));
            metaDaten.Tables.Add(GetHilfsDatenLeer("InspectionServiceListField10"));
            metaDaten.Tables.Add(GetHilfsDatenLeer("InspectionServiceListField11"));
            metaDaten.Tables.Add(GetHilfsDatenLeer("InspectionServiceListField12"));
            metaDaten.Tables.Add(GetHilfsDatenLeer("InspectionServiceListField13"));
            metaDaten.Tables.Add(GetHilfsDatenLeer("InspectionServiceListField14"));
            metaDaten.Tables.Add(GetHilfsDatenLeer("InspectionServiceListField15"));

            // Parameters are the workflow's key and "True". The result becomes "hilWfUebergangKZA"
            // with a nothing-selected row.
            var dtWorkflowUebergangZuTemplate = dao3.GetDaten(new string[] { Workflow.PK_Konzertsammelauftrag_Workflow.ToString(), bool.TrueString });
            dtWorkflowUebergangZuTemplate.TableName = "hilWfUebergangKZA";
            InsertRowForNothingSelected(dtWorkflowUebergangZuTemplate);
            // Merge copies the table into the set by name, instead of adding this table instance
            // as Tables.Add does.
            metaDaten.Merge(dtWorkflowUebergangZuTemplate);

            var auditProgramCmb = getDataAccessObject("AuditProgramCmb");
            var hilAuditProgram = auditProgramCmb.GetDaten();
            hilAuditProgram.TableName = "hilAuditProgram";
            InsertRowForNothingSelected(hilAuditProgram);
            metaDaten.Tables.Add(hilAuditProgram);

            metaDaten.Tables.Add(GetHilfsDaten("Zeitpunkt"));
            metaDaten.Tables.Add(GetHilfsDaten("EinheitGueltigkeitZertifikat"));

            metaDaten.Tables.Add(GetHilfsDaten("ReminderDatumReferenzFeld"));
            // Deletes every reference field row except the one with PK_ST 3143863. AcceptChanges
            // then removes those rows for good, so they do not linger in the Deleted state.
            metaDaten.Tables["hilReminderDatumReferenzFeld"].DeleteRows("PK_ST <> 3143863");
            metaDaten.Tables["hilReminderDatumReferenzFeld"].AcceptChanges();

            // Publishes the new set. Until this point DsMeta still referred to the disposed set.
            DsMeta = metaDaten;
        }

        public DataTable DtKdlZuDocumentZuZertObjekt { get { return DsDaten.Tables[KdlZuDocumentZuZertObjekt]; } }

        public DataTable DtKdlZuDocumentVorbereitungZuKontrollArt { get { return DsDaten.Tables[KdlZuDocumentVorbereitungZuKontrollArt]; } }

        public DataTable DtKDLBerichtZertifikatStatus { get { return DsDaten.Tables[STR_KDLBerichtZertifikatStatus]; } }

        public DataTable DtKDLBerichtZertifikat { get { return DsDaten.Tables[STR_KDLBerichtZertifikat]; } }

        public DataTable HilKonZertBerichtVorbereitungCondition { get { return DsDaten.Tables["hilKonZertBerichtVorbereitungCondition"]; } }

        public DataTable HilPersonBerichtVorbereitungCondition { get { return DsDaten.Tables["hilPersonBerichtVorbereitungCondition"]; } }

        public DataTable HilKonzertDienstleistungCmb { get { return DsDaten.Tables["hilKonZertDienstleistungAutoAdd"]; } }

        /// <summary>
        /// The string-array member of IDataLib has an empty body. Loading in this class goes
        /// through the Guid overloads.
        /// </summary>
        void IDataLib.GetDaten(string[] param)
        {
        }

        /// <summary>
        /// An empty tab page matches no case, so this overload runs the default branch: contract
        /// status, the service form lookups and the metadata merge.
        /// </summary>
        public void GetDaten(Guid pk_KDL)
        {
            GetDaten(pk_KDL, "");
        }

        /// <summary>
        /// Step one ensures the main row for pk_KDL exists. Step two loads the tables for the given
        /// tab. Calling it again for another tab adds that tab's tables to the same DsDaten.
        /// </summary>
        public void GetDaten(Guid pk_KDL, string tabPage)
        {
            // Most branches pass this single-element array, the key as a string, to their DAO.
            string[] param = new string[] { pk_KDL.ToString() };

            DataTable dtKDL = DtKonZertDienstleistung;

            // Reloads the main table when it is missing or empty, or when it does not contain
            // pk_KDL. Rows.Find needs the primary key that addDsTable is expected to set.
            if (dtKDL == null || dtKDL.Rows.Count == 0 || dtKDL.Rows.Find(pk_KDL) == null)
            {
                dtKDL = addDsTable("KonZertDienstleistung", param);
                // No row in the database means a new record. A row is built here with defaults and
                // added in the Added state, so the next Update inserts it.
                if (dtKDL.Rows.Count == 0)
                {
                    DataRow newRow = dtKDL.NewRow();
                    newRow["PK_KonZertDienstleistung"] = pk_KDL;
                    newRow["FK_AkkreditierungsArt"] = DBNull.Value;
                    newRow["FK_Leitfaden"] = DBNull.Value;

                    // The default order type is the first column of the first metadata row flagged
                    // Standard=1. If no row has that flag, 0 is used. For example, when two rows
                    // are flagged, the one Select returns first wins.
                    DataRow[] rows = DsMeta.Tables["hilZertAuftragType"].Select("Standard=1");
                    if (rows.Length > 0)
                        newRow["FK_ZertAuftragType"] = rows[0][0];
                    else
                        newRow["FK_ZertAuftragType"] = 0;
                    newRow["IsEnabledPerson"] = 1;
                    newRow["IsEnabledKZA"] = 1;
                    newRow["isStandard"] = false;
                    // Guid.Empty means no audit program has been chosen yet.
                    newRow["FK_AuditProgram"] = Guid.Empty;                    
                    dtKDL.Rows.Add(newRow);
                    
                }
            }
            // Each tab page name loads only the tables that page shows. Any name not listed,
            // including "", falls to the default branch.
            switch (tabPage)
            {
                case "tabKonZertDienstleistung_Details":
                    {
                        var dao = getDataAccessObject("KonZertDienstleistungZuSaison");
                        dao.Sprache = Sprache;
                        dao.User = User;
                        addDsTable(dao.GetDaten(param), true, false, true);

                        // The list of all records for the combo box. The record being edited is
                        // removed, so it cannot be picked for itself.
                        var zaCmb = getDataAccessObject(_KonzertDienstleistungCmb).GetDaten();
                        zaCmb.TableName = "hilKonZertDienstleistungAutoAdd";
                        var currentRow = zaCmb.Rows.Find(pk_KDL);
                        if (currentRow != null)
                        {
                            currentRow.Delete();
                            // AcceptChanges turns the deletion into actual removal. Without it,
                            // the row would stay in the table in the Deleted state.
                            zaCmb.AcceptChanges();
                        }
                        InsertRowForNothingSelected(zaCmb);
                        addDsTable(zaCmb);

                        break;
                    }
                case "tabKonZertDienstleistung_ZuDocument":
                    {
                        // Documents with Art "K" are stored as table "KDLBerichtAudit". Update
                        // saves that table through the same document DAO.
                        var dtDoc = addDsTable(getDataAccessObject("KonZertDienstleistungZuDocument").GetDaten(new[] { param[0], "K" }, "KDLBerichtAudit"), true, false,
                            false);

                        // These defaults give a row added in the grid Art "K", this record's key
                        // and all flags false, except StandardStk, which is 1.
                        dtDoc.Columns["Art"].DefaultValue = "K";
                        dtDoc.Columns["FK_KonzertDienstleistung"].DefaultValue = pk_KDL;
                        dtDoc.Columns["StandardStk"].DefaultValue = 1;
                        dtDoc.Columns["KundenLeitfaden"].DefaultValue = false;
                        dtDoc.Columns["inaktiv"].DefaultValue = false;
                        dtDoc.Columns["PersonBerichtVorbereitung"].DefaultValue = false;
                        dtDoc.Columns["KonZertBerichtVorbereitung"].DefaultValue = false;
                        dtDoc.Columns["Brand"].DefaultValue = false;
                        dtDoc.Columns["AutoBerichtErstellungZert"].DefaultValue = false;
                        dtDoc.Columns["AutoBerichtErstellungKO"].DefaultValue = false;
                        dtDoc.Columns["AutoBerichtErstellungBO"].DefaultValue = false;
                        dtDoc.Columns["SammelListe"].DefaultValue = false;
                        dtDoc.Columns["Counter"].DefaultValue = false;
                        dtDoc.Columns["Standard"].DefaultValue = false;

                        break;
                    }
                case "tabKonZertDienstleistung_ZuDocumentAuditPlan":
                    {
                        // Same pattern as the "K" documents, with Art "AR" and the table
                        // "KDLAuditPlanReport".
                        var dt = addDsTable(getDataAccessObject("KonZertDienstleistungZuDocument").GetDaten(new[] { param[0], "AR" }, "KDLAuditPlanReport"), true, false,
                            false);

                        dt.Columns["Art"].DefaultValue = "AR";
                        dt.Columns["FK_KonzertDienstleistung"].DefaultValue = pk_KDL;
                        dt.Columns["StandardStk"].DefaultValue = 1;
                        dt.Columns["KundenLeitfaden"].DefaultValue = false;
                        dt.Columns["inaktiv"].DefaultValue = false;
                        dt.Columns["PersonBerichtVorbereitung"].DefaultValue = false;
                        dt.Columns["KonZertBerichtVorbereitung"].DefaultValue = false;
                        dt.Columns["Brand"].DefaultValue = false;
                        dt.Columns["AutoBerichtErstellungZert"].DefaultValue = false;
                        dt.Columns["AutoBerichtErstellungKO"].DefaultValue = false;
                        dt.Columns["AutoBerichtErstellungBO"].DefaultValue = false;
                        dt.Columns["SammelListe"].DefaultValue = false;
                        dt.Columns["Counter"].DefaultValue = false;
                        dt.Columns["Standard"].DefaultValue = false;

                        break;
                    }
                case "tabKonZertDienstleistung_ZuDocumentStatus":
                    {
                        var dao = getDataAccessObject("KonZertDienstleistungZuDocument");
                        // Certificate documents (Art "Z") use the same defaults. They also get
                        // AllowProductCertificate = false, which the other two document kinds do
                        // not set.
                        var dtDoc = addDsTable(dao.GetDaten(new[] { param[0], "Z" }, STR_KDLBerichtZertifikat), true, false,
                            false);
                        dtDoc.Columns["Art"].DefaultValue = "Z";
                        dtDoc.Columns["FK_KonzertDienstleistung"].DefaultValue = pk_KDL;
                        dtDoc.Columns["StandardStk"].DefaultValue = 1;
                        dtDoc.Columns["KundenLeitfaden"].DefaultValue = false;
                        dtDoc.Columns["inaktiv"].DefaultValue = false;
                        dtDoc.Columns["PersonBerichtVorbereitung"].DefaultValue = false;
                        dtDoc.Columns["KonZertBerichtVorbereitung"].DefaultValue = false;
                        dtDoc.Columns["Brand"].DefaultValue = false;
                        dtDoc.Columns["AutoBerichtErstellungZert"].DefaultValue = false;
                        dtDoc.Columns["AutoBerichtErstellungKO"].DefaultValue = false;
                        dtDoc.Columns["AutoBerichtErstellungBO"].DefaultValue = false;
                        dtDoc.Columns["SammelListe"].DefaultValue = false;
                        dtDoc.Columns["Counter"].DefaultValue = false;
                        dtDoc.Columns["Standard"].DefaultValue = false;
                        dtDoc.Columns["AllowProductCertificate"].DefaultValue = false;

                        #region Zertifikat zu ZertefikatStatus
                        
                        // The first certificate document is treated as the selected one. With no
                        // documents the key stays Guid.Empty, so the dependent views filter on the
                        // empty key.
                        Guid pk_KDLZuDoc = Guid.Empty;

                        if(dtDoc.Rows.Count > 0)
                            pk_KDLZuDoc = (Guid)dtDoc.Rows[0]["PK_KonZertDienstleistungZuDocument"];
                        
                        GetKdlZuDocumentVorbereitungZuKontrollArt(pk_KDL, pk_KDLZuDoc);
                        GetKdlZuDocumentZuZertObjekt(pk_KDL, pk_KDLZuDoc);
                        GetKdlZuDocumentZuLogo(pk_KDL, pk_KDLZuDoc);                        
                        var daoKDLZuDocZuStatus = getDataAccessObject("KonZertDienstleistungZuDocumentZuStatus");
                        addDsTable(daoKDLZuDocZuStatus.GetDaten(new[] { param[0], "Z" }, STR_KDLBerichtZertifikatStatus), true, false, false);
                        filterKDLBerichtZertifikatStatus(pk_KDLZuDoc);
                        GetKdlBerichtZertifikatKontrollstelle(pk_KDLZuDoc);
                        #endregion

                        break;
                    }
                case "tabKonZertDienstleistung_ZuLabel":
                    {
                        var dao = getDataAccessObject("KonZertDienstleistungZuProdukt");
                        dao.Sprache = Sprache;
                        dao.User = User;
                        // Loads the product rows of kind "Label", using the same DAO as the Tier,
                        // Kultur and Produkt lists.
                        addDsTable(dao.GetDaten(new[] { param[0], "Label" }), true, false, false);
                        break;
                    }
                case "tabKonZertDienstleistung_ZertObjektTypeZuKDL":
                    {
                        // Passing null makes the method read FK_ZertAuftragType from the main row
                        // loaded above.
                        GetDatenZertObjektTypeZuKDL(pk_KDL, null);
                        break;
                    }
                case "tabKonZertDienstleistung_TierKulturProdukt":
                    {
                        // The object types are fetched only when another tab has not already
                        // loaded them.
                        if (!DsDaten.Tables.Contains(ZertObjektTypeZuKDL))
                            GetDatenZertObjektTypeZuKDL(pk_KDL, null);

                        var dao = getDataAccessObject("KonZertDienstleistungZuProdukt");
                        dao.Sprache = Sprache;
                        dao.User = User;
                        var dao1 = getDataAccessObject("KonZertDienstleistungZuProdukt");
                        dao1.Sprache = Sprache;
                        dao1.User = User;
                        var dao2 = getDataAccessObject("KonZertDienstleistungZuProdukt");
                        dao2.Sprache = Sprache;
                        dao2.User = User;
                        // Three separate DAO instances, one for each product kind: Tierstamm,
                        // Kulturstamm and ProduktStamm.
                        addDsTable(dao.GetDaten(new[] { param[0], "Tierstamm" }), true, false, false);
                        addDsTable(dao1.GetDaten(new[] { param[0], "Kulturstamm" }), true, false, false);
                        addDsTable(dao2.GetDaten(new[] { param[0], "ProduktStamm" }), true, false, false);
                        break;
                    }
                case "tabKonZertDienstleistung_ZuArtikel":
                case "tabKonZertDienstleistung_ZuEingangsrechnungArtikel":
                    {
                        #region Vorbereitungen

                        // automatisches Setzen der PK und von Default-Werten (z. B. bei neuen Daten)
                        RegisterAutoSetPK(addDsTable("KonzertDienstleistungZuArtikel", param));
                        // New article rows default to this record (the key as a string) and to a
                        // fixed Kontrollart key. By default they are relevant for quotations and
                        // invoices.
                        DsDaten.Tables["KonzertDienstleistungZuArtikel"].Columns["FK_KonZertDienstleistung"].DefaultValue = param[0];
                        DsDaten.Tables["KonzertDienstleistungZuArtikel"].Columns["FK_KontrollArt"].DefaultValue = new Guid("00000000-0000-0000-0000-000000000001");
                        DsDaten.Tables["KonzertDienstleistungZuArtikel"].Columns["IsQuotationRelevant"].DefaultValue = true;
                        DsDaten.Tables["KonzertDienstleistungZuArtikel"].Columns["IsInvoiceRelevant"].DefaultValue = true;                          
                        
                        // EingangsrechnungArtikel
                        RegisterAutoSetPK(addDsTable("KonzertDienstleistungZuArtikel", "KonzertDienstleistungZuEingangsrechnungArtikel", true, new[] { param[0], true.ToString() }));
                        // The incoming-invoice articles come from the same DAO with a second
                        // "True" parameter and are kept as a separate table. Their defaults set
                        // only the record and the Kontrollart.
                        DsDaten.Tables["KonzertDienstleistungZuEingangsrechnungArtikel"].Columns["FK_KonZertDienstleistung"].DefaultValue = param[0];
                        DsDaten.Tables["KonzertDienstleistungZuEingangsrechnungArtikel"].Columns["FK_KontrollArt"].DefaultValue = new Guid("00000000-0000-0000-0000-000000000001");

                        #endregion

                        // Workflows of this record, stored as "hilAlleWorkFlowsZuDienst" for the
                        // article tabs.
                        var dao = getDataAccessObject("AlleWorkFlowsZuDienst");
                        dao.Sprache = Sprache;
                        dao.User = User;
                        var dataTable = dao.GetDaten(new[] { param[0] });
                        dataTable.TableName = "hilAlleWorkFlowsZuDienst";
                        addDsTable(dataTable);
                        
                        break;
                    }
                case "tabKonZertDienstleistung_KontrollDauer":
                    {
                        // KDLArtDauer serves as both the DAO name and the table name.
                        addDsTable(KDLArtDauer, KDLArtDauer, true, false, param);
                        break;
                    }
                case "tabKonZertDienstleistung_KontrollStellen":
                    {
                        addDsTable("KontrollStelleZuKonZertDienstLeistungInKDL", "KontrollStelleZuKonZertDienstLeistungInKDL", true, false, param);
                        break;
                    }
                case "tabKonZertDienstleistung_AuditReportSection":
                    {
                        addDsTable("KonZertdienstleistungZuAuditReportSection", "KonZertdienstleistungZuAuditReportSection", true, false, param);
                        break;
                    }
                case "tabKonZertDienstleistung_ProductStatus":
                    {
                        addDsTable("KonzertDienstleistungZuProduktStatus", "KonzertDienstleistungZuProduktStatus", true, false, param);
                        break;
                    }
                case "tabKonZertDienstleistung_Membership":
                    {
                        // Loads the whole Membership table without parameters. The status rows are
                        // hidden by the filter "1=2", which never matches, until another row
                        // filter replaces it.
                        addDsTable("Membership", "Membership");
                        addDsTable("MembershipZuKDLZuStatus", param);
                        DsDaten.Tables["MembershipZuKDLZuStatus"].DefaultView.RowFilter = "1=2";                        
                        break;
                    }
                case "tabKonZertDienstleistung_KonZertDienstleistungZuPruefungsaufsicht":
                {
                    var dao = getDataAccessObject("KonZertDienstleistungZuPruefungsaufsicht");
                    dao.Sprache = Sprache;
                    dao.User = User;
                    // Rows added to this table get a fresh key from
                    // KonZertDienstleistung_TableNewRow and default to this record.
                    var table = addDsTable(dao.GetDaten(new[] { param[0] }), true, false, false);
                    table.TableNewRow += KonZertDienstleistung_TableNewRow;
                    table.Columns["FK_KonZertDienstleistung"].DefaultValue = pk_KDL;
                    break;
                }
                case "tabKonZertDienstleistung_KonZertDienstleistungZuGruppe":
                    addDsTable(KDLZuGruppe, KDLZuGruppe, true, false, param);
                    break;
                case "tabKonZertDienstleistung_ScopeOrder": 
                    // Uses a fresh array with the key instead of param, with the same content.
                    addDsTable("KonzertdienstleistungZuScopeOrder", new[] { pk_KDL.ToString() });
                    break;
                case "tabKonZertDienstleistung_RelevantForInspectionAssignmentGroups":
                    addDsTable("KDLZuInspectionAssignmentGroups", param);
                    break;
                case "tabKonzertDienstleistung_WFUebergangTemplate":
                    // Guid.Empty as template key, together with the Konzertsammelauftrag workflow
                    // key and "True", as in GetWfUebergaegeZuTemplate.
                    GetWfUebergaegeZuTemplate(Guid.Empty);
                    break;
                case "tabKonZertDienstleistung_CustomFields":
                    addDsTable(STR_KDLCustomFieldSet, new[] { pk_KDL.ToString() });
                    break;
                case "tabKonZertDienstleistung_SelfAssessmentJob":
                    {
                        // RegisterAutoSetPK sets the keys of new job rows. The defaults below
                        // describe a reminder relative to the last inspection of this record.
                        RegisterAutoSetPK(addDsTable(STR_KonZertDienstleistungZuSelbstauskunftJob, new[] { pk_KDL.ToString() }));                     
                        DsDaten.Tables[STR_KonZertDienstleistungZuSelbstauskunftJob].Columns["FK_ReferenzDatum"].DefaultValue = (int)DatumtypReminderDatumReferenzFeld.KDLLetztePruefung;
                        DsDaten.Tables[STR_KonZertDienstleistungZuSelbstauskunftJob].Columns["FK_ZeitEinheit"].DefaultValue = (int)EinheitGueltigkeitZertifikat.Jahr; // FK_ZeitEinheit = Jahr
                        DsDaten.Tables[STR_KonZertDienstleistungZuSelbstauskunftJob].Columns["FK_ZeitPunkt"].DefaultValue = (int)EnumZeitpunkt.davor; // FK_ZeitPunkt = davor
                        DsDaten.Tables[STR_KonZertDienstleistungZuSelbstauskunftJob].Columns["Anzahl"].DefaultValue = 0; // Anzahl = 0
                        // Ties new jobs to the record being edited.
                        DsDaten.Tables[STR_KonZertDienstleistungZuSelbstauskunftJob].Columns["FK_Konzertdienstleistung"].DefaultValue = pk_KDL;
                    }
                    break;
                default:
                {
                    // Contract status rows are loaded on every call that reaches the default
                    // branch.
                    addDsTable("KonZertDienstleistungZuVertragsstatus", "KonZertDienstleistungZuVertragsstatus", true, false, param);

                    // The guard keeps repeat visits from reloading the list and inserting a second
                    // nothing-selected row.
                    if (!DsDaten.Tables.Contains("hilMasterServiceFormKonzertDienstLeistung"))
                        InsertRowForNothingSelected(addDsTable("MasterServiceFormKonzertDienstLeistung", "hilMasterServiceFormKonzertDienstLeistung"));
                    
                    if (!DsDaten.Tables.Contains("hilSelfAssessmentServiceFormKonzertDienstLeistung"))
                        InsertRowForNothingSelected(addDsTable("SelfAssessmentServiceFormKonzertDienstLeistung", "hilSelfAssessmentServiceFormKonzertDienstLeistung"));                    

                    // Copies the metadata tables into DsDaten, so controls bound to DsDaten find
                    // the lookup tables there.
                    DsDaten.Merge(DsMetaDaten);
                    break;
                }
            }
        }

        /// <summary>
        /// Runs for each new row of the Pruefungsaufsicht table and gives it a new primary key
        /// before it is shown or saved.
        /// </summary>
        private void KonZertDienstleistung_TableNewRow(object sender, DataTableNewRowEventArgs e)
        {
            e.Row["PK_KonZertDienstleistungZuPruefungsaufsicht"] = Guid.NewGuid();
        }
        #endregion meta_daten

        /// <summary>
        /// Requires "KdlZuDocumentZuLogo" to be loaded already, for example by
        /// GetKdlZuDocumentZuLogo. FK_KonZertDienstleistungZuDocument is not set here. It comes
        /// from the column default that GetKdlZuDocumentZuLogo sets for the current document.
        /// </summary>
        public void AddKdlZuDocumentZuLogo(Guid fk_KDL, Guid FK_Document, string name)
        {
            DataTable table = DsDaten.Tables["KdlZuDocumentZuLogo"];
            DataRow newRow = table.NewRow();
            newRow["PK_KdlZuDocumentZuLogo"] = Guid.NewGuid();
            newRow["FK_Document"] = FK_Document;
            newRow["Filename"] = name;
            newRow["FK_KonZertDienstleistung"] = fk_KDL;

            table.Rows.Add(newRow);
        }

        /// <summary>
        /// Loads the logos lazily, one document at a time. A fetch happens when the table is
        /// missing, or when a non-empty document key has no rows yet. For example, asking for A
        /// loads A; asking for B then fetches B into the same table; asking for A again fetches
        /// nothing.
        /// </summary>
        public DataTable GetKdlZuDocumentZuLogo(Guid fk_KDL, Guid fk_KonZertDienstleistungZuDocument)
        {            
            var filter = $"FK_KonZertDienstleistungZuDocument = '{fk_KonZertDienstleistungZuDocument}'";
            var dtKdlZuDocumentZuLogo = DsDaten.Tables["KdlZuDocumentZuLogo"];

            if (dtKdlZuDocumentZuLogo == null ||
                (fk_KonZertDienstleistungZuDocument != Guid.Empty && dtKdlZuDocumentZuLogo.Select(filter).Length == 0))
            {
                dtKdlZuDocumentZuLogo = addDsTable("KdlZuDocumentZuLogo", "KdlZuDocumentZuLogo", true, true, new[] { fk_KDL.ToString(), fk_KonZertDienstleistungZuDocument.ToString() });
            }
            // New logo rows created through the table then belong to the document being shown.
            dtKdlZuDocumentZuLogo.Columns["FK_KonZertDienstleistungZuDocument"].DefaultValue = fk_KonZertDienstleistungZuDocument;

            // Only the view is filtered. The table keeps the rows of every document loaded so far,
            // and Update saves all of them.
            dtKdlZuDocumentZuLogo.DefaultView.RowFilter = filter;
            return dtKdlZuDocumentZuLogo;
        }

        /// <summary>
        /// Same lazy pattern as the logos, but without a column default. New rows must have their
        /// document key set by the caller.
        /// </summary>
        public DataTable GetKdlZuDocumentZuZertObjekt(Guid fk_KDL, Guid fk_KonZertDienstleistungZuDocument)
        {
            string filter = $"FK_KonZertDienstleistungZuDocument = '{fk_KonZertDienstleistungZuDocument}'";
            var dtKdlZuDocumentZuZertObjekt = DtKdlZuDocumentZuZertObjekt;
            if (dtKdlZuDocumentZuZertObjekt == null ||
                (fk_KonZertDienstleistungZuDocument != Guid.Empty && dtKdlZuDocumentZuZertObjekt.Select(filter).Length == 0))
                dtKdlZuDocumentZuZertObjekt = addDsTable(KdlZuDocumentZuZertObjekt, KdlZuDocumentZuZertObjekt, true, true, new[] { fk_KDL.ToString(), fk_KonZertDienstleistungZuDocument.ToString() });
            dtKdlZuDocumentZuZertObjekt.DefaultView.RowFilter = filter;
            return dtKdlZuDocumentZuZertObjekt;
        }

        /// <summary>
        /// Same lazy pattern again, for the preparation entries of each Kontrollart of a document.
        /// </summary>
        public DataTable GetKdlZuDocumentVorbereitungZuKontrollArt(Guid fk_KDL, Guid fk_KonZertDienstleistungZuDocument)
        {            
            var filter = $"FK_KonZertDienstleistungZuDocument = '{fk_KonZertDienstleistungZuDocument}'";
            var dtKdlZuDocumentVorbereitungZuKontrollArt = DtKdlZuDocumentVorbereitungZuKontrollArt;

            if (dtKdlZuDocumentVorbereitungZuKontrollArt == null ||
                (fk_KonZertDienstleistungZuDocument != Guid.Empty &&
                dtKdlZuDocumentVorbereitungZuKontrollArt.Select(filter).Length == 0))
            {
                dtKdlZuDocumentVorbereitungZuKontrollArt = addDsTable(KdlZuDocumentVorbereitungZuKontrollArt, KdlZuDocumentVorbereitungZuKontrollArt, true, true, new[] { fk_KDL.ToString(), fk_KonZertDienstleistungZuDocument.ToString() });
            }
            dtKdlZuDocumentVorbereitungZuKontrollArt.DefaultView.RowFilter = filter;

            return dtKdlZuDocumentVorbereitungZuKontrollArt;
        }

        /// <summary>
        /// Filters the loaded status rows to one document and defaults new rows to it. The status
        /// table must already exist in DsDaten.
        /// </summary>
        public void filterKDLBerichtZertifikatStatus(Guid pk_KDLZuDoc)
        {
            DtKDLBerichtZertifikatStatus.DefaultView.RowFilter = $"FK_KonZertDienstleistungZuDocument = '{pk_KDLZuDoc}'";
            DtKDLBerichtZertifikatStatus.Columns["FK_KonZertDienstleistungZuDocument"].DefaultValue = pk_KDLZuDoc;
        }

        /// <summary>
        /// Fetches the control-body rows of a document when the table is missing or has none for
        /// that document. Unlike the other getters, it passes only the document key.
        /// </summary>
        public void GetKdlBerichtZertifikatKontrollstelle(Guid pk_KDLZuDoc)
        {
            string filter = $"FK_KonZertDienstleistungZuDocument = '{pk_KDLZuDoc}' ";
            if (!DsDaten.Tables.Contains("KonZertDienstleistungZuDocumentZuKontrollstelle") ||
                DsDaten.Tables["KonZertDienstleistungZuDocumentZuKontrollstelle"].Select(filter).Length == 0)
            {
                addDsTable("KonZertDienstleistungZuDocumentZuKontrollstelle", "KonZertDienstleistungZuDocumentZuKontrollstelle", true, true, new[] { pk_KDLZuDoc.ToString() });
            }
            DsDaten.Tables["KonZertDienstleistungZuDocumentZuKontrollstelle"].DefaultView.RowFilter = filter;
        }

        /// <summary>
        /// holt die Daten für Daten zu Tier/Kultur/Stammtiere etc.
        /// </summary>
        public void GetDatenZertObjektTypeZuKDL(Guid fk_KDL, string fk_ZertAuftragType)
        {
            if (fk_ZertAuftragType == null)
                fk_ZertAuftragType = Convert.ToString(DsDaten.Tables["Konzertdienstleistung"].Rows[0]["FK_ZertAuftragType"]);

            addDsTable(ZertObjektTypeZuKDL, new[] { fk_KDL.ToString(), fk_ZertAuftragType });
        }

        /// <summary>
        /// Fetches the Kontrollarten of one audit report section. They are merged into the existing
        /// table when that section has no rows yet, otherwise the table is added. The filter at the
        /// end needs the fetched table to carry the name "AuditReportSectionZuKontrollart".
        /// </summary>
        public void GetKontrollstelleZuAuditReportSection(string FK_KonZertDienstleistungZuAuditReportSection)
        {
            var dao = getDataAccessObject("AuditReportSectionZuKontrollart");

            string filter = "FK_KonZertDienstleistungZuAuditReportSection = '" + FK_KonZertDienstleistungZuAuditReportSection + "'";
            if (DsDaten.Tables.Contains("AuditReportSectionZuKontrollart"))
            {
                var rows = DsDaten.Tables["AuditReportSectionZuKontrollart"].Select(filter);
                if (rows.Length == 0)
                {
                    DsDaten.Tables["AuditReportSectionZuKontrollart"].Merge(dao.GetDaten(new[] { FK_KonZertDienstleistungZuAuditReportSection }));
                }
            }
            else
                DsDaten.Tables.Add(dao.GetDaten(new[] { FK_KonZertDienstleistungZuAuditReportSection }));
            DsDaten.Tables["AuditReportSectionZuKontrollart"].DefaultView.RowFilter = filter;
        }

        /// <summary>
        /// Für KonzertDienstleistung wird gecheckt, ob bereits der Standard von der Gruppe verändert wurde und gestartet werden muss. (asynchron auf Task)
        /// </summary>
        public void ReorgCertMonitor()
        {
            // Returns at once. The check runs on a thread-pool task that the caller neither waits
            // for nor observes.
            Task.Factory.StartNew(UpdateDenormData);
        }

        /// <summary>
        /// Methode wird im Task (Thread) aufgerufen.
        /// </summary>
        private void UpdateDenormData()
        {
            var dtKDL = DtKonZertDienstleistung;
            // Acts only when exactly one record is loaded and that record is flagged isStandard.
            // Otherwise nothing happens.
            if (dtKDL.Rows.Count == 1 && (bool)dtKDL.Rows[0]["isStandard"])
            {
                // Asks SCMDenorm to reorganise the certificate monitor for this record's key, with
                // Guid.Empty as the second key.
                SCMDenorm.ReorgCertMonitor(
                    SCMDenormReorgArgs.PersonKDL(dtKDL.Rows[0].Field<Guid>("PK_Konzertdienstleistung"), Guid.Empty));
            }
        }

        public void GetWfUebergaegeZuTemplate(Guid pk_template)
        {
            // Loads the workflow transitions of the template together with the
            // Konzertsammelauftrag workflow key and "True".
            addDsTable("WfUebergangZuWfZuModuleZuWFTemplate", new[] { pk_template.ToString(), Workflow.PK_Konzertsammelauftrag_Workflow.ToString(), bool.TrueString });
        }

        /// <summary>
        /// Da KonzertDienstLeistung Datensätze können die Gruppen Zuordnungen ändern können 
        /// wird vorher mit GetChanges geprüft, ob Gruppen zuordnungen ändern. Ist dies = true, 
        /// werden nach dem Update der KDL Daten die Zuordnungen Reorganisiert: 
        /// ReorganizeKonzertdienstleistungZuGruppe()
        /// </summary>
        public void Update()
        {
            Update(null);
        }
        
        /// <summary>
        /// Saves all loaded tables inside one transaction. Tables that were never loaded are
        /// skipped, except the main table and the Saison table, which are always passed.
        /// </summary>
        public void Update(IDataUpdateVisualizer visualizer)
        {
            #region DAO -> Da Update nicht transaktionsfähig
                var dao_KonzertDienstleistung = getDataAccessObject("KonZertDienstleistung", true);
            var dao_KonzertDienstleistungZuSaison = getDataAccessObject("KonZertDienstleistungZuSaison", true);
            var dao_KonzertDienstleistungZuProdukt = getDataAccessObject("KonZertDienstleistungZuProdukt", true);
            var dao_KonzertDienstleistungZuArtikel = getDataAccessObject("KonzertDienstleistungZuArtikel", true);
            var dao_KonzertDienstleistungZuDocument = getDataAccessObject("KonZertDienstleistungZuDocument", true);
            var dao_KdlZuDocZuStatus = getDataAccessObject("KonZertDienstleistungZuDocumentZuStatus", true);
            var dao_KontrollStelleZuKDLInKDL = getDataAccessObject("KontrollStelleZuKonZertDienstLeistungInKDL", true);
            var dao_KonzertDienstleistungZuVertragsstatus = getDataAccessObject("KonZertDienstleistungZuVertragsstatus", true);
            var dao_KonzertDienstleistungZuAuditReportSection = getDataAccessObject("KonZertdienstleistungZuAuditReportSection", true);
            var dao_AuditReportSectionZuKontrollart = getDataAccessObject("AuditReportSectionZuKontrollart", true);
            var dao_KonzertDienstleistungZuZertObjektType = getDataAccessObject(ZertObjektTypeZuKDL, true);
            var dao_KonzertDienstleistungZuProduktStatus = getDataAccessObject("KonzertDienstleistungZuProduktStatus", true);
            var dao_KConzertDienstleistungZuZertObjekte = getDataAccessObject(KdlZuDocumentZuZertObjekt, true);
            var dao_KonzertDienstleistungZuVorberietungForKontrollArt = getDataAccessObject(KdlZuDocumentVorbereitungZuKontrollArt, true);
            var dao_KonzertDienstleistungZuPruefungsaufsicht = getDataAccessObject("KonZertDienstleistungZuPruefungsaufsicht", true);
            var dao_MembershipZuKDLZuStatus = getDataAccessObject("MembershipZuKDLZuStatus", true);
            var dao_KonzertDienstleistungZuLogo = getDataAccessObject("KdlZuDocumentZuLogo", true);
            var dao_KonzertDienstleistungZuGruppe = getDataAccessObject(KDLZuGruppe, true);
            var dao_KonzertDienstleistungZuScopeOrder = getDataAccessObject("KonzertdienstleistungZuScopeOrder", true);
            var dao_KDLZuInspectionAssignmentGroups = getDataAccessObject("KDLZuInspectionAssignmentGroups", true);
            var dao_KonzertDienstLeistungCustomFieldSet = getDataAccessObject(STR_KDLCustomFieldSet, true);
            var dao_KDLZuDocumentZuKontrollstelle = getDataAccessObject("KonZertDienstleistungZuDocumentZuKontrollstelle", true);
            var dao_KonZertDienstleistungZuSelbstauskunftJob = getDataAccessObject(STR_KonZertDienstleistungZuSelbstauskunftJob, true);
            #endregion

            // Captured before saving. GetChanges returns null when the group table has no pending
            // changes, and that null is what skips the reorganisation after the commit.
            DataTable dtChangesKonzertDienstLeisturngZuGruppe = null;
            if (DsDaten.Tables.Contains(KDLZuGruppe))
                dtChangesKonzertDienstLeisturngZuGruppe = DsDaten.Tables[KDLZuGruppe].GetChanges();

            try
            {
                BeginnTran();

                // The main record is saved first. The child tables saved after it carry its key.
                dao_KonzertDienstleistung.Update(DsDaten.Tables["KonZertDienstleistung"]);                
                dao_KonzertDienstleistungZuSaison.Update(DsDaten.Tables["KonZertDienstleistungZuSaison"]);

                #region Produkte

                // The four product tables share one DAO, matching how GetDaten loads them through
                // a single DAO name.
                if (DsDaten.Tables.Contains("KonZertDienstleistungZuTierstamm"))
                    dao_KonzertDienstleistungZuProdukt.Update(DsDaten.Tables["KonZertDienstleistungZuTierstamm"]);
                if (DsDaten.Tables.Contains("KonZertDienstleistungZuKulturstamm"))
                    dao_KonzertDienstleistungZuProdukt.Update(DsDaten.Tables["KonZertDienstleistungZuKulturstamm"]);
                if (DsDaten.Tables.Contains("KonZertDienstleistungZuProduktStamm"))
                    dao_KonzertDienstleistungZuProdukt.Update(DsDaten.Tables["KonZertDienstleistungZuProduktStamm"]);
                if (DsDaten.Tables.Contains("KonZertDienstleistungZuLabel"))
                    dao_KonzertDienstleistungZuProdukt.Update(DsDaten.Tables["KonZertDienstleistungZuLabel"]);

                #endregion
                if (DsDaten.Tables.Contains("KonZertDienstleistungZuVertragsstatus"))
                    dao_KonzertDienstleistungZuVertragsstatus.Update(DsDaten.Tables["KonZertDienstleistungZuVertragsstatus"]);

                if (DsDaten.Tables.Contains("KonzertDienstleistungZuArtikel"))
                {
                    // wenn es keinen Artikel gibt, ist das PK=Null -> somit ist ein Update nicht möglich
                    var rows = DsDaten.Tables["KonzertDienstleistungZuArtikel"].Select("FK_Artikel is null");
                    foreach (var deleteRow in rows)
                    {
                        deleteRow.Delete();
                    }
                    dao_KonzertDienstleistungZuArtikel.Update(DsDaten.Tables["KonzertDienstleistungZuArtikel"]);
                }
                if (DsDaten.Tables.Contains("KonzertDienstleistungZuEingangsrechnungArtikel"))
                {
                    // wenn es keinen Artikel gibt, ist das PK=Null -> somit ist ein Update nicht möglich
                    var rows = DsDaten.Tables["KonzertDienstleistungZuEingangsrechnungArtikel"].Select("FK_Artikel is null");
                    foreach (var deleteRow in rows)
                    {
                        deleteRow.Delete();
                    }
                    dao_KonzertDienstleistungZuArtikel.Update(DsDaten.Tables["KonzertDienstleistungZuEingangsrechnungArtikel"]);
                }

                // The three document tables ("K", "AR", "Z") share one DAO. They are saved before
                // the status, control-body and object rows that refer to their keys.
                if (DsDaten.Tables.Contains("KDLBerichtAudit"))
                    dao_KonzertDienstleistungZuDocument.Update(DsDaten.Tables["KDLBerichtAudit"]);
                if (DsDaten.Tables.Contains("KDLAuditPlanReport"))
                    dao_KonzertDienstleistungZuDocument.Update(DsDaten.Tables["KDLAuditPlanReport"]);
                if (DsDaten.Tables.Contains(STR_KDLBerichtZertifikat))
                    dao_KonzertDienstleistungZuDocument.Update(DsDaten.Tables[STR_KDLBerichtZertifikat]);

                #region Zertifikate

                if (DsDaten.Tables.Contains(STR_KDLBerichtZertifikatStatus))
                    dao_KdlZuDocZuStatus.Update(DsDaten.Tables[STR_KDLBerichtZertifikatStatus]);
                if (DsDaten.Tables.Contains("KonZertDienstleistungZuDocumentZuKontrollstelle"))
                    dao_KDLZuDocumentZuKontrollstelle.Update(DsDaten.Tables["KonZertDienstleistungZuDocumentZuKontrollstelle"]);
                // Checks the property for null instead of Tables.Contains, which has the same
                // effect, because the property returns null when the table is absent.
                if (DtKdlZuDocumentZuZertObjekt != null)
                    dao_KConzertDienstleistungZuZertObjekte.Update(DtKdlZuDocumentZuZertObjekt);
                if (DtKdlZuDocumentVorbereitungZuKontrollArt != null)
                    dao_KonzertDienstleistungZuVorberietungForKontrollArt.Update(DtKdlZuDocumentVorbereitungZuKontrollArt);
   
                if (DsDaten.Tables.Contains("KontrollStelleZuKonZertDienstLeistungInKDL"))
                    dao_KontrollStelleZuKDLInKDL.Update(DsDaten.Tables["KontrollStelleZuKonZertDienstLeistungInKDL"]);
                if (DsDaten.Tables.Contains(KDLArtDauer))
                    getDataAccessObject(KDLArtDauer, true).Update(DsDaten.Tables[KDLArtDauer]);

                #endregion

                #region Audit

                if (DsDaten.Tables.Contains("KonZertdienstleistungZuAuditReportSection"))
                    dao_KonzertDienstleistungZuAuditReportSection.Update(DsDaten.Tables["KonZertdienstleistungZuAuditReportSection"]);
                if (DsDaten.Tables.Contains("AuditReportSectionZuKontrollart"))
                    dao_AuditReportSectionZuKontrollart.Update(DsDaten.Tables["AuditReportSectionZuKontrollart"]);

                #endregion

                if (DsDaten.Tables.Contains(ZertObjektTypeZuKDL))
                    dao_KonzertDienstleistungZuZertObjektType.Update(DsDaten.Tables[ZertObjektTypeZuKDL]);

                if (DsDaten.Tables.Contains("KonzertDienstleistungZuProduktStatus"))
                    dao_KonzertDienstleistungZuProduktStatus.Update((DsDaten.Tables["KonzertDienstleistungZuProduktStatus"]));

                if (DsDaten.Tables.Contains("MembershipZuKDLZuStatus"))
                    dao_MembershipZuKDLZuStatus.Update(DsDaten.Tables["MembershipZuKDLZuStatus"]);

                if (DsDaten.Tables.Contains("KonZertDienstleistungZuPruefungsaufsicht"))
                    dao_KonzertDienstleistungZuPruefungsaufsicht.Update(DsDaten.Tables["KonZertDienstleistungZuPruefungsaufsicht"]);

                if (DsDaten.Tables.Contains("KdlZuDocumentZuLogo"))
                    dao_KonzertDienstleistungZuLogo.Update(DsDaten.Tables["KdlZuDocumentZuLogo"]);

                if (DsDaten.Tables.Contains (KDLZuGruppe))
                    dao_KonzertDienstleistungZuGruppe.Update(DsDaten.Tables[KDLZuGruppe]);

                if (DsDaten.Tables.Contains("KonzertdienstleistungZuScopeOrder"))
                    dao_KonzertDienstleistungZuScopeOrder.Update(DsDaten.Tables["KonzertdienstleistungZuScopeOrder"]);

                if (DsDaten.Tables.Contains("KDLZuInspectionAssignmentGroups"))
                    dao_KDLZuInspectionAssignmentGroups.Update(DsDaten.Tables["KDLZuInspectionAssignmentGroups"]);

                if (DsDaten.Tables.Contains(STR_KDLCustomFieldSet))
                    dao_KonzertDienstLeistungCustomFieldSet.Update(DtKDLCustomFieldSet);
                if (DsDaten.Tables.Contains(STR_KonZertDienstleistungZuSelbstauskunftJob))
                    dao_KonZertDienstleistungZuSelbstauskunftJob.Update(DsDaten.Tables[STR_KonZertDienstleistungZuSelbstauskunftJob]);


                // The group reorganisation runs after the commit, outside the transaction, and
                // only if the group table had changes.
                CommitTran();
                // Reorg der KdlZuGruppe-TblACL
                if (dtChangesKonzertDienstLeisturngZuGruppe != null)
                    ReorganizeKonzertdienstleistungZuGruppe(visualizer);
            }
            catch
            {
                // Any failure during the saves rolls back the transaction. throw rethrows the
                // original exception with its stack trace.
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Triggers a reorganisation by sending one modified row through the
        /// "KonZertDienstleistungZuKundeReorg" DAO.
        /// </summary>
        private void ReorganizeKonzertdienstleistungZuGruppe(IDataUpdateVisualizer visualizer)
        {
            var dao = getDataAccessObject("KonZertDienstleistungZuKundeReorg");
            dao.UpCommandTimeout = 0;
            if (visualizer != null)
                visualizer.Attach(new[] { dao });

            var dt = new DataTable();
            dt.Columns.Add("FK_Gruppe", typeof(int));
            // LoadDataRow with true accepts the row, leaving it Unchanged. SetModified is needed
            // so that Update finds one change and runs its command once, with FK_Gruppe passed as
            // null.
            dt.LoadDataRow(new object[] { DBNull.Value }, true);
            dt.Rows[0].SetModified();

            dao.Update(dt);
        }

        /// <summary>
        /// Asks the DAO for conflicting write-back times of a custom field set within this record.
        /// The two keys and the write-back time are passed as strings, and the DAO's table is
        /// returned as it is.
        /// </summary>
        public DataTable CheckInvalidWriteBackTime(Guid FK_KonzertDienstleistung, Guid ID_CustomFieldSet, int FK_WriteBackTime)
        {           
            var dao_InvalidWriteBackTime = getDataAccessObject("KonZertDienstleistungInvalidWriteBackTime");
            return dao_InvalidWriteBackTime.GetDaten(new[] { FK_KonzertDienstleistung.ToString(), ID_CustomFieldSet.ToString(), FK_WriteBackTime.ToString() });
        }
    }
}
