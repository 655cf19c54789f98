namespace Midetec.eCLib.ARM
{
    using System;
    using System.Data;

    using ValnoVio.eCInterfaces;

    using System.Globalization;

    /// <summary>
    /// Defines the <see cref="PurchaseAdd" />.
    /// </summary>
    public class PurchaseAdd : eCDataLib, IDataLib
    {
        #region Constants

        /// <summary>
        /// Defines the ARM_PurchaseAllowedForPerson.
        /// </summary>
        public const string ARM_PurchaseAllowedForPerson = "ARM_PurchaseAllowedForPerson";

        /// <summary>
        /// Defines the _ARM_PurchaseSuppliersByPerson.
        /// </summary>
        public const string _ARM_PurchaseSuppliersByPerson = "ARM_PurchaseSuppliersByPerson";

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
            // The meta DataSet is static and shared by every PurchaseAdd instance.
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
        /// Gets the DtARM_PurchaseAllowedForPerson.
        /// </summary>
        public DataTable DtARM_PurchaseAllowedForPerson =>
            this.DsDaten.Tables[ARM_PurchaseAllowedForPerson];

        /// <summary>
        /// Gets the DtARM_PurchaseSuppliersByPerson.
        /// </summary>
        public DataTable DtARM_PurchaseSuppliersByPerson => this.DsDaten.Tables[_ARM_PurchaseSuppliersByPerson];

        #endregion

        #region Methods

        /// <summary>
        /// The GetMetaDaten.
        /// </summary>
        public override void GetMetaDaten()
        {
            // No lookup tables are needed here, so the meta set is left empty.
            var ds = DsMeta = new DataSet();
        }

        /// <summary>
        /// The IDataLib.GetDaten.
        /// </summary>
        /// <param name="param">The param<see cref="string[]"/>.</param>
        void IDataLib.GetDaten(string[] param)
        {
        }

        /// <summary>
        /// The GetDatenPurchaseAllowedForPerson.
        /// </summary>
        /// <param name="pk_Person">The pk_Person<see cref="Guid"/>.</param>
        public void GetDatenPurchaseAllowedForPerson(Guid pk_Person)
        {
            // The person key goes out as a Guid string; the result is read back through
            // DtARM_PurchaseAllowedForPerson.
            this.addDsTable(ARM_PurchaseAllowedForPerson, new[] { pk_Person.ToString() });
        }

        /// <summary>
        /// The GetDatenSuche.
        /// </summary>
        /// <param name="supplierName">The supplierName<see cref="string"/>.</param>
        /// <param name="pk_Person">The pk_Person<see cref="Guid"/>.</param>
        /// <param name="transactiontype">The transactiontype<see cref="int"/>.</param>
        public void GetDatenSuche(string supplierName, Guid pk_Person, int transactiontype)
        {
            // Parameter order is supplier name, person key, transaction type; the type is written
            // in invariant culture, e.g. 3111419 as "3111419".
            this.addDsTable(_ARM_PurchaseSuppliersByPerson, new[]{supplierName, pk_Person.ToString(), transactiontype.ToString(CultureInfo.InvariantCulture)});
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
