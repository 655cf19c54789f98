/*
 * Loads cost-bearer rows selected by the caller's parameters into DsDaten and writes changes back
 * in a transaction that is rolled back if the write fails.
 */
using System;
using System.Data;
using BusinessLayerBase;
using DataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class Kostentraeger : eCDataLib, IDataLib
    {

        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }

        }
        public Kostentraeger()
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
            // The fetched table is built in a fresh DsMeta set before it is merged into DsDaten.
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
            try
            {
                IDataAccessLayerBase.IDataAccessObject gedesKostenträger = getDataAccessObject("Kostentraeger");
                ds.Tables.Add(gedesKostenträger.GetDaten(param));
                // Clear empties the rows of every table in DsDaten but keeps their schema, so
                // earlier rows do not mix with the new result.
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
            try
            {
                IDataAccessLayerBase.IDataAccessObject gedesKostenträger = getDataAccessObject("Kostentraeger", true);
                BeginnTran();
                // Only the first table of DsDaten is written, so the cost-bearer table must be
                // that table.
                gedesKostenträger.Update(DsDaten.Tables[0]);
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
