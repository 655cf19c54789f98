/*
 * Keeps the node types of one person tree and their links to groups, KDL, countries and the three
 * stamm tables in DsDaten, and writes them all back in one transaction. GetDaten loads the node
 * types of a tree type and the Gruppe, KDL and Land link tables; SetToPersonTreeNodeType then
 * picks the node type whose links the Refresh methods load and show. Each Refresh method fetches a
 * link table again only for a node key not yet in its loaded list, and narrows the table's default
 * view to the current node, or to no rows when its filter is off. The stamm tables hold
 * hierarchies: their rows are split by Ebene into numbered level tables chained by DataRelations,
 * and Update saves the root table and every level table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using IBusinessLayerBase;
using System.Diagnostics;
using IDataAccessLayerBase;
using Midetec.Core;
using BusinessLayerBase;
using Midetec.eCLib.CertMonitor;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.PersonTree
{
    /// <summary>
    /// Klasse für die Knotentypen eines Personenbaums
    /// </summary>
    public class PersonTreeNodeTyp: eCDataLib, IDataLib
    {
        /// <summary>
        /// Column names for the node-type key and its parent key, used in row filters, Select calls
        /// and new rows.
        /// </summary>
        public const String _PK_PersonTreeNodeTyp = "PK_PersonTreeNodeTyp";
        public const String _FK_Vorgaenger = "FK_Vorgaenger";

        /// <summary>
        /// Table names in DsDaten; the same strings are passed to addDsTable and
        /// getDataAccessObject to load and save each table.
        /// </summary>
        public const String _PersonTreeNodeTyp = "PersonTreeNodeTyp";
        public const String _PersonTreeNodeTypZuGruppe = "PersonTreeNodeTypZuGruppe";
        public const String _PersonTreeNodeTypZuKDL = "PersonTreeNodeTypZuKDL";
        public const String _PersonTreeNodeTypZuLand = "PersonTreeNodeTypZuLand";
        public const String _PersonTreeNodeTypZuProduktstamm = "PersonTreeNodeTypZuProduktstamm";
        public const String _PersonTreeNodeTypZuTierstamm = "PersonTreeNodeTypZuTierstamm";
        public const String _PersonTreeNodeTypZuKulturStamm = "PersonTreeNodeTypZuKulturStamm";


        /// <summary>
        /// Static, so one meta DataSet is shared by every instance of this class.
        /// </summary>
        private static DataSet _dsMeta;

        /// <summary>
        /// Node keys whose link rows were already fetched, one list per link table; a Refresh call
        /// fetches again only for a key not in its list, and GetDaten empties all of them.
        /// </summary>
        List<Guid> loadedGroups = new List<Guid>(); 
        List<Guid> loadedKDLS = new List<Guid>();
        List<Guid> loadedLaender = new List<Guid>();
        List<Guid> loadedTiere = new List<Guid>();
        List<Guid> loadedKulturen = new List<Guid>();
        List<Guid> loadedProdukte = new List<Guid>();


        public PersonTreeNodeTyp()
        {
        }


        #region abstract Member
        protected override DataSet _DsMeta
        {
            get
            {
                return _dsMeta;
            }
            set
            {
                _dsMeta = value;
            }
        }
        public override void GetMetaDaten()
        {
            this.DsMeta = new DataSet();
        }

        #endregion


        #region Properties

        /// <summary>
        /// Gets the FK_PersonTreeTyp.
        /// </summary>
        /// <value>The FK_PersonTreeTyp.</value>
        public Guid FK_PersonTreeTyp { get; private set; }

        /// <summary>
        /// Gets the current PersonTreeNodeTyp.
        /// </summary>
        /// <value>The PK_PersonTreeNodeTyp.</value>
        public Guid PK_PersonTreeNodeTyp { get; private set; }


        /// <summary>
        /// False when no current row is found; otherwise the negation of Del, so a node type marked
        /// by DeletetePersonTreeNodeType reports false and the Refresh methods then show none of
        /// its links.
        /// </summary>
        public bool Aktiv
        {
            get
            {
                DataRow drCurrentPersonTreeNodeTyp = CurrentPersonTreeNodeTyp;
                if (drCurrentPersonTreeNodeTyp != null) return !(bool)drCurrentPersonTreeNodeTyp["Del"];
                return false;
            }
        }

        /// <summary>
        /// Rows.Find looks up by the table's primary key and gives null when PK_PersonTreeNodeTyp
        /// is not loaded, for example before SetToPersonTreeNodeType is first called.
        /// </summary>
        public DataRow CurrentPersonTreeNodeTyp
        {
            get
            {
                DataRow res = null;
                DataTable dt = DtPersonTreeNodeTyp;
                if (dt != null)
                {
                    res = dt.Rows.Find(PK_PersonTreeNodeTyp);
                }
                return res;
            }
        }
        /// <summary>
        /// Gives null until the table has been loaded, because the DataTableCollection indexer
        /// returns null for an unknown name.
        /// </summary>
        public DataTable DtPersonTreeNodeTyp
        {
            get
            {
                return this.DsDaten.Tables[_PersonTreeNodeTyp];
            }
        }

        public DataTable DtPersonTreeNodeTypZuGruppe
        {
            get
            {
                return this.DsDaten.Tables[_PersonTreeNodeTypZuGruppe];
            }
        }

        public DataTable DtPersonTreeNodeTypZuKDL
        {
            get
            {
                return this.DsDaten.Tables[_PersonTreeNodeTypZuKDL];
            }
        }
        public DataTable DtPersonTreeNodeTypZuLand
        {
            get
            {
                return this.DsDaten.Tables[_PersonTreeNodeTypZuLand];
            }
        }
        /// <summary>
        /// The three stamm tables stay null until their Refresh method is first called; GetDaten
        /// does not load them.
        /// </summary>
        public DataTable DtProduktStamm
        {
            get
            {
                return this.DsDaten.Tables[_PersonTreeNodeTypZuProduktstamm];
            }
        }
        public DataTable DtTierstamm
        {
            get
            {
                return this.DsDaten.Tables[_PersonTreeNodeTypZuTierstamm];
            }
        }

        public DataTable DtKulturstamm
        {
            get
            {
                return this.DsDaten.Tables[_PersonTreeNodeTypZuKulturStamm];
            }
        }



        #endregion

        
        #region public Methods

        /// <summary>
        /// Loading through IDataLib takes no action; the node types are loaded by the public
        /// overload that takes the tree type key.
        /// </summary>
        void IDataLib.GetDaten(string[] param)
        {
            
        }
        /// <summary>
        /// Worked cases: (true, false, true) returns false at the third value because one value was
        /// already true; (false, false, false) and (false, true, false) return true; a null array
        /// returns false.
        /// </summary>
        private bool genauEinerTrue(params bool[] werte)
        { 
            //checks if at most one of the elements is true 
            bool b = false;
            if (werte == null) return false;
            for (int i = 0; i < werte.Length; i++)
            {
                if (b && werte[i]) return false;
                if (!b && werte[i]) b = true;
            }
            return true;
        }
      
        /// <summary>
        /// The tree type key and the four flags, passed as bit strings, are the query parameters;
        /// the same flags become column defaults, so new rows carry the list kind this load was
        /// made for.
        /// </summary>
        public void GetDaten(Guid fk_PersonTreeTyp, bool isPredecessor, bool isSuccessor, bool isFlatList, bool showDeleted )
        {
            // Clears rows only, but later Refresh calls reuse any tables that still exist. The
            // loaded* lists are reset here, so filtered Refresh calls load the rows again.
            DsDaten.Clear();
            loadedGroups.Clear();
            loadedKDLS.Clear();
            loadedLaender.Clear();
            loadedTiere.Clear();
            loadedKulturen.Clear();
            loadedProdukte.Clear();
            // The asserts run only in debug builds; in a release build an empty key or several
            // true flags go straight into the query.
            Debug.Assert(fk_PersonTreeTyp != Guid.Empty);
            Debug.Assert(genauEinerTrue(isSuccessor, isPredecessor, isFlatList), "Ein Tree Node Typ sollte entweder Successor, Predecessor oder FlatList sein ");
            FK_PersonTreeTyp = fk_PersonTreeTyp;
            DataTable dt = addDsTable(_PersonTreeNodeTyp, new string[] { fk_PersonTreeTyp.ToString(), BoolEx.ToBitStr(isSuccessor), BoolEx.ToBitStr(isPredecessor), BoolEx.ToBitStr(isFlatList), BoolEx.ToBitStr(showDeleted) });
            // Defaults fill every new row, so a row from NewPersontreeNodeTyp gets the tree type,
            // the list kind flags and "---" as its name until these are set.
            dt.Columns["FK_PersonTreeTyp"].DefaultValue = fk_PersonTreeTyp;
            dt.Columns["Bezeichnung"].DefaultValue = "---";
            dt.Columns["isSuccessor"].DefaultValue = isSuccessor;
            dt.Columns["isPredecessor"].DefaultValue = isPredecessor;
            dt.Columns["isFlatList"].DefaultValue = isFlatList;
            dt.Columns["FilterGroups"].DefaultValue = false;
            dt.Columns["Ebene"].DefaultValue = false;
            dt.Columns["Sort"].DefaultValue = false;
            dt.Columns["FilterGroups"].DefaultValue = false;
            dt.Columns["FilterKDL"].DefaultValue = false;
            dt.Columns["FilterLand"].DefaultValue = false;
            dt.Columns["FilterTierstamm"].DefaultValue = false;
            dt.Columns["MonitoringAllTierstamm"].DefaultValue = false;
            dt.Columns["DisplayDetailsAllTierstamm"].DefaultValue = false;
            dt.Columns["FilterKulturstamm"].DefaultValue = false;
            dt.Columns["MonitoringAllKulturstamm"].DefaultValue = false;
            dt.Columns["DisplayDetailsAllKulturstamm"].DefaultValue = false;
            dt.Columns["FilterProduktstamm"].DefaultValue = false;
            dt.Columns["MonitoringAllProduktstamm"].DefaultValue = false;
            dt.Columns["DisplayDetailsAllProduktstamm"].DefaultValue = false;


            RegisterAutoSetPK(dt);
            // The three link tables are loaded with filtering off, so they exist for Update and
            // addPersonTreeNodeTypZuGruppe while their views show no rows.
            RefreshPersonTreeNodeTypZuGruppe(false);
            RefreshPersonTreeNodeTypZuKDL(false);
            RefreshPersonTreeNodeTypZuLand(false);
        }
       
        /// <summary>
        /// Example: filterGroups true on an active node whose key is not in loadedGroups fetches
        /// its rows and shows those with Aktiv = 1; filterGroups false shows nothing through "0 =
        /// 1" but keeps the loaded rows for saving.
        /// </summary>
        public void RefreshPersonTreeNodeTypZuGruppe(bool filterGroups)
        {
            Guid pk = PK_PersonTreeNodeTyp;
            Guid pkNodeTyp = FK_PersonTreeTyp;
            // When the selected key equals the tree type key, Guid.Empty is used as the node key,
            // so the links kept for the tree type as a whole are addressed.
            if (pk == pkNodeTyp) pk = Guid.Empty;

            DataTable dt = DtPersonTreeNodeTypZuGruppe;
            string filter = String.Format("Aktiv = 1 and FK_PersonTreeNodeTyp = '{0}' and  FK_PersonTreeTyp = '{1}'", pk, pkNodeTyp);
            bool useFilter = filterGroups && Aktiv;
            
            // The table is fetched when it is missing, or when filtering is wanted for a key not
            // fetched before; a key already in loadedGroups reuses the rows in memory.
            if (dt == null || (useFilter && !loadedGroups.Contains(pk)))
            {
                dt = addDsTable(_PersonTreeNodeTypZuGruppe, _PersonTreeNodeTypZuGruppe, true, true, new string[] {pk.ToString(), pkNodeTyp.ToString() });
                loadedGroups.Add(pk);
            }
            if (!useFilter)
            {
                filter = "0 = 1";
            }
            // Set on every call, so rows added afterwards, as by addPersonTreeNodeTypZuGruppe,
            // belong to the current node and tree type and start active, included and not
            // excluded.
            dt.Columns["FK_PersonTreeNodeTyp"].DefaultValue = pk;
            dt.Columns["FK_PersonTreeTyp"].DefaultValue = pkNodeTyp;
            dt.Columns["Aktiv"].DefaultValue = true;
            dt.Columns["Include"].DefaultValue = true;
            dt.Columns["Exclude"].DefaultValue = false;

            // Only the default view changes; rows of other nodes stay in the table and are still
            // saved by Update.
            dt.DefaultView.RowFilter = filter;
        }
        /// <summary>
        /// Searches all rows, active or not, for a link to this group and reactivates the first one
        /// found, so no second row is added for a group already present. A new row takes its keys
        /// and flags from the column defaults, so RefreshPersonTreeNodeTypZuGruppe must have run
        /// for the current node first.
        /// </summary>
        public void addPersonTreeNodeTypZuGruppe(int pk_Gruppe, String gruppe)
        {
            DataTable dt = DtPersonTreeNodeTypZuGruppe;
            Guid pk = PK_PersonTreeNodeTyp;
            if (pk == FK_PersonTreeTyp) pk = Guid.Empty;
            DataRow[] ChildrenRows = dt.Select(String.Format("FK_PersonTreeNodeTyp = '{0}' and  FK_PersonTreeTyp = '{1}' and FK_Gruppe = {2}", pk, FK_PersonTreeTyp,pk_Gruppe));
            if (ChildrenRows.Length > 0)
            {
                ChildrenRows[0]["Aktiv"]=true;
                ChildrenRows[0]["Include"]=true;
                ChildrenRows[0]["Exclude"] = false;

            }
            else
            {
                DataRow newDr = dt.NewRow();
                newDr["FK_Gruppe"] = pk_Gruppe;
                newDr["Gruppe"] = gruppe;
                newDr["PK_PersonTreeNodeTypZuGruppe"] = GuidEx.NewCombGuid();
                dt.Rows.Add(newDr);
            }
        }

        /// <summary>
        /// Works like RefreshPersonTreeNodeTypZuGruppe, but the shown filter has no Aktiv
        /// condition, so inactive KDL links of the node are listed too.
        /// </summary>
        public void RefreshPersonTreeNodeTypZuKDL(bool filterKDL)
        {
            Guid pk = PK_PersonTreeNodeTyp;
            Guid pkNodeTyp = FK_PersonTreeTyp;
            if (pk == pkNodeTyp) pk = Guid.Empty;
            DataTable dt = DtPersonTreeNodeTypZuKDL;
            string filter = String.Format("FK_PersonTreeNodeTyp = '{0}' and  FK_PersonTreeTyp = '{1}'", pk, pkNodeTyp);
            bool useFilter = filterKDL && Aktiv;
            if (dt == null || (useFilter && !loadedKDLS.Contains(pk)))
            {
                dt = addDsTable(_PersonTreeNodeTypZuKDL, _PersonTreeNodeTypZuKDL, true, true, new string[] {pk.ToString(), pkNodeTyp.ToString() });
                loadedKDLS.Add(pk);
            }
            if (!useFilter)
            {
                filter = "0 = 1";
            }
            dt.Columns["FK_PersonTreeNodeTyp"].DefaultValue = pk;
            dt.Columns["FK_PersonTreeTyp"].DefaultValue = pkNodeTyp;
            dt.Columns["Aktiv"].DefaultValue = true;
            dt.Columns["Include"].DefaultValue = true;
            dt.Columns["Exclude"].DefaultValue = false;
           dt.DefaultView.RowFilter = filter;
        }

        /// <summary>
        /// Same steps as RefreshPersonTreeNodeTypZuKDL, tracking fetched keys in loadedLaender.
        /// </summary>
        public void RefreshPersonTreeNodeTypZuLand(bool filterLand)
        {
            Guid pk = PK_PersonTreeNodeTyp;
            Guid pkNodeTyp = FK_PersonTreeTyp;
            if (pk == pkNodeTyp) pk = Guid.Empty;
            DataTable dt = DtPersonTreeNodeTypZuLand;
            string filter = String.Format("FK_PersonTreeNodeTyp = '{0}' and  FK_PersonTreeTyp = '{1}'", pk, pkNodeTyp);
            bool useFilter = filterLand && Aktiv;
            if (dt == null || (useFilter && !loadedLaender.Contains(pk)))
            {
                dt = addDsTable(_PersonTreeNodeTypZuLand, _PersonTreeNodeTypZuLand, true, true, new string[] { pk.ToString(), pkNodeTyp.ToString() });
                loadedLaender.Add(pk);
            }
            if (!useFilter)
            {
                filter = "0 = 1";
            }
            dt.Columns["FK_PersonTreeNodeTyp"].DefaultValue = pk;
            dt.Columns["FK_PersonTreeTyp"].DefaultValue = pkNodeTyp;
            dt.Columns["Aktiv"].DefaultValue = true;
            dt.Columns["Include"].DefaultValue = true;
            dt.Columns["Exclude"].DefaultValue = false;
            dt.DefaultView.RowFilter = filter;
        }

        /// <summary>
        /// The table is loaded when missing, or when filtering an active node whose key is not in
        /// loadedTiere; setEntriesVisible then applies the flags and the view filter on every call.
        /// </summary>
        public void RefreshTiere(bool filterTierstamm, bool monitoringAllTierstamm, bool displayDetailsAllTierstamm)
        {
            Guid pk = PK_PersonTreeNodeTyp;
            Guid pkNodeTyp = FK_PersonTreeTyp;
            if (pk == pkNodeTyp) pk = Guid.Empty;
            DataTable dt = DtTierstamm;
            if (dt == null || (filterTierstamm && Aktiv && !loadedTiere.Contains(pk)))
            {
                // Before the reload, each level table is merged back into the root table, with
                // Merge matching rows by primary key, so rows and edits held in the level tables
                // are carried into the root.
                if (dt != null)
                {
                    foreach (DataTable dtChild in GetEbenenChildTable(dt, 1))
                    {
                        dt.Merge(dtChild);
                    }
                }
                dt = addDsTable(_PersonTreeNodeTypZuTierstamm, _PersonTreeNodeTypZuTierstamm, true, true, new string[] {pk.ToString(), pkNodeTyp.ToString() });
                loadedTiere.Add(pk);
                // Splits the newly loaded rows by Ebene into the level tables; the returned list
                // is not needed because the call itself builds them.
                CreateTreeMitEbenen(dt, "FK_PersonTreeNodeTypZuTierstammVorgaenger", "PK_PersonTreeNodeTypZuTierstamm");


            }
            setEntriesVisible(filterTierstamm, monitoringAllTierstamm, displayDetailsAllTierstamm, "PK_PersonTreeNodeTypZuTierstamm",
                "FK_PersonTreeNodeTypZuTierstammVorgaenger", dt);
        }

        /// <summary>
        /// Same steps as RefreshTiere for the Kulturstamm links, tracking fetched keys in
        /// loadedKulturen.
        /// </summary>
        public void RefreshKulturen(bool filterKulturstamm, bool monitoringAllKulturstamm, bool displayDetailsAllKulturstamm)
        {
            Guid pk = PK_PersonTreeNodeTyp;
            Guid pkNodeTyp = FK_PersonTreeTyp;
            if (pk == pkNodeTyp) pk = Guid.Empty;
            DataTable dt = DtKulturstamm;
            if (dt == null || (filterKulturstamm && Aktiv && !loadedKulturen.Contains(pk)))
            {
                if (dt != null)
                {
                    foreach (DataTable dtChild in GetEbenenChildTable(dt, 1))
                    {
                        dt.Merge(dtChild);
                    }
                }
                dt = addDsTable(_PersonTreeNodeTypZuKulturStamm, _PersonTreeNodeTypZuKulturStamm, true, true, new string[] {pk.ToString(), pkNodeTyp.ToString() });
                loadedKulturen.Add(pk);
                CreateTreeMitEbenen(dt, "FK_PersonTreeNodeTypZuKulturStammVorgaenger", "PK_PersonTreeNodeTypZuKulturStamm");


            }
            setEntriesVisible(filterKulturstamm, monitoringAllKulturstamm, displayDetailsAllKulturstamm, "PK_PersonTreeNodeTypZuKulturStamm",
                "FK_PersonTreeNodeTypZuKulturStammVorgaenger", dt);
        }

        /// <summary>
        /// Same steps as RefreshTiere for the Produktstamm links, tracking fetched keys in
        /// loadedProdukte.
        /// </summary>
        public void RefreshProdukte(bool filterProduktstamm, bool monitoringAllProduktstamm, bool displayDetailsAllProduktstamm)
        {
            Guid pk = PK_PersonTreeNodeTyp;
            Guid pkNodeTyp = FK_PersonTreeTyp;
            if (pk == pkNodeTyp) pk = Guid.Empty;
            DataTable dt = DtProduktStamm;
            if (dt == null || (filterProduktstamm && Aktiv && !loadedProdukte.Contains(pk)))
            {
                if (dt != null)
                {
                    foreach (DataTable dtChild in GetEbenenChildTable(dt, 1))
                    {
                        dt.Merge(dtChild);
                    }
                }
                dt = addDsTable(_PersonTreeNodeTypZuProduktstamm, _PersonTreeNodeTypZuProduktstamm, true, true, new string[] {pk.ToString(), pkNodeTyp.ToString() });
                loadedProdukte.Add(pk);
                CreateTreeMitEbenen(dt, "FK_PersonTreeNodeTypZuProduktstammVorgaenger", "PK_PersonTreeNodeTypZuProduktstamm");
               
            }
            setEntriesVisible(filterProduktstamm, monitoringAllProduktstamm, displayDetailsAllProduktstamm, "PK_PersonTreeNodeTypZuProduktstamm",
                "FK_PersonTreeNodeTypZuProduktstammVorgaenger", dt);
        }

        /// <summary>
        /// Sets the key read by CurrentPersonTreeNodeTyp, Aktiv and every Refresh method, so call
        /// it before them; GetDaten must have run, since the node type table is used without a null
        /// check.
        /// </summary>
        public void SetToPersonTreeNodeType(Guid pk_PersonTreeNodeTyp)
        {
            DataTable dt = DtPersonTreeNodeTyp;
            PK_PersonTreeNodeTyp = pk_PersonTreeNodeTyp;
            dt.DefaultView.RowFilter = String.Format("{0} = '{1}'", _PK_PersonTreeNodeTyp, pk_PersonTreeNodeTyp);
        }


        #endregion

        #region privat Methods
        /// <summary>
        /// Passes the flags and the level tables to UpdateChilds, then shows only the top-level
        /// rows (Ebene = 0) of the current node when the filter is used; deeper rows are reached
        /// through the level tables and their relations.
        /// </summary>
        void setEntriesVisible(bool verwenden,bool monitoringAll, bool displayAll, String pk_name, String vorgaenger , DataTable dt  )
        {
            IEnumerable<DataTable> childTables = GetEbenenChildTable(dt, 1);
            CertMonitorZuCMFilterTyp.UpdateChilds(monitoringAll, displayAll, pk_name, vorgaenger, dt, childTables); 
                
            //Set default value to refer to the complete table, if no Tree Node type is given
            Guid pk = PK_PersonTreeNodeTyp;
            Guid pkNodeTyp = FK_PersonTreeTyp;
            if (pk == pkNodeTyp) pk = Guid.Empty;
            if (verwenden)
                dt.DefaultView.RowFilter = String.Format("Ebene = 0 and FK_PersonTreeNodeTyp = '{0}' and  FK_PersonTreeTyp = '{1}'", pk, pkNodeTyp);
            else
                dt.DefaultView.RowFilter = "0 = 1";
        }

        #region Hierarchische Darstellung
        /// <summary>
        /// Yields the tables named root name plus 1, 2, 3 and so on, up to the first missing
        /// number; with "PersonTreeNodeTypZuTierstamm1" and "PersonTreeNodeTypZuTierstamm2" present
        /// and the third missing, it yields two tables. Tables are looked up only while the caller
        /// enumerates.
        /// </summary>
        protected IEnumerable<DataTable> GetEbenenChildTable(DataTable dtRoot,int ebene)
        {
            String tn = String.Format("{0}{1}", dtRoot.TableName, ebene);
            DataTable dt = DsDaten.Tables[tn];
            if (dt != null)
            {
                yield return dt;
                foreach (DataTable dtchild in GetEbenenChildTable(dtRoot, ebene + 1))
                {
                    yield return dtchild;
                }
            }
        }
        /// <summary>
        /// Copying into a List enumerates CreateEbeneChildTable at once; being an iterator, it
        /// would build no level table without that.
        /// </summary>
        protected IEnumerable<DataTable> CreateTreeMitEbenen(DataTable dtRoot,String fk_VorgaengerColName,String pkColName)
        {
            string dtRootName = dtRoot.TableName;
            // Rows from an earlier build are removed first, so they are not imported into the
            // level tables a second time.
            ClearEbenendChildTable(dtRootName, 1);
            dtRoot.DefaultView.RowFilter = string.Format("Ebene = 0");
            List<DataTable> res = new List<DataTable>(CreateEbeneChildTable(dtRoot, dtRoot, 1, fk_VorgaengerColName, pkColName));
            return res;
        }
        /// <summary>
        /// Removes the relations first, then clears the deeper levels, then this level's rows; with
        /// the relations gone, CreateEbeneChildTable adds a fresh one, since it adds a relation
        /// only to a table that has none.
        /// </summary>
        private void ClearEbenendChildTable(string tableName, int ebene)
        {
            String tn = String.Format("{0}{1}", tableName, ebene);
            DataTable dt = DsDaten.Tables[tn];
            if (dt != null)
            {
                dt.ChildRelations.Clear();
                ClearEbenendChildTable(tableName, ebene + 1);
                dt.Clear();
            }
        }
        /// <summary>
        /// Creates a missing level table by cloning the root's schema and recurses one level
        /// deeper, stopping at the first level with no rows: root rows at Ebene 0, 1, 1 and 2 give
        /// level 1 two rows and level 2 one row, and no level 3 table.
        /// </summary>
        private IEnumerable<DataTable> CreateEbeneChildTable(DataTable dtRoot, DataTable dtVorgaenger, int ebene, String fk_VorgaengerColName, String pkColName)
        {

            String tn = String.Format("{0}{1}", dtRoot.TableName, ebene);
            String filter = String.Format("Ebene = {0}", ebene);
            // The root still holds every row and only its default view is filtered, so Select sees
            // all levels.
            DataRow[] rows = dtRoot.Select(filter);
            if (rows.Length > 0)
            {
                DataTable dt = DsDaten.Tables[tn];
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

                // Imported rows keep their row state; AcceptChanges marks them unchanged, so
                // saving a level table after a rebuild writes only later edits.
                dt.AcceptChanges();
                // Links the previous level's key column to this level's parent-key column, named
                // after the previous table plus "Rel"; added only when that table has no child
                // relation, as after ClearEbenendChildTable.
                if (dtVorgaenger.ChildRelations.Count == 0) dtVorgaenger.ChildRelations.Add(
                        new DataRelation(dtVorgaenger.TableName + "Rel",
                            dtVorgaenger.Columns[pkColName],
                            dt.Columns[fk_VorgaengerColName]));

                yield return dt;
                foreach (DataTable dtchild in CreateEbeneChildTable(dtRoot, dt, ebene + 1, fk_VorgaengerColName, pkColName))
                {
                    yield return dtchild;
                }
            }
        }
        #endregion

        /// <summary>
        /// Saves the node types, then each loaded link table, then each stamm root with its level
        /// tables, all in one transaction; any exception rolls it back and is rethrown. The node
        /// type table is saved without a null check, so GetDaten must have run.
        /// </summary>
        public void Update()
        {
            // All data access objects are obtained before the transaction starts.
            IDataAccessObject daoPersonTreeNodeTyp = getDataAccessObject(_PersonTreeNodeTyp, true);
            IDataAccessObject daoGruppenZuPersonTree = getDataAccessObject(_PersonTreeNodeTypZuGruppe, true);
            IDataAccessObject daoKDLZuPersonTree = getDataAccessObject(_PersonTreeNodeTypZuKDL, true);
            IDataAccessObject daoLandZuPersonTree = getDataAccessObject(_PersonTreeNodeTypZuLand, true);
            IDataAccessObject daoTierZuPersonTree = getDataAccessObject(_PersonTreeNodeTypZuTierstamm, true);
            IDataAccessObject daoKulturZuPersonTree = getDataAccessObject(_PersonTreeNodeTypZuKulturStamm, true);
            IDataAccessObject daoProduktZuPersonTree = getDataAccessObject(_PersonTreeNodeTypZuProduktstamm, true);
            try
            {
                BeginnTran();
                daoPersonTreeNodeTyp.Update(DtPersonTreeNodeTyp);
                if (DtPersonTreeNodeTypZuGruppe != null) {daoGruppenZuPersonTree.Update(DtPersonTreeNodeTypZuGruppe);} 
                if (DtPersonTreeNodeTypZuKDL != null) daoKDLZuPersonTree.Update(DtPersonTreeNodeTypZuKDL);
                if (DtPersonTreeNodeTypZuLand != null) daoLandZuPersonTree.Update(DtPersonTreeNodeTypZuLand);
                if (DtTierstamm != null)
                {
                    daoTierZuPersonTree.Update(DtTierstamm);
                    foreach (DataTable dt in GetEbenenChildTable(DtTierstamm, 1))
                    {
                        daoTierZuPersonTree.Update(dt); 
                    }
                }
                if (DtKulturstamm != null)
                {
                    daoKulturZuPersonTree.Update(DtKulturstamm);
                    foreach (DataTable dt in GetEbenenChildTable(DtKulturstamm, 1))
                    {
                        daoKulturZuPersonTree.Update(dt);
                    }
                }
                if (DtProduktStamm != null)
                {
                    daoProduktZuPersonTree.Update(DtProduktStamm);
                    foreach (DataTable dt in GetEbenenChildTable(DtProduktStamm, 1))
                    {
                        daoProduktZuPersonTree.Update(dt);
                    }
                }
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
        /// <summary>
        /// Generates a new Line for a PersonTreeNodeTyp
        /// </summary>
        /// <param name="fk_Vorgaenger">the Fk of the Owner</param>
        /// <param name="ebene">deep of the child</param>
        /// <returns>Gibt die neu eingefügte Zeile zurück</returns>
        public DataRow NewPersontreeNodeTyp(Guid fk_Vorgaenger,int ebene)
        {
            // Gives null when the node types are not loaded or no parent is given. Sort is the
            // count of existing children and the name adds that count plus one: a parent named "2"
            // with two children gives Sort 2 and Bezeichnung "2.3"; other columns take the
            // GetDaten defaults.
            DataTable dtBerichtHeftVonSonstigenMonitorings = DtPersonTreeNodeTyp;
            DataRow res = null;
            if (dtBerichtHeftVonSonstigenMonitorings != null&&fk_Vorgaenger!=Guid.Empty)
            {
                res = dtBerichtHeftVonSonstigenMonitorings.NewRow();
                res[_PK_PersonTreeNodeTyp] = Core.GuidEx.NewCombGuid();
                DataRow [] SortRows= dtBerichtHeftVonSonstigenMonitorings.Select(String.Format("{0} = '{1}'", _FK_Vorgaenger, fk_Vorgaenger));
                res["Ebene"] = ebene;
                res["Sort"] = SortRows.Length;
                res["Bezeichnung"] = buildBez(dtBerichtHeftVonSonstigenMonitorings, fk_Vorgaenger, SortRows.Length + 1);
                res[_FK_Vorgaenger] = fk_Vorgaenger;
                dtBerichtHeftVonSonstigenMonitorings.Rows.Add(res);
            }
            return res;
        }
        /// <summary>
        /// When the parent row is not in the table, only the number is returned, for example "3".
        /// </summary>
        private String buildBez(DataTable dt,Guid fk_Vorgaenger, int sort)
        {
            DataRow row=dt.Rows.Find(fk_Vorgaenger);
            StringBuilder sb = new StringBuilder();
            if (row != null)
            {
                sb.Append(row["Bezeichnung"]);
                sb.Append('.');
            }
            sb.Append(sort);
            return sb.ToString();
        }
        /// <summary>
        /// Marks the specific DataRow as deleted
        /// </summary>
        /// <param name="pk">Der Knotentyp, der gelöscht werden soll</param>
        public DataRow DeletetePersonTreeNodeType(Guid pk)
        {
            // The row stays in the table with Del set to 1, so Aktiv turns false and Update writes
            // the change; gives null for an empty key, a missing table or an unknown row.
            DataTable dt = DtPersonTreeNodeTyp;
            DataRow res = null;
            if (dt!=null&&pk!=Guid.Empty)
            {
                res = dt.Rows.Find(pk);
                if (res != null)
                {
                    res["Del"]=1;
                }
            }
            
            return res;
        }

        /// <summary>
        /// regenerate the specific datarow
        /// </summary>
        /// <param name="pk"></param>
        /// <returns>Der Knotentyp, der wiederhergestellt wurde</returns>
        public DataRow RestoreTreeNodeType(Guid pk)
        {
            // Sets Del back to 0, undoing DeletetePersonTreeNodeType, with the same null results.
            DataTable dt = DtPersonTreeNodeTyp;
            DataRow res = null;
            if (dt != null && pk != Guid.Empty)
            {
                res = dt.Rows.Find(pk);
                if (res != null)
                {
                    res["Del"]=0;
                }
            }
            return res;
        }
        #endregion
    }

}
