/*
 * Loads the rows of the "AnsprechpartnerVerknuepfung" data access object into DsDaten and writes
 * them back in a transaction. GetMetaDaten only resets the shared static meta set to an empty
 * DataSet.
 */
using ValnoVio.eCInterfaces;
using System;
using System.Data;

namespace Midetec.eCLib
{
    public class AnsprechpartnerVerknuepfung : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public AnsprechpartnerVerknuepfung()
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
                IDataAccessLayerBase.IDataAccessObject servicePartner = getDataAccessObject("AnsprechpartnerVerknuepfung");
                dsDaten.Tables.Add(servicePartner.GetDaten(param));

                // Clear keeps the table schema and drops all rows, so only this query's rows
                // remain; DsMetaDaten is merged afterwards.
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
            IDataAccessLayerBase.IDataAccessObject servicePartner = getDataAccessObject("AnsprechpartnerVerknuepfung", true);

            try
            {
                BeginnTran();
                // Tables[0] is the table added first to DsDaten, which is the loaded table as long
                // as nothing was merged in before the first GetDaten.
                servicePartner.Update(DsDaten.Tables[0]);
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
