namespace Midetec.eCLib.ARM
{
    using System;
    using System.Data;
    using System.Globalization;

    using DataAccessLayerBase;

    using Midetec.Core.Data;
    using ValnoVio.eCInterfaces;

    /// <summary>
    /// The grppe zu transaction type.
    /// </summary>
    public class GruppeZuTransactionType : eCDataLib, IDataLib
    {
        #region Constants

        /// <summary>
        /// the gruppe zu transaction type.
        /// </summary>
        public const string _GruppeZuTransactionType = "GruppeZuTransactionType";
        #endregion

        #region Fields

        /// <summary>
        ///  Meta DataSet.
        /// </summary>
        private static DataSet _dsMeta;

        #endregion

        #region Enums

        /// <summary>
        /// the transaction type.
        /// </summary>
        public enum TransactionType
        {
            /// <summary>
            /// the fab.
            /// </summary>
            Fab = 3111417,

            /// <summary>
            /// the al sl.
            /// </summary>
            AlSl = 3111418,

            /// <summary>
            /// the normal.
            /// </summary>
            Normal = 3111419,

            /// <summary>
            /// the certificate pool.
            /// </summary>
            CertificatePool = 3111650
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
                // The meta DataSet is held in a static field, so every instance of this class
                // shares the one set last built by GetMetaDaten.
                return _dsMeta;
            }

            set
            {
                _dsMeta = value;
            }
        }

        /// <summary>
        /// Gets getruppe zu transaction type.
        /// </summary>
        public DataTable DtGruppeZuTransactionType
        {
            get
            {
                return DsDaten.Tables[_GruppeZuTransactionType];
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// get the metadata.
        /// </summary>
        public override void GetMetaDaten()
        {
            // No lookup tables are needed here, so the meta set is left empty.
            var ds = DsMeta = new DataSet();
        }

        /// <summary>
        /// Get Data as interface Implementation.
        /// </summary>
        /// <param name="param">The param<see cref="string"/>.</param>
        void IDataLib.GetDaten(string[] param)
        {
        }

        /// <summary>
        /// Gets Data.
        /// </summary>
        /// <param name="pk_GruppeZuTransactionType">The pk_GruppeZuTransactionType<see cref="Guid"/>.</param>
        public void GetDaten(Guid pk_GruppeZuTransactionType)
        {
            // Loads the table under the name _GruppeZuTransactionType; CheckDataLoaded passes
            // Guid.Empty here to fill it on first use.
            this.addDsTable(_GruppeZuTransactionType, new[] { pk_GruppeZuTransactionType.ToString() });
        }

        /// <summary>
        /// the purchase allowed for group.
        /// </summary>
        /// <param name="fkGruppe">The fkGruppe<see cref="int"/>.</param>
        /// <param name="fkTransactiontype">The fkTransactiontype<see cref="TransactionType"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public bool PurchaseAllowedForGroup(int fkGruppe, TransactionType fkTransactiontype)
        {
            // fkGruppe is not part of the lookup: the row is chosen by FK_TransactionType alone,
            // across whatever rows the loaded table holds.
            var dataTable = this.CheckDataLoaded();
            // The enum value is turned into an invariant-culture string, e.g. Normal becomes
            // "3111419", and matched against FK_TransactionType; the last argument, false, is
            // passed as a default for when no row matches.
            return dataTable.SelectI<bool>(((int)fkTransactiontype).ToString(CultureInfo.InvariantCulture), "FK_TransactionType", "allowPurchase", false);
        }

        /// <summary>
        /// the sale allowed for group.
        /// </summary>
        /// <param name="fkGruppe">The fkGruppe<see cref="int"/>.</param>
        /// <param name="fkTransactiontype">The fkTransactiontype<see cref="TransactionType"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        public bool SaleAllowedForGroup(int fkGruppe, TransactionType fkTransactiontype)
        {
            var dataTable = this.CheckDataLoaded();
            // Same lookup as for purchase, but reads allowSell, so a group may be allowed to buy a
            // type and not to sell it.
            return dataTable.SelectI<bool>(((int)fkTransactiontype).ToString(CultureInfo.InvariantCulture), "FK_TransactionType", "allowSell", false);
        }

        /// <summary>
        /// the check data loaded.
        /// </summary>
        /// <returns>The <see cref="DataTable"/>.</returns>
        private DataTable CheckDataLoaded()
        {
            // Loads the table only once per DsDaten; later calls reuse the rows already there, so
            // changes saved elsewhere are not seen until the table is removed.
            if (!this.DsDaten.Tables.Contains(_GruppeZuTransactionType))
            {
                this.GetDaten(Guid.Empty);
            }

            return this.DsDaten.Tables[_GruppeZuTransactionType];
        }

        /// <summary>
        /// Update the Data.
        /// </summary>
        public void Update()
        {
            // The second argument, true, is passed along with the table name when getting the data
            // access object used to write the rows back.
            var daobj = this.getDataAccessObject(_GruppeZuTransactionType, true);

            try
            {
                // The update runs inside a transaction so the written rows are committed together
                // or rolled back together.
                this.BeginnTran();
                daobj.Update(this.DtGruppeZuTransactionType);
                this.CommitTran();
            }
            catch
            {
                this.RollBackTran();
                // Rethrowing after rollback keeps the original exception and stack for the caller.
                throw;
            }
        }
        #endregion
    }
}
