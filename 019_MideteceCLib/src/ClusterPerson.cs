/*
 * Loads the cluster assignments of one person and the history of one cluster into two named
 * tables, and writes changed assignments back through the ClusterZuPersonKZA data access object.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class ClusterPerson : eCDataLib, IDataLib
    {
        public const string STR_Cluster = "ClusterPerson";
        public const string STR_ClusterHistory = "ClusterPersonHistory";


        public void GetDaten(System.Guid pkPerson)
        {
            addDsTable(STR_Cluster, STR_Cluster, true, new string[]{ pkPerson.ToString() });
        }

        /// <summary>
        /// IDataLib form: the first parameter is the person key.
        /// </summary>
        void IDataLib.GetDaten(string[] param)
        {
            // new Guid throws on a null or badly formatted string, and an empty array fails at the
            // index.
            GetDaten(new System.Guid(param[0]));
        }

        public void GetDatenHistory(string pkCluster)
        {
            // History is loaded by cluster key as a string, unlike GetDaten, which takes a Guid.
            addDsTable(STR_ClusterHistory, STR_ClusterHistory, true, false, new string[] { pkCluster});
        }

        public System.Data.DataTable DT_Cluster
        {
            get
            {
                return DsDaten.Tables[STR_Cluster];
            }
        }

        public System.Data.DataTable DT_ClusterHistory
        {
            get
            {
                return DsDaten.Tables[STR_ClusterHistory];
            }
        }

        public void Update()
        {
            // The writer is the ClusterZuPersonKZA object, not one named after the table, and this
            // update runs without BeginnTran or CommitTran.
            var dao = getDataAccessObject("ClusterZuPersonKZA");
            dao.Update(this.DT_Cluster);
        }
    }
}
