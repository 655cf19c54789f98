/*
 * Loads and saves the role assignments of one certificate-holder action as a single table in
 * DsDaten. GetDaten must run before Update, because Update writes whatever that table holds. The
 * write runs inside a transaction that is rolled back on any failure, and the exception is then
 * rethrown.
 */
using System;
using System.Linq;
using System.Data;

using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class CFHActionzuRolle : eCDataLib, IDataLib
    {
        #region ---- Felder ----

        /// <summary>
        /// Static, so every instance shares one metadata set, and the last GetMetaDaten call on any
        /// instance replaces it for all of them.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public const string _CertificateHolderActionzuRolle = "CertificateHolderActionzuRolle"; 
        #endregion

        #region ---- Attribute und Methoden ----
        public CFHActionzuRolle()
        {
        }

        public override void GetMetaDaten()
        {
            DataSet ds = DsMeta = new DataSet();            
        }
        public DataTable DtCertificateHolderActionzuRolle
        {
            get
            {
                return DsDaten.Tables[_CertificateHolderActionzuRolle];
            }
        }

        public void GetDaten(string[] param)
        {
            DataTable dt = this.DtCertificateHolderActionzuRolle;
            // Only param[0] is read, so an empty array throws. The table is fetched only when it
            // is absent or holds no rows for this action, so rows already held for an action seen
            // before are kept as they are.
            string filter = $"FK_CertificateHolderAction = '{param[0]}'";
            if (dt == null || dt.Select(filter).Length == 0)
                dt = addDsTable(_CertificateHolderActionzuRolle, _CertificateHolderActionzuRolle, true, true, param);
            dt.DefaultView.RowFilter = filter;
            this.mergeMetadatenToDsDaten();
        }

        public void Update()
        {
            IDataAccessObject daCFH = this.getDataAccessObject(_CertificateHolderActionzuRolle, true);
            try
            {
                BeginnTran();
                daCFH.Update(DsDaten.Tables[_CertificateHolderActionzuRolle]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        #endregion
    }
}
