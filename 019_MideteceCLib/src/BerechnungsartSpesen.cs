/*
 * Loads the "BerechnungsartSpesen" rows into DsDaten through addDsTable and saves them in one
 * transaction. Failures roll back and rethrow. The meta set stays empty and is shared statically
 * by all instances.
 */
using ValnoVio.eCInterfaces;
using System;
using System.Data;

namespace Midetec.eCLib
{
    public class BerechnungsartSpesen : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }

        public override void GetMetaDaten()
        {
            this.DsMeta = new DataSet();
            var ds = DsMeta;
            try
            {
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void GetDaten(string[] param)
        {
            try
            {
                // addDsTable does the fetch and places the table in DsDaten; the returned table is
                // not used here.
                var tabelle = addDsTable("BerechnungsartSpesen", param);
            }
            catch (Exception e)
            {
                throw e;
            }
        }


        public void Update()
        {
            var da = getDataAccessObject("BerechnungsartSpesen", true);
            try
            {
                this.BeginnTran();
                // The table name must match the one addDsTable used, or the adapter gets null.
                da.Update(this.DsDaten.Tables["BerechnungsartSpesen"]);
                this.CommitTran();
            }
            catch (Exception e)
            {
                this.RollBackTran();
                throw e;
            }
        }
    }
}
