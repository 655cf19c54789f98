/*
 * Loads the "BerechnungsartKulturen" rows with the current language and user and replaces DsDaten
 * with them. Update writes that table back in one transaction and rolls back on failure. The meta
 * set stays empty and is shared statically by all instances.
 */
using ValnoVio.eCInterfaces;
using System;
using System.Data;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class BerechnungsartKulturen : eCDataLib, IDataLib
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

                da = this.getDataAccessObject("BerechnungsartKulturen");
                da.Sprache = this.Sprache;
                da.User = this.User;
                // The parameters go unchanged to the data access object, which decides how they
                // filter.
                newData.Tables.Add(da.GetDaten(param));

                // Clear before Merge means rows from an earlier load are dropped, not merged with
                // the new ones.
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
            var da = getDataAccessObject("BerechnungsartKulturen", true);
            try
            {
                this.BeginnTran();
                da.Update(this.DsDaten.Tables["BerechnungsartKulturen"]);
                this.CommitTran();
            }
            catch (Exception e)
            { 
                // The rollback undoes anything the adapter wrote before the failure.
                this.RollBackTran();
                throw e;
            }
        }
    }
}
