/*
 * Loads, edits and saves the data of one audit report as a set of DataTables held in the inherited
 * DsDaten set, with lookup tables kept in a static DsMeta shared by every instance. GetMetaDaten
 * fills the lookup set. GetDaten then loads the main category list, section visibility and every
 * table in TableNames for one key, drops categories with no visible section and splits the
 * supply-chain table into a purchase copy and a sale copy. Update folds those copies back into the
 * supply-chain table and writes every TableNames table in one transaction. getSelectedKat and move
 * keep the current main category in a one-row AuditReportWeb table that GetDaten creates only in
 * the web app.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;


using System.Collections.Generic;
using System.Xml.XPath;

using System.Data.SqlClient;
using System.Data.Common;
using System.Xml.Linq;



using Midetec.eCLib;
using ValnoVio.eCInterfaces;

using IDataAccessLayerBase;
using Midetec.eCDal;



namespace Midetec.eCLib
{
    /// <summary>
    /// Data class for one audit report; the report's key comes in as param[0] of GetDaten and
    /// becomes the default for every FK_KonZertSammelauftrag column.
    /// </summary>
    public class AuditReport : eCDataLib, IDataLib
    {
        /// <summary>
        /// Each value is compared with or cast from a PK_ST value of the main category table, in
        /// getSelectedKat and move, so these numbers must match the stored keys.
        /// </summary>
        public enum MainCategory
        {
            Audit_scope = 3048386,
            Size_and_profile_of_the_company = 3048387,
            Composition_of_the_Organisation = 3048864,
            certification_profile = 3048861,
            Joint_Body = 3048860,
            Additional_Information_HL_SPO_CP_TC = 3048863,
            Annual_Fairtrade_Volume_and_Sales = 3049123,
            Article_List_TC = 3048862,
            ProductList_TC = 3051792,
            SupplyChain_TC = 3051791,
            Section10 = 3053826
        }

        public enum AuditReportSection
        {
            Interviews_SPO = 3048389,
            Interviews_CP = 3048390,
            Interviews_TC = 3048391,
            Interviews_HL = 3048392,

            physicalInspection_SPO_CP = 3048393,
            physicalInspection_HL = 3048394,
            physicalauditofaddtitionalentities_TC = 3048395,

            Audited1stgrades_SPO = 3048396,

            Auditedsingleestates_HL = 3048397,

            AcceptanceauditSPO_CP = 3048435,
            AcceptanceauditHL = 3048436,
            AcceptanceauditTC = 3048437,

            SizeoftheCompany_HL = 3049118,
            Totalnumberofworkershired_HL = 3049119,
            Unionisedworkers_HL = 3049120,
            Minimumwages_HL = 3049121,

            SizeofOrganisation_SPO = 3048852,
            SizeofOrganisation_CP = 3048853,

            DetailsofProducerOrganisationsunderFairtradecertification_CP = 3051972,
            ProcessingInstallationsownedbytheorganisations_CP = 3051973,

            Workershiredbytheorganisation_SPO = 3048857,

            IndividualMembersFirstGradeFairtrade_SPO = 3051974,
            WorkersHiredIndividualMembers_SPO = 3051975,

            CertificationProfile = 3048880,
            JBMembersofcentralJB_HL = 3048881,
            JBMembersoflocalJBsifapply_HL = 3048882,
            AdditionalInformation_HL_SPO_CP_TC = 3048901,
            AnnualFairtradeVolumeandSales_TC = 3049122,

            ArticleList = 3048906,

            SupplyChain_TC = 3051793,
            ProductList_TC = 3051794,

            Section10ProductList = 3053827
        }

        /// <summary>
        /// Every table here is loaded by GetDaten and written by Update, in this order. The
        /// supply-chain purchase and sale copies are not listed, so only the merged
        /// AuditReportSupplyChainTC table reaches the database.
        /// </summary>
        static public readonly string[] TableNames = { "AuditReportAuditScopeInterviewsSPO","AuditReportAuditScopeInterviewsCP","AuditReportAuditScopeInterviewsHL",
            "AuditReportAuditScopeInterviewsTC","AuditReportAuditScopePhysicalInspHL","AuditReportAuditScopePhysicalInspSPOCP","AuditReportAuditScopeAcceptanceSPOCP","AuditReportAuditScopeAcceptanceHL","AuditReportAuditScopeAcceptanceTC",
            "AuditReportAuditScopePhysicalAddEntTC","AuditReportAuditScopeFirstGradesSPO" , "AuditReportAuditScopeSingleEstateHL" ,
            "AuditReportCertificationProfile1","AuditReportCertificationProfileDetail","AuditReportCertificationProfile2","AuditReportZuKonZertSammelauftrag",
            "AuditReportJointBodyCentral","AuditReportJointBodyLocal","AuditReportAdditionalInformationInternet","AuditReportArticleList",
            "AuditReportSizeProfileSizeOfCompany","AuditReportSizeProfileTotalNumberWorkers","AuditReportSizeProfileUnionisedWorkersHL","AuditReportSizeProfileMinimumWages",
            "AuditReportCompositionSPO","AuditReportCompositionCP","AuditReportCompositionWorkersHired","AuditReportAnnualFairtrade","AuditReportProductListTC",
            "AuditReportSupplyChainTC", "AuditReportSizeProfileWorkersHiredDifferentLevels", "AuditReportSizeProfileProcessingInstallations", 
            "AuditReportCompositionDetailsProducerCP", "AuditReportCompositionProcessingInstallationsCP", "AuditReportCompositionIndividualMemberSPO", 
            "AuditReportCompositionWorkersHiredByIndividMembersSPO","AuditReportSection10ProductListSuche"
        };

        /// <summary>
        /// Static, so the lookup set is shared by all AuditReport instances, and each GetMetaDaten
        /// call replaces it for all of them.
        /// </summary>
        private static System.Data.DataSet _dsMeta;

        protected override System.Data.DataSet _DsMeta
        {
            get
            {
                return _dsMeta;
            }
            set
            {
                _dsMeta = value;
            }
        }

        /// <summary>
        /// The DataTableCollection string indexer returns null when no table of that name is in
        /// DsDaten, and this property and the ones below pass that null on.
        /// </summary>
        public System.Data.DataTable DtMainCategory
        {
            get
            {
                return DsDaten.Tables["hilAuditReportMainCategory"];
            }
        }

        /// <summary>
        /// Null until GetDaten runs in the web app; getSelectedKat checks for null and falls back
        /// to the first main category.
        /// </summary>
        public System.Data.DataTable DtAuditReportWeb
        {
            get
            {
                return DsDaten.Tables["AuditReportWeb"];
            }
        }

        public System.Data.DataTable DtVisibleSections
        {
            get
            {
                return DsDaten.Tables["AuditReportVisibleSections"];
            }
        }

        /// <summary>
        /// Returns the same table as DtArticleList below.
        /// </summary>
        public System.Data.DataTable DTArticleList
        {
            get
            {
                return DsDaten.Tables["AuditReportArticleList"];
            }
        }

        public System.Data.DataTable DtArticleList
        {
            get
            {
                return DsDaten.Tables["AuditReportArticleList"];
            }
        }

        public System.Data.DataTable DtAuditReportZuKonZertSammelauftrag
        {
            get
            {
                return DsDaten.Tables["AuditReportZuKonZertSammelauftrag"];
            }
        }


        /// <summary>
        /// Reloads the Section 10 search results for another key. The old table is removed first so
        /// addDsTable can add a fresh one under the same name.
        /// </summary>
        public void RefreshSection10(Guid FK_KonzertSammelauftrag)
        {
            if (DsDaten.Tables.Contains("AuditReportSection10ProductListSuche")) DsDaten.Tables.Remove("AuditReportSection10ProductListSuche");
            DataTable dtSection10 = addDsTable("AuditReportSection10ProductListSuche", new string[] { FK_KonzertSammelauftrag.ToString() });
            // New rows added to the reloaded table get the key as their FK_KonZertSammelauftrag
            // value without the caller setting it.
            if (dtSection10.Columns.Contains("FK_KonZertSammelauftrag"))
                dtSection10.Columns["FK_KonZertSammelauftrag"].DefaultValue = FK_KonzertSammelauftrag;
        }


        /// <summary>
        /// Rebuilds the lookup DataSet from scratch on each call; the tables are added one by one
        /// below.
        /// </summary>
        public override void GetMetaDaten()
        {

            DsMeta = new DataSet();

            DataSet _ds = DsMeta;

            LocObjectStore["AuditReportSection10ProductListSuche"].Merge(LocObjectStore["VerarbeitungsproduktSuche"]);
            
            string[] TableName = { "AuditReport",
                                       "AuditReportAuditScopeInterviewsSPO",
                                       "AuditReportAuditScopeInterviewsCP",
                                       "AuditReportAuditScopeInterviewsHL",
                                       "AuditReportAuditScopeInterviewsTC",
                                       "AuditReportAuditScopePhysicalInspHL",
                                       "AuditReportAuditScopePhysicalInspSPOCP",
                                       "AuditReportAuditScopePhysicalAddEntTC",
                                       "AuditReportAuditScopeFirstGradesSPO",
                                       "AuditReportAuditScopeSingleEstateHL" ,
                                       "AuditReportZuKonZertSammelauftrag",
                                       "AuditReportAuditScopeAcceptanceSPOCP",
                                       "AuditReportAuditScopeAcceptanceHL",
                                       "AuditReportAuditScopeAcceptanceTC",
                                       "AuditReportCertificationProfile1",
                                       "AuditReportCertificationProfileDetail",
                                       "AuditReportCertificationProfile2",
                                       "AuditReportJointBodyLocal",
                                       "AuditReportJointBodyCentral",
                                       "AuditReportArticleList",
                                       "AuditReportSizeProfile",
                                       "AuditReportSizeProfileSizeOfCompany",
                                       "AuditReportSizeProfileTotalNumberWorkers",
                                       "AuditReportSizeProfileUnionisedWorkersHL",
                                       "AuditReportSizeProfileMinimumWages",
                                       "AuditReportCompositionSPO",
                                       "AuditReportCompositionCP",
                                       "AuditReportCompositionWorkersHired",
                                       "AuditReportAnnualFairtrade" ,
                                       "AuditReportProductListTC" ,
                                       "AuditReportSupplyChain" ,
                                       "AuditReportSupplyChainTCPurchase" ,
                                       "AuditReportSupplyChainTCSale" ,
                                       "AuditReportSizeProfileWorkersHiredDifferentLevels" ,
                                       "AuditReportSizeProfileProcessingInstallations" ,
                                       "AuditReportCompositionDetailsProducerCP" ,
                                       "AuditReportCompositionProcessingInstallationsCP" ,
                                       "AuditReportCompositionIndividualMemberSPO" ,
                                       "AuditReportCompositionWorkersHiredByIndividMembersSPO",
                                       "AuditReportSection10ProductListSuche",
                                       "VerarbeitungsproduktSuche"
                                };

            // Most lookup tables come from GetHilfsDatenLeer. The minimum-wages interval uses
            // GetHilfsDaten, and currencies are read directly from the Waehrung data access
            // object.
            _ds.Tables.Add(GetHilfsDatenLeer("AuditScopeAcceptanceResult"));
            _ds.Tables.Add(GetHilfsDatenLeer("AuditReportAddInformationAvailability"));
            _ds.Tables.Add(GetHilfsDatenLeer("AuditReportAddInformationDistance"));
            _ds.Tables.Add(GetHilfsDatenLeer("AuditReportAddInformationInternetConnectionType"));
            _ds.Tables.Add(GetHilfsDatenLeer("AuditReportAddInformationQualityServices"));
            _ds.Tables.Add(GetHilfsDatenLeer("Einheit"));
            _ds.Tables.Add(GetHilfsDatenLeer("ZertStatus"));
            IDataAccessLayerBase.IDataAccessObject dalWaehrung = getDataAccessObject("Waehrung");
            // The currency table is requested under the name hilWaehrung, with null and "1" as its
            // two parameters.
            DataTable tWaehrung = dalWaehrung.GetDaten(new string[] { null , "1" }, "hilWaehrung");
            _ds.Tables.Add(tWaehrung);

            _ds.Tables.Add(GetHilfsDaten("AuditReportMinimumWagesInterval"));
            _ds.Tables.Add(GetHilfsDatenLeer("OrganicCertificationStatus"));
            _ds.Tables.Add(GetHilfsDatenLeer("AuditReportSection10_Einheit"));


        }



        /// <summary>
        /// param[0] must be the report key as a Guid string. The Guid constructor throws on null or
        /// bad text before anything is loaded. The whole param array is passed to every addDsTable
        /// call.
        /// </summary>
        public void GetDaten(string[] param)
        {
            Guid guidKZA = new Guid(param[0]);
            List<string> lDep = new List<string>();
            lDep.AddRange(new string[] { "AuditReportArticleList" });

            DsDaten.Tables.Add(GetHilfsDaten("AuditReportMainCategory"));
            addDsTable("AuditReportVisibleSections", param);

            for (int i = 0; i < TableNames.Length; i++)
            {
                // Setting the column default means rows added later in the UI already carry the
                // report key.
                DataTable dtTemp = addDsTable(TableNames[i],param);
                if (dtTemp.Columns.Contains("FK_KonZertSammelauftrag"))
                    dtTemp.Columns["FK_KonZertSammelauftrag"].DefaultValue = guidKZA;
            }

            // New article rows start with PackageUnit 0 instead of DBNull.
            DTArticleList.Columns["PackageUnit"].DefaultValue = 0;

            // Removes main categories that have no visible section. A category stays only if at
            // least one AuditReportVisibleSections row has its PK_ST as FK_StCategory and Visible
            // true.
            if (DsDaten.Tables.Contains("AuditReportVisibleSections") && DsDaten.Tables.Contains("hilAuditReportMainCategory"))
            {
                // Select returns an array snapshot, so deleting rows inside the loop does not
                // disturb the iteration.
                foreach (DataRow drMK in DsDaten.Tables["hilAuditReportMainCategory"].Select(""))
                {
                    DataRow[] drsSK = DsDaten.Tables["AuditReportVisibleSections"].Select("FK_StCategory = '" + drMK["PK_ST"].ToString() + "' and Visible = true");
                    if (drsSK.Length == 0)
                    {
                        // Delete only marks the row Deleted. Select and DefaultView skip deleted
                        // rows by default, so move and the first-category pick below no longer see
                        // it.
                        drMK.Delete();
                    }
                }
            }

            // Each copy holds every supply-chain row, because Copy takes schema and data. Only the
            // DefaultView filter set below separates purchases from sales.
            if (DsDaten.Tables.Contains("AuditReportSupplyChainTC"))
            {
                DataTable dtAuditReportSupplyChainTCCopy = DsDaten.Tables["AuditReportSupplyChainTC"].Copy();
                dtAuditReportSupplyChainTCCopy.TableName = "AuditReportSupplyChainTCPurchase";
                // Rows added through the purchase view default to Art 'P', and rows added through
                // the sale view default to 'S'. That default keeps a new row visible in the view
                // it was added from.
                dtAuditReportSupplyChainTCCopy.Columns["Art"].DefaultValue = 'P';
                // Name, FK_Status and FK_ProduktStamm become required in the copies only; the
                // underlying AuditReportSupplyChainTC table keeps its own null rules.
                dtAuditReportSupplyChainTCCopy.Columns["Name"].AllowDBNull = false;
                dtAuditReportSupplyChainTCCopy.Columns["FK_Status"].AllowDBNull = false;
                dtAuditReportSupplyChainTCCopy.Columns["FK_ProduktStamm"].AllowDBNull = false;
                addDsTable(dtAuditReportSupplyChainTCCopy);

                dtAuditReportSupplyChainTCCopy = DsDaten.Tables["AuditReportSupplyChainTC"].Copy();
                dtAuditReportSupplyChainTCCopy.TableName = "AuditReportSupplyChainTCSale";
                dtAuditReportSupplyChainTCCopy.Columns["Art"].DefaultValue = 'S';
                dtAuditReportSupplyChainTCCopy.Columns["Name"].AllowDBNull = false;
                dtAuditReportSupplyChainTCCopy.Columns["FK_Status"].AllowDBNull = false;
                dtAuditReportSupplyChainTCCopy.Columns["FK_ProduktStamm"].AllowDBNull = false;
                addDsTable(dtAuditReportSupplyChainTCCopy);

                // The filter applies to DefaultView only, and the copied tables still contain all
                // rows. Update depends on this when it merges the purchase table back.
                DsDaten.Tables["AuditReportSupplyChainTCPurchase"].DefaultView.RowFilter = "Art = 'P'";
                DsDaten.Tables["AuditReportSupplyChainTCSale"].DefaultView.RowFilter = "Art = 'S'";
            }


            if (IDataAccessLayerBase.ApplicationSettings.IsWebApp)
            {
                DataTable dt = DtAuditReportZuKonZertSammelauftrag;
                // In the web app the report always gets one header row. AcceptChanges leaves that
                // row Unchanged rather than Added.
                if (DtAuditReportZuKonZertSammelauftrag.Rows.Count == 0)
                {
                    DataRow dr = dt.NewRow();
                    dr["PK_AuditReportZuKonZertSammelauftrag"] = Guid.NewGuid();
                    dr["DurationAuditHours"] = DBNull.Value;
                    dr["TimeSufficient"] = false;
                    dt.Rows.Add(dr);
                    dt.AcceptChanges();

                }
                DataTable dtWeb = DtAuditReportWeb;

                // The selection starts at the first undeleted category in Select order, which
                // follows the primary key or insertion order, not Reihung.
                if (dtWeb == null)
                {
                    dtWeb = new DataTable("AuditReportWeb");
                    dtWeb.Columns.Add("SelectedMainKat", typeof(int));
                    DataRow drWeb = dtWeb.NewRow();
                    drWeb["SelectedMainKat"] = DtMainCategory.Select("")[0]["PK_ST"];
                    dtWeb.Rows.Add(drWeb);
                    addDsTable(dtWeb);
                }
                mergeMetadatenToDsDaten();
            }
        }

        /// <summary>
        /// Caches the per-person lookup table in DsDaten, then reads WorkersLevelOrganisation for
        /// one person. On the first call the table doesn't exist yet, so the fetched result is
        /// merged into DsDaten as a whole. Later calls fetch only for persons not yet cached.
        /// Rows.Find needs a primary key on that table.
        /// </summary>
        public string GetClientProfileTotalNumberOfWorkers(string PK_Person)
        {
            IDataAccessLayerBase.IDataAccessObject dal = getDataAccessObject("ClientProfileGetWorkersLevelOrganisation");
            DataRow dr = null;
            if (DsDaten.Tables.Contains("ClientProfileGetWorkersLevelOrganisation"))
            {
                dr = DsDaten.Tables["ClientProfileGetWorkersLevelOrganisation"].Rows.Find(PK_Person);
                if (dr == null)
                {
                    DsDaten.Tables["ClientProfileGetWorkersLevelOrganisation"].Merge(dal.GetDaten(new string[]{PK_Person}));
                }
            }
            else
                DsDaten.Merge(dal.GetDaten(new string[] { PK_Person }));

            // Second lookup after the fetch. It returns null when the data access object has no
            // row for the person. A DBNull value comes back as an empty string, because
            // DBNull.ToString returns "".
            if (dr == null) dr = DsDaten.Tables["ClientProfileGetWorkersLevelOrganisation"].Rows.Find(PK_Person);
            if (dr != null)
                return dr["WorkersLevelOrganisation"].ToString();
            else
                return null;


        }

        /// <summary>
        /// Runs three steps in order: re-flag added rows of some tables, fold the supply-chain
        /// copies into their source table, then write all TableNames tables. Any exception leads to
        /// RollBackTran and is rethrown unchanged.
        /// </summary>
        public void Update()
        {

            try
            {
                string[] AuditReportSectionsDDLBSaveAndNew =  { "AuditReportAuditScopeInterviewsSPO",
                                                                "AuditReportAuditScopeInterviewsCP",
                                                                "AuditReportAuditScopeInterviewsHL",
                                                                "AuditReportAuditScopeInterviewsTC",
                                                                "AuditReportAuditScopePhysicalInspHL",
                                                                "AuditReportAuditScopePhysicalInspSPOCP",
                                                                "AuditReportCertificationProfile1",
                                                                "AuditReportCertificationProfile2",
                                                                "AuditReportSizeProfileTotalNumberWorkers",
                                                                "AuditReportCompositionWorkersHired",
                                                                "AuditReportSizeProfileWorkersHiredDifferentLevels" ,
                                                                "AuditReportSizeProfileProcessingInstallations" ,
                                                                "AuditReportCompositionDetailsProducerCP" ,
                                                                "AuditReportCompositionProcessingInstallationsCP" ,
                                                                "AuditReportCompositionIndividualMemberSPO" ,
                                                                "AuditReportCompositionWorkersHiredByIndividMembersSPO" };


                // For each table in this list, an Added row is accepted and then set Modified. The
                // data access object therefore receives these rows as Modified, not Added.
                for (int g = 0; g < AuditReportSectionsDDLBSaveAndNew.Length; g++ )
                {
                    DataTable dtTemp = DsDaten.Tables[AuditReportSectionsDDLBSaveAndNew[g]];
                    foreach (DataRow dr in dtTemp.Rows)
                    {
                        if (dr.RowState == DataRowState.Added)
                        {
                            dr.AcceptChanges();
                            dr.SetModified();
                        }
                    }
                }



                if (DsDaten.Tables.Contains("AuditReportSupplyChainTC"))
                {
                    // Merging with preserveChanges false copies current values from the whole
                    // purchase table into the main table, matched by primary key. That table holds
                    // all rows, not only purchases.
                    DsDaten.Tables["AuditReportSupplyChainTC"].Merge(DsDaten.Tables["AuditReportSupplyChainTCPurchase"],false);
                    // From the sale copy only changed rows are merged. GetChanges returns null
                    // when there are none, hence the check.
                    DataTable dtSaleChanges = DsDaten.Tables["AuditReportSupplyChainTCSale"].GetChanges();
                    if (dtSaleChanges != null)
                        DsDaten.Tables["AuditReportSupplyChainTC"].Merge(dtSaleChanges,false);
                    // Deletions are carried over by key. A deleted row's Current version can't be
                    // read, so the key comes from its Original version. Only the first primary-key
                    // column is used, and a missing match is skipped.
                    foreach (DataRow dr in DsDaten.Tables["AuditReportSupplyChainTCPurchase"].Select("","",DataViewRowState.Deleted))
                    {
                        DataRow drToDelete = DsDaten.Tables["AuditReportSupplyChainTC"].Rows.Find(dr[dr.Table.PrimaryKey[0],DataRowVersion.Original]);
                        if (drToDelete != null)
                            drToDelete.Delete();
                    }

                    foreach (DataRow dr in DsDaten.Tables["AuditReportSupplyChainTCSale"].Select("","",DataViewRowState.Deleted))
                    {
                        DataRow drToDelete = DsDaten.Tables["AuditReportSupplyChainTC"].Rows.Find(dr[dr.Table.PrimaryKey[0],DataRowVersion.Original]);
                        if (drToDelete != null)
                            drToDelete.Delete();
                    }
                    // Accepting the copies after folding stops the same edits and deletions from
                    // being folded in again on the next Update.
                    DsDaten.Tables["AuditReportSupplyChainTCPurchase"].AcceptChanges();
                    DsDaten.Tables["AuditReportSupplyChainTCSale"].AcceptChanges();
                }

                // All data access objects are fetched before BeginnTran, so the transaction covers
                // only the Update calls.
                IDataAccessLayerBase.IDataAccessObject[] daos = new IDataAccessObject[TableNames.Length];
                for (int i = 0; i < TableNames.Length; i++)
                {
                    daos[i] = getDataAccessObject(TableNames[i], true);
                }

                BeginnTran();
                for (int i = 0; i < TableNames.Length; i++)
                {
                    daos[i].Update(DsDaten.Tables[TableNames[i]]);
                }
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        #region Functions


        /// <summary>
        /// Falls back to Audit_scope when AuditReportWeb is missing, as outside the web app, or has
        /// no row.
        /// </summary>
        public MainCategory getSelectedKat()
        {
            DataTable dtWeb = DtAuditReportWeb;
            if (dtWeb != null && dtWeb.Rows.Count > 0)
            {
                return (MainCategory)dtWeb.Rows[0]["SelectedMainKat"];
            }
            else
                return MainCategory.Audit_scope;
        }




        /// <summary>
        /// Moves the selection by plusMinus places in Reihung order, wraps at both ends and stores
        /// the result. Example with 5 categories: from index 4, +1 gives 5 % 5 = 0, the first
        /// category. From index 0, -1 gives the last one. From index 4, +7 gives 11 % 5 = 1.
        /// </summary>
        public MainCategory move(int plusMinus)
        {

            MainCategory selectedKat = getSelectedKat();

            DataView dvMainCat = DtMainCategory.DefaultView;
            // Sorting the table's DefaultView also changes the order that any other user of
            // DtMainCategory.DefaultView sees.
            dvMainCat.Sort = "Reihung";
            int newIndex = 0;

            for (int i = 0; i < dvMainCat.Count; i++)
            {
                // If the selected category is not found, for example because it was deleted as not
                // visible, newIndex stays 0 and the first category is chosen.
                if ((int)dvMainCat[i]["PK_ST"] == (int)selectedKat)
                {
                    newIndex = i + plusMinus;
                    break;
                }
            }
            // Any negative result jumps to the last category. From index 0 with -2 and 5
            // categories, the result is index 4, not 3.
            if (newIndex < 0) newIndex = dvMainCat.Count - 1;
            else newIndex %= dvMainCat.Count;

            if (newIndex > -1 && newIndex < dvMainCat.Count)
            {
                selectedKat = (MainCategory)dvMainCat[newIndex]["PK_ST"];
                // Storing the selection lets the next getSelectedKat or move call start from it.
                DtAuditReportWeb.Rows[0]["SelectedMainKat"] = (int)selectedKat;
            }

            return selectedKat;
        }



        /// <summary>
        /// Refreshes the Section 10 search rows in place. Unlike RefreshSection10, it keeps the
        /// table object and its column defaults. Clear removes the rows without recording them as
        /// deletions.
        /// </summary>
        public void ReloadSection10ProductList(Guid PK_KZA)
        {
            IDataAccessLayerBase.IDataAccessObject dalAuditReportDAL = getDataAccessObject("AuditReportSection10ProductListSuche");
            DsDaten.Tables["AuditReportSection10ProductListSuche"].Clear();
            DsDaten.Tables["AuditReportSection10ProductListSuche"].Merge(dalAuditReportDAL.GetDaten(new string[] { PK_KZA.ToString() }));
        }

        #endregion Functions

    }
}
