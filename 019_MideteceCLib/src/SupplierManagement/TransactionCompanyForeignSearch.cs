using System;
using System.Data;

namespace Midetec.eCLib.SupplierManagement
{
	/// <summary>
	/// Search for companies other than the person's own that can be chosen as a trading partner.
	/// </summary>
	public class TransactionCompanyForeignSearch : eCDataLib
    {
        public const string DatenSucheTableName = "CompanyStructureDenormTransactionForeignPerson";
#pragma warning disable 414
        private Guid _pkPerson;
#pragma warning restore 414

        public TransactionCompanyForeignSearch(Guid pkPerson)
		{
            _pkPerson = pkPerson;
        }

        /// <summary>
        /// Liefert alle historisierten Personen einer Person
        /// </summary>
        /// <param name="firstInitFlag">falls keine Treffer gefunden, werden alle Personen gesucht.</param>
        /// <param name="searchText">Suchtext für Namen, default is null</param>
        /// <param name="showSitesFlag">falls gesetzt, werden auch Standorte zurückgeliefert</param>
        /// <returns></returns>
        public DataSet GetDatenSuche(bool firstInitFlag, String searchText, bool showSitesFlag)
        {
            // The flags are passed as the strings "0" and "1", as the data access call expects.
            var dao = getDataAccessObject(DatenSucheTableName);
            var pkPersonString = _pkPerson.ToString();
            var firstInitFlagString = "0";
            if (firstInitFlag) firstInitFlagString = "1";
            var showSitesFlagString = "0";
            if (showSitesFlag) showSitesFlagString = "1";
            var dt = dao.GetDatenSuche(new string[] { pkPersonString, firstInitFlagString, searchText, showSitesFlagString });
            // Each call adds another table to DsDaten.
            DsDaten.Tables.Add(dt);
            return DsDaten;
        }
    }
}
