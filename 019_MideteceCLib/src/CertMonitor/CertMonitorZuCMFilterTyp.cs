/*
 * Holds one filter of a certificate monitor in a table whose name depends on the filter type, and
 * saves it alone or inside a subclass's transaction. Subclasses pass their type to the constructor
 * and add their own detail table. The tree helpers split a flat table with an Ebene column into
 * one table per level, linked by relations. UpdateChilds walks those levels to pass monitoring and
 * detail flags from parents down to children.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Linq;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces;
using System.Web.Http;

namespace Midetec.eCLib.CertMonitor
{
    public class CertMonitorZuCMFilterTyp : eCDataLib, IDataLib
    {
        public const string _CertMonitorZuCMFilterTyp = "CertMonitorZuCMFilterTyp";

        public enum CertMonitorFilterTypEnum : int
        {
            None = 0
            , ProduktStamm = 1
            , KulturStamm = 2
            , TierStamm = 3
            , Kontrollstelle = 4
            , KDL = 5
            , KDLStandard = 6
            , ZertStatus = 7
            , ZertStatusChange = 8
        }

        /// <summary>
        /// Subclasses do not redeclare this static field, so this class and all its subclasses
        /// share one metadata set.
        /// </summary>
        private static DataSet _dsMeta = null;

        /// <summary>
        /// For example, ZertStatus yields the table name CertMonitorZuCMFilterTypZertStatus, while
        /// None keeps the bare name.
        /// </summary>
        public CertMonitorZuCMFilterTyp(CertMonitorFilterTypEnum type)
        {
            if (type != CertMonitorFilterTypEnum.None)
                FilterTableName = string.Format("{0}{1}", _CertMonitorZuCMFilterTyp, Enum.GetName(typeof(CertMonitorFilterTypEnum), type));
            else
                FilterTableName = _CertMonitorZuCMFilterTyp;
        }

        protected override DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }

        public override void GetMetaDaten()
        {
            
            var dsMeta = DsMeta = new DataSet();
            


        }
        public string FilterTableName { get; private set; }

        public Guid FK_CertMonitorZuCMFilterTyp { get; set; }
        public Guid FK_CertMonitorFilterType { get; set; }

        public DataTable DtCertMonitorZuCMFilterTyp
        {
            get
            {
                return DsDaten.Tables[FilterTableName];
            }
        }

        void IDataLib.GetDaten(string[] param)
        {
         
        }

        /// <summary>
        /// Stores the filter rows for the monitor and setting under FilterTableName, which
        /// DtCertMonitorZuCMFilterTyp then returns.
        /// </summary>
        public void GetDatenCMFilter(Guid pk_CertMonitor,Guid fk_CertMonitorSetting)
        {
            var dtFilter = addDsTable(_CertMonitorZuCMFilterTyp, FilterTableName, true, false, pk_CertMonitor.ToString(), fk_CertMonitorSetting.ToString());
           
        }
 
        /// <summary>
        /// Copies one filter row into a new table with the source schema, named FilterTableName,
        /// and adds it to DsDaten. ImportRow keeps the row's values and state. Field&lt;Guid&gt;
        /// throws if either key column is DBNull.
        /// </summary>
        public void LoadFilterRow(DataRow drFilter)
        {

            var dt = drFilter.Table.Clone();

            FK_CertMonitorFilterType = drFilter.Field<Guid>("FK_CertMonitorFilterType");
            FK_CertMonitorZuCMFilterTyp = drFilter.Field<Guid>("PK_CertMonitorZuCMFilterTyp");

            dt.TableName = FilterTableName;

            dt.ImportRow(drFilter);
            
            addDsTable(dt);

            var drFilter1 = dt.Rows[0];

            drFilter1.BeginEdit();
           
            drFilter1.EndEdit();

        }
    
      

        /// <summary>
        /// With true, the write joins the caller's transaction, as the subclass Update methods do.
        /// Otherwise it opens its own, rolling back and rethrowing on failure.
        /// </summary>
        protected void updateFilter(bool tranIsOpen)
        {
            var daoFilter = getDataAccessObject(_CertMonitorZuCMFilterTyp);
            if (tranIsOpen)
                daoFilter.Update(DtCertMonitorZuCMFilterTyp);
            else
            {
                try
                {
                    BeginnTran();
                    daoFilter.Update(DtCertMonitorZuCMFilterTyp);
                    CommitTran();

                }
                catch
                {
                    RollBackTran();
                    throw;
                }

            }


        }


        /// <summary>
        /// Empties the earlier level tables and filters the root view to Ebene 0. The List forces
        /// the lazy iterator to run; without it no level table is built. Example: rows at Ebene 0,
        /// 1 and 2 in table T give T1 and T2.
        /// </summary>
        protected IEnumerable<DataTable> CreateTreeMitEbenen(
            DataTable dtRoot, string fk_VorgaengerColName, string pkColName)
        {
            var tn = dtRoot.TableName;
            ClearEbenendChildTable(tn, 1);

            var filter = "Ebene = 0";
            dtRoot.DefaultView.RowFilter = filter;

            var dtList = new List<DataTable>(CreateEbeneChildTable(dtRoot, dtRoot, 1, fk_VorgaengerColName, pkColName));
 

            return dtList;
        }

        IEnumerable<DataTable> CreateEbeneChildTable(
               DataTable dtRoot
               , DataTable dtVorgaenger
               , int ebene
               , string fk_VorgaengerColName
               , string pkColName)
        {
            // Level n goes into a table named root name plus n, cloned from the root schema on
            // first use. Recursion stops at the first level with no rows.
            var tn = $"{dtRoot.TableName}{ebene}";
            var filter = $"Ebene = {ebene}";
         

            var rows = dtRoot.Select(filter);

            if (rows.Length != 0)
            {
               
                var dt = DsDaten.Tables[tn];
               
                if (dt == null)
                {
                    dt = dtRoot.Clone();
                    dt.TableName = tn;

                    dt = addDsTable(dt);
                }
                
                for (int i = 0; i < rows.Length; i++)
                {
                    dt.ImportRow(rows[i]);
                }

                // A relation is added only if the parent table has none. The root keeps its first
                // relation across rebuilds, because clearing starts at level 1.
                if (dtVorgaenger.ChildRelations.Count == 0)
                    dtVorgaenger.ChildRelations.Add(new System.Data.DataRelation(dtVorgaenger.TableName + "Rel", dtVorgaenger.Columns[pkColName], dt.Columns[fk_VorgaengerColName]));
            

                yield return dt;

                foreach (var dtchild in CreateEbeneChildTable(dtRoot, dt, ebene + 1, fk_VorgaengerColName, pkColName))
                {
                    yield return dtchild;
                }
            }


        }

    

        /// <summary>
        /// Drops relations before recursing and rows after it, stopping at the first missing level.
        /// The tables stay in DsDaten for reuse.
        /// </summary>
        void ClearEbenendChildTable(string tableName, int ebene)
        {
            var tn = string.Format("{0}{1}", tableName, ebene);
            var dt = DsDaten.Tables[tn];
            if (dt != null)
            {
                dt.ChildRelations.Clear();

                ClearEbenendChildTable(tableName, ebene + 1);

                dt.Clear();
            }

        }


        protected IEnumerable<DataTable> GetEbenenChildTable(DataTable dtRoot, int ebene)
        {
            var tn = $"{dtRoot.TableName}{ebene}";
            var dt = DsDaten.Tables[tn];
            if (dt != null)
            {
                yield return dt;

                foreach (var dtchild in GetEbenenChildTable(dtRoot, ebene + 1))
                {
                    yield return dtchild;
                }
            }


        }

        public virtual void Update()
        {
            updateFilter(false);
        }

        /// <summary>
        /// Applies the global flags to the Ebene 0 rows of dt. Then each child row takes the flags
        /// of its parent, found via the vorgaenger column. After each level, all rows of that child
        /// table become the parents for the next.
        /// </summary>
        public static void UpdateChilds(bool monitoringAll, bool displayDetailsAll, string pk_name, string vorgaenger,
            DataTable dt, IEnumerable<DataTable> childTables)
        {

   

            DataTable dtRel = dt;

            var rows = dt.Select($"Ebene = 0");
            for (int i = 0; i < rows.Length; i++)
            {
                var dr = rows[i];
                checkRow(monitoringAll, displayDetailsAll, dr);
            }

            foreach (var DtC in childTables)
            {
                for (int i = 0; i < rows.Length; i++)
                {
                    var oAllowMonitoring = rows[i]["MonitoringAll"];
                    // A parent value of DBNull counts as true. Example: a root with a stored
                    // MonitoringAll of true passes true to its children. checkRow turns their
                    // values into DBNull, so grandchildren get true as well.
                    bool AllowMonitoring = monitoringAll || oAllowMonitoring == DBNull.Value ? true : (bool)oAllowMonitoring;
                    oAllowMonitoring = rows[i]["DisplayDetailsAll"];
                    bool allowDetails = displayDetailsAll || oAllowMonitoring == DBNull.Value ? true : (bool)oAllowMonitoring;

                    var guid = (Guid)rows[i][pk_name];


                    string filter = $"{vorgaenger} = '{guid}'";


                    var rowsC = DtC.Select(filter);
                    for (int j = 0; j < rowsC.Length; j++)
                    {
                        var drC = rowsC[j];
                        checkRow(AllowMonitoring, allowDetails, drC);
                    }

                }
                rows = DtC.Select();
            }

            



        }


        /// <summary>
        /// With a flag true, both the value and its All column become DBNull. With it false, only
        /// DBNull values are replaced by false, and set values stay. The detail pair and the
        /// monitoring pair are handled independently.
        /// </summary>
        static void checkRow(bool monitoringAll, bool displayDetailsAll, DataRow drC)
        {


            if (displayDetailsAll)
            {
  
                    drC.SetFieldI("DisplayDetails", DBNull.Value, false);
                    drC.SetFieldI("DisplayDetailsAll", DBNull.Value, false);

            }
            else
            {
                if (drC["DisplayDetails"] == DBNull.Value)
                {
                    drC.SetFieldI("DisplayDetails", false, false);
                }

                if (drC["DisplayDetailsAll"] == DBNull.Value)
                {
                    drC.SetFieldI("DisplayDetailsAll", false, false);

                }
            }



            if (monitoringAll)
            {
             
       
                    drC.SetFieldI("Monitoring",DBNull.Value, false);
                    drC.SetFieldI("MonitoringAll", DBNull.Value, false);



            }
            else
            {
                if (drC["Monitoring"] == DBNull.Value)
                {
                    drC.SetFieldI("Monitoring", false, false);
                }
                if (drC["MonitoringAll"] == DBNull.Value)
                {
                    drC.SetFieldI("MonitoringAll", false, false);
                }
            }


        }
    }
}
