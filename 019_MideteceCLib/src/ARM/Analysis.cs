/*
 * Analysis loads report data into the instance's DsDaten dataset. It fills lookup tables into a
 * static meta dataset, builds filter option lists, and runs searches. Each search passes its
 * filters as a string array to a named data access call. The linking and FoG searches then split
 * the result rows by their Mode column: rows with Mode 2 go to a Purchase table and all others to
 * a Sales table. The transaction-volume search also keeps its filters in LastSearchData so callers
 * can read them back afterwards.
 */
namespace Midetec.eCLib.ARM
{
    using System;
    using System.Data;
    using System.Globalization;
    using System.Xml.Linq;

    using BusinessLayerBase;

    using DataAccessLayerBase;

    using Midetec.Core.Data;
    using ValnoVio.eCInterfaces;

    /// <summary>
    /// Defines the <see cref="Analysis" />.
    /// </summary>
    public class Analysis : eCDataLib, IDataLib
    {
        #region Constants

        /// <summary>
        /// GetDatenLinkingSearch loads this table, and DtARM_AnalysisLinkingSearch reads it back.
        /// The Sales and Purchase split tables take their schema from it.
        /// </summary>
        public const string _ARM_AnalysisLinkingSearch = "ARM_AnalysisLinkingSearch";

        public const string _ARM_AnalysisTransactionVolumesOverview = "ARM_AnalysisTransactionVolumesOverview";

        /// <summary>
        /// GetServiceCustomFilterDaten uses this purchase-side list and the sale-side list below,
        /// merged into one SupplierCustomers table.
        /// </summary>
        private const string ARM_PurchaseSupplierName = "ARM_PurchaseSupplierName";

        private const string ARM_SaleSupplierName = "ARM_SaleSupplierName";

        public const string _ARM_AnalysisFoGStatus = "ARM_AnalysisFoGStatus";

        #endregion

        #region Fields

        /// <summary>
        ///  Meta DataSet.
        /// </summary>
        private static DataSet _dsMeta;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets Dataset Meta Data.
        /// </summary>
        protected override DataSet _DsMeta
        {
            get
            {
                return _dsMeta;
            }

            set
            {
                // _dsMeta is static, so assigning here replaces the meta data seen by every
                // Analysis instance, not just this one.
                _dsMeta = value;
            }
        }

        /// <summary>
        /// Gets the DtARM_AnalysisLinkingSearch.
        /// </summary>
        public DataTable DtARM_AnalysisLinkingSearch =>
            this.DsDaten.Tables[_ARM_AnalysisLinkingSearch];

        #endregion

        #region Methods

        /// <summary>
        /// The GetMetaDaten.
        /// </summary>
        public override void GetMetaDaten()
        {
            // A fresh DataSet replaces any earlier meta data before the three lookup tables are
            // added, each with StDeletedRow.Show.
            var ds = DsMeta = new DataSet();

            // Certificate Type ID
            ds.Tables.Add(this.GetHilfsDaten("SCM_Transaktiontype", StDeletedRow.Show));

            // Booking Status
            ds.Tables.Add(this.GetHilfsDaten("TransactionBookingStatus", StDeletedRow.Show));

            // Matching Status
            ds.Tables.Add(this.GetHilfsDaten("TransactionLinkingStatus", StDeletedRow.Show));

        }

        /// <summary>
        /// The IDataLib.GetDaten.
        /// </summary>
        /// <param name="param">The param<see cref="string[]"/>.</param>
        void IDataLib.GetDaten(string[] param)
        {
        }

        /// <summary>
        /// The GetServiceCustomFilterDaten.
        /// </summary>
        /// <param name="FK_Kunde">The FK_Kunde<see cref="string"/>.</param>
        /// <param name="FK_PersonUser">The FK_PersonUser<see cref="Guid"/>.</param>
        public void GetServiceCustomFilterDaten(string FK_Kunde, Guid FK_PersonUser)
        {
            var purchaseSuppliers = this.getDataAccessObject(ARM_PurchaseSupplierName);
            // The purchase-side list is loaded under the table name SupplierCustomers, which the
            // merge and sort below rely on.
            this.addDsTable(purchaseSuppliers.GetDaten(new[] { FK_PersonUser.ToString() }, "SupplierCustomers"));

            var saleCustomers = this.getDataAccessObject(ARM_SaleSupplierName);
            DataTable dt = this.addDsTable(saleCustomers.GetDaten(new[] { FK_PersonUser.ToString() }));
            // Merging the sale-side rows into SupplierCustomers makes the one table hold both
            // purchase and sale names.
            this.DsDaten.Tables["SupplierCustomers"].Merge(dt);

            // Sorting goes through a DataView of a copy. ToTable() on that view keeps the name
            // SupplierCustomers, so the sorted table can take the old one's place.
            DataView dv = this.DsDaten.Tables["SupplierCustomers"].Copy().DefaultView;
            dv.Sort = "NameAndCoCCode asc";

            // The old table must be removed first, because a DataSet cannot hold two tables with
            // the same name and Add would throw.
            this.DsDaten.Tables.Remove("SupplierCustomers");
            this.DsDaten.Tables.Add(dv.ToTable());

            //Products
            var instDaobjProdukteZuPerson = this.getDataAccessObject("ARM_ProdukteZuPersonVerarbeiter");
            // Tables.Add needs DsDaten to hold no table named hilAlleProdukte yet.
            this.DsDaten.Tables.Add(instDaobjProdukteZuPerson.GetDaten(new[] { FK_PersonUser.ToString() }, "hilAlleProdukte"));

            // extend weighting units
            //weighting
            var instDaobjEinheitenZuGeschenk = this.getDataAccessObject("EinheitFaktorCmb");
            // The unit object gets this instance's Sprache before it loads its data.
            instDaobjEinheitenZuGeschenk.Sprache = this.Sprache;
            this.DsDaten.Tables.Add(instDaobjEinheitenZuGeschenk.GetDaten(new[] { "2" }));
        }

        /// <summary>
        /// The Update.
        /// </summary>
        public void Update()
        {
        }

        /// <summary>
        /// the get data linking search.
        /// </summary>
        /// <param name="invoiceDateFrom">The invoiceDateFrom<see cref="DateTime?"/>.</param>
        /// <param name="invoiceDateTo">The invoiceDateTo<see cref="DateTime?"/>.</param>
        /// <param name="submissionDateFrom">The submissionDateFrom<see cref="DateTime?"/>.</param>
        /// <param name="submissionDateTo">The submissionDateTo<see cref="DateTime?"/>.</param>
        /// <param name="fkperson">The fkperson<see cref="Guid"/>.</param>
        /// <param name="fkstatus">The fkstatus<see cref="int"/>.</param>
        /// <param name="fkforeignPerson">The fkforeignPerson<see cref="Guid"/>.</param>
        /// <param name="fkproduct">The fkproduct<see cref="Guid"/>.</param>
        public void GetDatenLinkingSearch(DateTime? invoiceDateFrom, DateTime? invoiceDateTo, DateTime? submissionDateFrom, DateTime? submissionDateTo,
            Guid fkperson, int fkstatus, Guid fkforeignPerson, Guid fkproduct)
        {
            // A null date becomes an empty string through Nullable.ToString(). Dates use the
            // current culture, while fkstatus is formatted with the invariant culture; a
            // Guid.Empty filter is sent as its all-zero text form.
            this.addDsTable(_ARM_AnalysisLinkingSearch,
                new[] { invoiceDateFrom.ToString(), invoiceDateTo.ToString(), submissionDateFrom.ToString(), submissionDateTo.ToString(),
                     fkperson.ToString(), fkstatus.ToString(CultureInfo.InvariantCulture), fkforeignPerson.ToString(), fkproduct.ToString()});

            // Clone copies only the schema, so dt_Sales starts empty with the same columns as the
            // search result.
            DataTable dt_Sales = this.DsDaten.Tables[_ARM_AnalysisLinkingSearch].Clone();
            dt_Sales.TableName = "ARM_AnalysisLinkingSearchSales";

            // Cloning dt_Sales gives the purchase table the same columns, also with no rows.
            DataTable dt_Purchase = dt_Sales.Clone();
            dt_Purchase.TableName = "ARM_AnalysisLinkingSearchPurchase";
            foreach (DataRow row in this.DsDaten.Tables[_ARM_AnalysisLinkingSearch].Rows)
            {
                 // ImportRow copies each row into its target table. For example, Mode 2 goes to
                 // ARM_AnalysisLinkingSearchPurchase, while Mode 1 or 0 goes to
                 // ARM_AnalysisLinkingSearchSales. Field<int> throws if Mode is DBNull.
                 if (row.Field<int>("Mode") == 2) dt_Purchase.ImportRow(row); else dt_Sales.ImportRow(row);
            }
            // Both split tables are added even when one of them has no rows. The unsplit search
            // table also stays in DsDaten.
            this.addDsTable(dt_Sales);
            this.addDsTable(dt_Purchase);
        }

        /// <summary>
        /// Defines the <see cref="LastSearchDataStruct" />.
        /// </summary>
        public struct LastSearchDataStruct
        {
            public DateTime? InvoiceDateFrom;

            public DateTime? InvoiceDateTo;

            public DateTime? SubmissionDateFrom;

            public DateTime? SubmissionDateTo;

            public Guid FkPerson;

            public Guid FkProduct;

            /// <summary>
            /// This field is nullable, but GetDatenTransactionVolumesOverview always sets it from a
            /// non-null int.
            /// </summary>
            public int? FkLinkingStatus;

            public Guid FkForeignPerson;
        }

        #endregion

        /// <summary>
        /// Only GetDatenTransactionVolumesOverview sets this. Before its first call it holds the
        /// struct default: null dates and Guid.Empty keys.
        /// </summary>
        public LastSearchDataStruct LastSearchData { get; private set; }

        /// <summary>
        /// The GetDatenTransactionVolumesOverview.
        /// </summary>
        /// <param name="invoiceDateFrom">The invoiceDateFrom<see cref="DateTime?"/>.</param>
        /// <param name="invoiceDateTo">The invoiceDateTo<see cref="DateTime?"/>.</param>
        /// <param name="submissionDateFrom">The submissionDateFrom<see cref="DateTime?"/>.</param>
        /// <param name="submissionDateTo">The submissionDateTo<see cref="DateTime?"/>.</param>
        /// <param name="fkperson">The fkperson<see cref="Guid"/>.</param>
        /// <param name="fkstatus">The fkstatus<see cref="int"/>.</param>
        /// <param name="fkforeignPerson">The fkforeignPerson<see cref="Guid"/>.</param>
        /// <param name="fkproduct">The fkproduct<see cref="Guid"/>.</param>
        public void GetDatenTransactionVolumesOverview(DateTime? invoiceDateFrom, DateTime? invoiceDateTo, DateTime? submissionDateFrom, DateTime? submissionDateTo,
            Guid fkperson, int fkstatus, Guid fkforeignPerson, Guid fkproduct)
        {
            // The filters are stored before FillDaten runs, so LastSearchData reflects this call
            // even if loading throws.
            LastSearchData = new LastSearchDataStruct()
            {
                InvoiceDateFrom = invoiceDateFrom,
                InvoiceDateTo = invoiceDateTo,
                SubmissionDateFrom = submissionDateFrom,
                SubmissionDateTo = submissionDateTo,
                FkPerson = fkperson,
                FkLinkingStatus = fkstatus,
                FkForeignPerson = fkforeignPerson,
                FkProduct = fkproduct
            };

            // The parameter order matches the linking search, but these results are not split into
            // Sales and Purchase tables.
            this.FillDaten(_ARM_AnalysisTransactionVolumesOverview,
                new[]
                    {
                        invoiceDateFrom.ToString(), invoiceDateTo.ToString(), submissionDateFrom.ToString(),
                        submissionDateTo.ToString(), fkperson.ToString(), fkstatus.ToString(CultureInfo.InvariantCulture), fkforeignPerson.ToString(), fkproduct.ToString()
                    },
                SearchMethod.CompareToStart);
        }

        /// <summary>
        /// The GetDatenFoG.
        /// </summary>
        /// <param name="invoiceDateFrom">The invoiceDateFrom<see cref="DateTime?"/>.</param>
        /// <param name="invoiceDateTo">The invoiceDateTo<see cref="DateTime?"/>.</param>
        /// <param name="fkperson">The fkperson<see cref="Guid"/>.</param>
        /// <param name="fkweightunit">The fkweightunit<see cref="int"/>.</param>
        public void GetDatenFoG(DateTime? invoiceDateFrom, DateTime? invoiceDateTo, Guid fkperson, int fkweightunit)
        {

            // The order differs from the other searches: person first, then the two invoice dates,
            // then the weight unit.
            this.FillDaten(_ARM_AnalysisFoGStatus,
                new[]
                    {
                        fkperson.ToString(), invoiceDateFrom.ToString(), invoiceDateTo.ToString(), fkweightunit.ToString(CultureInfo.InvariantCulture)
                    },
                SearchMethod.CompareToStart);

            // This applies the same Mode split as the linking search, into
            // ARM_AnalysisFoGStatusSales and ARM_AnalysisFoGStatusPurchase.
            DataTable dt_Sales = this.DsDaten.Tables[_ARM_AnalysisFoGStatus].Clone();
            dt_Sales.TableName = "ARM_AnalysisFoGStatusSales";

            DataTable dt_Purchase = dt_Sales.Clone();
            dt_Purchase.TableName = "ARM_AnalysisFoGStatusPurchase";
            foreach (DataRow row in this.DsDaten.Tables[_ARM_AnalysisFoGStatus].Rows)
            {
                // Mode 2 rows go to the purchase table and every other value to the sales table; a
                // DBNull Mode throws here.
                if (row.Field<int>("Mode") == 2) dt_Purchase.ImportRow(row); else dt_Sales.ImportRow(row);
            }
            this.addDsTable(dt_Sales);
            this.addDsTable(dt_Purchase);
        }
    }
}
