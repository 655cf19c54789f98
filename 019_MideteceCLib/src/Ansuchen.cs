/*
 * Writes the first table of DsDaten back through the "Ansuchen" data access object in a
 * transaction. GetDaten runs no query: it drops all rows of DsDaten, then merges an empty DataSet
 * and DsMetaDaten.
 */
using ValnoVio.eCInterfaces;
using System;
using System.Data;

namespace Midetec.eCLib
{
  

    public class Ansuchen : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public Ansuchen()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet dsMeta = DsMeta;
            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void GetDaten(string[] param)
        {
            DataSet dsDaten = new DataSet();

            try
            {
                // Merging the new, empty DataSet adds nothing, so after this call DsDaten holds
                // only the rows of DsMetaDaten.
                DsDaten.Clear();
                DsDaten.Merge(dsDaten);
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject data = getDataAccessObject("Ansuchen", true);

            try
            {
                // On any failure the transaction is rolled back before the exception is rethrown.
                BeginnTran();
                data.Update(DsDaten.Tables[0]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
    }
}
