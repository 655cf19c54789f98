/*
 * Loads and saves the two related tables PersonStartPages and PersonToStartPages through their
 * data access objects. GetDaten reads both tables with the same parameters into a local DataSet
 * and only then replaces DsDaten, so a failed read leaves the earlier data in place. Update writes
 * both tables, in the same order, inside one transaction.
 */
using System;
using System.Data;

using BusinessLayerBase;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class PersonStartPages : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;

        /// <summary>
        /// Backed by a static field, so the metadata DataSet is shared by all instances;
        /// GetMetaDaten leaves it empty.
        /// </summary>
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }
        public PersonStartPages()
            : base()
        {
        }
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;

            try
            {
            }
            catch (Exception e)
            { throw e; }
        }

        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessObject ida = getDataAccessObject("PersonStartPages");
                ds.Tables.Add(ida.GetDaten(param));

                IDataAccessObject idaP = getDataAccessObject("PersonToStartPages");
                ds.Tables.Add(idaP.GetDaten(param));

                // DsDaten is cleared only after both reads succeed.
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
                // Both updates share one transaction, so a failure in either rolls back both.
                BeginnTran();
                IDataAccessObject ida = getDataAccessObject("PersonStartPages", true);
                ida.Update(DsDaten.Tables["PersonStartPages"]);

                IDataAccessObject idaP = getDataAccessObject("PersonToStartPages", true);
                idaP.Update(DsDaten.Tables["PersonToStartPages"]);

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
