/*
 * Searches clusters by a name string and saves changes to the result, using one table named
 * ClusterSearch in DsDaten. GetDatenSearch loads that table and registers it for automatic key
 * setting, and Update writes DT_ClusterSearch back inside a transaction, rolling back and
 * rethrowing on failure.
 */
using System;
using System.Data;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class ClusterSearch : eCDataLib, IDataLib
    {
        /// <summary>
        /// Daten angeben
        /// </summary>
        private static System.Data.DataSet _dsMeta;
        public const string STR_ClusterSearch = "ClusterSearch";
        /// <summary>
        /// Backed by a static field, so every ClusterSearch instance shares one meta data set;
        /// GetMetaDaten replaces it with an empty one.
        /// </summary>
        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        /// <summary>
        /// ClusterSearch_TableAdapter SelectCommand
        /// </summary>
        /// <remarks>DataSet Table: ClusterSearch</remarks>
        public DataTable DT_ClusterSearch
        {
            // Null until GetDatenSearch has loaded the table.
            get { return DsDaten.Tables[ClusterSearch.STR_ClusterSearch]; }
        }

        public override void GetMetaDaten()
        {
            DataSet ds = new DataSet();
            DsMeta = ds;
        }

        /// <summary>
        /// Nimmt die Daten aus DB holen.
        /// </summary>
        /// <param name="param"></param>
        public void GetDaten(string[] param)
        {

        }

        /// <summary>
        /// ClusterSearch_TableAdapter GetData Method 
        /// </summary>
        public void GetDatenSearch(string name)
        {
            // The search name is passed as the only load parameter.
            base.RegisterAutoSetPK(this.addDsTable(ClusterSearch.STR_ClusterSearch, ClusterSearch.STR_ClusterSearch, true, false, name));
        }

        /// <summary>
        /// Update ClusterSearch 
        /// </summary>
        public void Update()
        {
            try
            {
                IDataAccessObject cmd = this.getDataAccessObject(ClusterSearch.STR_ClusterSearch, true);
                this.BeginnTran();
                cmd.Update(DT_ClusterSearch);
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
