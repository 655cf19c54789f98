/*
 * Provides a data class with empty metadata and no-op IDataLib load and update members. It exposes
 * the base class's transaction calls as public methods and returns the transaction info cache held
 * by BusinessBaseObject.
 */
using BusinessLayerBase;

using ValnoVio.eCInterfaces;
using System.Data;



namespace Midetec.eCLib.Allgemein
{
    public class TestObject : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;

        public TestObject()
        {
        }

        protected override DataSet _DsMeta
        {
            get
            {
                return _dsMeta;
            }
            set
            {
                _dsMeta = value;
            }
        }

        public override void GetMetaDaten()
        {
            DataSet _ds = new DataSet();

            DsMeta = _ds;
        }

        void IDataLib.GetDaten(string[] param)
        {
        }

        void IDataLib.Update()
        {
        }

        DataSet IDataLib.DsDaten
        {
            get
            {
                return DsDaten;
            }
            set
            {

            }
        }

        DataSet IDataLib.DsMetaDaten
        {
            get
            {
                return DsMetaDaten;
            }
            set
            {
            }
        }

        /// <summary>
        /// Startet eine Transaktion
        /// </summary>
        public void BeginTran()
        {
            // The public names differ in spelling from the protected ones they wrap: BeginTran
            // calls BeginnTran, and RollbackTran calls RollBackTran.
            BeginnTran();
        }

        /// <summary>
        /// Führt des Rollback einer laufenden Transaktion aus
        /// </summary>
        public void RollbackTran()
        {
            RollBackTran();
        }

        /// <summary>
        /// Schliesst eine Transaktion ab
        /// </summary>
        public void CommitTran()
        {
            // The base. prefix is required, because an unqualified call would resolve to this same
            // method and recurse without end.
            base.CommitTran();
        }

        public BusinessTransactionInfoCache GetTransactionInfoCache()
        {
            // Returns the cache exposed by BusinessBaseObject; this instance holds no cache of its
            // own.
            return BusinessBaseObject.TransactionInfoCache;
        }
    }
}
