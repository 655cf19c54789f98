/*
 * Loads yield-calculation master rows and their raw-product rows, links them by a relation and
 * replaces DsDaten with both. Both fetches use the current language and user. Update saves only
 * "BerechnungsartErtragsmengeRohprodukte". Edits to the master rows are therefore never written by
 * this class.
 */
using ValnoVio.eCInterfaces;
using System;
using System.Data;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class BerechnungsartErtragsmenge : eCDataLib, IDataLib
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
            var newData = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject da;

                da = this.getDataAccessObject("BerechnungsartErtragsmenge");
                da.Sprache = this.Sprache;
                da.User = this.User;
                // Both fetches get the same parameters, so both tables are filtered the same way.
                newData.Tables.Add(da.GetDaten(param));

                da = this.getDataAccessObject("BerechnungsartErtragsmengeRohprodukte");
                da.Sprache = this.Sprache;
                da.User = this.User;
                newData.Tables.Add(da.GetDaten(param));
                // Adding the relation also adds constraints. PK must be unique in the master
                // table. Every non-null FK in the raw-product table must match a loaded PK, or the
                // load fails before DsDaten is touched.
                newData.Relations.Add("StammRohprodukt", newData.Tables["BerechnungsartErtragsmenge"].Columns["PK"], newData.Tables["BerechnungsartErtragsmengeRohprodukte"].Columns["FK"]);
                
                // DsDaten is cleared only after both fetches and the relation have succeeded.
                this.DsDaten.Clear();
                this.DsDaten.Merge(newData);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void Update()
        {
            var da = getDataAccessObject("BerechnungsartErtragsmengeRohprodukte", true);
            try
            {
                this.BeginnTran();
                // Only the raw-product table is passed to the adapter.
                da.Update(this.DsDaten.Tables["BerechnungsartErtragsmengeRohprodukte"]);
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
