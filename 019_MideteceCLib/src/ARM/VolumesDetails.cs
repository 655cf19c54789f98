/*
 * Loads the sales and purchase detail tables for a pair of parties into DsDaten through two data
 * access objects.
 */
using System;
using System.Security.Cryptography;
using System.Data;
using IDataAccessLayerBase;
using ValnoVio.Shared;

namespace Midetec.eCLib.ARM
{
    public class VolumesDetails : eCDataLib
    {
        public const string _ObjektName = "VolumesDetails";

        public const string _DataAccessObjectSales = "ARM_VolumesDetailsSales";
        public const string _DataAccessObjectPurchase = "ARM_VolumesDetailsPurchase";

        private static DataSet _dsMeta;

        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        /// <summary>
        /// Both queries receive the main and sub party keys in that order, and the filled DsDaten
        /// is returned.
        /// </summary>
        public DataSet GetDatenSuche(Guid pkMainPerson, Guid pkSubPerson, Guid pcPkPerson)
        {
            FillDaten(_DataAccessObjectSales, new string[] { pkMainPerson.ToString(), pkSubPerson.ToString() });
            FillDaten(_DataAccessObjectPurchase, new string[] { pkMainPerson.ToString(), pkSubPerson.ToString() });

            return DsDaten;
        }
    }
}
