using Midetec.Core.Data;
using IBusinessLayerBase;
using System;
using System.Data;
using System.ComponentModel;
using Midetec.Core;

namespace WebApp.ControlModel
{
    /// <summary>
    /// BaumStrategie zum aufbauen des ASP 2.0 Trees
    /// </summary>
    public abstract class TreeBuildStrategy
    {
        /// <summary>
        /// Returns true when the table can be built into a tree with the current settings; the
        /// derived classes also add missing columns and store the settings here.
        /// </summary>
        public abstract bool CheckValid(DataTable dtSource);
        protected abstract bool doBuildTree(DataTable dtSource, GridModel parent);

        /// <summary>
        /// These defaults only name columns; none of them is checked until initTreeBuildStrategy
        /// runs.
        /// </summary>
        protected TreeBuildStrategy()
        {
            EbeneColName = "Ebene";
            KeyColName = "PK_Tree";
            FK_ParentColName = "FK_Vorgaenger";
            NodeTypeColname = "TreeNodeType";
            WriteEbene = true;
        }

        /// <summary>
        /// Verfahren für Baumstruktur
        /// </summary>
        public TreeBuildStrategyEnum TreeBuildMode { get; set; }

        /// <summary>
        /// Primärschlüssel-Spalte in der DataTable
        /// WICHTIG, HAT KEIN NULLWERT EINTRAG
        /// </summary>
        [DefaultValue("PK_Tree")]
        public string KeyColName { get; set; }

        /// <summary>
        /// Sortierausdruck zur Sortierung
        /// </summary>
        [DefaultValue(null)]
        public string SortExpression { get; set; }

        /// <summary>
        /// Select-Ausdruck zur Selektion des Root-Knotens
        /// </summary>
        [DefaultValue(null)]
        public string RootSelExpression { get; set; }

        /// <summary>
        /// Ebenenspalte in der DataTable
        /// </summary>
        [DefaultValue("Ebene")]
        [Bindable(true)]
        public string EbeneColName { get; set; }

		/// <summary>
		/// Parentspalte in der DataTable (im fall der FK_Parent Strategy)
		/// </summary>
		[DefaultValue("FK_Vorgaenger")]
        public string FK_ParentColName { get; set; }

        /// <summary>
        /// Schreibt Reihung zurück
        /// </summary>
        [DefaultValue(false)]
        public bool WriteReihung { get; set; }

        /// <summary>
        /// Reihungsspalte
        /// </summary>
        [DefaultValue(null)]
        public string ReihungColName { get; set; }

        /// <summary>
        /// Schreibt Ebene zurück
        /// </summary>
        [DefaultValue(true)]
        public bool WriteEbene { get; set; }

        /// <summary>
        /// Schreibt FK Spalte zurück
        /// </summary>
        [DefaultValue(false)]
        public bool WriteFK_Parent { get; set; }

        /// <summary>
        /// Knotentyp-Spalte
        /// 0-> ohne Kinder
        /// 1-> mit Kindern
        /// </summary>
        [DefaultValue("TreeNodeType")]
        public string NodeTypeColname { get; set; }
        #region Protected Methods

        /// <summary>
        /// Intitialisiert eine Tree BuildStratie
        /// </summary>
        /// <param name="dtSourceTable">Tabelle aus der die BaumDaten erzeugt werden sollen</param>
        /// <param name="keyColName">Schlüsselspalte für den Aufbau </param>
        /// <param name="ebeneColName">Ebenenspalte</param>
        /// <param name="sortExpression">Sortierungsausdruck</param>
        /// <param name="rootSelExpression">Selektionsausdruck des Roots</param>
        /// <param name="writeReihung">selbes wie WriteFK_Parent jedoch bezogen auf Reihung</param>
        /// <param name="reihungColName">Name der Reihungsspalte</param>
        /// <returns>true, wenn erfolgreich intialisiert werden können</returns>
        protected bool initTreeBuildStrategy(DataTable dtSourceTable, string keyColName, string ebeneColName, string sortExpression, string rootSelExpression, bool writeReihung, string reihungColName, string nodeTypeColum)
        {
            if (dtSourceTable == null)
            {
                return false;
            }
            if (!dtSourceTable.CheckColumns(keyColName))
            {
                return false;
            }
            //check sort expression
            try
            {
                // Running the select once is the only check of rootSelExpression and
                // sortExpression; a bad expression throws here, which gives false instead of an
                // exception later in the build.
                dtSourceTable.Select(rootSelExpression, sortExpression);
            }
            catch
            {
                //sortexpression error
                return false;
            }
            if (writeReihung && !dtSourceTable.CheckColumns(reihungColName))
            {
                // The order column is added with a start value of 0, so that WriteTreeData has
                // somewhere to write TreeIndex.
                dtSourceTable.AddColumn(reihungColName, 0);
            }
            //Ebenenspalte check
            if (!dtSourceTable.CheckColumns(ebeneColName))
            {
                return false;
            }
            // A missing node type column is added with 0.
            if (!dtSourceTable.CheckColumns(nodeTypeColum))
            {
                dtSourceTable.AddColumn(nodeTypeColum, 0);

            }
            //set assigns
            NodeTypeColname = nodeTypeColum;
            // The properties are assigned only after every check has passed, so a failed init
            // leaves the earlier settings in place.
            EbeneColName = ebeneColName;
            KeyColName = keyColName;
            WriteReihung = writeReihung;
            ReihungColName = reihungColName;
            SortExpression = sortExpression;
            RootSelExpression = rootSelExpression;
            return true;
        }

        /// <summary>
        /// Walks the tree depth first in pre-order and numbers each node that has data from 1
        /// upward. For example, root with no data, then A, A1 and B gives A=1, A1=2 and B=3.
        /// Returns the last index used, so the siblings can carry on from it.
        /// </summary>
        protected int WriteTreeData(IGridTreeNode node, int absoluteIndex)
        {
            if (node.hasData)
            {
                //TreeIndex
                absoluteIndex = absoluteIndex + 1;
                ((GridTreeNode)node).TreeIndex = absoluteIndex;
                var dr = ((GridTreeNode)node).Data;
                // The row state is kept here so that a row that was unchanged before level, parent
                // and order were written back can be marked unchanged again.
                var state = dr.RowState;
                if (WriteEbene)
                {
                    object val = dr[EbeneColName];
                    // The write only happens when the value differs, which keeps untouched rows
                    // from showing a change. The cast assumes the level column holds int values.
                    if (val == null || val == DBNull.Value || (int)val != node.Ebene)
                    {
                        dr[EbeneColName] = node.Ebene;
                    }

                }
                if (WriteFK_Parent)
                {
                    object val = dr[FK_ParentColName];
                    // The cast assumes the parent column holds Guid values.
                    if (val == null || val == DBNull.Value || (Guid)val != node.FK_Parent)
                    {
                        dr[FK_ParentColName] = node.FK_Parent;
                    }
                }
                if (WriteReihung)
                {
                    dr.SetFieldI(ReihungColName, node.TreeIndex);
                }
                dr[NodeTypeColname] = node.hasChildren ? 1 : 0;
                if (state == DataRowState.Unchanged)
                {
                    // AcceptChanges marks the written values as the original ones, so writing tree
                    // data alone never makes an unchanged row count as modified.
                    dr.AcceptChanges();
                }

            }
            // Children are visited even when the node has no data, so a root without a row still
            // numbers its subtree.
            for (int i = 0; i < node.Children.Count; i++)
            {
                absoluteIndex = WriteTreeData(node.Children[i], absoluteIndex);
            }
            return absoluteIndex;
        }

        #endregion

        #region Public
        /// <summary>
        /// The indices start at 0, so the first node with data gets 1.
        /// </summary>
        public bool BuildTree(DataTable dtSource, GridModel parent)
        {
            if (doBuildTree(dtSource, parent))
            {
                WriteTreeData(parent, 0);
                return true;
            }
            else
            {
                return false;
            }
        }


        #endregion
    }
}
