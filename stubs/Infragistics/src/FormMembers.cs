// Stand-in for Infragistics (not available here): grid, dock and explorer-bar members the order
// form (013) and its documents pages call: row selection, layout/row initialization events,
// hit-testing rows by point, column editors and filtering, pane flyout/caption settings.
using System;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;

namespace Infragistics.Win
{
    public partial class FontData
    {
        /// <summary>
        /// Bold as the designer writes it ("True"/"False"/"Default").
        /// </summary>
        public string BoldAsString
        {
            get { return Bold.ToString(); }
            set { Bold = (DefaultableBoolean)Enum.Parse(typeof(DefaultableBoolean), value, true); }
        }
    }

    public partial class UIElement
    {
        internal UltraGrid Grid { get; set; }

        /// <summary>
        /// The element at the point; its context is the grid row there, if any.
        /// </summary>
        public UIElement ElementFromPoint(Point point)
        {
            UIElement element = new UIElement(new Rectangle(point, new Size(1, 1))) { Grid = this.Grid };
            if (this.Grid != null)
            {
                DataGridView.HitTestInfo hit = this.Grid.HitTest(point.X, point.Y);
                if (hit.RowIndex >= 0)
                    element.m_row = this.Grid.Rows[hit.RowIndex];
            }
            return element;
        }

        UltraGridRow m_row;

        /// <summary>
        /// The object of the given type this element belongs to (a grid row), or null.
        /// </summary>
        public object GetContext(Type type)
        {
            return m_row != null && type.IsInstanceOfType(m_row) ? m_row : null;
        }
    }
}

namespace Infragistics.Win.UltraWinGrid
{
    public enum ViewStyle { SingleBand, MultiBand }

    public delegate void InitializeLayoutEventHandler(object sender, InitializeLayoutEventArgs e);

    public class InitializeLayoutEventArgs : EventArgs
    {
        public InitializeLayoutEventArgs(UltraGridLayout layout) { Layout = layout; }
        public UltraGridLayout Layout { get; private set; }
    }

    public delegate void InitializeRowEventHandler(object sender, InitializeRowEventArgs e);

    public class InitializeRowEventArgs : EventArgs
    {
        public InitializeRowEventArgs(UltraGridRow row, bool reInitialize) { Row = row; ReInitialize = reInitialize; }
        public UltraGridRow Row { get; private set; }
        public bool ReInitialize { get; private set; }
    }

    public delegate void ClickCellEventHandler(object sender, ClickCellEventArgs e);

    public class ClickCellEventArgs : EventArgs
    {
        public ClickCellEventArgs(UltraGridCell cell) { Cell = cell; }
        public UltraGridCell Cell { get; private set; }
    }

    public partial class UltraGrid
    {
        /// <summary>
        /// Raised when a data cell is clicked.
        /// </summary>
        public event ClickCellEventHandler ClickCell;

        protected override void OnCellClick(DataGridViewCellEventArgs e)
        {
            base.OnCellClick(e);
            if (this.ClickCell != null && e.RowIndex >= 0 && e.ColumnIndex >= 0 && e.RowIndex < base.Rows.Count)
                this.ClickCell(this, new ClickCellEventArgs(Wrap(base.Rows[e.RowIndex]).Cells[this.Columns[e.ColumnIndex].Name]));
        }

        /// <summary>
        /// Raised when a data source is bound (the columns are new).
        /// </summary>
        public event InitializeLayoutEventHandler InitializeLayout;

        /// <summary>
        /// Raised for each row the bound data shows.
        /// </summary>
        public event InitializeRowEventHandler InitializeRow;

        void RaiseInitializeEvents(DataGridViewBindingCompleteEventArgs e)
        {
            if (this.InitializeLayout != null && e.ListChangedType == System.ComponentModel.ListChangedType.Reset)
                this.InitializeLayout(this, new InitializeLayoutEventArgs(this.DisplayLayout));
            if (this.InitializeRow != null)
            {
                foreach (DataGridViewRow row in base.Rows)
                {
                    if (!row.IsNewRow)
                        this.InitializeRow(this, new InitializeRowEventArgs(Wrap(row), e.ListChangedType != System.ComponentModel.ListChangedType.Reset));
                }
            }
        }
    }

    public partial class UltraGridLayout
    {
        public ViewStyle ViewStyle { get; set; }

        /// <summary>
        /// The grid's element, for hit-testing by point.
        /// </summary>
        public UIElement UIElement
        {
            get { return new UIElement(m_grid.ClientRectangle) { Grid = m_grid }; }
        }
    }

    public partial class UltraGridRow
    {
        public bool Selected
        {
            get { return this.GridRow != null && this.GridRow.Selected; }
            set { if (this.GridRow != null) this.GridRow.Selected = value; }
        }
    }

    public partial class UltraGridColumn
    {
        /// <summary>
        /// The editor drawing the column's cells (e.g. an image renderer).
        /// </summary>
        public object Editor { get; set; }

        public DefaultableBoolean AllowRowFiltering { get; set; }
    }
}

namespace Infragistics.Win.UltraWinDock
{
    public partial class UltraDockManager
    {
        public bool CompressUnpinnedTabs { get; set; }
    }

    public partial class PaneSettings
    {
        public DefaultableBoolean ShowCaption { get; set; }

        public DefaultableBoolean AllowClose { get; set; }
    }

    public partial class DockableControlPane
    {
        public Size FlyoutSize { get; set; }
    }
}

namespace Infragistics.Win.UltraWinExplorerBar
{
    public partial class ExplorerBarItemSettings
    {
        public DefaultableBoolean AllowEdit { get; set; }
        public ItemDragStyle AllowDragMove { get; set; }
        public ItemDragStyle AllowDragCopy { get; set; }
    }
}
