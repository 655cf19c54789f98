using System;
using System.Data;
using System.Data.Common;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace WebApp.ControlModel
{
    /// <summary>
    /// Tree node over a data row for grids. Children is never null; a leaf has an empty collection.
    /// </summary>
    public interface IGridTreeNode
    {

        #region Properties geerbt von DataTableNode
        /// <summary>
        /// Gibt die übergeordnete Node Instanz zurück
        /// </summary>
        [IgnoreDataMember]
        IGridTreeNode Parent { get; }
        /// <summary>
        /// Gibt eine ReadOnly Collection mit untergeordneten Nodes zurück
        /// <para>Wird keine Instanz gefunden, wird ein leerer Nodes-Array zurückgegeben.</para>
        /// </summary>
        [DataMember]
        ReadOnlyCollection<IGridTreeNode> Children { get; }

        /// <summary>
        /// Gibt den FK des übergeordneten Datensatzes zurück.
        /// </summary>
        [DataMember]
        Guid FK_Parent { get; }
        /// <summary>
        /// Gibt den PK aus dem jeweiligen Datensatz zurück.
        /// </summary>
        [DataMember]
        Guid PK_Tree { get; }
        /// <summary>
        /// Sagt aus ob ein DataRow/DbDataRecord existiert
        /// </summary>
        [IgnoreDataMember]
        bool hasData { get; }
        #endregion
        /// <summary>
        /// Ob es untergeordnete Nodes gibt
        /// </summary>
        bool hasChildren { get; }
        /// <summary>
        /// Wert einer Spalte einer DataTableNode-Instance
        /// <para>Woher der Wert stammt, hängt di der verwendeten Search-Methode ab.</para>
        /// </summary>
        [IgnoreDataMember]
        object this[String index] { get; }

        /// <summary>
        /// Tree calculated depth level
        /// </summary>
        [DataMember]
        int Ebene { get; }

        /// <summary>
        /// Index of node in tree depth first
        /// </summary>
        [IgnoreDataMember]
        int TreeIndex { get; }

        /// <summary>
        /// Adds node as a child of this node.
        /// </summary>
        IGridTreeNode Append(IGridTreeNode node);

    }

    /// <summary>
    /// NoTree skips tree building. The other two pick the ordering used to build the tree.
    /// </summary>
    public enum TreeBuildStrategyEnum
    {
        /// <summary>
        /// No execution
        /// </summary>
        NoTree,
        None = NoTree,
        /// <summary>
        /// build tree order by index column
        /// </summary>
        NachReihung,
        /// <summary>
        /// build tree order by parent column
        /// </summary>
        MitFKParent
    }
}
