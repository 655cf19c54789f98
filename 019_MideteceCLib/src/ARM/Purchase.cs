namespace Midetec.eCLib.ARM
{
    using System;
    using System.Data;
    using System.Globalization;
    using System.Security.Cryptography.X509Certificates;

    using ValnoVio.eCInterfaces;
    using Midetec.eCLib.ProzedurAdapter;

    /// <summary>
    /// Defines the <see cref="Purchase" />.
    /// </summary>
    public class Purchase : eCDataLib, IDataLib
    {
        #region Constants

        /// <summary>
        /// Defines the _ARM_Purchase.
        /// </summary>
        public const string _ARM_Purchase = "ARM_Purchase";

        /// <summary>
        /// Defines the _ARM_PurchaseSuche.
        /// </summary>
        public const string _ARM_PurchaseSuche = "ARM_PurchaseSuche";

        /// <summary>
        /// Defines the ARM_PurchaseSupplierName.
        /// </summary>
        private const string ARM_PurchaseSupplierName = "ARM_PurchaseSupplierName";

        /// <summary>
        /// Table name shared with PurchaseAdd, which loads the same set under the same constant
        /// value.
        /// </summary>
        public const string ARM_PurchaseAllowedForPerson = "ARM_PurchaseAllowedForPerson";

        public const string ARM_PurchaseDashboard = "ARM_PurchaseDashboard";

        #endregion

        #region Fields

        /// <summary>
        ///  Meta DataSet.
        /// </summary>
        private static DataSet _dsMeta;

        #endregion

        #region Enums

        /// <summary>
        /// Defines the <see cref="TransactionBookingStatus" />.
        /// </summary>
        public enum TransactionBookingStatus
        {
            /// <summary>
            /// Defines the Neu.
            /// </summary>
            Neu = 3095056,

            /// <summary>
            /// Defines the Gebucht.
            /// </summary>
            Gebucht = 3095057,

            /// <summary>
            /// Defines the Storniert.
            /// </summary>
            Storniert = 3095058
        }

        /// <summary>
        /// Defines the <see cref="TransactionScmLinkingStatus" />.
        /// </summary>
        public enum TransactionScmLinkingStatus
        {
            /// <summary>
            /// Defines the GruenFullmatch.
            /// </summary>
            GruenFullmatch = 3094940,

            /// <summary>
            /// Defines the GelbNoMatch.
            /// </summary>
            GelbNoMatch = 3094942,

            /// <summary>
            /// Defines the RotPartial.
            /// </summary>
            RotPartial = 3094941
        }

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
                // The meta DataSet lives in a static field, so all Purchase instances share the
                // lookup tables built last by GetMetaDaten.
                _dsMeta = value;
            }
        }

        /// <summary>
        /// Gets the DtARM_Purchase.
        /// </summary>
        public DataTable DtARM_Purchase
        {
            get
            {
                return DsDaten.Tables[_ARM_Purchase];
            }
        }

        /// <summary>
        /// Gets the DtARM_PurchaseSuche.
        /// </summary>
        public DataTable DtARM_PurchaseSuche
        {
            get
            {
                return DsDaten.Tables[_ARM_PurchaseSuche];
            }
        }

        public DataTable DtARM_PurchaseAllowedForPerson =>
    this.DsDaten.Tables[ARM_PurchaseAllowedForPerson];

        public DataTable DtARM_PurchaseDashboard => this.DsDaten.Tables[ARM_PurchaseDashboard];

        #endregion

        #region Methods

        /// <summary>
        /// The GetMetaDaten.
        /// </summary>
        public override void GetMetaDaten()
        {
            // Each call replaces the shared meta set; the four lookup tables below are added to
            // the new set in this order.
            var ds = DsMeta = new DataSet();

            // Countries
            ds.Tables.Add(this.GetLaender("Country"));

            // Booking Status
            ds.Tables.Add(this.GetHilfsDaten("TransactionBookingStatus", StDeletedRow.Show));

            // Fairmined Status
            ds.Tables.Add(this.GetHilfsDaten("FairminedStatus_ARM", StDeletedRow.Show));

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
        /// The GetDatenSuche.
        /// </summary>
        /// <param name="pkPerson">The pkPerson<see cref="Guid"/>.</param>
        /// <param name="invoiceFrom">The invoiceFrom<see cref="DateTime?"/>.</param>
        /// <param name="invoiceTo">The invoiceTo<see cref="DateTime?"/>.</param>
        /// <param name="submissionFrom">The submissionFrom<see cref="DateTime?"/>.</param>
        /// <param name="submissionTo">The submissionTo<see cref="DateTime?"/>.</param>
        /// <param name="invoiceNumber">The invoiceNumber<see cref="string"/>.</param>
        /// <param name="suppliersellername">The suppliersellername<see cref="Guid"/>.</param>
        /// <param name="country">The country<see cref="string"/>.</param>
        /// <param name="product">The product<see cref="Guid"/>.</param>
        /// <param name="productstatus">The productstatus<see cref="int"/>.</param>
        /// <param name="transactionstatus">The transactionstatus<see cref="int"/>.</param>
        public void GetDatenSuche(Guid pkPerson, DateTime? invoiceFrom, DateTime? invoiceTo, DateTime? submissionFrom, DateTime? submissionTo,
            string invoiceNumber, Guid suppliersellername, string country, Guid product, int productstatus, int transactionstatus)
        {
            // The search goes through the procedure adapter for the SCM module, ARM purchase
            // search category, standard variant, rather than a data access object picked by table
            // name.
            DataAccessLayerBase.DataAccessBaseObject daobj =
                this.getProzedurAdapter(ProzedurAdapterModul.SCM, ProzedurAdapterKategorie.ARM_Purchase_Search, ProzedurAdapterAuspraegung.Standard);
            // Parameter order must match what the search procedure expects: person, invoice range,
            // submission range, invoice number, supplier, country, product, product status,
            // transaction status.
            var dt = daobj.GetDaten(
                new[]
                    {
                        pkPerson.ToString(), invoiceFrom.ToString(), invoiceTo.ToString(), submissionFrom.ToString(),
                        submissionTo.ToString(),
                        invoiceNumber, suppliersellername.ToString(), country, product.ToString(), productstatus != -1 ? productstatus.ToString(CultureInfo.InvariantCulture) : null,
                        transactionstatus != -1 ? transactionstatus.ToString(CultureInfo.InvariantCulture) : null
                    }, _ARM_PurchaseSuche);
            // The result table is named _ARM_PurchaseSuche, so DtARM_PurchaseSuche reads it back.
            this.addDsTable(dt);
        }

        public void GetDatenDashboard(Guid pkPerson)
        {
            this.addDsTable(ARM_PurchaseDashboard, new[] { pkPerson.ToString() });
        }

        /// <summary>
        /// The GetDaten.
        /// </summary>
        /// <param name="pkPurchase">The pkPurchase<see cref="Guid"/>.</param>
        public void GetDaten(Guid pkPurchase)
        {
            this.addDsTable(_ARM_Purchase, new[] { pkPurchase.ToString() });
        }

        /// <summary>
        /// The GetCustomFilterDaten.
        /// </summary>
        /// <param name="pkPerson">The pkPerson<see cref="string"/>.</param>
        /// <param name="fkKunde">The fkKunde<see cref="string"/>.</param>
        public void GetCustomFilterDaten(string pkPerson, string fkKunde)
        {
            var lastVce = this.getDataAccessObject(ARM_PurchaseSupplierName);
            // The supplier list is added under the name its data access object gives it.
            this.addDsTable(lastVce.GetDaten(new[] { pkPerson }));

            //Products
            var instDaobjProdukteZuPerson = this.getDataAccessObject("ARM_ProdukteZuPersonVerarbeiter");
            // Added straight to DsDaten.Tables rather than through addDsTable; the table name
            // "hilAlleProdukte" is fixed by the call above.
            this.DsDaten.Tables.Add(instDaobjProdukteZuPerson.GetDaten(new[] { pkPerson }, "hilAlleProdukte"));

        }

        public void GetDatenPurchaseAllowedForPerson(Guid pk_Person)
        {
            this.addDsTable(ARM_PurchaseAllowedForPerson, new[] { pk_Person.ToString() });
        }

        /// <summary>
        /// The Update.
        /// </summary>
        public void Update()
        {
        }
        #endregion
    }
}
