/*
 * Provides filter lists and a filter-driven search for verified Non-GMO products. GetMetaDaten
 * loads three lookups through their data access objects into DsMeta: certificate group, product
 * category and certificate status. DsMeta is backed by a static field and therefore shared by
 * every instance. The three Dt properties return null for any lookup not yet loaded, and
 * GetDatenSuchePaSelf runs a FilterInstance and adds its result to the working data.
 */
using Midetec.DataServices;
using System;
using System.Data;
using System.Linq;

using IDataAccessLayerBase;
using BusinessLayerBase;

using ValnoVio.eCInterfaces;
using Midetec.Core;
using Midetec.Core.Data;
using Midetec.eCLib.Filters;

namespace Midetec.eCLib.NonGmo
{
    public class NonGmoVerifiedProductSearch : eCDataLib
    {
        public const string TableName = "NonGmoVerifiedProducts";
        public const string TableNamePa = "NonGmoVerifiedProductSearchPA";
        private const string MetaTableCertificateGroup = "NonGmoVerifiedProducts_CertificateGroup";
        private const string MetaTableProductCategory = "NonGmoVerifiedProducts_ProductCategory";
        private const string MetaTableCertStatus = "NonGmoVerifiedProducts_CertStatus";

        /// <summary>
        /// Contains is checked first, so a missing table yields null instead of an exception.
        /// </summary>
        public DataTable DtMetaTableCertificateGroup => DsMeta.Tables.Contains(MetaTableCertificateGroup) ? DsMeta.Tables[MetaTableCertificateGroup] : null;
        public DataTable DtMetaTableProductCategory => DsMeta.Tables.Contains(MetaTableProductCategory) ? DsMeta.Tables[MetaTableProductCategory] : null;
        public DataTable DtMetaTableCertStatus => DsMeta.Tables.Contains(MetaTableCertStatus) ? DsMeta.Tables[MetaTableCertStatus] : null;


        #region private static _dsMeta
        // Metadaten, Tabellen ohne Daten
        private static DataSet _dsMeta;
        #endregion

        #region properties


        #region override
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        #endregion

        #endregion

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            var ds = DsMeta;
            ds.Tables.Add(getDataAccessObject(MetaTableCertificateGroup).GetDaten());
            ds.Tables.Add(getDataAccessObject(MetaTableProductCategory).GetDaten());
            ds.Tables.Add(getDataAccessObject(MetaTableCertStatus).GetDaten());
        }

        public DataTable GetDatenSuchePaSelf(FilterInstance instance, bool init)
        {
            // The init flag goes straight to FilterData.ExecInstance; the resulting table is what
            // addDsTable registers and returns.
            return addDsTable(new FilterData().ExecInstance(instance, init));
        }

    }
}
