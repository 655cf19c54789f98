/*
 * Searches purchase transactions linked to sales for one person: the constructor stores the person
 * key and fills the meta data with a copy of that person's business partner table, and
 * GetDatenSuche adds the query result to DsDaten.
 */
using System;
using System.Data;
using System.Globalization;

namespace Midetec.eCLib.SupplierManagement
{
    public class PurchaseTransactionFromSalesSearch : eCDataLib
    {
        public const string _DataAccessObject = "SupplierManagementPurchaseTransactionFromSales";
        private Guid _pkPerson;
        /// <summary>
        /// Per instance, so each search keeps the meta DataSet built by its own
        /// constructor call.
        /// </summary>
        private DataSet _dsMeta;

        #region Konstruktoren
        public PurchaseTransactionFromSalesSearch(Guid pkPerson)
        {
            _pkPerson = pkPerson;
            GetMetaDatenCustom();
        }
        #endregion

        // # MetaDaten-Table für die Suche
        #region Überschriebene Methoden
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        private void GetMetaDatenCustom()
        {

            // A new DataSet replaces any earlier meta data.
            DataSet t = DsMeta = new DataSet();

            BusinessPartner bp = new BusinessPartner();
            bp.GetDaten(new[] { _pkPerson.ToString() });
            // Copy gives a table outside the BusinessPartner's DataSet, because a DataTable can
            // belong to only one DataSet.
            DataTable dtPerson = bp.DtDataAccessObject.Copy();
            DsMetaDaten.Tables.Add(dtPerson);
        }
        #endregion

        #region Methodeb
        public DataSet GetDatenSuche(Guid pkPerson, DateTime? dateFrom, DateTime? dateTo, string fk_PersonSupplier, string invoiceNumber)
        {
            IDataAccessLayerBase.IDataAccessObject data = this.getDataAccessObject(_DataAccessObject);
            // The arguments are positional and ordered differently from the parameters: person,
            // from date, to date, invoice number, supplier. An unset date becomes an empty string,
            // and a set date is formatted with the current culture.
            DataTable dt = data.GetDatenSuche(new string[] { pkPerson.ToString(),
                dateFrom.ToString(),
                dateTo.ToString(),
                invoiceNumber,
                fk_PersonSupplier == null ? (string) null : fk_PersonSupplier.ToString(CultureInfo.InvariantCulture) });
            this.DsDaten.Tables.Add(dt);
            return DsDaten;
        }
        #endregion

    }
}
