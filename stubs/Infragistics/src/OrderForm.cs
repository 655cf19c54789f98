// Stand-in for Infragistics members the inspection-order module (013) calls on its order form, pages and
// custom-field editor (Infragistics is not available here): built on the framework's own controls.
using System;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTabs;

namespace Infragistics.Win.UltraWinTabControl
{
    public partial class UltraTabControl
    {
        bool m_selecting;

        /// <summary>
        /// These settings are only stored in this stub; in Infragistics they allow tabs to be
        /// closed and change where the tabs and their text are drawn.
        /// </summary>
        public bool AllowTabClosing { get; set; }
        public TabOrientation TabOrientation { get; set; }
        public TextOrientation TextOrientation { get; set; }

        public event SelectedTabChangedEventHandler SelectedTabChanged;

        /// <summary>The tab whose page is shown.</summary>
        public new UltraTab SelectedTab
        {
            get
            {
                TabPage page = base.SelectedTab;
                foreach (UltraTab tab in this.Tabs)
                    if (tab.TabPage != null && tab.TabPage == page)
                        return tab;
                return null;
            }
            set
            {
                if (value != null && value.TabPage != null && this.TabPages.Contains(value.TabPage))
                    base.SelectedTab = value.TabPage;
            }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (m_selecting)
                return;
            m_selecting = true;
            try
            {
                if (this.SelectedTabChanged != null)
                    this.SelectedTabChanged(this, new SelectedTabChangedEventArgs(this.SelectedTab));
            }
            finally
            {
                m_selecting = false;
            }
        }
    }

    public partial class UltraTabsCollection
    {
        public void Add(UltraTab tab)
        {
            AddRange(new UltraTab[] { tab });
        }

        public void Clear()
        {
            m_tabs.Clear();
            m_control.ShowTabs();
        }
    }

    public partial class UltraTab
    {
        public object Tag { get; set; }
    }

    public class SelectedTabChangedEventArgs : EventArgs
    {
        public SelectedTabChangedEventArgs(UltraTab tab)
        {
            this.Tab = tab;
        }

        public UltraTab Tab { get; private set; }
    }

    public delegate void SelectedTabChangedEventHandler(object sender, SelectedTabChangedEventArgs e);
}

namespace Infragistics.Win.UltraWinTabs
{
    public enum TabOrientation
    {
        Default,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        LeftTop,
        LeftBottom,
        RightTop,
        RightBottom
    }
}

namespace Infragistics.Win
{
    public enum TextOrientation
    {
        Horizontal,
        Vertical,
        VerticalLeftFacing,
        VerticalRightFacing
    }
}

namespace Infragistics.Win
{
    public partial class ValueListItem
    {
        Appearance m_appearance;

        /// <summary>The look of the item (its image stands for the value in the cell).</summary>
        public Appearance Appearance
        {
            get { return m_appearance ?? (m_appearance = new Appearance()); }
        }
    }

    public partial class ValueListItemsCollection
    {
        public ValueListItem Add(object dataValue)
        {
            return Add(dataValue, Convert.ToString(dataValue));
        }
    }
}

namespace Infragistics.Win.UltraWinGrid
{
    public enum FilterUIType { Default, HeaderIcons, FilterRow }

    public partial class UltraGridLayout
    {
        public DefaultableBoolean ColumnChooserEnabled { get; set; }
        public bool UseFixedHeaders { get; set; }
    }

    public partial class UltraGridOverride
    {
        /// <summary>
        /// The filter UI type is only stored here; in Infragistics it decides whether filtering is
        /// offered by header icons or a filter row.
        /// </summary>
        public FilterUIType FilterUIType { get; set; }
    }

    public partial class UltraGrid
    {
        /// <summary>Raised before a cell goes into edit mode; Cancel keeps it out.</summary>
        public event System.ComponentModel.CancelEventHandler BeforeEnterEditMode;

        void RaiseBeforeEnterEditMode(DataGridViewCellCancelEventArgs e)
        {
            if (this.BeforeEnterEditMode == null || e.Cancel)
                return;
            System.ComponentModel.CancelEventArgs args = new System.ComponentModel.CancelEventArgs();
            this.BeforeEnterEditMode(this, args);
            e.Cancel = args.Cancel;
        }
    }

    public partial class UltraGridRow
    {
        Appearance m_cellAppearance;

        /// <summary>The look of every cell of the row.</summary>
        public Appearance CellAppearance
        {
            get
            {
                if (m_cellAppearance == null)
                {
                    m_cellAppearance = new Appearance();
                    m_cellAppearance.Changed += delegate
                    {
                        // Only the back and fore colours reach the row in this stub, and only when
                        // the appearance raises Changed; Infragistics applies the row appearance's
                        // other settings too.
                        this.GridRow.DefaultCellStyle.BackColor = m_cellAppearance.BackColor;
                        this.GridRow.DefaultCellStyle.ForeColor = m_cellAppearance.ForeColor;
                    };
                }
                return m_cellAppearance;
            }
        }

        /// <summary>The tip shown over each cell of the row.</summary>
        public string ToolTipText
        {
            get { return this.GridRow.Cells.Count == 0 ? null : this.GridRow.Cells[0].ToolTipText; }
            set
            {
                foreach (DataGridViewCell cell in this.GridRow.Cells)
                    cell.ToolTipText = value;
            }
        }
    }
}

namespace Infragistics.Win.UltraWinExplorerBar
{
    public enum SeparatorStyle { Default, None, Standard }

    public enum UltraExplorerBarViewStyle { Default, Standard, XP, Office2003, Office2007, VisualStudio2005, Windows7 }

    public partial class UltraExplorerBar
    {
        /// <summary>
        /// These are only stored in this stub; in Infragistics they change the group spacing, the
        /// default context menu and the bar's look.
        /// </summary>
        public int GroupSpacing { get; set; }
        public bool ShowDefaultContextMenu { get; set; }
        public UltraExplorerBarViewStyle ViewStyle { get; set; }

        /// <summary>The first item with this key in any group, or null.</summary>
        public UltraExplorerBarItem GetItemByKey(string key)
        {
            foreach (UltraExplorerBarGroup group in this.Groups)
                foreach (UltraExplorerBarItem item in group.Items)
                    if (item.Key == key)
                        return item;
            return null;
        }
    }

    public partial class ExplorerBarItemSettings
    {
        public SeparatorStyle SeparatorStyle { get; set; }
    }

    public partial class ExplorerBarGroupSettings
    {
        public DefaultableBoolean ShowExpansionIndicator { get; set; }
        public int ContainerHeight { get; set; }
    }

    public partial class GroupSettings
    {
        public DefaultableBoolean AllowEdit { get; set; }
        public UIElementBorderStyle BorderStyleItemArea { get; set; }
        public DefaultableBoolean NavigationAllowHide { get; set; }
        public GroupStyle Style { get; set; }
    }

    public partial class ItemSettings
    {
        public ItemDragStyle AllowDragCopy { get; set; }
        public ItemDragStyle AllowDragMove { get; set; }
        public DefaultableBoolean AllowEdit { get; set; }
    }
}

namespace Infragistics.Win.UltraWinGrid
{
    public partial class ColumnHeader
    {
        Appearance m_appearance;

        /// <summary>The look of the header (its text alignment is applied to the header cell).</summary>
        public Appearance Appearance
        {
            get
            {
                if (m_appearance == null)
                {
                    m_appearance = new Appearance();
                    m_appearance.Changed += delegate
                    {
                        // Only a set fore colour reaches the header cell in this stub;
                        // Infragistics applies the header appearance's other settings, such as
                        // text alignment, as well.
                        if (m_column != null && !m_appearance.ForeColor.IsEmpty)
                            m_column.HeaderCell.Style.ForeColor = m_appearance.ForeColor;
                    };
                }
                return m_appearance;
            }
        }
    }
}
