/*
 * Loads the "BerechnungsartTierStamm" rows into DsDaten through addDsTable and saves them in one
 * transaction. Failures roll back and rethrow. The meta set stays empty and is shared statically
 * by all instances.
 */
using ValnoVio.eCInterfaces;
using System;
using System.Data;

namespace Midetec.eCLib
{
    public class BerechnungsartTierStamm : eCDataLib, IDataLib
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
                // addDsTable performs the fetch with the given parameters; the returned table is
                // not used here.
                var tabelle = addDsTable("BerechnungsartTierStamm", param);
            }
            catch (Exception e)
            {
                throw e;
            }
        }


        public void Update()
        {
            var da = getDataAccessObject("BerechnungsartTierStamm", true);
            try
            {
                this.BeginnTran();
                // Only this one table is written, so a single rollback covers the whole save.
                da.Update(this.DsDaten.Tables["BerechnungsartTierStamm"]);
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
