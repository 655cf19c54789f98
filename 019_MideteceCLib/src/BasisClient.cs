/*
 * Loads and saves the base client record. GetDaten reads the client table and its documents
 * through two data access objects, then replaces the working data with them plus the metadata.
 * Update writes only the client table, inside a transaction.
 */
using System;
using System.Data;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;



namespace Midetec.eCLib
{
    public class BasisClient : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so every instance of this class shares one metadata DataSet.
        /// </summary>
        private static System.Data.DataSet _dsMeta;
        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set
            {
                _dsMeta = value;
            }
        }

        public BasisClient() :base()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet DsAll = DsMeta;

            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void GetDaten()
        {
            try
            {
                // Both tables are first collected in a fresh DataSet, so if either read fails the
                // working data is left untouched.
                DataSet ds = new DataSet();
                IDataAccessObject dao = getDataAccessObject("GetBasisClient");
                ds.Tables.Add(dao.GetDaten(new string[] {  }));

                IDataAccessObject dao2 = getDataAccessObject("GetBasisClientDocument");
                ds.Tables.Add(dao2.GetDaten(new string[] { }));

                // Clearing first drops rows from a previous load before the new client and
                // document rows are merged in.
                DsDaten.Clear();
                DsDaten.Merge(ds);
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void GetDaten(string[] param)
        {
        }

        public void Update()
        {
            try
            {
                IDataAccessObject dao = getDataAccessObject("GetBasisClient");

                // Only the GetBasisClient table is written; changes to the document table are not
                // saved here. On failure the transaction is rolled back and the exception
                // rethrown.
                BeginnTran();
                dao.Update(DsDaten.Tables["GetBasisClient"]);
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
