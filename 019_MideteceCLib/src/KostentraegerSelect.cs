/*
 * Loads a cost-bearer selection list through the KostentraegerSelect data access object into
 * DsDaten, replacing earlier rows, and writes edits back in one transaction.
 */
using System;
using System.Data;
using BusinessLayerBase;
using DataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class KostentraegerSelect : eCDataLib, IDataLib
    {

        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }

        }
        public KostentraegerSelect()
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
            // A fresh DsMeta set holds the fetched table until it is merged.
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
            try
            {
                IDataAccessLayerBase.IDataAccessObject gedesKostenträger = getDataAccessObject("KostentraegerSelect");
                ds.Tables.Clear();
                //Hilfstabelle
                ds.Tables.Add(gedesKostenträger.GetDaten(param));
                // Existing rows are dropped first so that DsDaten holds only this result; the
                // table definitions stay.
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
                IDataAccessLayerBase.IDataAccessObject gedesKostenträger = getDataAccessObject("KostentraegerSelect", true);
                BeginnTran();
                // Only the first table in DsDaten is saved, so the loaded list must be that table.
                // On failure the transaction is rolled back and the exception passed on.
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
