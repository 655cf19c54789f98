/*
 * Fetches search rows for one person key, fixed at construction, and returns them in the inherited
 * DsDaten dataset.
 */
using System;
using System.Data;

namespace Midetec.eCLib.SupplierManagement
{
    public class TransactionCompanySearch : eCDataLib
    {
        public const string DatenSucheTableName = "CompanyStructureDenormTransactionOwnPerson";
        /// <summary>
        /// Set by the constructor; GetDatenSuche sends its string form as the only search argument.
        /// </summary>
        private Guid _pkPerson;

        public TransactionCompanySearch(Guid pkPerson)
        {
            _pkPerson = pkPerson;
        }

        /// <summary>
        /// Liefert alle historisierten Personen einer Person
        /// </summary>
        public DataSet GetDatenSuche()
        {
            var dao = getDataAccessObject(DatenSucheTableName);
            var dt = dao.GetDatenSuche(new string[] { _pkPerson.ToString() });
            addDsTable(dt);
            return DsDaten;
        }
    }
}
