/*
 * Loads the checklist cluster rows of one audit plan event and reduces them to one row per
 * ID_Cluster in a DistinctClusters table. That table is built in memory and added to DsDaten
 * beside the loaded rows. Update writes back only the loaded cluster rows, not the derived table.
 */
using System;
using System.Data;
using System.Linq;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.KontrollWorkFlow
{
    public class AuditplanCluster : eCDataLib, IDataLib
    {
        #region MetaDaten
        /// <summary>
        /// Static, so all instances share one metadata set; GetMetaDaten replaces it with an empty
        /// one.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public override void GetMetaDaten()
        {
            this.DsMeta = new DataSet();
        }
        #endregion

        #region Datentabelle
        public const string _DistinctClusters = "DistinctClusters";
        public const string _AuditplanEventChecklisteCluster = "AuditplanEventChecklisteCluster";
        /// <summary>
        /// Built by GetDatenAuditplanCluster and never read from the database.
        /// </summary>
        public DataTable DtDistinctClusters
        {
            get { return DsDaten.Tables[_DistinctClusters]; }
        }

        public DataTable DtAuditplanEventChecklisteCluster
        {
            get { return DsDaten.Tables[_AuditplanEventChecklisteCluster]; }
        }
        #endregion

        #region Interface IDataLib
        public void GetDaten(string[] param)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Rows sharing an ID_Cluster are merged: rows A and B with the same ID_Cluster, A not
        /// selected and B selected, give one row that is selected.
        /// </summary>
        public void GetDatenAuditplanCluster(Guid pK_AuditplanEvent, Guid? pK_Auditplan = null)
        {
            DataTable cluster = null;

            cluster = addDsTable(_AuditplanEventChecklisteCluster, new string[] { pK_AuditplanEvent.ToString(), pK_Auditplan.ToString() });

            DataTable dtDistinctCluser = new DataTable();
            dtDistinctCluser.AddColumn("Selected", typeof(bool));
            dtDistinctCluser.AddColumn("PK_Cluster", typeof(Guid));
            dtDistinctCluser.AddColumn("ID_Cluster", typeof(Guid));
            dtDistinctCluser.AddColumn("ClusterName", typeof(string));
            dtDistinctCluser.AddColumn("ClusterCode", typeof(string));
            dtDistinctCluser.AddColumn("ClusterDescription", typeof(string));
            dtDistinctCluser.AddColumn("KDLName", typeof(string));
            dtDistinctCluser.TableName = _DistinctClusters;
            dtDistinctCluser.AcceptChanges();
            // The primary key is PK_Cluster, but duplicates are found by ID_Cluster; two rows with
            // different ID_Cluster and the same PK_Cluster would raise a ConstraintException on
            // Add.
            dtDistinctCluser.PrimaryKey = new DataColumn[] { dtDistinctCluser.Columns["PK_Cluster"] };
            this.addDsTable(dtDistinctCluser, !IDataAccessLayerBase.ApplicationSettings.IsWebApp, false);
            foreach (DataRow row in this.DtAuditplanEventChecklisteCluster.Rows)
            {
                // The Guid is quoted inside the filter string so that Select compares it as a
                // value.
                DataRow[] drftmp = dtDistinctCluser.Select(string.Format("ID_Cluster= '{0}'", row.FieldI<Guid>("ID_Cluster")));
                if (drftmp != null)
                {
                    if (drftmp.Length == 0)
                    {
                        DataRow newRow = dtDistinctCluser.NewRow();
                        newRow["PK_Cluster"] = row["PK_Cluster"];
                        newRow["ID_Cluster"] = row["ID_Cluster"];
                        newRow["ClusterName"] = row["ClusterName"];
                        newRow["ClusterCode"] = row["ClusterCode"];
                        newRow["ClusterDescription"] = row["ClusterDescription"];
                        newRow["Selected"] = row["Selected"];
                        newRow["KDLName"] = row["KDLName"];
                        dtDistinctCluser.Rows.Add(newRow);
                        // Accepting after each add leaves the derived rows Unchanged, so they show
                        // no pending inserts.
                        dtDistinctCluser.AcceptChanges();
                    }
                    else
                    {
                        //Wenn ein Cluster mehrfach predefined ist und einmal auf Selected wird es als Selected angezeigt.
                        if (!drftmp[0].FieldI<bool>("Selected") && row.FieldI<bool>("Selected"))
                        {
                            drftmp[0].SetFieldI("Selected", true);
                        }

                    }
                }
            }

            this.DsDaten.addDsTable(dtDistinctCluser, false, false, false);
        }

        public void Update()
        {
            // Saves only DtAuditplanEventChecklisteCluster in one transaction and rolls back and
            // rethrows on failure; the DistinctClusters table is not written.
            var daoSimple = this.getDataAccessObject(_AuditplanEventChecklisteCluster, true);
            try
            {
                this.BeginnTran();
                daoSimple.Update(DtAuditplanEventChecklisteCluster);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
        #endregion
    }
}
