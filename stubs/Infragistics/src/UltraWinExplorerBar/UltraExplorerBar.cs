// Stand-in for Infragistics' UltraExplorerBar (Infragistics is not available here): a tree of its
// groups and their shown items. The appearance settings are kept.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinExplorerBar
{
    public partial class UltraExplorerBar : UserControl, System.ComponentModel.ISupportInitialize
    {
        public void BeginInit()
        {
            this.SuspendLayout();
        }

        public void EndInit()
        {
            this.ShowGroups();
            this.ResumeLayout();
        }

        readonly TreeView m_tree = new TreeView();

        public UltraExplorerBar()
        {
            this.Groups = new GroupsCollection(this);
            this.GroupSettings = new GroupSettings();
            this.ItemSettings = new ItemSettings();
            m_tree.Dock = DockStyle.Fill;
            m_tree.HideSelection = false;
            this.Controls.Add(m_tree);
        }

        public GroupsCollection Groups { get; private set; }

        public UltraExplorerBarStyle Style { get; set; }

        public bool UseAppStyling { get; set; }

        public new UIElementBorderStyle BorderStyle
        {
            get { return base.BorderStyle == System.Windows.Forms.BorderStyle.None ? UIElementBorderStyle.None : UIElementBorderStyle.Solid; }
            set { base.BorderStyle = value == UIElementBorderStyle.None ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
        }

        public Appearance Appearance { get; set; } = new Appearance();
        public Appearance NavigationOverflowButtonAreaAppearance { get; set; } = new Appearance();
        public Appearance NavigationSplitterAppearance { get; set; } = new Appearance();
        public GroupSettings GroupSettings { get; private set; }
        public ItemSettings ItemSettings { get; private set; }

        /// <summary>
        /// Shows the groups and their visible items again.
        /// </summary>
        internal void ShowGroups()
        {
            m_tree.BeginUpdate();
            m_tree.Nodes.Clear();
            foreach (UltraExplorerBarGroup group in this.Groups)
            {
                if (!group.Visible)
                    continue;
                TreeNode groupNode = m_tree.Nodes.Add(group.Key, group.Text);
                foreach (UltraExplorerBarItem item in group.Items)
                {
                    if (item.Visible)
                        groupNode.Nodes.Add(item.Key, item.Text).Tag = item;
                }
                groupNode.Expand();
            }
            m_tree.EndUpdate();
        }
    }

    public partial class GroupsCollection : IEnumerable<UltraExplorerBarGroup>
    {
        readonly UltraExplorerBar m_bar;
        readonly List<UltraExplorerBarGroup> m_groups = new List<UltraExplorerBarGroup>();

        internal GroupsCollection(UltraExplorerBar bar)
        {
            m_bar = bar;
        }

        public int Count
        {
            get { return m_groups.Count; }
        }

        public UltraExplorerBarGroup this[int index]
        {
            get { return m_groups[index]; }
        }

        public UltraExplorerBarGroup this[string key]
        {
            get { return m_groups.Find(g => g.Key == key); }
        }

        public void AddRange(UltraExplorerBarGroup[] groups)
        {
            foreach (UltraExplorerBarGroup group in groups)
            {
                group.Bar = m_bar;
                m_groups.Add(group);
            }
            m_bar.ShowGroups();
        }

        public IEnumerator<UltraExplorerBarGroup> GetEnumerator()
        {
            return m_groups.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public abstract partial class ExplorerBarElement
    {
        string m_text;
        bool m_visible = true;

        internal abstract UltraExplorerBar Owner { get; }

        public string Key { get; set; }

        public string Text
        {
            get { return m_text; }
            set { m_text = value; Changed(); }
        }

        public bool Visible
        {
            get { return m_visible; }
            set { m_visible = value; Changed(); }
        }

        protected void Changed()
        {
            if (this.Owner != null)
                this.Owner.ShowGroups();
        }
    }

    public partial class UltraExplorerBarGroup : ExplorerBarElement
    {
        public UltraExplorerBarGroup()
        {
            this.Items = new ItemsCollection(this);
        }

        internal UltraExplorerBar Bar { get; set; }

        internal override UltraExplorerBar Owner
        {
            get { return this.Bar; }
        }

        public ItemsCollection Items { get; private set; }
    }

    public partial class UltraExplorerBarItem : ExplorerBarElement
    {
        internal UltraExplorerBarGroup Group { get; set; }

        internal override UltraExplorerBar Owner
        {
            get { return this.Group == null ? null : this.Group.Bar; }
        }
    }

    public partial class ItemsCollection : IEnumerable<UltraExplorerBarItem>
    {
        readonly UltraExplorerBarGroup m_group;
        readonly List<UltraExplorerBarItem> m_items = new List<UltraExplorerBarItem>();

        internal ItemsCollection(UltraExplorerBarGroup group)
        {
            m_group = group;
        }

        public int Count
        {
            get { return m_items.Count; }
        }

        public UltraExplorerBarItem this[int index]
        {
            get { return m_items[index]; }
        }

        public void AddRange(UltraExplorerBarItem[] items)
        {
            foreach (UltraExplorerBarItem item in items)
            {
                item.Group = m_group;
                m_items.Add(item);
            }
            if (m_group.Bar != null)
                m_group.Bar.ShowGroups();
        }

        public IEnumerator<UltraExplorerBarItem> GetEnumerator()
        {
            return m_items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public partial class GroupSettings
    {
        public GroupAppearances AppearancesSmall { get; } = new GroupAppearances();
    }

    public partial class GroupAppearances
    {
        public Appearance HeaderAppearance { get; set; } = new Appearance();
        public Appearance ActiveHeaderAppearance { get; set; } = new Appearance();
        public Appearance SelectedHeaderAppearance { get; set; } = new Appearance();
        public Appearance HeaderHotTrackAppearance { get; set; } = new Appearance();
        public Appearance NavigationPaneHeaderAppearance { get; set; } = new Appearance();
    }

    public partial class ItemSettings
    {
        public ItemAppearances AppearancesSmall { get; } = new ItemAppearances();
        public DefaultableBoolean ShowToolTips { get; set; }
    }

    public partial class ItemAppearances
    {
        public Appearance Appearance { get; set; } = new Appearance();
        public Appearance ActiveAppearance { get; set; } = new Appearance();
        public Appearance HotTrackAppearance { get; set; } = new Appearance();
    }

    public enum UltraExplorerBarStyle
    {
        Default,
        ExplorerBar,
        Listbar,
        OutlookNavigationPane,
        Toolbox,
        VisualStudio2005Toolbox
    }
}
