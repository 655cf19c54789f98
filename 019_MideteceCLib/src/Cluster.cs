using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using System;
using System.Data;

namespace Midetec.eCLib
{
    /// <summary>
    /// Loads, creates and saves Cluster rows in the table named by STR_Cluster.
    /// </summary>
    public class Cluster : eCDataLib, IDataLib
    {
        /// <summary>
        /// Daten angeben
        /// </summary>
        private static System.Data.DataSet _dsMeta;
        /// <summary>
        /// Also used as the table name in DsDaten and as the data access object name.
        /// </summary>
        public const string STR_Cluster = "Cluster";
        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        /// <summary>
        /// Cluster_TableAdapter SelectCommand
        /// </summary>
        /// <remarks>DataSet Table: Cluster</remarks>
        public DataTable DT_Cluster
        {
            get { return DsDaten.Tables[Cluster.STR_Cluster]; }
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
        /// Cluster_TableAdapter GetData Method 
        /// </summary>
        public void GetDatenCluster(Guid PK_Cluster)
        {
            base.RegisterAutoSetPK(this.addDsTable(Cluster.STR_Cluster, Cluster.STR_Cluster, true, false, PK_Cluster.ToString()));
        }

        /// <summary>
        /// Create new Cluster in eCDataSet for data binding
        /// </summary>
        public void CreateCluster(Guid PK_Cluster)
        {
            // Only the key is set; the row is saved on the next Update.
            DataRow row = DT_Cluster.NewRow();
            row["PK_Cluster"] = PK_Cluster;
            DT_Cluster.Rows.Add(row);
        }

        /// <summary>
        /// Update Cluster 
        /// </summary>
        public void Update()
        {
            try
            {
                IDataAccessObject cmd = this.getDataAccessObject(Cluster.STR_Cluster, true);
                this.BeginnTran();
                cmd.Update(DT_Cluster);
                this.CommitTran();
            }
            catch (Exception ex)
            {
                this.RollBackTran();
                // Rethrowing with "throw ex" restarts the stack trace at this line.
                throw ex;
            }
        }
    }
}
