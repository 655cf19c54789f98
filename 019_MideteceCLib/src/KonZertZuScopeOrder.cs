/*
 * Loads the link rows for one key into the KonZertauftragZuScopeOrder table and writes that table
 * back in a transaction. GetDaten passes the key as the only query parameter, and Update rolls
 * back and rethrows on failure.
 */
using DataAccessLayerBase;
using System;
using System.Data;
using eCInterfaces = ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class KonZertZuScopeOrder : eCDataLib, eCInterfaces.IDataLib
    {
        public const string KonzertauftragZuScopeOrder = "KonZertauftragZuScopeOrder";

        /// <summary>
        /// Static, so all instances of this class share one metadata set.
        /// </summary>
        private static DataSet _dsMeta = null;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public override void GetMetaDaten()
        {
            DataSet ds = DsMeta = new DataSet();
        }

        public Guid PkKonZertSammelauftrag { get; set; }

        public DataTable DtKonzertauftragZuScopeOrder
        {
            get { return this.DsDaten.Tables[KonzertauftragZuScopeOrder]; }
        }

        void eCInterfaces.IDataLib.GetDaten(string[] param)
        {
        }

        public void GetDaten(Guid pk_KonzertauftragZuScopeOrder)
        {
            DataTable dt = addDsTable(KonzertauftragZuScopeOrder, new string[] { pk_KonzertauftragZuScopeOrder.ToString() });
        }

        public void Update()
        {
            // This is obtained before the transaction starts, so a failure here propagates without
            // a rollback call.
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(eCLib.KonZertZuScopeOrder.KonzertauftragZuScopeOrder, true);

            try
            {
                BeginnTran();
                dao.Update(DtKonzertauftragZuScopeOrder);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
    }
}
