/*
 * Builds a grid tree from a table in which each row names its parent's key. CheckValid first
 * prepares and checks the columns. The top-level rows come from RootSelExpression or, when that is
 * empty, from the rows whose parent column holds the root's key. For each row, a node is created
 * and its children are selected recursively, one DataTable.Select per node, in SortExpression
 * order.
 */
using Midetec.Core.Data;
using System.Data;
using IBusinessLayerBase;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WebApp.ControlModel
{
    /// <summary>
    /// FK_Parent Verfahren für das Baumsteuerelement
    /// </summary>
    public class TreeVorgaengerBuildStrategy :
        TreeBuildStrategy
    {
        public TreeVorgaengerBuildStrategy()
        {
            // Unlike the ordering strategy, WriteFK_Parent keeps its base default of false here.
            TreeBuildMode = TreeBuildStrategyEnum.MitFKParent;
        }

        public override bool CheckValid(DataTable dtSource)
        {
            // Runs on every build with the current property values, so changes to column names
            // take effect on the next build.
            return InitVorgaengerStrategy(dtSource
                , KeyColName, FK_ParentColName, EbeneColName, WriteEbene, SortExpression, RootSelExpression, WriteReihung, ReihungColName, NodeTypeColname);
        }

        protected override bool doBuildTree(DataTable dtSource, GridModel root)
        {
            if (CheckValid(dtSource))
            {
                // The top-level sequence is lazy: no root rows are selected until it is
                // enumerated. Each yielded node already has its whole subtree, because SetChildren
                // copies the child sequence.
                var den = buildTreeVonVorgaengerRoot(dtSource, root);
                root.SetTreeChildNodes(den);
                return true;
            }
            else
            {
                return false;
            }
        }

        #region Public Methods

        /// <summary>
        /// Intitialisiert die Vorgaengerstrategie
        /// </summary>
        /// <param name="dtSourceTable">Tabelle aus der die Baumdaten gebuildet werden sollen</param>
        /// <param name="keyColName">Schlüsselspalte</param>
        /// <param name="fk_ParentColName">FK_Parent (Vorgänger) Schlüsselspalte</param>
        /// <param name="ebeneColName">Ebenenspalte (wenn writeEbene == true)</param>
        /// <param name="writeEbene">sagt ob Ebenne zurückgeschrieben werden soll</param>
        /// <param name="sortExpression">Sortierausdruck für ein DataTable.Select</param>
        /// <param name="rootSelExpression">Selektionsausdruck für ein DataTable.Select zur Selektion des Root-Daten</param>
        /// <param name="writeReihung">sagt ob die Reihungsspalte (reihungColName) zurückgeschrieben werden soll</param>
        /// <param name="reihungColName">Reihungsspalte (wenn writeReihung == true)</param>
        /// <returns>true wenn die Datensätze übereinstimmen und erfolgreich intialisiert werden können</returns>
        public bool InitVorgaengerStrategy(DataTable dtSourceTable, string keyColName, string fk_ParentColName,
            string ebeneColName, bool writeEbene, string sortExpression, string rootSelExpression, bool writeReihung, string reihungColName, string nodeTypeColname)
        {
            //create column ebene if needed.
            if (writeEbene && dtSourceTable != null && !dtSourceTable.CheckColumns(ebeneColName))
            {
                // The level column is added, filled with 0, before the base check, because the
                // base check fails when that column is missing. With writeEbene false, a table
                // without the column is rejected.
                dtSourceTable.AddColumn(ebeneColName, 0);
            }
            if (!initTreeBuildStrategy(dtSourceTable, keyColName, ebeneColName, sortExpression, rootSelExpression, writeReihung, reihungColName, nodeTypeColname))
            {
                return false;
            }
            //fk_parent check
            if (!dtSourceTable.CheckColumns(fk_ParentColName))
            {
                return false;
            }
            // These are assigned only after every check has passed, so a failed check leaves them
            // as they were.
            WriteEbene = writeEbene;
            EbeneColName = ebeneColName;
            FK_ParentColName = fk_ParentColName;
            KeyColName = keyColName;

            return true;
        }
        #endregion

        private IEnumerable<IGridTreeNode> buildTreeVonVorgaengerRoot(DataTable dt, IGridTreeNode parent)
        {
            DataRow[] rows;
            if (!string.IsNullOrWhiteSpace(RootSelExpression))
            {
                rows = dt.Select(RootSelExpression, SortExpression);
            }
            else
            {
                // With the default column name, the filter reads FK_Vorgaenger = 'k', where k is
                // the root key in string form.
                rows = dt.Select(string.Format("{0} = '{1}'", FK_ParentColName, parent.PK_Tree), SortExpression);
            }
            for (int x = 0; x < rows.Length; x++)
            {
                var dr = rows[x];
                // Field<Guid> throws on a DBNull key, so every selected row needs a key.
                var node = new GridTreeNode(parent, dr, dr.Field<Guid>(KeyColName));
                node.SetChildren(buildTreeVonVorgaenger(dt, node, dr));
                yield return node;
            }
        }
        private IEnumerable<GridTreeNode> buildTreeVonVorgaenger(DataTable dt, IGridTreeNode parent, DataRow currentRow)
        {
            // Each call selects the rows whose parent column matches this node's key, then
            // recurses into each of them. The parent keys must form no cycle, because the
            // recursion has no depth limit.
            DataRow[] rows = dt.Select(string.Format("{0} = '{1}'", FK_ParentColName, parent.PK_Tree), SortExpression);
            for (int x = 0; x < rows.Length; x++)
            {
                var dr = rows[x];
                var node = new GridTreeNode(parent, dr, dr.Field<Guid>(KeyColName));
                node.SetChildren(buildTreeVonVorgaenger(dt, node, rows[x]));
                yield return node;

            }

        }
    }
}
