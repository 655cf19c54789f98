/*
 * Represents one node of a grid tree: it wraps an optional DataRow, keeps a link to its parent
 * node and owns a private child list. The constructor takes the parent key and the level from the
 * parent. Callers only see the children through a read-only wrapper, which Append and SetChildren
 * replace after each change. The indexer reads and writes columns of the wrapped row and turns
 * DBNull into null and back. For data-contract serialization, keys, level, tree index and children
 * are marked as members, while the row and the parent link are ignored, so serializing a node
 * never walks back up the tree.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;
using System.Collections.ObjectModel;
using IBusinessLayerBase;
using System.Runtime.Serialization.Json;

namespace WebApp.ControlModel
{
    [DataContract()]
    class GridTreeNode : IGridTreeNode
    {
        private List<IGridTreeNode> children;

        #region Constructor

        public GridTreeNode(IGridTreeNode parent, DataRow data, Guid pk_Tree)
        {
            // A node with a null parent keeps FK_Parent at Guid.Empty and Ebene at 0. A child sits
            // one level below its parent, so a parent at level 2 gives a child at level 3.
            this.Parent=parent;
            //Ebene
            if(parent !=null)
            {
                this.FK_Parent = parent.PK_Tree;
                this.Ebene = parent.Ebene +1;
            }

            Data = data;
            this.PK_Tree = pk_Tree;
            children = new List<IGridTreeNode>();
            // Children is a read-only view of the private list, so nodes can only be added through
            // Append or SetChildren.
            this.Children =children.AsReadOnly();
        }
        #endregion
        #region IGridTreeNode Member

        /// <summary>
        /// setzt die child knoten neu
        /// </summary>
        public void SetChildren(IEnumerable<IGridTreeNode> newChildren)
        {
            // The new children are copied before the list is cleared, so a lazy source is read
            // only once.
            List<IGridTreeNode> items = new List<IGridTreeNode>(newChildren);
            children.Clear();
            children.AddRange(items);
            this.Children = children.AsReadOnly();
        }

        /// <summary>
        /// gibt den Schlüssel des Elternknotens zurück
        /// </summary>
       [DataMember()]
        public Guid FK_Parent { get; private set; }
        [DataMember()]

        public Guid PK_Tree { get; private set; }
        /// <summary>
        /// gibt die Datenzeile zurück
        /// </summary>
        [IgnoreDataMember]
        public DataRow Data { get; private set; }


        [IgnoreDataMember]
        public bool hasData { get { return Data != null; } }

        [DataMember()]
        public int TreeIndex { get; set; }

        [IgnoreDataMember]
        public object this[string index]
        {
            get
            {
                // A node without a row reads as null for every column. On a row, an unknown column
                // name makes DataRow throw.
                if (Data != null)
                {
                    object value = Data[index];
                    if (value == DBNull.Value)
                        return null;
                    else
                        return value;
                }
                return null;
            }
            set
            {
                // Writes to a node without a row are dropped. A null value is stored as DBNull, so
                // a read gives null back.
                if (Data != null)
                {
                    if (value == null)
                    {
                        Data[index] = DBNull.Value;
                    }
                    else
                    {
                        Data[index] = value;
                    }
                }
            }
        }
        [DataMember()]
        public int Ebene { get; set; }

        [IgnoreDataMember]
        public IGridTreeNode Parent { get; protected set; }

        /// <summary>
        /// Returns the appended node rather than this one, so a caller can step straight down to
        /// it; the ordering strategy uses this to descend one level.
        /// </summary>
        public IGridTreeNode Append(IGridTreeNode node)
        {
            children.Add(node);
            this.Children =children.AsReadOnly();
            return node;
        }
        [DataMember()]
        public ReadOnlyCollection<IGridTreeNode> Children { get; private set; }
        [DataMember()]
        public bool hasChildren { get { return children.Count > 0; } }
        #endregion
    }
}
