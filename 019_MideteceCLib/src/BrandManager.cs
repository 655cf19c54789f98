/*
 * Loads brand rows and their per-brand additional information into DsDaten, keeps a country list
 * as meta data shared by all instances, and writes both brand tables back in one transaction.
 * GetDaten must run before GetDatenAdditionalInfo and Update, because both read the tables it
 * loads. Additional rows are fetched lazily per brand and shown through the table's default view.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using System.Data.SqlClient;

namespace Midetec.eCLib
{
    public class BrandManager: eCDataLib, IDataLib
    {
        #region Constructors
        public BrandManager() { }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Static, so every BrandManager instance reads and replaces the same meta DataSet through
        /// _DsMeta.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        #endregion Properties

        #region IDataLib implementation
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
            ds.Tables.Add(GetAlleLaender("Countries", true));
        }

        public void GetDaten(string[] param)
        {
            RegisterAutoSetPK(addDsTable("Brand", param));
            // The one-element array passes a single null parameter. Setting AllowDBNull to false
            // throws if a loaded row already has a null FK_STLand; after that, the table rejects
            // rows without it.
            RegisterAutoSetPK(addDsTable("BrandAdditionalInformation", new string[1]));
            DsDaten.Tables["BrandAdditionalInformation"].Columns["FK_STLand"].AllowDBNull = false;
        }

        public void GetDatenAdditionalInfo(string PK_Brand)
        {
            // Rows are fetched only when no cached row has this brand key; the default view is
            // narrowed to that brand either way. Example: PK abc gives the filter FK_Brand =
            // 'abc'.
            string filter = "FK_Brand = '" + PK_Brand + "'";
            if (DsDaten.Tables["BrandAdditionalInformation"].Select(filter).Length == 0)
                addDsTable("BrandAdditionalInformation", "BrandAdditionalInformation", true, true, PK_Brand);
            DsDaten.Tables["BrandAdditionalInformation"].DefaultView.RowFilter = filter;
            
        }

        public DataTable GetDatenMasterbrandCMB()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("MasterBrandCmb");
            DataTable ret = dao.GetDaten();
            InsertRowForNothingSelected(ret);
            return ret;
        }

        public void Update()
        {
            // Brand is written before its additional information. A failure in either rolls both
            // back, and 'throw;' rethrows the original exception.
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("Brand", true);
            IDataAccessLayerBase.IDataAccessObject daoInfo = getDataAccessObject("BrandAdditionalInformation", true);
            try
            {
                BeginnTran();
                dao.Update(DsDaten.Tables["Brand"]);
                daoInfo.Update(DsDaten.Tables["BrandAdditionalInformation"]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        #endregion IDataLib implementation

        public DataTable GetBrandsWithMasterBrand(System.Guid pk_Brand)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("Brand");
            DataTable ret = dao.GetDaten(new string[] { null, bool.FalseString, pk_Brand.ToString() });
            return ret;
        }
    }
}
