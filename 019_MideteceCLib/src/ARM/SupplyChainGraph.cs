/*
 * Turns seller-to-buyer rows into tables a graph view can bind to: stage choice lists, one row per
 * party, nodes and links, plus detail tables for one selected party. GetDaten replaces DsDaten,
 * loads the pair rows under ARM_SupplyChainGraph and derives the other tables from them. It ends
 * by calling GetPersonDaten with Guid.Empty, so the detail tables exist but stay empty.
 * GetPersonDaten reads the party and pair tables, so DsDaten must already hold them, either from
 * GetDaten or from the constructor that takes a DataSet. GetMetaDaten loads nothing.
 */
using System;
using System.Data;
using Midetec.Core.Data;

namespace Midetec.eCLib.ARM
{
    public class SupplyChainGraph : eCDataLib
    {
        #region Public Constants

        /// <summary>
        /// Data access object whose rows are the seller-buyer pairs. The other constants name the
        /// derived tables.
        /// </summary>
        public const string _DataAccessObject = "ARM_SupplyChainGraph";
        public const string _DataAccessObjectPersonen = "SupplyChainGraphPerson";
        public const string _DataAccessObjectNodes = "SupplyChainGraphNodes";
        public const string _DataAccessObjectLinks = "SupplyChainGraphLinks";
        public const string _DataAccessObjectDirectCustomer = "DirectCustomer";
        public const string _DataAccessObjectDirectSupplier = "DirectSupplier";

        #endregion Public Constants

        #region Private Fields

        private static DataSet _dsMeta;

        #endregion Private Fields

        #region Public Constructors

        public SupplyChainGraph() { }

        /// <summary>
        /// Reuses an existing set, for example one GetDaten filled earlier, so GetPersonDaten can
        /// run without reloading.
        /// </summary>
        public SupplyChainGraph(DataSet ds)
        {
            DsDaten = ds;
        }

        #endregion Public Constructors

        #region Protected Properties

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

        #endregion Protected Properties

        public override void GetMetaDaten()
        {
        }

        #region Public Methods

        /// <summary>
        /// Builds PersonInfo, DirectSupplier and DirectCustomer for one party. With Guid.Empty the
        /// three tables are created with their columns only and stay empty.
        /// </summary>
        public void GetPersonDaten(Guid pkPerson)
        {
            Person person = new Person() { IsNew = true };

            DataTable dtPersonData = new System.Data.DataTable("PersonInfo");
            int i = 0;
            AddColumnWithValuesToDataTable(dtPersonData, "Name", typeof(string), null, false, i++);
            AddColumnWithValuesToDataTable(dtPersonData, "Strasse", typeof(string), null, false, i++);
            AddColumnWithValuesToDataTable(dtPersonData, "PlzOrt", typeof(string), null, false, i++);
            AddColumnWithValuesToDataTable(dtPersonData, "Landname", typeof(string), null, false, i++);
            AddColumnWithValuesToDataTable(dtPersonData, "Telefon", typeof(string), null, false, i++);
            AddColumnWithValuesToDataTable(dtPersonData, "Fax", typeof(string), null, false, i++);
            AddColumnWithValuesToDataTable(dtPersonData, "Email", typeof(string), null, false, i++);
            AddColumnWithValuesToDataTable(dtPersonData, "CertificationStatusName", typeof(string), null, false, i++);
            AddColumnWithValuesToDataTable(dtPersonData, "CertificateCode", typeof(string), null, false, i++);
            AddColumnWithValuesToDataTable(dtPersonData, "FacilityType", typeof(string), null, false, i);


            // Named DirectSupplier and filled below with the parties that sold to the selected
            // one.
            DataTable dtBuyers = new System.Data.DataTable(_DataAccessObjectDirectSupplier);
            i = 0;
            AddColumnWithValuesToDataTable(dtBuyers, "PK_Person", typeof(Guid), null, false, i++);
            AddColumnWithValuesToDataTable(dtBuyers, "FK_Seller", typeof(Guid), null, false, i++);
            AddColumnWithValuesToDataTable(dtBuyers, "FK_Buyer", typeof(Guid), null, false, i++);
            AddColumnWithValuesToDataTable(dtBuyers, "SellerName", typeof(string), null, false, i++);
            AddColumnWithValuesToDataTable(dtBuyers, "BuyerName", typeof(string), null, false, i++);
            AddColumnWithValuesToDataTable(dtBuyers, "CocCode", typeof(string), null, false, i++);
            AddColumnWithValuesToDataTable(dtBuyers, "SelectPerson", typeof(int), 1, false, i++);
            AddColumnWithValuesToDataTable(dtBuyers, "ShowVolumes", typeof(int), 1, false, i);
            // Keyed by PK_Person so that Rows.Find below adds each counterpart only once.
            dtBuyers.PrimaryKey = new DataColumn[] { dtBuyers.Columns["PK_Person"] };

            // Same columns and key, named DirectCustomer, and filled with the parties the selected
            // one sold to.
            DataTable dtSellers = dtBuyers.Clone();
            dtSellers.TableName = _DataAccessObjectDirectCustomer;

            if (pkPerson != Guid.Empty)
            {

                person.getDatenPersonStandards(pkPerson, null, false);

                DataRow rowPersonData = dtPersonData.NewRow();
                // Detail fields are filled only when the person lookup returns a row. Otherwise
                // PersonInfo stays empty.
                if (person.DsDaten.Tables["PersonStandards"].Rows.Count > 0)
                {
                    var rowSource = person.DsDaten.Tables["PersonStandards"].Rows[0];
                    addDataRowField("Name", rowPersonData, rowSource);
                    addDataRowField("Strasse", rowPersonData, rowSource);
                    addDataRowField("PlzOrt", rowPersonData, rowSource);
                    addDataRowField("Landname", rowPersonData, rowSource);
                    addDataRowField("Telefon", rowPersonData, rowSource);
                    addDataRowField("Fax", rowPersonData, rowSource);
                    addDataRowField("Email", rowPersonData, rowSource);
                    // The certification status comes from the party table GetDaten built, so it is
                    // set only if the party appears in the pairs.
                    if (DsDaten.Tables[_DataAccessObjectPersonen].Rows.Find(pkPerson) != null)
                    {
                        var rowSource2 = DsDaten.Tables[_DataAccessObjectPersonen].Rows.Find(pkPerson);
                        addDataRowField("CertificationStatusName", rowPersonData, rowSource2);
                    }
                    dtPersonData.Rows.Add(rowPersonData);

                    #region facilityType

                    // FacilityType becomes the names of the person's groups that have
                    // AnzeigePersonTab = 1, each followed by a line break. For example, groups X
                    // and Y give "X", a line break, "Y", a line break.
                    if (dtPersonData.Rows.Count > 0)
                    {
                        AlleGruppenZuPerson groups = new AlleGruppenZuPerson();
                        groups.GetDaten(new string[] { pkPerson.ToString() });
                        System.Data.DataRow[] gruppen = groups.DsDaten.Tables["FreieGruppenZuPerson"].Select($"AnzeigePersonTab = 1");
                        var facilityType = new System.Text.StringBuilder();
                        for (var i1 = 0; i1 < gruppen.Length; i1++)
                        {
                            facilityType.AppendLine(gruppen[i1]["Name"].ToString());
                        }

                        dtPersonData.Rows[0]["FacilityType"] = facilityType.ToString();
                    }

                    #endregion  facilityType

                }

                // Each pair where the party is the buyer adds its seller to DirectSupplier, and
                // each pair where it is the seller adds its buyer to DirectCustomer. Find skips
                // counterparts already added, so two rows with the same seller give one entry.
                foreach (DataRow dr in DsDaten.Tables[_DataAccessObject].Rows)
                {
                    Guid pkSeller = dr.Field<Guid>("FK_Seller");
                    Guid pkBuyer = dr.Field<Guid>("FK_Buyer");
                    if (pkBuyer == pkPerson && dtBuyers.Rows.Find(pkSeller) == null)
                    {
                        var row2 = dtBuyers.NewRow();
                        addDataRowField("FK_Seller", row2, dr);
                        addDataRowField("FK_Buyer", row2, dr);
                        addDataRowField("SellerName", row2, dr);
                        addDataRowField("BuyerName", row2, dr);
                        // CocCode takes the counterpart's code: the seller's code here, the
                        // buyer's code in the customer branch.
                        row2.SetFieldI("CocCode", dr.Field<string>("SellerCocCode"));
                        // PK_Person repeats the counterpart's key so that the table's primary key
                        // identifies it.
                        row2.SetFieldI("PK_Person", row2.Field<Guid>("FK_Seller"));
                        dtBuyers.Rows.Add(row2);
                    }
                    if (pkSeller == pkPerson && dtSellers.Rows.Find(pkBuyer) == null)
                    {
                        var row2 = dtSellers.NewRow();
                        addDataRowField("FK_Seller", row2, dr);
                        addDataRowField("FK_Buyer", row2, dr);
                        addDataRowField("SellerName", row2, dr);
                        addDataRowField("BuyerName", row2, dr);
                        row2.SetFieldI("CocCode", dr.Field<string>("BuyerCocCode"));
                        row2.SetFieldI("PK_Person", row2.Field<Guid>("FK_Buyer"));
                        dtSellers.Rows.Add(row2);
                    }
                }
            }

            // The tables are added whether or not they were filled, so with Guid.Empty they are
            // added empty.
            addDsTable(dtPersonData);
            addDsTable(dtSellers);
            addDsTable(dtBuyers);
        }

        /// <summary>
        /// Copies a same-named column from the source row to the destination row. Both rows must
        /// have that column.
        /// </summary>
        private static void addDataRowField(string field, System.Data.DataRow drDestination, System.Data.DataRow drSource)
        {
            if (drSource[field] != null) drDestination[field] = drSource[field];
        }

        /// <summary>
        /// Starts from a new DsDaten, so tables from earlier calls are gone. Dates and stage counts
        /// reach the query as text, and a null date becomes an empty string because
        /// Nullable.ToString returns one.
        /// </summary>
        public void GetDaten(Guid fkCompanyPerson, DateTime? invoiceDateFrom, DateTime? invoiceDateTo, int customerStages, int supplierStages, Guid fkPerson)
        {
            // Neues leeres DataSet holen
            DsDaten = new DataSet();

            var dao = getDataAccessObject(_DataAccessObject, true);

            FillDaten(_DataAccessObject, new string[] { fkCompanyPerson.ToString(), invoiceDateFrom.ToString(), invoiceDateTo.ToString(), customerStages.ToString(), supplierStages.ToString() });

            //*******************************************************
            // SupplierStages
            //*******************************************************

            DataTable dtSuppStages = new DataTable("SupplierStages");
            // The choice list starts with -1 shown as "---", then the loop adds IDs 1 to 5 named
            // "1" to "5", six rows in all.
            dtSuppStages.Columns.Add("StageID", typeof(int));
            dtSuppStages.Columns.Add("StageName", typeof(string));
            var newSuppStage = dtSuppStages.NewRow();
            newSuppStage.SetField<int>("StageID", -1);
            newSuppStage.SetField<string>("StageName", "---");
            dtSuppStages.Rows.Add(newSuppStage);
            for (int i = 1; i < 6; i++)
            {
                newSuppStage = dtSuppStages.NewRow();
                newSuppStage.SetField<int>("StageID", i);
                newSuppStage.SetField<string>("StageName", i.ToString());
                dtSuppStages.Rows.Add(newSuppStage);
            }
            dtSuppStages.DefaultView.Sort = "StageID";
            addDsTable(dtSuppStages);

            // copy SupplierStages table to be filled with the customers value
            DataTable dtCustStages = dtSuppStages.Copy();
            // The copy gives the customer list the same six entries as a separate table.
            dtCustStages.TableName = "CustomerStages";
            addDsTable(dtCustStages);

            #region Nodes

            int i1 = 0;
            DataTable dtPersonen = new DataTable(_DataAccessObjectPersonen);
            AddColumnWithValuesToDataTable(dtPersonen, "PK_Person", typeof(Guid), null, false, i1++);
            AddColumnWithValuesToDataTable(dtPersonen, "PersonName", typeof(string), null, false, i1++);
            AddColumnWithValuesToDataTable(dtPersonen, "FacilityType", typeof(int), null, false, i1++);
            AddColumnWithValuesToDataTable(dtPersonen, "CertificationColor", typeof(string), null, false, i1++);
            AddColumnWithValuesToDataTable(dtPersonen, "CertificationStatusName", typeof(string), null, false, i1);
            // Keyed by PK_Person so that the loop below adds each party only once.
            dtPersonen.PrimaryKey = new DataColumn[] { dtPersonen.Columns[0] };
            addDsTable(dtPersonen);

            i1 = 0;
            DataTable dtNodes = new DataTable(_DataAccessObjectNodes);
            AddColumnWithValuesToDataTable(dtNodes, "key", typeof(string), null, false, i1++);
            AddColumnWithValuesToDataTable(dtNodes, "text", typeof(string), null, false, i1++);
            AddColumnWithValuesToDataTable(dtNodes, "color", typeof(string), null, false, i1++);
            AddColumnWithValuesToDataTable(dtNodes, "image", typeof(string), null, false, i1++);
            AddColumnWithValuesToDataTable(dtNodes, "image2", typeof(string), null, false, i1);
            addDsTable(dtNodes);


            #endregion Nodes

            #region Links

            i1 = 0;
            DataTable dtLinks = new DataTable(_DataAccessObjectLinks);
            AddColumnWithValuesToDataTable(dtLinks, "from", typeof(string), null, false, i1++);
            AddColumnWithValuesToDataTable(dtLinks, "to", typeof(string), null, false, i1);
            addDsTable(dtLinks);

            #endregion Links

            #region foreach

            // add missing nodes with information
            foreach (DataRow dr in DsDaten.Tables[_DataAccessObject].Rows)
            {
                // A party can appear as seller or buyer in many rows. Find on dtPersonen skips
                // parties already added, so each party yields one node and one party row, taken
                // from the first row it appears in.
                if (dtPersonen.Rows.Find(dr.Field<Guid>("FK_Seller")) == null)
                {
                    string key = dr["FK_Seller"].ToString();
                    // A missing name becomes an empty string, while color and status may stay
                    // null.
                    string text = IsNotNull(dr["SellerName"]) ? dr["SellerName"].ToString() : "";
                    string color = dr.Field<string>("CertificationColorSeller");
                    int imageType = dr.Field<int>("FacilityTypeSeller");
                    string statusName = dr.Field<string>("CertificationStatusNameSeller");

                    addPersonNode(dtNodes, dtPersonen, key, text, color, imageType, statusName);
                }
                if (dtPersonen.Rows.Find(dr.Field<Guid>("FK_Buyer")) == null)
                {
                    string key = dr["FK_Buyer"].ToString();
                    string text = IsNotNull(dr["BuyerName"]) ? dr["BuyerName"].ToString() : "";
                    string color = dr.Field<string>("CertificationColorBuyer");
                    int imageType = dr.Field<int>("FacilityTypeBuyer");
                    string statusName = dr.Field<string>("CertificationStatusNameBuyer");

                    addPersonNode(dtNodes, dtPersonen, key, text, color, imageType, statusName);
                }
            }

            // Each pair row gives one link from seller to buyer with no deduplication, so two rows
            // for the same pair give two links.
            foreach (DataRow dr in DsDaten.Tables[_DataAccessObject].Rows)
            {
                string keyFrom = dr.Field<Guid>("FK_Seller").ToString();
                string keyTo = dr.Field<Guid>("FK_Buyer").ToString();
                var rLink = dtLinks.NewRow();
                rLink.SetField<string>("from", keyFrom);
                rLink.SetField<string>("to", keyTo);
                dtLinks.Rows.Add(rLink);
            }

            #endregion foreach

            // Person Daten holen
            GetPersonDaten(Guid.Empty);
        }

        /// <summary>
        /// Adds a node and the matching party row together, keeping the two tables in step.
        /// </summary>
        private static void addPersonNode(DataTable dtNodes, DataTable dtPerson, string key, string text, string color, int imageType, string statusName)
        {
            DataRow rNode = dtNodes.NewRow();
            rNode.SetField<string>("key", key);
            rNode.SetField<string>("text", text);
            rNode.SetField<string>("color", color);
            // FacilityType 1 picks the mining icon, and any other value picks the operator icon.
            if (imageType == 1)
                rNode.SetField<string>("image", "./images/ARM/Mining_24.png");
            else
                rNode.SetField<string>("image", "./images/ARM/Operator_24.png");
            dtNodes.Rows.Add(rNode);

            DataRow rowPerson = dtPerson.NewRow();
            // The key is the text form of a Guid taken from a pair row, so it parses back to the
            // same Guid.
            rowPerson.SetField<Guid>("PK_Person", new Guid(key));
            rowPerson.SetField<string>("PersonName", text);
            rowPerson.SetField<int>("FacilityType", imageType);
            rowPerson.SetField<string>("CertificationColor", color);
            rowPerson.SetField<string>("CertificationStatusName", statusName);
            dtPerson.Rows.Add(rowPerson);
        }

        #endregion Public Methods
    }
}
