/*
 * Loads score search rows for a customer or a collective order and filters them by level. The hide
 * flags map to one filter: hideEbene2 hides levels 2 and 3, otherwise hideEbene3 hides level 3.
 * Outside the web app, GetDaten and FilterDaten copy the root rows into per-level tables linked by
 * DataRelations, while the web app only sets the DefaultView filter. Level tables from an earlier
 * load are cleared first so that rows are not doubled.
 */
using DataAccessLayerBase;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Midetec.eCLib
{
    public class Syrivo_ScoreSuche : eCDataLib, IDataLib
    {
        /// <summary>
        /// _SyrivoScoreSuche is the table name that every load writes to; the other two constants
        /// name the query used by GetDaten and GetDatenKunde respectively.
        /// </summary>
        public const string _SyrivoScoreSuche = "SyrivoScoreSuche";
        public const string _Syrivo_ScoreSuche = "Syrivo_ScoreSuche";
        public const string _Syrivo_ScoreSucheGrouped = "Syrivo_ScoreSucheGrouped";

        #region Mehtoden spezifisch für Klasse

        /// <summary>
        /// Static, so the meta data set is shared by all instances.
        /// </summary>
        private static System.Data.DataSet _dsMeta;
        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public override void GetMetaDaten()
        {
            System.Data.DataSet ds = DsMeta = new System.Data.DataSet();
        }

        public DataTable DtSyrivo_ScoreSuche
        {
            get
            {
                return this.DsDaten.Tables[_SyrivoScoreSuche];
            }
        }

        #endregion Mehtoden spezifisch für Klasse

        #region Schnittstellenmethoden

        void IDataLib.GetDaten(string[] param)
        {
        }

        #endregion Schnittstellenmethoden

        /// <summary>
        /// Loads with the grouped query and returns the filter string; no level tables are built on
        /// this path in either mode.
        /// </summary>
        public string GetDatenKunde(Guid pk_Kunde, int kontrollModus, bool hideEbene2, bool hideEbene3)
        {
            DataTable dt = addDsTable(_Syrivo_ScoreSucheGrouped, _SyrivoScoreSuche, true, false, pk_Kunde.ToString(), kontrollModus.ToString());
            string filter = string.Empty;
            if (hideEbene2)
                filter = "isEbene2 = 0 and isEbene3 = 0";
            else if (hideEbene3)
                filter = "isEbene3 = 0";

            dt.DefaultView.RowFilter = filter;

            // This filters the table named by _SyrivoScoreSuche, the same table addDsTable filled
            // just above, so the filter is set twice.
            return FilterDatenKunde(hideEbene2, hideEbene3);
        }

        public string FilterDatenKunde(bool hideEbene2, bool hideEbene3)
        {
            string filter = string.Empty;
            if (hideEbene2)
                filter = "isEbene2 = 0 and isEbene3 = 0";
            else if (hideEbene3)
                filter = "isEbene3 = 0";

            DtSyrivo_ScoreSuche.DefaultView.RowFilter = filter;

            return filter;
        }

        /// <summary>
        /// Clears the level tables from level 2 upward before reloading, then either builds the
        /// level tables or only filters the view, and returns the filter string.
        /// </summary>
        public string GetDaten(Guid pk_KonZertSammelAuftrag, int kontrollModus, bool hideEbene2, bool hideEbene3)
        {
            if (DtSyrivo_ScoreSuche!=null)
                ClearEbenendChildTable(DtSyrivo_ScoreSuche.TableName, 2);

            DataTable dt=addDsTable(_Syrivo_ScoreSuche, _SyrivoScoreSuche, true, false, pk_KonZertSammelAuftrag.ToString(), kontrollModus.ToString());

            string filter = string.Empty;
            if (hideEbene2)
                filter = "isEbene2 = 0 and isEbene3 = 0";
            else if (hideEbene3)
                filter = "isEbene3 = 0";

            // Outside the web app, the filter goes into the level table selects, and the root view
            // gets isKunde = 1 instead.
            if (!ApplicationSettings.IsWebApp) //Silverlight
            {
                List<DataTable> dts = new List<DataTable>();
                dts.AddRange(CreateTree(dt, "FK_Syrivo_ScorePrev", "PK_Syrivo_Score", filter));
            }
            else
            {
                dt.DefaultView.RowFilter = filter;
            }
            
            return filter;
        }

        public string FilterDaten(bool hideEbene2, bool hideEbene3)
        {
            if (DtSyrivo_ScoreSuche != null)
                ClearEbenendChildTable(DtSyrivo_ScoreSuche.TableName, 2);

            string filter = string.Empty;
            if (hideEbene2)
                filter = "isEbene2 = 0 and isEbene3 = 0";
            else if (hideEbene3)
                filter = "isEbene3 = 0";
            
            if (!ApplicationSettings.IsWebApp) //Silverlight
            {
                List<DataTable> dts = new List<DataTable>();
                dts.AddRange(CreateTree(DtSyrivo_ScoreSuche, "FK_Syrivo_ScorePrev", "PK_Syrivo_Score", filter));
            }
            else
            {
                DtSyrivo_ScoreSuche.DefaultView.RowFilter = filter;
            }

            return filter;
        }

        /// <summary>
        /// Shows only isKunde = 1 rows in the root view, then builds the level tables starting at
        /// level 2.
        /// </summary>
        protected IEnumerable<DataTable> CreateTree(DataTable dtSyrivo_Score, string fk_VorgaengerColName, string pkColName, string filterEx)
        {
            string rootTableName = dtSyrivo_Score.TableName;

            string filter = "isKunde = 1";
            dtSyrivo_Score.DefaultView.RowFilter = filter;

            // CreateEbeneChildTable is an iterator, so building this list is what actually runs
            // the copying and the relation setup.
            List<DataTable> returnValue = new List<DataTable>(CreateEbeneChildTable(dtSyrivo_Score, dtSyrivo_Score, 2, fk_VorgaengerColName, pkColName, filterEx));

            return returnValue;
        }

        /// <summary>
        /// Copies the rows of one level into its own table, links it to the previous level, and
        /// recurses to the next level, stopping at the first level with no matching rows. Example:
        /// with filterEx "isEbene3 = 0" the level 2 filter is "Ebene = 2 and (isEbene3 = 0)".
        /// </summary>
        private IEnumerable<DataTable> CreateEbeneChildTable(DataTable dtRoot, DataTable dtVorgaenger, int ebene, string fk_VorgaengerColName, string pkColName, string filterEx)
        {
            // Level tables are named root name plus level, for example SyrivoScoreSuche2 and
            // SyrivoScoreSuche3.
            string tn = string.Format("{0}{1}", dtRoot.TableName, ebene);
            string filter = string.Format("Ebene = {0}", ebene);

            if (!string.IsNullOrEmpty(filterEx))
                filter = string.Format("{0} and ({1})", filter, filterEx);
            DataRow[] rows = dtRoot.Select(filter);
            if (rows.Length > 0)
            {
                #region tabelle erzugen

                // An existing level table is reused; GetDaten and FilterDaten clear it first, so
                // otherwise a schema clone is created.
                DataTable dt = DsDaten.Tables[tn];
                if (dt == null)
                {
                    dt = dtRoot.Clone();
                    dt.TableName = tn;
                    dt = addDsTable(dt);
                }

                #endregion tabelle erzugen

                #region daten copieren

                for (int i = 0; i < rows.Length; i++)
                {
                    dt.ImportRow(rows[i]);
                }

                #endregion daten copieren

                // Adds a relation only when the previous table has none, named after that table
                // plus Rel. Clearing removes only the relations of level tables, so the root keeps
                // its relation to level 2 across reloads.
                if (dtVorgaenger.ChildRelations.Count == 0)
                    dtVorgaenger.ChildRelations.Add(new DataRelation(dtVorgaenger.TableName + "Rel", dtVorgaenger.Columns[pkColName], dt.Columns[fk_VorgaengerColName]));

                yield return dt;

                foreach (DataTable dtchild in CreateEbeneChildTable(dtRoot, dt, ebene + 1, fk_VorgaengerColName, pkColName, filterEx))
                {
                    yield return dtchild;
                }
            }
        }

        /// <summary>
        /// Removes the relations before clearing, then clears deeper levels before this one,
        /// because DataTable.Clear throws on a table whose enforced relation still has child rows.
        /// The recursion stops at the first level table that does not exist.
        /// </summary>
        private void ClearEbenendChildTable(string tableName, int ebene)
        {
            string tn = string.Format("{0}{1}", tableName, ebene);
            //remove (maybe) previously added rows
            DataTable dt = DsDaten.Tables[tn];
            if (dt != null)
            {
                dt.ChildRelations.Clear();
                ClearEbenendChildTable(tableName, ebene + 1);
                dt.Clear();
            }
        }

        #region IDataLib Member
        public void Update()
        {
        }

        #endregion IDataLib Member
    }
}
