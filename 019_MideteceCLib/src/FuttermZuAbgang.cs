/*
 * Fetches FuttermZuAbgang rows into DsDaten together with Transaktionsart and BioStatus lookups,
 * and writes changes back in one transaction. GetDaten replaces the rows in DsDaten with the
 * fetched table before merging DsMetaDaten, and Update saves the first table of DsDaten.
 */
using System;
using System.Data;
using BusinessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class FuttermZuAbgang : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;


        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }


        public FuttermZuAbgang()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds;
            ds = DsMeta;

            try
            {
                ds.Tables.Add(GetHilfsDaten("Transaktionsart", true, StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDaten("BioStatus", StDeletedRow.Show));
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
                IDataAccessLayerBase.IDataAccessObject iData;
                iData = this.getDataAccessObject("FuttermZuAbgang");
                // The access object receives the current Sprache and User before its query runs.
                iData.Sprache = this.Sprache;
                iData.User = this.User;
                ds.Tables.Add(iData.GetDaten(param));

                // Clearing keeps the table schemas but removes the rows from the previous load.
                DsDaten.Clear();
                DsDaten.Merge(ds);
                DsDaten.Merge(DsMetaDaten);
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
                IDataAccessLayerBase.IDataAccessObject iData = this.getDataAccessObject("FuttermZuAbgang", true);
                this.BeginnTran();
                // Tables[0] is taken to be the fetched FuttermZuAbgang table, which is merged
                // before the meta tables.
                iData.Update(this.DsDaten.Tables[0]);
                this.CommitTran();
            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }
    }
}
