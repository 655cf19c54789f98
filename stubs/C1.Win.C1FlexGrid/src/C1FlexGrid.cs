// Stand-in for ComponentOne's C1FlexGrid (not served by any registry): a DataGridView. Row 0 is the
// fixed header row (the DataGridView's column headers), column 0 the fixed row-header column; grid
// row r and column c (r, c >= 1) are the DataGridView's row r-1 and column c-1. Styles set on
// cells and rows are drawn with the DataGridView's cell styles; a column's DataMap gives the text
// shown for a value.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
    public partial class C1FlexGridBase : DataGridView
    {
        readonly Dictionary<DataGridViewCell, CellStyle> m_cellStyles = new Dictionary<DataGridViewCell, CellStyle>();
        readonly Dictionary<DataGridViewRow, Row> m_rows = new Dictionary<DataGridViewRow, Row>();
        readonly Dictionary<DataGridViewColumn, Column> m_cols = new Dictionary<DataGridViewColumn, Column>();
        readonly Column m_fixedCol;
        int m_updating;

        public C1FlexGridBase()
        {
            m_fixedCol = new Column(this, null);
            this.Cols = new ColumnCollection(this);
            this.Rows = new RowCollection(this);
            this.Styles = new CellStyleCollection(this);
            this.Renderer = new C1FlexGridRenderer();
            this.AllowEditing = true;
            this.AllowAddNew = false;
            this.Redraw = true;
        }

        public ColumnCollection Cols { get; private set; }

        public new RowCollection Rows { get; private set; }

        public CellStyleCollection Styles { get; private set; }

        public C1FlexGridRenderer Renderer { get; set; }

        /// <summary>
        /// Binding generates a column per field; unbinding (null) drops the rows and keeps those
        /// columns, unbound, with their names, types and settings (a later binding to the same
        /// fields fills them again).
        /// </summary>
        public new object DataSource
        {
            get { return base.DataSource; }
            set
            {
                if (value != null || base.DataSource == null)
                {
                    base.DataSource = value;
                    return;
                }
                DataGridViewColumn[] kept = new DataGridViewColumn[base.Columns.Count];
                foreach (DataGridViewColumn column in base.Columns)
                    kept[column.Index] = (DataGridViewColumn)column.Clone();
                base.DataSource = null;
                base.Columns.Clear();
                base.Columns.AddRange(kept);
            }
        }

        /// <summary>
        /// Mono's DataGridView binds again and generates its bound columns anew once its handle is
        /// created, e.g. when a form bound in its constructor is shown; the settings made on the
        /// columns before (shown, width, order, caption, editing, data map) stay, as in C1.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            Dictionary<string, DataGridViewColumn> before = new Dictionary<string, DataGridViewColumn>();
            foreach (DataGridViewColumn column in base.Columns)
                before[column.Name] = column;
            base.OnHandleCreated(e);
            DataGridViewColumn old;
            foreach (DataGridViewColumn column in base.Columns.Cast<DataGridViewColumn>().OrderBy(c => before.TryGetValue(c.Name, out old) ? old.DisplayIndex : int.MaxValue).ToList())
            {
                if (!before.TryGetValue(column.Name, out old) || old == column)
                    continue;
                column.Visible = old.Visible;
                column.Width = old.Width;
                column.HeaderText = old.HeaderText;
                column.ReadOnly = old.ReadOnly;
                column.DisplayIndex = base.Columns.Count;
                Column wrapper;
                if (m_cols.TryGetValue(old, out wrapper))
                {
                    Column moved = GetColumn(column);
                    moved.DataMap = wrapper.DataMap;
                    moved.ComboList = wrapper.ComboList;
                    moved.UserData = wrapper.UserData;
                    m_cols.Remove(old);
                }
            }
        }

        public bool AllowEditing
        {
            get { return !this.ReadOnly; }
            set { this.ReadOnly = !value; }
        }

        public bool AllowDelete
        {
            get { return this.AllowUserToDeleteRows; }
            set { this.AllowUserToDeleteRows = value; }
        }

        public bool AllowAddNew
        {
            get { return this.AllowUserToAddRows; }
            set { this.AllowUserToAddRows = value; }
        }

        /// <summary>
        /// AllowFiltering is only stored: setting it shows no column filters in this stub, unlike
        /// C1FlexGrid, where true lets the user filter columns.
        /// </summary>
        public bool AllowFiltering { get; set; }

        public AllowResizingEnum AllowResizing
        {
            get
            {
                if (this.AllowUserToResizeColumns && this.AllowUserToResizeRows) return AllowResizingEnum.Both;
                if (this.AllowUserToResizeColumns) return AllowResizingEnum.Columns;
                if (this.AllowUserToResizeRows) return AllowResizingEnum.Rows;
                return AllowResizingEnum.None;
            }
            set
            {
                this.AllowUserToResizeColumns = value == AllowResizingEnum.Both || value == AllowResizingEnum.Columns;
                this.AllowUserToResizeRows = value == AllowResizingEnum.Both || value == AllowResizingEnum.Rows;
            }
        }

        bool m_extendLastCol;

        /// <summary>
        /// The last column takes the grid's remaining width.
        /// </summary>
        public bool ExtendLastCol
        {
            get { return m_extendLastCol; }
            set { m_extendLastCol = value; ApplyExtendLastCol(); }
        }

        /// <summary>
        /// Every value other than None turns off StandardTab, so Tab moves to the next cell across.
        /// The getter then reports MoveAcross even after MoveDown was set, whereas C1FlexGrid's
        /// MoveDown moves down a row.
        /// </summary>
        public KeyActionEnum KeyActionTab
        {
            get { return this.StandardTab ? KeyActionEnum.None : KeyActionEnum.MoveAcross; }
            set { this.StandardTab = value == KeyActionEnum.None; }
        }

        /// <summary>
        /// ShowSortPosition, DrawMode and VisualStyle are only stored here. Setting DrawMode to
        /// OwnerDraw raises no owner-draw event, unlike C1FlexGrid.
        /// </summary>
        public ShowSortPositionEnum ShowSortPosition { get; set; }

        public DrawModeEnum DrawMode { get; set; }

        public VisualStyle VisualStyle { get; set; }

        public new Util.BaseControls.BorderStyleEnum BorderStyle
        {
            get { return base.BorderStyle == System.Windows.Forms.BorderStyle.None ? Util.BaseControls.BorderStyleEnum.None : Util.BaseControls.BorderStyleEnum.FixedSingle; }
            set { base.BorderStyle = value == Util.BaseControls.BorderStyleEnum.None ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
        }

        /// <summary>
        /// The editor of the cell being edited, or null.
        /// </summary>
        public Control Editor
        {
            get { return m_editor ?? this.EditingControl; }
            set
            {
                if (m_editor != null && m_editor != value)
                    m_editor.Visible = false;
                m_editor = value;
                if (value == null)
                    return;
                Rectangle cell = GetCellRect(this.Row, this.Col);
                if (value.Parent != this)
                    this.Controls.Add(value);
                value.Bounds = cell;
                value.Visible = true;
                value.BringToFront();
                value.Focus();
            }
        }

        Control m_editor;

        /// <summary>
        /// Outline nodes; the stand-in grid shows no subtotals, so there are none.
        /// </summary>
        public Node[] Nodes
        {
            get { return new Node[0]; }
        }

        bool m_redraw;

        /// <summary>
        /// Setting Redraw to false does not stop painting in this stub; setting it to true only
        /// invalidates. C1FlexGrid suspends repainting while Redraw is false.
        /// </summary>
        public bool Redraw
        {
            get { return m_redraw; }
            set
            {
                m_redraw = value;
                if (value)
                    Invalidate();
            }
        }

        public void BeginUpdate()
        {
            if (m_updating++ == 0)
                SuspendLayout();
        }

        public void EndUpdate()
        {
            if (m_updating > 0 && --m_updating == 0)
            {
                ResumeLayout();
                Invalidate();
            }
        }

        /// <summary>
        /// The current row (>= Rows.Fixed), or -1.
        /// </summary>
        public int Row
        {
            get { return this.CurrentCell == null ? -1 : this.CurrentCell.RowIndex + this.Rows.Fixed; }
            set { Select(value, Math.Max(this.Col, this.Cols.Fixed)); }
        }

        /// <summary>
        /// The current column (>= Cols.Fixed), or -1.
        /// </summary>
        public int Col
        {
            get { return this.CurrentCell == null ? -1 : this.CurrentCell.ColumnIndex + this.Cols.Fixed; }
            set { Select(Math.Max(this.Row, this.Rows.Fixed), value); }
        }

        public void Select(int row, int col)
        {
            DataGridViewCell cell = GetGridCell(row, col);
            if (cell != null && cell.Visible)
                this.CurrentCell = cell;
        }

        public object this[int row, int col]
        {
            get
            {
                if (row < this.Rows.Fixed)
                    return col < this.Cols.Fixed ? null : this.Cols[col].Caption;
                DataGridViewCell cell = GetGridCell(row, col);
                return cell == null ? null : cell.Value;
            }
            set
            {
                if (row < this.Rows.Fixed)
                {
                    this.Cols[col].Caption = Convert.ToString(value);
                    return;
                }
                // Cells in the fixed column of data rows have no DataGridView cell here, so the
                // getter gives null and the setter throws for them. C1FlexGrid stores values in
                // fixed cells like any other cell.
                DataGridViewCell cell = GetGridCell(row, col);
                if (cell == null)
                    throw new ArgumentOutOfRangeException("col");
                cell.Value = value;
            }
        }

        /// <summary>
        /// The text the cell shows: the column's DataMap text for the value, else the value as
        /// text ("" for none).
        /// </summary>
        public string GetDataDisplay(int row, int col)
        {
            // Only the DataMap is applied. A column format is not, unlike C1FlexGrid's
            // GetDataDisplay, which returns the text as formatted for display.
            object value = this[row, col];
            if (value == null || value is DBNull)
                return "";
            System.Collections.IDictionary map = col >= this.Cols.Fixed ? this.Cols[col].DataMap : null;
            if (map != null && map.Contains(value))
                return Convert.ToString(map[value]);
            return Convert.ToString(value);
        }

        public void SetCellStyle(int row, int col, CellStyle style)
        {
            DataGridViewCell cell = GetGridCell(row, col);
            if (cell == null)
                return;
            if (style == null)
            {
                m_cellStyles.Remove(cell);
                cell.Style = null;
            }
            else
            {
                m_cellStyles[cell] = style;
                cell.Style = style.ToGridStyle();
            }
        }

        public void SetCellStyle(int row, int col, string styleName)
        {
            SetCellStyle(row, col, this.Styles[styleName]);
        }

        public CellStyle GetCellStyle(int row, int col)
        {
            DataGridViewCell cell = GetGridCell(row, col);
            CellStyle style;
            return cell != null && m_cellStyles.TryGetValue(cell, out style) ? style : null;
        }

        /// <summary>
        /// Sorts the rows by the column's values.
        /// </summary>
        public void Sort(SortFlags order, int col)
        {
            if (col < this.Cols.Fixed)
                return;
            DataGridViewColumn column = base.Columns[col - this.Cols.Fixed];
            // Only the Descending flag is read, and other flags such as IgnoreCase have no effect.
            // Sorting goes through DataGridView.Sort on one column.
            base.Sort(column, (order & SortFlags.Descending) != 0 ? ListSortDirection.Descending : ListSortDirection.Ascending);
        }

        /// <summary>
        /// Shows the sort glyph on the column's header (and on no other).
        /// </summary>
        public void ShowSortAt(SortFlags order, int col)
        {
            foreach (DataGridViewColumn column in base.Columns)
                column.HeaderCell.SortGlyphDirection = SortOrder.None;
            if (col < this.Cols.Fixed || col - this.Cols.Fixed >= base.Columns.Count)
                return;
            base.Columns[col - this.Cols.Fixed].HeaderCell.SortGlyphDirection =
                (order & SortFlags.Descending) != 0 ? SortOrder.Descending : (order & SortFlags.Ascending) != 0 ? SortOrder.Ascending : SortOrder.None;
        }

        public event RowColEventHandler StartEdit;

        public event RowColEventHandler LeaveEdit;

        public event RowColEventHandler BeforeDeleteRow;

        public event RowColEventHandler AfterDeleteRow;

        public event RowColEventHandler SetupEditor;

        public event SortColEventHandler BeforeSort;

        protected virtual void OnBeforeDeleteRow(RowColEventArgs e)
        {
            if (this.BeforeDeleteRow != null)
                this.BeforeDeleteRow(this, e);
        }

        protected virtual void OnAfterDeleteRow(RowColEventArgs e)
        {
            if (this.AfterDeleteRow != null)
                this.AfterDeleteRow(this, e);
        }

        void RaiseStartEdit(DataGridViewCellCancelEventArgs e)
        {
            base.OnCellBeginEdit(e);
            if (this.StartEdit != null)
            {
                RowColEventArgs args = new RowColEventArgs(e.RowIndex + this.Rows.Fixed, e.ColumnIndex + this.Cols.Fixed);
                this.StartEdit(this, args);
                e.Cancel |= args.Cancel;
            }
        }

        void RaiseSetupEditor(DataGridViewEditingControlShowingEventArgs e)
        {
            base.OnEditingControlShowing(e);
            if (this.SetupEditor != null && this.CurrentCell != null)
                this.SetupEditor(this, new RowColEventArgs(this.Row, this.Col));
        }

        void RaiseLeaveEdit(DataGridViewCellEventArgs e)
        {
            base.OnCellEndEdit(e);
            if (this.LeaveEdit != null)
                this.LeaveEdit(this, new RowColEventArgs(e.RowIndex + this.Rows.Fixed, e.ColumnIndex + this.Cols.Fixed));
        }

        protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
        {
            if (this.BeforeSort != null && e.ColumnIndex >= 0)
            {
                DataGridViewColumn column = base.Columns[e.ColumnIndex];
                SortColEventArgs args = new SortColEventArgs(e.ColumnIndex + this.Cols.Fixed,
                    column.HeaderCell.SortGlyphDirection == SortOrder.Ascending ? SortFlags.Descending : SortFlags.Ascending);
                this.BeforeSort(this, args);
                if (args.Cancel || args.Handled)
                    return;
            }
            base.OnColumnHeaderMouseClick(e);
        }

        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            base.OnCellFormatting(e);
            if (e.ColumnIndex < 0 || e.RowIndex < 0 || e.Value == null)
                return;
            System.Collections.IDictionary map = GetColumn(base.Columns[e.ColumnIndex]).DataMap;
            if (map != null && map.Contains(e.Value))
            {
                e.Value = Convert.ToString(map[e.Value]);
                e.FormattingApplied = true;
            }
        }

        /// <summary>
        /// Every second row without a style of its own gets the renderer's alternating background.
        /// </summary>
        void RaiseCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            base.OnCellPainting(e);
            if (e.Handled || this.Renderer == null || e.RowIndex < 0 || e.ColumnIndex < 0 || e.RowIndex % 2 == 0
                || (e.State & DataGridViewElementStates.Selected) != 0 || GetRow(base.Rows[e.RowIndex]).Style != null
                || m_cellStyles.ContainsKey(base.Rows[e.RowIndex].Cells[e.ColumnIndex]))
                return;
            Brush brush = this.Renderer.GetBackgroundBrush(this, C1FlexGridRenderer.CellType.AlternatingCell, e.CellBounds);
            e.Graphics.FillRectangle(brush, e.CellBounds);
            e.Paint(e.ClipBounds, DataGridViewPaintParts.All & ~DataGridViewPaintParts.Background);
            e.Handled = true;
        }

        protected override void OnDataBindingComplete(DataGridViewBindingCompleteEventArgs e)
        {
            base.OnDataBindingComplete(e);
            ApplyExtendLastCol();
        }

        void ApplyExtendLastCol()
        {
            DataGridViewColumn last = base.Columns.GetLastColumn(DataGridViewElementStates.Visible, DataGridViewElementStates.None);
            foreach (DataGridViewColumn column in base.Columns)
            {
                if (m_extendLastCol && column == last)
                    column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                else if (column.AutoSizeMode == DataGridViewAutoSizeColumnMode.Fill)
                    column.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
            }
        }

        /// <summary>
        /// Applies a changed named style: Normal to every cell, Fixed to the headers, Highlight to
        /// the selection; cells and rows using the style take it again.
        /// </summary>
        internal void OnStyleChanged(CellStyle style)
        {
            if (style == this.Styles.Normal)
                style.ApplyTo(this.DefaultCellStyle);
            else if (style == this.Styles.Fixed)
            {
                this.EnableHeadersVisualStyles = false;
                style.ApplyTo(this.ColumnHeadersDefaultCellStyle);
                style.ApplyTo(this.RowHeadersDefaultCellStyle);
            }
            else if (style == this.Styles.Highlight)
            {
                if (!style.BackColor.IsEmpty)
                    this.DefaultCellStyle.SelectionBackColor = style.BackColor;
                if (!style.ForeColor.IsEmpty)
                    this.DefaultCellStyle.SelectionForeColor = style.ForeColor;
            }
            foreach (KeyValuePair<DataGridViewCell, CellStyle> pair in m_cellStyles)
            {
                if (pair.Value == style)
                    pair.Key.Style = style.ToGridStyle();
            }
            foreach (Row row in m_rows.Values)
            {
                if (row.Style == style)
                    row.Style = style;
            }
        }

        internal DataGridViewRowCollection GridRows
        {
            get { return base.Rows; }
        }

        internal DataGridViewCell GetGridCell(int row, int col)
        {
            int r = row - this.Rows.Fixed;
            int c = col - this.Cols.Fixed;
            if (r < 0 || c < 0 || r >= base.Rows.Count || c >= base.Columns.Count)
                return null;
            return base.Rows[r].Cells[c];
        }

        internal Column GetColumn(DataGridViewColumn column)
        {
            if (column == null)
                return m_fixedCol;
            Column wrapper;
            if (!m_cols.TryGetValue(column, out wrapper))
            {
                wrapper = new Column(this, column);
                m_cols.Add(column, wrapper);
            }
            return wrapper;
        }

        internal Row GetRow(DataGridViewRow row)
        {
            Row wrapper;
            if (!m_rows.TryGetValue(row, out wrapper))
            {
                wrapper = new Row(this, row);
                m_rows.Add(row, wrapper);
            }
            return wrapper;
        }
    }

    public class C1FlexGrid : C1FlexGridBase
    {
    }
}
