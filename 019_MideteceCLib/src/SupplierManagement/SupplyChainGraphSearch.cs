/*
 * Builds a supply-chain graph for display from trade relations loaded through a data-access
 * object, and returns the results as DataTables in DsDaten. GetDaten fills the relation table,
 * where each row holds a seller, a buyer and their names, colours and codes. It then adds stage
 * choice lists and own persons, and derives from the relations a person table, a node table and a
 * link table. Finally it calls GetPersonDaten with an empty key so the detail tables exist but
 * stay empty. A later call to GetPersonDaten with a real key reads the relation and person tables
 * that GetDaten built, so GetDaten must run first on the same DsDaten.
 */
using System;
using System.Linq;
using System.Data;
using Midetec.Core.Data;

namespace Midetec.eCLib.SupplierManagement {
    public class SupplyChainGraphSearch : eCDataLib {

        #region Member

        /// <summary>
        /// Serves both as the data-access object name and as the name of the relation table that
        /// every loop below reads.
        /// </summary>
        public const string _DataAccessObject = "SupplierManagementSupplyChainGraph";
        /// <summary>
        /// Name of the person table built in GetDaten and keyed by PK_Person, which GetPersonDaten
        /// searches with Rows.Find.
        /// </summary>
        public const string _DataAccessObjectPersonen = "SupplierManagementSupplyChainGraphPerson";
        public const string _DataAccessObjectNodes = "SupplierManagementSupplyChainGraphNodes";
        public const string _DataAccessObjectLinks = "SupplierManagementSupplyChainGraphLinks";
        /// <summary>
        /// Table names for the partners of one selected person: customers are buyers from it,
        /// suppliers are sellers to it.
        /// </summary>
        public const string _DataAccessObjectDirectCustomer = "DirectCustomer";
        public const string _DataAccessObjectDirectSupplier = "DirectSupplier";

        /// <summary>
        /// Static, so the metadata DataSet behind the _DsMeta override is shared by all instances
        /// of this class.
        /// </summary>
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta {
            get {
                return _dsMeta;
            }
            set {
                _dsMeta = value;
            }
        }

        #endregion

        #region Constructor

        public SupplyChainGraphSearch() {
        }

        /// <summary>
        /// Wraps a DataSet that GetDaten already filled, so GetPersonDaten can run against it
        /// without reloading.
        /// </summary>
        public SupplyChainGraphSearch(DataSet ds) {
            DsDaten = ds;
        }

        #endregion

        #region member functions

        /// <summary>
        /// Replaces DsMeta with a new DataSet holding one table, KulturStammSuche, read through its
        /// own data-access object.
        /// </summary>
        public override void GetMetaDaten() {
            // leeres DataSet erstellen
            DataSet ds = this.DsMeta = new DataSet();
            // Language and user are copied to the data-access object before its query runs.
            var daoDetail = this.getDataAccessObject("SupplierManagementKulturStammSuche");
            daoDetail.Sprache = this.Sprache;
            daoDetail.User = this.User;

            // Detail-Daten holen
            var dtDetailData = daoDetail.GetDaten(new string[] { null, null, "0", "0", "0" });
            dtDetailData.TableName = "KulturStammSuche";

            ds.Tables.Add(dtDetailData);
        }

        /// <summary>
        /// Adds PersonInfo, DirectCustomer and DirectSupplier tables for one person, using the
        /// relation and person tables from GetDaten.
        /// </summary>
        public void GetPersonDaten(Guid pkPerson) {
            Person person = new Person() { IsNew = true };

            var dtResult = new DataTable("PersonInfo");
            int i = 0;
            AddColumnWithValuesToDataTable(dtResult, "Name", typeof(System.String), null, false, i++);
            AddColumnWithValuesToDataTable(dtResult, "Strasse", typeof(System.String), null, false, i++);
            AddColumnWithValuesToDataTable(dtResult, "PlzOrt", typeof(System.String), null, false, i++);
            AddColumnWithValuesToDataTable(dtResult, "Landname", typeof(System.String), null, false, i++);
            AddColumnWithValuesToDataTable(dtResult, "Telefon", typeof(System.String), null, false, i++);
            AddColumnWithValuesToDataTable(dtResult, "Fax", typeof(System.String), null, false, i++);
            AddColumnWithValuesToDataTable(dtResult, "Email", typeof(System.String), null, false, i++);
            AddColumnWithValuesToDataTable(dtResult, "CertificationStatusName", typeof(System.String), null, false, i++);
            AddColumnWithValuesToDataTable(dtResult, "CertificateCode", typeof(System.String), null, false, i);

            // PK_Person is the primary key so that Rows.Find can skip a partner that has already
            // been added.
            var dtSupplier = new DataTable(_DataAccessObjectDirectSupplier);
            i = 0;
            AddColumnWithValuesToDataTable(dtSupplier, "PK_Person", typeof(System.Guid), null, false, i++);
            AddColumnWithValuesToDataTable(dtSupplier, "FK_Seller", typeof(System.Guid), null, false, i++);
            AddColumnWithValuesToDataTable(dtSupplier, "FK_Buyer", typeof(System.Guid), null, false, i++);
            AddColumnWithValuesToDataTable(dtSupplier, "SellerName", typeof(System.String), null, false, i++);
            AddColumnWithValuesToDataTable(dtSupplier, "BuyerName", typeof(System.String), null, false, i++);
            AddColumnWithValuesToDataTable(dtSupplier, "CocCode", typeof(System.String), null, false, i++);
            AddColumnWithValuesToDataTable(dtSupplier, "SelectPerson", typeof(System.Int32), 1, false, i++);
            AddColumnWithValuesToDataTable(dtSupplier, "ShowVolumes", typeof(System.Int32), 1, false, i);
            dtSupplier.PrimaryKey = new DataColumn[] { dtSupplier.Columns["PK_Person"] };

            // Clone copies the columns and primary key but no rows, so the customer table has the
            // same schema and duplicate check.
            var dtCustomer = dtSupplier.Clone();
            dtCustomer.TableName = _DataAccessObjectDirectCustomer;

            // With Guid.Empty, as GetDaten passes, all three tables are still added but hold no
            // rows.
            if (pkPerson != Guid.Empty) {
                person.getDatenPersonStandards(pkPerson, null, false);

                var drPerson = dtResult.NewRow();

                // If the person has no PersonStandards row, no PersonInfo row is added at all.
                if (person.DsDaten.Tables["PersonStandards"].Rows.Count > 0) {
                    var drPersonStandard = person.DsDaten.Tables["PersonStandards"].Rows[0];
                    addDataRowField("Name", drPerson, drPersonStandard);
                    addDataRowField("Strasse", drPerson, drPersonStandard);
                    addDataRowField("PlzOrt", drPerson, drPersonStandard);
                    addDataRowField("Landname", drPerson, drPersonStandard);
                    addDataRowField("Telefon", drPerson, drPersonStandard);
                    addDataRowField("Fax", drPerson, drPersonStandard);
                    addDataRowField("Email", drPerson, drPersonStandard);

                    // The person table is keyed by PK_Person, which makes Find work; a person not
                    // in the graph keeps CertificationStatusName unset.
                    if (DsDaten.Tables[_DataAccessObjectPersonen].Rows.Find(pkPerson) != null) {
                        var drData = DsDaten.Tables[_DataAccessObjectPersonen].Rows.Find(pkPerson);
                        addDataRowField("CertificationStatusName", drPerson, drData);
                    }

                    dtResult.Rows.Add(drPerson);
                }

                // A row where the person is buyer yields a supplier (the seller), and a row where
                // it is seller yields a customer (the buyer). For example, rows A→P, B→P, A→P and
                // P→C give suppliers A and B, with the second A skipped by Find, and customer C.
                foreach (DataRow dr in DsDaten.Tables[_DataAccessObject].Rows) {
                    Guid fkSeller = dr.Field<Guid>("FK_Seller");
                    Guid fkBuyer = dr.Field<Guid>("FK_Buyer");
                    if (fkBuyer == pkPerson) {
                        if (dtSupplier.Rows.Find(fkSeller) == null) {
                            var drInsert = dtSupplier.NewRow();
                            addDataRowField("FK_Seller", drInsert, dr);
                            addDataRowField("FK_Buyer", drInsert, dr);
                            addDataRowField("SellerName", drInsert, dr);
                            addDataRowField("BuyerName", drInsert, dr);
                            drInsert.SetFieldI("CocCode", dr.Field<String>("SellerCocCode"));
                            // PK_Person takes the partner's key, which is what Find above
                            // compares, and CocCode comes from the partner's side.
                            drInsert.SetFieldI("PK_Person", drInsert.Field<Guid>("FK_Seller"));
                            dtSupplier.Rows.Add(drInsert);
                        }
                    }

                    if (fkSeller == pkPerson) {
                        if (dtCustomer.Rows.Find(fkBuyer) == null) {
                            var drInsert = dtCustomer.NewRow();
                            addDataRowField("FK_Seller", drInsert, dr);
                            addDataRowField("FK_Buyer", drInsert, dr);
                            addDataRowField("SellerName", drInsert, dr);
                            addDataRowField("BuyerName", drInsert, dr);
                            drInsert.SetFieldI("CocCode", dr.Field<String>("BuyerCocCode"));
                            drInsert.SetFieldI("PK_Person", drInsert.Field<Guid>("FK_Buyer"));
                            dtCustomer.Rows.Add(drInsert);
                        }
                    }
                }
            }

            addDsTable(dtResult);
            addDsTable(dtCustomer);
            addDsTable(dtSupplier);
        }

        /// <summary>
        /// Copies one column of the same name between two rows, so both must have it or the indexer
        /// throws. Database nulls arrive as DBNull.Value and are copied as such.
        /// </summary>
        private static void addDataRowField(String field, DataRow drDestination, DataRow drSource) {
            if (drSource[field] != null) drDestination[field] = drSource[field];
        }

        /// <summary>
        /// Replaces DsDaten completely, so tables from earlier calls are discarded.
        /// </summary>
        public void GetDaten(Guid fkCompanyPerson, DateTime? invoiceDateFrom, DateTime? invoiceDateTo, int customerStages, int supplierStages, String fkSpecies, Guid fkPerson) {
            DsDaten = new DataSet();

            var daoSearchList = getDataAccessObject(_DataAccessObject, true);
            // Null dates turn into empty strings through Nullable.ToString. Set dates use
            // current-culture formatting. The resulting relation table is what the loops below
            // iterate.
            this.FillDaten(_DataAccessObject, new string[] { fkCompanyPerson.ToString(), invoiceDateFrom.ToString(), invoiceDateTo.ToString(), customerStages.ToString(), supplierStages.ToString(), fkSpecies });


            CompanyStructure structure = new CompanyStructure();
            DataTable dtPersons = structure.GetDatenOwnPerson(fkPerson);
            addDsTable(dtPersons);


            // Stage choice list: a "---" row with ID -1, then IDs 1 to 5 from the loop, six rows
            // in all.
            DataTable dt = new DataTable("SupplierStages");
            dt.Columns.Add("StageID", typeof(int));
            dt.Columns.Add("StageName", typeof(String));
            var dr = dt.NewRow();
            dr.SetField<int>("StageID", -1);
            dr.SetField<string>("StageName", "---");
            dt.Rows.Add(dr);



            for (int i = 1; i < 6; i++) {
                dr = dt.NewRow();
                dr.SetField<int>("StageID", i);
                dr.SetField<string>("StageName", i.ToString());
                dt.Rows.Add(dr);
            }
            // The sort applies only to the DefaultView; the rows themselves are already in
            // ascending order.
            dt.DefaultView.Sort = "StageID";
            addDsTable(dt);

            // Copy includes the rows, so CustomerStages gets the same six entries as
            // SupplierStages.
            var dtSupplier = dt.Copy();
            dtSupplier.TableName = "CustomerStages";
            addDsTable(dtSupplier);


            int iCol = 0;
            // Keyed on column 0 (PK_Person), so repeated partners are found and skipped when nodes
            // are built.
            var dtNodePersons = new DataTable(_DataAccessObjectPersonen);
            AddColumnWithValuesToDataTable(dtNodePersons, "PK_Person", typeof(System.Guid), null, false, iCol++);
            AddColumnWithValuesToDataTable(dtNodePersons, "PersonName", typeof(System.String), null, false, iCol++);
            AddColumnWithValuesToDataTable(dtNodePersons, "FacilityType", typeof(System.Int32), null, false, iCol++);
            AddColumnWithValuesToDataTable(dtNodePersons, "CertificationColor", typeof(System.String), null, false, iCol++);
            AddColumnWithValuesToDataTable(dtNodePersons, "CertificationStatusName", typeof(System.String), null, false, iCol);
            dtNodePersons.PrimaryKey = new DataColumn[] { dtNodePersons.Columns[0] };

            addDsTable(dtNodePersons);


            iCol = 0;
            // Node keys are Guid strings, and link from/to values use the same format, so every
            // link refers to node keys.
            var dtNodes = new DataTable(_DataAccessObjectNodes);
            AddColumnWithValuesToDataTable(dtNodes, "key", typeof(System.String), null, false, iCol++);
            AddColumnWithValuesToDataTable(dtNodes, "text", typeof(System.String), null, false, iCol++);
            AddColumnWithValuesToDataTable(dtNodes, "color", typeof(System.String), null, false, iCol++);
            AddColumnWithValuesToDataTable(dtNodes, "image", typeof(System.String), null, false, iCol++);
            AddColumnWithValuesToDataTable(dtNodes, "image2", typeof(System.String), null, false, iCol);
            addDsTable(dtNodes);

            iCol = 0;
            var dtLinks = new DataTable(_DataAccessObjectLinks);
            AddColumnWithValuesToDataTable(dtLinks, "from", typeof(System.String), null, false, iCol++);
            AddColumnWithValuesToDataTable(dtLinks, "to", typeof(System.String), null, false, iCol);
            addDsTable(dtLinks);


            // Each distinct seller or buyer becomes one node, because addPersonNode adds to both
            // the node and person tables. For example, A→B and B→C give nodes A, B and C, with B
            // only once. The colour must not be null, since addPersonNode lowercases it.
            foreach (DataRow dr1 in DsDaten.Tables[_DataAccessObject].Rows) {
                if (dtNodePersons.Rows.Find(dr1.Field<Guid>("FK_Seller")) == null) {
                    var key = dr1["FK_Seller"].ToString();
                    var text = IsNotNull(dr1["SellerName"]) ? dr1["SellerName"].ToString() : "";
                    var color = dr1.Field<String>("CertificationColorSeller");
                    var facilityType = dr1.Field<int>("FacilityTypeSeller");
                    var statusName = dr1.Field<String>("CertificationStatusNameSeller");
                    addPersonNode(dtNodes, dtNodePersons, key, text, color, facilityType, statusName);
                }

                if (dtNodePersons.Rows.Find(dr1.Field<Guid>("FK_Buyer")) == null) {
                    var key = dr1["FK_Buyer"].ToString();
                    var text = IsNotNull(dr1["BuyerName"]) ? dr1["BuyerName"].ToString() : "";
                    var color = dr1.Field<String>("CertificationColorBuyer");
                    var facilityType = dr1.Field<int>("FacilityTypeBuyer");
                    var statusName = dr1.Field<String>("CertificationStatusNameBuyer");
                    addPersonNode(dtNodes, dtNodePersons, key, text, color, facilityType, statusName);
                }
            }


            // One link per relation row, directed from seller to buyer, with no duplicate check,
            // so repeated pairs give repeated links.
            foreach (DataRow dr1 in DsDaten.Tables[_DataAccessObject].Rows) {
                var from = dr1.Field<Guid>("FK_Seller").ToString();
                var to = dr1.Field<Guid>("FK_Buyer").ToString();
                var drL = dtLinks.NewRow();
                drL.SetField<String>("from", from);
                drL.SetField<String>("to", to);
                dtLinks.Rows.Add(drL);
            }

            // Adds the empty PersonInfo, DirectCustomer and DirectSupplier tables.
            GetPersonDaten(Guid.Empty);
        }

        /// <summary>
        /// Adds one graph node and the matching person row under the same key.
        /// </summary>
        private static void addPersonNode(DataTable dtNodes, DataTable dtPerson, string key, string text, string color, int imageType, string statusName) {
            var drNode = dtNodes.NewRow();
            drNode.SetField<String>("key", key);
            drNode.SetField<String>("text", text);
            drNode.SetField<String>("color", color);
            // Comparison ignores case; red and amber get their own icon, and every other value,
            // including an empty one, gets the green icon.
            switch (color.ToLower()) {
                case "red":
                    drNode.SetField<String>("image2", "./images/webImages/Status_Red_16.png");
                    break;

                case "amber":
                    drNode.SetField<String>("image2", "./images/webImages/Status_Amber_16.png");
                    break;

                default:
                    drNode.SetField<String>("image2", "./images/webImages/Status_Green_16.png");
                    break;
            }

            // Facility type 1 gets a factory image and 2 a ship image; any other value leaves
            // image unset.
            if (imageType == 1) drNode.SetField<String>("image", "./images/webImages/Factory_32.png");
            else if (imageType == 2) drNode.SetField<String>("image", "./images/webImages/Ship_32.png");
            dtNodes.Rows.Add(drNode);

            var drPartner = dtPerson.NewRow();
            // The key came from Guid.ToString in GetDaten, so parsing it back gives the original
            // Guid.
            drPartner.SetField<Guid>("PK_Person", new Guid(key));
            drPartner.SetField<String>("PersonName", text);
            drPartner.SetField<int>("FacilityType", imageType);
            drPartner.SetField<String>("CertificationColor", color);
            drPartner.SetField<String>("CertificationStatusName", statusName);
            dtPerson.Rows.Add(drPartner);
        }

        #endregion
    }
}
