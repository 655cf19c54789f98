// Stand-in for Infragistics' UltraExplorerBar (Infragistics is not available here): the selected
// and active group, the active item, group/item events (clicking a tree node selects its group or
// activates its item), group containers, group and item settings.
using System;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinExplorerBar
{
    public enum GroupStyle { Default, ListView, SmallImagesWithText, LargeImagesWithText, ControlContainer }

    public enum ItemDragStyle { Default, None, Outline }

    public enum ItemHotTrackStyle { Default, None, Style3D, HighlightEntireItem, HighlightText }

    public enum ItemStyle { Default, Button, Label, StateButton }

    public class GroupEventArgs : EventArgs
    {
        public GroupEventArgs(UltraExplorerBarGroup group) { Group = group; }
        public UltraExplorerBarGroup Group { get; private set; }
    }

    public class CancelableGroupEventArgs : System.ComponentModel.CancelEventArgs
    {
        public CancelableGroupEventArgs(UltraExplorerBarGroup group) { Group = group; }
        public UltraExplorerBarGroup Group { get; private set; }
    }

    public class ItemEventArgs : EventArgs
    {
        public ItemEventArgs(UltraExplorerBarItem item) { Item = item; }
        public UltraExplorerBarItem Item { get; private set; }
    }

    public class CancelableItemEventArgs : System.ComponentModel.CancelEventArgs
    {
        public CancelableItemEventArgs(UltraExplorerBarItem item) { Item = item; }
        public UltraExplorerBarItem Item { get; private set; }
    }

    public delegate void GroupClickEventHandler(object sender, GroupEventArgs e);
    public delegate void ActiveGroupChangedEventHandler(object sender, GroupEventArgs e);
    public delegate void SelectedGroupChangedEventHandler(object sender, GroupEventArgs e);
    public delegate void ActiveGroupChangingEventHandler(object sender, CancelableGroupEventArgs e);
    public delegate void SelectedGroupChangingEventHandler(object sender, CancelableGroupEventArgs e);
    public delegate void ItemClickEventHandler(object sender, ItemEventArgs e);
    public delegate void ActiveItemChangedEventHandler(object sender, ItemEventArgs e);
    public delegate void ActiveItemChangingEventHandler(object sender, CancelableItemEventArgs e);

    /// <summary>
    /// The panel a ControlContainer group shows its controls in.
    /// </summary>
    public class UltraExplorerBarContainerControl : Panel
    {
    }

    public partial class ExplorerBarGroupSettings
    {
        public GroupStyle Style { get; set; }
        public DefaultableBoolean ShowCaption { get; set; }
        public DefaultableBoolean NavigationAllowHide { get; set; }
        public DefaultableBoolean HeaderVisible { get; set; }
        public DefaultableBoolean AllowItemUncheck { get; set; }
        public DefaultableBoolean AllowEdit { get; set; }
        public DefaultableBoolean AllowDragMove { get; set; }
        public DefaultableBoolean AllowDragCopy { get; set; }
        public ItemDragStyle ItemDragStyle { get; set; }
        public ItemAppearances AppearancesSmall { get; } = new ItemAppearances();
    }

    public partial class ExplorerBarItemSettings
    {
        public ItemStyle Style { get; set; }
        public DefaultableBoolean UseDefaultImage { get; set; }
        public DefaultableBoolean HotTracking { get; set; }
        public ItemHotTrackStyle HotTrackStyle { get; set; }
        public UIElementBorderStyle HotTrackBorderStyle { get; set; }
        public ItemAppearances AppearancesSmall { get; } = new ItemAppearances();
    }

    public partial class ItemAppearances
    {
        public Appearance EditAppearance { get; set; } = new Appearance();
    }

    public partial class UltraExplorerBar
    {
        UltraExplorerBarGroup m_selectedGroup;
        UltraExplorerBarGroup m_activeGroup;
        UltraExplorerBarItem m_activeItem;
        bool m_navigationHooked;

        public event GroupClickEventHandler GroupClick;
        public event ActiveGroupChangingEventHandler ActiveGroupChanging;
        public event ActiveGroupChangedEventHandler ActiveGroupChanged;
        public event SelectedGroupChangingEventHandler SelectedGroupChanging;
        public event SelectedGroupChangedEventHandler SelectedGroupChanged;
        public event ItemClickEventHandler ItemClick;
        public event ActiveItemChangingEventHandler ActiveItemChanging;
        public event ActiveItemChangedEventHandler ActiveItemChanged;

        /// <summary>
        /// The group whose content is shown (the first visible one until another is chosen).
        /// </summary>
        public UltraExplorerBarGroup SelectedGroup
        {
            get
            {
                if (m_selectedGroup == null)
                {
                    foreach (UltraExplorerBarGroup group in this.Groups)
                    {
                        if (group.Visible)
                            return group;
                    }
                }
                return m_selectedGroup;
            }
            set { SelectGroup(value); }
        }

        public UltraExplorerBarGroup ActiveGroup
        {
            get { return m_activeGroup; }
            set
            {
                if (value == m_activeGroup)
                    return;
                CancelableGroupEventArgs changing = new CancelableGroupEventArgs(value);
                if (this.ActiveGroupChanging != null)
                    this.ActiveGroupChanging(this, changing);
                if (changing.Cancel)
                    return;
                m_activeGroup = value;
                // The active item belongs to the active group: another group's item is let go.
                if (m_activeItem != null && m_activeItem.Group != value)
                    m_activeItem = null;
                if (this.ActiveGroupChanged != null)
                    this.ActiveGroupChanged(this, new GroupEventArgs(value));
            }
        }

        public UltraExplorerBarItem ActiveItem
        {
            get { return m_activeItem; }
            set
            {
                if (value == m_activeItem)
                    return;
                CancelableItemEventArgs changing = new CancelableItemEventArgs(value);
                if (this.ActiveItemChanging != null)
                    this.ActiveItemChanging(this, changing);
                if (changing.Cancel)
                    return;
                m_activeItem = value;
                if (this.ActiveItemChanged != null)
                    this.ActiveItemChanged(this, new ItemEventArgs(value));
            }
        }

        /// <summary>
        /// Selects the group (unless a SelectedGroupChanging handler cancels) and reports it.
        /// </summary>
        internal void SelectGroup(UltraExplorerBarGroup group)
        {
            if (group == m_selectedGroup)
                return;
            CancelableGroupEventArgs changing = new CancelableGroupEventArgs(group);
            if (this.SelectedGroupChanging != null)
                this.SelectedGroupChanging(this, changing);
            if (changing.Cancel)
                return;
            m_selectedGroup = group;
            if (this.SelectedGroupChanged != null)
                this.SelectedGroupChanged(this, new GroupEventArgs(group));
        }

        /// <summary>
        /// A click on a group's node selects, activates and reports the group (unless the selection
        /// is cancelled), on an item's node activates and reports the item.
        /// </summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            TreeView tree = e.Control as TreeView;
            if (tree == null || m_navigationHooked)
                return;
            m_navigationHooked = true;
            tree.NodeMouseClick += (s, args) =>
            {
                UltraExplorerBarItem item = args.Node.Tag as UltraExplorerBarItem;
                if (item != null)
                {
                    this.ActiveItem = item;
                    if (this.ItemClick != null)
                        this.ItemClick(this, new ItemEventArgs(item));
                    return;
                }
                UltraExplorerBarGroup group = this.Groups[args.Node.Name];
                if (group == null)
                    return;
                SelectGroup(group);
                if (m_selectedGroup != group)
                    return;
                this.ActiveGroup = group;
                if (this.GroupClick != null)
                    this.GroupClick(this, new GroupEventArgs(group));
            };
        }
    }

    public partial class GroupsCollection
    {
        public bool Exists(string key)
        {
            return this[key] != null;
        }

        public int IndexOf(string key)
        {
            return m_groups.FindIndex(g => g.Key == key);
        }

        public void Remove(UltraExplorerBarGroup group)
        {
            if (m_groups.Remove(group))
                m_bar.ShowGroups();
        }

        public UltraExplorerBarGroup Add(string key, string text)
        {
            UltraExplorerBarGroup group = new UltraExplorerBarGroup { Key = key, Text = text };
            AddRange(new[] { group });
            return group;
        }
    }

    public partial class UltraExplorerBarGroup
    {
        public ExplorerBarGroupSettings Settings { get; } = new ExplorerBarGroupSettings();

        UltraExplorerBarContainerControl m_container;

        /// <summary>
        /// The panel of a ControlContainer group.
        /// </summary>
        public UltraExplorerBarContainerControl Container
        {
            get { return m_container ?? (m_container = new UltraExplorerBarContainerControl { Dock = DockStyle.Fill }); }
            set { m_container = value; }
        }

        /// <summary>
        /// Whether the group is the bar's active group; setting it makes it so.
        /// </summary>
        public bool Active
        {
            get { return this.Bar != null && this.Bar.ActiveGroup == this; }
            set
            {
                if (this.Bar != null && value)
                    this.Bar.ActiveGroup = this;
            }
        }
    }

    public partial class UltraExplorerBarItem
    {
        public UltraExplorerBarItem()
        {
        }

        public UltraExplorerBarItem(string key)
        {
            this.Key = key;
            this.Text = key;
        }

        public object Tag { get; set; }

        public ExplorerBarItemSettings Settings { get; } = new ExplorerBarItemSettings();

        /// <summary>
        /// Whether the item is the bar's active item; setting it makes it so (or clears it).
        /// </summary>
        public bool Active
        {
            get { return this.Owner != null && this.Owner.ActiveItem == this; }
            set
            {
                if (this.Owner == null)
                    return;
                if (value)
                    this.Owner.ActiveItem = this;
                else if (this.Owner.ActiveItem == this)
                    this.Owner.ActiveItem = null;
            }
        }
    }

    public partial class ItemsCollection
    {
        public UltraExplorerBarItem Add(UltraExplorerBarItem item)
        {
            AddRange(new[] { item });
            return item;
        }

        public int IndexOf(string key)
        {
            return m_items.FindIndex(i => i.Key == key);
        }

        public UltraExplorerBarItem this[string key]
        {
            get { return m_items.Find(i => i.Key == key); }
        }
    }
}
