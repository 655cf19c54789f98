/*
 * Loads nothing itself: GetDaten re-merges the current DsDaten with the meta set, and Update saves
 * the first table of DsDaten in a transaction.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// Stellt die Daten der ZertifizierungAbgelehnt-DataLib dar.
    /// </summary>
    public class ZertifizierungAbgelehnt : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so the meta set is shared by all instances.
        /// </summary>
        private static DataSet _dsMeta;
        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public ZertifizierungAbgelehnt()
            : base()
        {

        }

        public override void GetMetaDaten()
        {
            // The meta set is created empty; no lookup tables are added to it.
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
            try
            {
            }
            catch (Exception exG)
            {
                throw exG;
            }
        }

        public void GetDaten(string[] param)
        {
            // No database read happens here; the copy is restored into the cleared DsDaten and
            // then merged with the meta tables.
            DataSet ds = DsDaten.Copy();
            try
            {
                // ds is a copy of DsDaten, so after Clear the first Merge restores its rows and the
                // second adds the meta tables.
                DsDaten.Clear();
                DsDaten.Merge(ds);
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception exGD)
            {
                throw exGD;
            }
        }

        public void Update()
        {
            //Zertifizierung
            IDataAccessObject doDaten = getDataAccessObject("ZertifizierungAbgelehnt", true);
            try
            {
                BeginnTran();
                // Only Tables[0] is saved; on any failure the transaction is rolled back and the
                // exception is thrown again.
                doDaten.Update(DsDaten.Tables[0]);
                CommitTran();
            }
            catch (Exception exU)
            {
                RollBackTran();
                throw exU;
            }
        }

    }
}
