using Midetec.Core.Data;
using IBusinessLayerBase;
using System;
using System.Linq;
using System.Data;

namespace WebApp.ControlModel
{
    /// <summary>
    /// Reihungsverfahren zum Aufbau des ASP 2.0 Baums
    /// </summary>
    public class TreeReihungBuildStrategy : TreeBuildStrategy
    {
        /// <summary>
        /// The order strategy takes the parent from the row order, so it writes the parent key back
        /// by default.
        /// </summary>
        public TreeReihungBuildStrategy()
            : base()
        {
            WriteFK_Parent = true;
            TreeBuildMode = TreeBuildStrategyEnum.NachReihung;
        }



        public override bool CheckValid(DataTable dtSource)
        {
            // The check also adds missing columns and stores the settings.
            return InitReihungStrategy(dtSource
               , KeyColName, EbeneColName, SortExpression, RootSelExpression, WriteReihung, ReihungColName, WriteFK_Parent, FK_ParentColName, NodeTypeColname);
        }

        protected override bool doBuildTree(DataTable dtSource, GridModel parent)
        {
            if (CheckValid(dtSource))
            {
                buildReihungTree(dtSource, parent);
                return true;
            }
            else
            {
                return false;
            }
        }

        #region Public Methods

        /// <summary>
        /// Intitialisiert die Reihungsstrategie
        /// </summary>
        /// <param name="dtSourceTable">Tabelle aus der die Baumdaten gebuildet werden sollen</param>
        /// <param name="keyColName">Schlüsselspalte</param>
        /// <param name="ebeneColName">Ebenenspalte</param>
        /// <param name="sortExpression">Sortierausdruck für ein DataTable.Select</param>
        /// <param name="rootSelExpression">Selektionsausdruck für ein DataTable.Select zur Selektion des Root-Daten</param>
        /// <param name="writeReihung">sagt ob die Reihungsspalte (reihungColName) zurückgeschrieben werden soll</param>
        /// <param name="reihungColName">Reihungsspalte</param>
        /// <param name="writeFK_Parent">sagt ob die FK_Parent (fk_ParentName) zurückgeschrieben werden soll</param>
        /// <param name="fk_ParentColName">FK_Parent</param>
        /// <returns>true, wenn erfolgreich intialisiert werden konnte</returns>
        public bool InitReihungStrategy(DataTable dtSourceTable, string keyColName, string ebeneColName, string sortExpression,
            string rootSelExpression, bool writeReihung, string reihungColName, bool writeFK_Parent, string fk_ParentColName, string nodeTypeColName)
        {
            if (!initTreeBuildStrategy(dtSourceTable, keyColName,
               ebeneColName, sortExpression, rootSelExpression, writeReihung, reihungColName, nodeTypeColName))
            {
                return false;
            }
            // This tests the stored WriteFK_Parent and not the writeFK_Parent argument, which is
            // only assigned below.
            if (WriteFK_Parent && !dtSourceTable.CheckColumns(fk_ParentColName))
            {
                // A missing parent column is filled with Guid.Empty, so rows at the top level end
                // up with an empty parent key.
                dtSourceTable.AddColumn(fk_ParentColName, Guid.Empty);
            }

            WriteFK_Parent = writeFK_Parent;
            FK_ParentColName = fk_ParentColName;
            return true;
        }
        #endregion
        private void buildReihungTree(DataTable dt, GridModel root)
        {
            // The rows must already be in tree order with a level on each row; without a sort
            // expression they are read in order of the order column.
            DataRow[] rows = dt.Select(string.Empty,
                string.IsNullOrEmpty(SortExpression) ? ReihungColName : SortExpression);
            int Ebene = 0;
            if (rows.Length > 0)
            {
                //set to start ebene of treenode this will not write back to source.
                Ebene = Convert.ToInt32(rows[0][EbeneColName]);
                // The root takes the level of the first row, so the first row becomes a child one
                // level below it. This value is not written back to the table.
                root.setEbene(Ebene);

                IGridTreeNode parent = root;
                for (int i = 0; i < rows.Length; i++)
                {
                    var dr = rows[i];
                    Ebene = Convert.ToInt32(dr[EbeneColName]);
                    // Walks back up until the parent's level is no greater than the row's level,
                    // then appends the row there. For example, levels 1, 2, 2 put the third row
                    // under the first; the parent's level, and not the row's level, sets the level
                    // of the new node.
                    while (parent.Ebene > Ebene && parent.Parent != null)
                    {
                        parent = parent.Parent;
                    }
                    // Append returns the new node, so the next row is first tried as its child.
                    parent = parent.Append(new GridTreeNode(parent, dr, dr.Field<Guid>(KeyColName)));

                }
            }
        }
    }
}
