/*
 * Turns a flat rating table, in which each row carries a level number (Ebene) and a link to its
 * predecessor rating, into one table per level in the shared DataSet. The level tables are chained
 * by DataRelations so the ratings form a tree. GetDaten and FilterDaten first empty level tables
 * built earlier, then build an optional filter that hides declination and stage rows. The web
 * variant only sets the root table's view filter, while the other variant rebuilds the level
 * tables. Level tables are named after the root table plus the level number, starting at 2, so a
 * root named R gives R2, R3 and so on.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace ValnoVio.Shared.Checkliste
{
    public class IFSRatingSuche
    {
        public DataSet DsDaten { get; private set; }
        public DataTable DtIFS_RatingSuche { get; private set; }
        public bool IsWebApp { get; private set; }

        public IFSRatingSuche(DataSet dsDaten, DataTable dt, bool IsWebApp)
        {
            DsDaten = dsDaten;
            DtIFS_RatingSuche = dt;
            this.IsWebApp = IsWebApp;
        }

        public void GetDaten(bool hideDeclination, bool hideStage)
        {
            if (DtIFS_RatingSuche != null)
            {
                // löschen falls schon vorhanden
                this.ClearEbenendChildTable(DtIFS_RatingSuche.TableName, 2);
            }

            DataTable dtIFS_Rating = this.DtIFS_RatingSuche;
            string filterEx = string.Empty;
            // hideDeclination wins over hideStage. With both false the filter is empty and only
            // the level condition applies.
            if (hideDeclination)
            {
                filterEx = "isDeclination = 0 and isStage = 0";
            }
            else if (hideStage)
            {
                filterEx = "isStage = 0";
            }
            if (!IsWebApp)
            {
                List<DataTable> l = new List<DataTable>();
                // CreateTree returns a lazy sequence. AddRange enumerates it, and that is what
                // actually builds the level tables.
                l.AddRange(this.CreateTree(dtIFS_Rating, "FK_IFS_RatingPrev", "PK_IFS_Rating", filterEx)); // auch holt isStage = 1
            }
            else
            {
                dtIFS_Rating.DefaultView.RowFilter = filterEx;
            }

            // Marks every row of the root table unchanged once the view or level tables are set
            // up.
            DtIFS_RatingSuche.AcceptChanges();
        }

        public void FilterDaten(bool hideDeclination, bool hideStage)
        {
            if (DtIFS_RatingSuche != null)
            {
                // löschen falls schon vorhanden
                this.ClearEbenendChildTable(DtIFS_RatingSuche.TableName, 2);
            }


            string filterEx = string.Empty;
            if (hideDeclination)
            {
                filterEx = "isDeclination = 0 and isStage = 0";
            }
            else if (hideStage)
            {
                filterEx = "isStage = 0";
            }
            if (this.IsWebApp)
            {
                DtIFS_RatingSuche.DefaultView.RowFilter = filterEx;
            }
            else
            {
                // The foreach drives the lazy builder and accepts the imported rows of each level
                // table as it is produced.
                IEnumerable<DataTable> l = CreateTree(DtIFS_RatingSuche, "FK_IFS_RatingPrev", "PK_IFS_Rating", filterEx);
                foreach (DataTable eb in l)
                {
                    eb.AcceptChanges();
                }
            }
        }

        
        protected IEnumerable<DataTable> CreateTree(DataTable dtIFS_Rating, string fk_VorgaengerColName, string pkColName, string filterEx)
        {
            // This sets only the root's default view. DataTable.Select, which the level builder
            // uses, reads rows independently of this view filter.
            string filter = "isStore = 1";
            dtIFS_Rating.DefaultView.RowFilter = filter;

            return new List<DataTable>(this.CreateEbeneChildTable(dtIFS_Rating, dtIFS_Rating, 2, fk_VorgaengerColName, pkColName, filterEx));
        }

        /// <summary>
        /// Iterator: it collects the rows of the given level that match filterEx and imports them
        /// into the level table, created from the root's schema if the DataSet lacks it. It then
        /// relates the predecessor's key column to the level's predecessor column, yields the table
        /// and recurses one level down. It stops at the first level with no matching rows, so a gap
        /// in levels ends the tree.
        /// </summary>
        private IEnumerable<DataTable> CreateEbeneChildTable(DataTable dtRoot, DataTable dtVorgaenger, int ebene, string fk_VorgaengerColName, string pkColName, string filterEx)
        {
            string dataTableName = string.Format("{0}{1}", dtRoot.TableName, ebene);
            string filter = string.Format("Ebene = {0}", ebene);
            if (!string.IsNullOrEmpty(filterEx))
            {
                // Example: level 3 with stage rows hidden gives the filter Ebene = 3 and (isStage
                // = 0).
                filter = string.Format("{0} and ({1})", filter, filterEx);
            }

            DataRow[] drs = dtRoot.Select(filter);
            if (drs.Length > 0)
            {
                DataTable dt = this.DsDaten.Tables[dataTableName];
                if (dt == null)
                {
                    dt = dtRoot.Clone();
                    dt.TableName = dataTableName;

                    if (this.DsDaten.Tables.Contains(dt.TableName))
                    {
                        DataTable dtErsetzen = this.DsDaten.Tables[dt.TableName];
                        dtErsetzen.Clear();
                        dtErsetzen.Merge(dt);

                        dt = dtErsetzen;
                    }
                    else
                    {
                        // neu erzeugt, also hinzufügen
                        this.DsDaten.Tables.Add(dt);
                    }
                }
                // Zeilen rein
                for (int i = 0; i < drs.Length; i++)
                {
                    dt.ImportRow(drs[i]);
                }

                // -- daten rein
                if (dtVorgaenger.ChildRelations.Count == 0)
                {
                    // A relation is added only when the predecessor has none. Clearing starts at
                    // level 2, so the root's relation from an earlier build stays and is reused.
                    dtVorgaenger.ChildRelations.Add(
                        new DataRelation(dtVorgaenger.TableName + "Rel",
                                         dtVorgaenger.Columns[pkColName],
                                         dt.Columns[fk_VorgaengerColName]));
                }

                yield return dt;

                // rekursiver Aufruf spart diesen Teil
                foreach (DataTable dtChild in this.CreateEbeneChildTable(dtRoot, dt, ebene + 1, fk_VorgaengerColName, pkColName, filterEx))
                {
                    yield return dtChild;
                }
            }
        }

        /// <summary>
        /// Walks down from the given level until a level table is missing. Each table's child
        /// relations are dropped before the deeper levels are emptied, and this level's rows are
        /// cleared last. The tables themselves stay in the DataSet for reuse.
        /// </summary>
        private void ClearEbenendChildTable(string tableName, int ebene)
        {
            string dataTableName = string.Format("{0}{1}", tableName, ebene);
            DataTable dt = this.DsDaten.Tables[dataTableName];
            if (dt != null)
            {
                dt.ChildRelations.Clear();
                // rekursiver Aufruf spart diesen Teil
                this.ClearEbenendChildTable(tableName, ebene + 1);
                dt.Clear();
            }
        }
    }
}
