/*
 * Builds and manages a WinForms TreeView for the checklist from a flat DataTable in which each row
 * names its parent through FK_Vorgaenger. FillTree clears the view, adds the root rows under the
 * collective order key, recurses through the children sorted by EintragIndex and restores the
 * earlier selection. CreateNode registers every node in a dictionary for FindNode, colours filter
 * hits and passes each row to CheckNodeAktiv, which greys inactive ones. The expand mode read from
 * the settings in the constructor and SetEinstellung is kept in the expanded and collapseall
 * flags, which ExpandAll applies and can toggle.
 */
using Midetec.Core;
using Midetec.Core.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace ValnoVio.Shared.Checkliste.View
{
    public class ChecklisteTreeView
    {
        /// <summary>
        /// Maps PK_Tree to its node. It is rebuilt on every FillTree, and Add throws if two rows
        /// share a PK_Tree.
        /// </summary>
        private Dictionary<Guid, TreeNode> nodeDictionary = new Dictionary<Guid, TreeNode>();

        private bool collapseall = false;
        /// <summary>
        /// When true, ExpandAll collapses the tree: all of it in collapseall mode, otherwise every
        /// level below the roots' children. When false, ExpandAll expands everything.
        /// </summary>
        public bool expanded { get; private set; }

        public ChecklisteTextInfo TextInfo { get; private set; }
        public string TreCollapseStart { get; private set; }

        public ChecklisteTreeView(IDictionary<string, string> einstellungen)
        {

            // The setting defaults to "expanded" and is lowercased before matching. "collapsed"
            // and "collapseall" set expanded to true; any other value, including "custom", leaves
            // both flags false here.
            TreCollapseStart = ChecklistenDaten.LoadEinstellung("KonZertCheckliste.TreeCollapseStart",
                "expanded", einstellungen).ToLower();

            switch (TreCollapseStart)
            {
                case "collapsed":
                    expanded = true;
                    break;
                case "collapseall":
                    collapseall = true;
                    expanded = true;
                    break;
            }
            TextInfo = ChecklisteTextInfo.GetTexte(einstellungen);
        }

        /// <summary>
        /// wird nur von außen aufgerufen, um die einstellung umzusetzen, falls sie sich geändert hat
        /// </summary>
        public void SetEinstellung(bool einstExpanded)
        {
            // Unlike the constructor, "custom" takes the passed value. Modes other than
            // collapseall do not clear an earlier collapseall.
            switch (TreCollapseStart)
            {
                case "collapsed":
                    expanded = true;
                    break;
                case "custom":
                    expanded = einstExpanded;
                    break;
                case "collapseall":
                    expanded = true;
                    collapseall = true;
                    break;
                case "expanded":
                default:
                    expanded = false;
                    break;
            }
        }

        public string GetNodeToolTipText(DataRow dr)
        {
            // When present, ErfGrad must be a decimal. It is formatted with F2 in the current
            // culture, so 87.5 shows two decimals followed by a percent sign.
            object ierfGrad = dr["ErfGrad"];
            if (ierfGrad != null && ierfGrad != DBNull.Value)
            {
                decimal erfGrad = (decimal)ierfGrad;
                return String.Format("{0} {1} : {2}%", dr["Leitfaden"],
                    dr["Kriterienart"],
                    erfGrad.ToString("F2"));
            }
            else
            {
                return String.Format("{0} {1}", dr["Leitfaden"],
                    dr["Kriterienart"]);
            }
        }

        public TreeNode FindNode(Guid PK_Tree)
        {
            TreeNode retVal = null;
            nodeDictionary.TryGetValue(PK_Tree, out retVal);
            return retVal;
        }

        public void FillTree(
            DataTable dt,
            TreeView tvKontrolleCheckliste_Nav,
            Dictionary<Guid, bool> inaktiveNodes,
            KonZertChecklisteFilterData FilterData,
            Guid PK_KonZertSammelAuftrag)
        {
            string selKey = null;

            // The selection is remembered only while no filter text is set, so it returns when the
            // filter is removed. It is read before the tree is cleared, which drops it.
            if (tvKontrolleCheckliste_Nav.SelectedNode != null && FilterData.FilterText == null)
            {
                selKey = tvKontrolleCheckliste_Nav.SelectedNode.Name;
            }

            inaktiveNodes.Clear();
            tvKontrolleCheckliste_Nav.BeginUpdate();
            tvKontrolleCheckliste_Nav.Nodes.Clear();
            nodeDictionary.Clear();

            if (dt != null && dt.Rows.Count > 0)
            {
                // Root rows are those whose FK_Vorgaenger equals the collective order key, sorted
                // by EintragIndex. The key is inserted into the Select filter as a quoted literal.
                DataRow[] rows = dt.Select(String.Format("FK_Vorgaenger = '{0}'", PK_KonZertSammelAuftrag), "EintragIndex");
                for (int i = 0; i < rows.Length; i++)
                {
                    TreeNode child = CreateNode(tvKontrolleCheckliste_Nav, tvKontrolleCheckliste_Nav.Nodes, Guid.Empty, rows[i], inaktiveNodes);
                    FillTree(rows[i], tvKontrolleCheckliste_Nav, child, dt, inaktiveNodes); 
                }
            }

            // Without filter text, the remembered node is selected again, or the first root if
            // nothing ends up selected. Node names are PK_Tree strings, so the saved name parses
            // back into the dictionary key.
            if (FilterData.FilterText == null)
            {
                //knoten selectieren nachdem filter wegfällt.
                if (selKey != null)
                {
                    TreeNode node = FindNode(new Guid(selKey));
                    if (node != null)
                    {
                        tvKontrolleCheckliste_Nav.SelectedNode = node;
                    }
                }
                if (tvKontrolleCheckliste_Nav.SelectedNode == null && tvKontrolleCheckliste_Nav.Nodes.Count > 0)
                {
                    tvKontrolleCheckliste_Nav.SelectedNode = tvKontrolleCheckliste_Nav.Nodes[0];
                }
            }

            if (tvKontrolleCheckliste_Nav.Nodes.Count > 0)
            {
                // Scrolls the first root into view after the rebuild.
                tvKontrolleCheckliste_Nav.Nodes[0].EnsureVisible();
            }

            tvKontrolleCheckliste_Nav.EndUpdate();
        }

        public void FillTree(
            DataRow row,
            TreeView tvKontrolleCheckliste_Nav,
            TreeNode parent,
            DataTable dt,
            Dictionary<Guid, bool> inaktiveNodes)
        {
            // Children are found through the parent's Name, which CreateNode set to its PK_Tree.
            // Each level runs its own Select over the whole table.
            string key = parent.Name;
            DataRow[] rows = dt.Select(String.Format("FK_Vorgaenger = '{0}'", key), "EintragIndex");
            for (int i = 0; i < rows.Length; i++)
            {
                TreeNode child = CreateNode(tvKontrolleCheckliste_Nav, parent.Nodes, new Guid(key), rows[i], inaktiveNodes);
                FillTree(rows[i], tvKontrolleCheckliste_Nav, child, dt, inaktiveNodes);
            }
        }

        public TreeNode CreateNode(TreeView tvKontrolleCheckliste_Nav, TreeNodeCollection parentNode,
            Guid pk_Parent, DataRow dr, Dictionary<Guid, bool> inaktiveNodes)
        {
            Int32 imageIndex = dr.FieldI<Int32>("ImageIndex", 0);
            String text = dr.FieldI<String>("KontrolleTree_Caption", String.Empty);
            Guid PK_Tree = (Guid)dr["PK_Tree"];
            // FilterMatch is cast directly, so the column must hold an Int32. A value of 1 gives a
            // pale blue background, 2 a pale green one, and any other value none.
            Int32 filterMatch = (Int32)dr["FilterMatch"];

            TreeNode node = parentNode.Add(PK_Tree.ToString(), text, imageIndex, imageIndex);
            node.ToolTipText = GetNodeToolTipText(dr);

            nodeDictionary.Add(PK_Tree, node);
            switch (filterMatch)
            {
                case 1:
                    node.BackColor = System.Drawing.Color.FromArgb(221, 221, 255);
                    break;
                case 2:
                    node.BackColor = System.Drawing.Color.FromArgb(158, 255, 158);
                    break;
            }

            CheckNodeAktiv(tvKontrolleCheckliste_Nav, dr, PK_Tree, node, inaktiveNodes);

            return node;
        }

        /// <summary>
        /// Returns true only when the node's entry in inaktiveNodes changed. An inactive row that
        /// is already listed, or an active row that is not listed, changes nothing. Because
        /// FillTree clears the dictionary first, only the greying branch can apply during a
        /// rebuild.
        /// </summary>
        public bool CheckNodeAktiv(TreeView tvKontrolleCheckliste_Nav, DataRow dr, Guid pk_Tree, TreeNode node, Dictionary<Guid, bool> inaktiveNodes)
        {
            bool ret = false;

            // The flag is true when either Aktiv or AktivCMWF is false. Such a row is greyed and
            // recorded with the negated InaktiveAnzeigen value.
            bool isActive = !((bool)dr["Aktiv"] && (bool)dr["AktivCMWF"]);
            if (isActive && !inaktiveNodes.ContainsKey(pk_Tree))
            {
                bool addMarkedOnlyWhenDeactivated = !(bool)dr["InaktiveAnzeigen"];
                inaktiveNodes.Add(pk_Tree, addMarkedOnlyWhenDeactivated);
                node.ForeColor = System.Drawing.Color.DarkGray;
                ret = true;
            }
            else if (!isActive && inaktiveNodes.ContainsKey(pk_Tree))
            {
                node.ForeColor = tvKontrolleCheckliste_Nav.ForeColor;
                inaktiveNodes.Remove(pk_Tree);
                ret = true;
            }

            return ret;
        }

        public bool ExpandAll(bool toggle, TreeView tvKontrolleCheckliste_Nav)
        {
            tvKontrolleCheckliste_Nav.BeginUpdate();

            // A toggle flips expanded and leaves collapseall mode, so later toggles alternate
            // between full expansion and the two-level view.
            if (toggle)
            {
                expanded = !expanded;
                collapseall = false;
            }

            if (expanded)
            {
                if (collapseall)
                {
                    tvKontrolleCheckliste_Nav.CollapseAll();
                }
                else
                {
                    // Expands everything, then collapses each child of every root. Roots stay open
                    // with their children visible but closed.
                    tvKontrolleCheckliste_Nav.ExpandAll();
                    if (tvKontrolleCheckliste_Nav.Nodes.Count > 0)
                    {
                        for (int i = 0; i < tvKontrolleCheckliste_Nav.Nodes.Count; i++)
                        {
                            TreeNode node = tvKontrolleCheckliste_Nav.Nodes[i];
                            for (int j = 0; j < node.Nodes.Count; j++)
                            {
                                node.Nodes[j].Collapse();
                            }
                        }
                    }
                }
            }
            else
            {
                if (collapseall)
                {
                    tvKontrolleCheckliste_Nav.CollapseAll();
                }
                else
                {
                    tvKontrolleCheckliste_Nav.ExpandAll();
                }
            }

            tvKontrolleCheckliste_Nav.EndUpdate();
            return expanded;
        }
    }
}
