/*
 * Runs the FuttermittelSuche query for the given parameters and exposes the result in DsDaten,
 * with the Futtermittelart and StatusArt lookups merged in after it.
 */
using System;
using System.Data;
using BusinessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class FuttermittelSuche : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }


        public FuttermittelSuche()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds;
            ds = DsMeta;

            try
            {
                ds.Tables.Add(GetHilfsDaten("Futtermittelart", true, StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDaten("StatusArt", true, StDeletedRow.Show));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void GetDaten(string[] param)
        {
            var ds = new DataSet();

            try
            {
                IDataAccessLayerBase.IDataAccessObject iData;
                iData = this.getDataAccessObject("FuttermittelSuche");
                iData.Sprache = this.Sprache;
                iData.User = this.User;
                // The access object takes the current Sprache and User before the query runs.
                ds.Tables.Add(iData.GetDaten(param));

                // Rows from an earlier search are cleared first, so each search shows only its own
                // result.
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
            }
            catch (Exception ex)
            {

                this.RollBackTran();
                throw ex;
            }
        }
    }
}
