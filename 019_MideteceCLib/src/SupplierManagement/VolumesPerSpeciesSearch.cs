/*
 * Loads the sales and purchase volumes per species for a main person and a sub person into
 * DsDaten. A flag telling whether the main person is an own person of pcPkPerson is passed to both
 * loads.
 */
using System;
using System.Linq;
using System.Data;
using Midetec.Core;
using Midetec.Core.Data;
using BusinessLayerBase;

namespace Midetec.eCLib.SupplierManagement
{
    public class VolumesPerSpeciesSearch : eCDataLib
    {
        public const string _ObjektName = "SupplierManagementVolumesPerSpecies";
        public const string _DataAccessObjectSales = "SupplierManagementVolumesPerSpeciesSales";
        public const string _DataAccessObjectPurchase = "SupplierManagementVolumesPerSpeciesPurchase";

        private static DataSet _dsMeta;

        public VolumesPerSpeciesSearch() { }

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        /// <summary>
        /// Lädt die Verkaufs- und Einkaufsmengen je Art
        /// </summary>
        public DataSet GetDatenSuche(Guid pkMainPerson, Guid pkSubPerson, Guid pcPkPerson)
        {
            CompanyStructure companyStructure = new CompanyStructure();
            DataTable dtOwnPerson = companyStructure.GetDatenOwnPerson(pcPkPerson);
            // True when at least one own-person row has FK_PersonFor equal to the main person. It
            // is passed on as "True" or "False" through bool.ToString.
            bool isOwnPerson = dtOwnPerson.Select("FK_PersonFor = '" + pkMainPerson.ToString() + "'").Any();

            // Sales are loaded before purchases, with the same three arguments. DsDaten is
            // returned after both loads.
            FillDaten(_DataAccessObjectSales, new string[] { pkMainPerson.ToString(), pkSubPerson.ToString(), isOwnPerson.ToString() });
            FillDaten(_DataAccessObjectPurchase, new string[] { pkMainPerson.ToString(), pkSubPerson.ToString(), isOwnPerson.ToString() });
            return DsDaten;
        }
    }
}
