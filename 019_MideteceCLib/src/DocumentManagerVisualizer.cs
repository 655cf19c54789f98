/*
 * Loads one table through the DocumentManagerVisualizerSchema access object into DsDaten and pairs
 * it with nine lookup tables held in a static meta set. GetMetaDaten fills that set with one
 * GetHilfsDaten table per DocumentManager list, each with deleted rows shown. GetDaten then clears
 * DsDaten, merges the loaded table and merges DsMetaDaten, so the lookups sit next to the data.
 */
using System;
using System.Data;

using ValnoVio.eCInterfaces;

using System.Windows.Forms;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class DocumentManagerVisualizer : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so all instances share the nine lookup tables; calling GetMetaDaten on any
        /// instance replaces them for every other instance.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {

            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public DocumentManagerVisualizer()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;

            try
            {
                // Each call adds one table. DataSet.Tables.Add throws if two of the lookups come
                // back under the same table name.
                dsMeta.Tables.Add(GetHilfsDaten("DocumentManagerTransferMode", StDeletedRow.Show));
                dsMeta.Tables.Add(GetHilfsDaten("DocumentManagerTransferStatus", StDeletedRow.Show));
                dsMeta.Tables.Add(GetHilfsDaten("DocumentManagerTransferArt", StDeletedRow.Show));
                dsMeta.Tables.Add(GetHilfsDaten("DocumentManagerPackageMode", StDeletedRow.Show));
                dsMeta.Tables.Add(GetHilfsDaten("DocumentManagerError", StDeletedRow.Show));
                dsMeta.Tables.Add(GetHilfsDaten("DocumentManagerTransactionStatus", StDeletedRow.Show));
                dsMeta.Tables.Add(GetHilfsDaten("DocumentManagerPostAction", StDeletedRow.Show));
                dsMeta.Tables.Add(GetHilfsDaten("DocumentManagerTransferProcessing", StDeletedRow.Show));
                dsMeta.Tables.Add(GetHilfsDaten("DocumentManagerCompressionMode", StDeletedRow.Show));
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            IDataAccessObject dao = getDataAccessObject("DocumentManagerVisualizerSchema",true);

            ds.Tables.Add(dao.GetDaten(param));

            // Only rows are cleared; the tables stay, and the two merges below refill them.
            DsDaten.Clear();
            DsDaten.Merge(ds);

            DsDaten.Merge(DsMetaDaten);
        }
        public void Update()
        {
            try
            {
                BeginnTran();
                CommitTran();
            }
            catch (Exception e)
            {
                RollBackTran();
                throw e;
            }
        }
    }
}
