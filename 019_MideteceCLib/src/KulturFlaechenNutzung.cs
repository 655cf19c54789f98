/*
 * Loads crop land-use rows into DsDaten, replacing earlier rows, and saves changes to them in one
 * transaction.
 */
using System;
using System.Data;
using BusinessLayerBase;
using DataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class KulturFlaechenNutzung : eCDataLib, IDataLib
    {

        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }

        }

        public KulturFlaechenNutzung()
        {

        }


        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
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
            
            DataSet ds = new DataSet();
            try
            {
                // Reading goes through the data access object named KulturenFlaechenNutzung, while
                // Update writes through KulturFlaechenNutzung, so a change to one side must use
                // the matching name.
                IDataAccessLayerBase.IDataAccessObject doTarife = getDataAccessObject("KulturenFlaechenNutzung");
                ds.Tables.Add(doTarife.GetDaten(param));
                // Rows from a previous load are removed before the new table is merged in.
                DsDaten.Clear();
                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject doWerte = getDataAccessObject("KulturFlaechenNutzung", true);

            try
            {
                BeginnTran();

                // The first table of DsDaten is written; a failure rolls back and the exception is
                // rethrown.
                doWerte.Update(DsDaten.Tables[0]);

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
