// Stand-in for ComponentOne's C1FlexGrid (not served by any registry): cell ranges, the selection,
// merged ranges, data access by row/column and the row/column-change, validate and key-edit events,
// on the DataGridView the stand-in grid is built on.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
    /// <summary>
    /// A block of cells from (r1, c1) to (r2, c2), in grid coordinates.
    /// </summary>
    public struct CellRange
    {
        public int r1;
        public int c1;
        public int r2;
        public int c2;

        public int TopRow { get { return Math.Min(r1, r2); } }
        public int BottomRow { get { return Math.Max(r1, r2); } }
        public int LeftCol { get { return Math.Min(c1, c2); } }
        public int RightCol { get { return Math.Max(c1, c2); } }

        public bool IsSingleCell { get { return r1 == r2 && c1 == c2; } }

        public bool Contains(int row, int col)
        {
            return row >= TopRow && row <= BottomRow && col >= LeftCol && col <= RightCol;
        }
    }

    public enum SelectionModeEnum { Default, Cell, CellRange, Row, RowRange, Column, ColumnRange, ListBox, Complex }

    public enum AllowMergingEnum { None, Free, RestrictRows, RestrictCols, RestrictAll, Spill, Nodes, FixedOnly, Custom, Columns }

    public enum AllowSortingEnum { None, SingleColumn, MultiColumn, Both }

    public enum FocusRectEnum { None, Light, Heavy, Solid, Raised, Inset }

    public enum HighLightEnum { Never, Always, WithFocus }

    [Flags]
    public enum AutoSizeFlags { None = 0, SameSize = 1, IgnoreHidden = 2, IgnoreMerged = 4 }

    public delegate void RangeEventHandler(object sender, RangeEventArgs e);

    public class RangeEventArgs : EventArgs
    {
        public RangeEventArgs(CellRange oldRange, CellRange newRange)
        {
            OldRange = oldRange;
            NewRange = newRange;
        }

        public CellRange OldRange { get; private set; }

        public CellRange NewRange { get; private set; }

        public bool Cancel { get; set; }
    }

    public delegate void ValidateEditEventHandler(object sender, ValidateEditEventArgs e);

    public class ValidateEditEventArgs : RowColEventArgs
    {
        public ValidateEditEventArgs(int row, int col) : base(row, col) { }
    }

    public delegate void KeyEditEventHandler(object sender, KeyEditEventArgs e);

    public class KeyEditEventArgs : KeyEventArgs
    {
        public KeyEditEventArgs(int row, int col, Keys keyData) : base(keyData)
        {
            Row = row;
            Col = col;
        }

        public int Row { get; private set; }

        public int Col { get; private set; }
    }

    public partial class C1FlexGridBase
    {
        CellRange m_lastSelection = EmptyRange();

        static CellRange EmptyRange()
        {
            CellRange r = new CellRange();
            r.r1 = r.r2 = r.c1 = r.c2 = -1;
            return r;
        }

        public SelectionModeEnum SelectionMode
        {
            get
            {
                // The getter only ever returns Row or Cell, whatever was set. RowRange, ListBox,
                // CellRange, Column and the other modes read back as one of these two. C1FlexGrid
                // returns the mode that was set.
                return base.SelectionMode == DataGridViewSelectionMode.FullRowSelect ? SelectionModeEnum.Row : SelectionModeEnum.Cell;
            }
            set
            {
                bool row = value == SelectionModeEnum.Row || value == SelectionModeEnum.RowRange || value == SelectionModeEnum.ListBox;
                base.SelectionMode = row ? DataGridViewSelectionMode.FullRowSelect : DataGridViewSelectionMode.CellSelect;
                this.MultiSelect = value == SelectionModeEnum.CellRange || value == SelectionModeEnum.RowRange || value == SelectionModeEnum.ListBox;
            }
        }

        public AllowMergingEnum AllowMerging { get; set; }

        public AllowSortingEnum AllowSorting { get; set; }

        public FocusRectEnum FocusRect { get; set; }

        public HighLightEnum HighLight { get; set; }

        /// <summary>
        /// The current cell as a range (-1 when there is none).
        /// </summary>
        public CellRange Selection
        {
            // Unlike C1FlexGrid, where Selection runs from Row, Col to RowSel, ColSel, this range
            // never covers more than the current cell.
            get { return GetCellRange(this.Row, this.Col); }
        }

        /// <summary>
        /// The last row of the selection.
        /// </summary>
        public int RowSel
        {
            get
            {
                // This gives the highest selected row index and is never less than Row. In
                // C1FlexGrid, RowSel is the other end of the selection and can lie above Row.
                int max = this.Row;
                foreach (DataGridViewCell cell in this.SelectedCells)
                    max = Math.Max(max, cell.RowIndex + this.Rows.Fixed);
                return max;
            }
        }

        public CellRange GetCellRange(int row, int col)
        {
            return GetCellRange(row, col, row, col);
        }

        public CellRange GetCellRange(int r1, int c1, int r2, int c2)
        {
            CellRange r = new CellRange();
            r.r1 = r1; r.c1 = c1; r.r2 = r2; r.c2 = c2;
            return r;
        }

        /// <summary>
        /// The range the cell is merged into; the stand-in merges nothing itself, so by default the
        /// cell alone. Derived grids widen it.
        /// </summary>
        public virtual CellRange GetMergedRange(int row, int col, bool clip)
        {
            return GetCellRange(row, col);
        }

        public CellRange GetMergedRange(int row, int col)
        {
            return GetMergedRange(row, col, true);
        }

        public object GetData(int row, int col)
        {
            return this[row, col];
        }

        public object GetData(int row, string colName)
        {
            return this[row, this.Cols[colName].Index];
        }

        public bool SetData(int row, int col, object value)
        {
            return SetData(row, col, value, true);
        }

        /// <summary>
        /// Writes the value; with coerce the value is first changed to the column's data type, and a
        /// value that cannot be changed is not written (false).
        /// </summary>
        public bool SetData(int row, int col, object value, bool coerce)
        {
            if (coerce && value != null && !(value is DBNull) && col >= this.Cols.Fixed)
            {
                Type type = this.Cols[col].DataType;
                if (type != null && type != typeof(object) && !type.IsInstanceOfType(value))
                {
                    try { value = Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type); }
                    catch (Exception) { return false; }
                }
            }
            if (value == null && row >= this.Rows.Fixed && this.DataSource != null)
                value = DBNull.Value;
            this[row, col] = value;
            return true;
        }

        public bool SetData(int row, string colName, object value)
        {
            return SetData(row, this.Cols[colName].Index, value, true);
        }

        public Rectangle GetCellRect(int row, int col)
        {
            if (row < this.Rows.Fixed || col < this.Cols.Fixed)
                return Rectangle.Empty;
            return GetCellDisplayRectangle(col - this.Cols.Fixed, row - this.Rows.Fixed, false);
        }

        /// <summary>
        /// The row under the mouse, or -1.
        /// </summary>
        public int MouseRow
        {
            get
            {
                Point p = PointToClient(Control.MousePosition);
                HitTestInfo hit = HitTest(p.X, p.Y);
                return hit.RowIndex < 0 ? (hit.Type == DataGridViewHitTestType.ColumnHeader ? 0 : -1) : hit.RowIndex + this.Rows.Fixed;
            }
        }

        /// <summary>
        /// The column under the mouse, or -1.
        /// </summary>
        public int MouseCol
        {
            get
            {
                Point p = PointToClient(Control.MousePosition);
                HitTestInfo hit = HitTest(p.X, p.Y);
                return hit.ColumnIndex < 0 ? (hit.Type == DataGridViewHitTestType.RowHeader ? 0 : -1) : hit.ColumnIndex + this.Cols.Fixed;
            }
        }

        public Point ScrollPosition
        {
            // The Y part counts rows: it is the first shown row, negated, and is set back the same
            // way. In C1FlexGrid, ScrollPosition is in pixels on both axes.
            get { return new Point(-this.HorizontalScrollingOffset, -Math.Max(0, this.FirstDisplayedScrollingRowIndex)); }
            set
            {
                this.HorizontalScrollingOffset = Math.Max(0, -value.X);
                int row = -value.Y;
                if (row >= 0 && row < base.Rows.Count && base.Rows[row].Visible)
                    this.FirstDisplayedScrollingRowIndex = row;
            }
        }

        /// <summary>
        /// Ends the edit in progress and keeps its value.
        /// </summary>
        public void FinishEditing()
        {
            if (this.IsCurrentCellInEditMode)
                EndEdit();
        }

        public bool StartEditing(int row, int col)
        {
            Select(row, col);
            return BeginEdit(true);
        }

        public void AutoSizeRows()
        {
            AutoResizeRows(DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders);
        }

        /// <summary>
        /// Sizes the rows r1..r2 to the text of the columns c1..c2 (at least extra pixels more
        /// than the text needs); SameSize gives every row the height of the tallest.
        /// </summary>
        public void AutoSizeRows(int r1, int c1, int r2, int c2, int extraSpace, AutoSizeFlags flags)
        {
            int tallest = 0;
            for (int r = Math.Max(r1, this.Rows.Fixed); r <= r2 && r < this.Rows.Count; r++)
            {
                int height = this.RowTemplate.Height;
                for (int c = Math.Max(c1, this.Cols.Fixed); c <= c2 && c < this.Cols.Count; c++)
                {
                    DataGridViewColumn column = base.Columns[c - this.Cols.Fixed];
                    if (!column.Visible && (flags & AutoSizeFlags.IgnoreHidden) != 0)
                        continue;
                    string text = GetDataDisplay(r, c);
                    if (text.Length == 0)
                        continue;
                    Size size = TextRenderer.MeasureText(text, this.Font, new Size(Math.Max(10, column.Width), int.MaxValue), TextFormatFlags.WordBreak);
                    height = Math.Max(height, size.Height + extraSpace + 4);
                }
                base.Rows[r - this.Rows.Fixed].Height = height;
                tallest = Math.Max(tallest, height);
            }
            if ((flags & AutoSizeFlags.SameSize) != 0)
            {
                for (int r = Math.Max(r1, this.Rows.Fixed); r <= r2 && r < this.Rows.Count; r++)
                    base.Rows[r - this.Rows.Fixed].Height = tallest;
            }
        }

        public void AutoSizeRows(int r1, int c1, int r2, int c2)
        {
            AutoSizeRows(r1, c1, r2, c2, 0, AutoSizeFlags.None);
        }

        public void AutoSizeCol(int col, int extraSpace)
        {
            if (col < this.Cols.Fixed)
                return;
            DataGridViewColumn column = base.Columns[col - this.Cols.Fixed];
            AutoResizeColumn(column.Index, DataGridViewAutoSizeColumnMode.AllCells);
            column.Width += extraSpace;
        }

        public event RangeEventHandler BeforeRowColChange;

        public event RangeEventHandler AfterRowColChange;

        public event ValidateEditEventHandler ValidateEdit;

        public event KeyEditEventHandler KeyDownEdit;

        public event KeyEditEventHandler KeyUpEdit;

        public event KeyPressEventHandler KeyPressEdit;

        protected override void OnCurrentCellChanged(EventArgs e)
        {
            base.OnCurrentCellChanged(e);
            CellRange now = this.Selection;
            CellRange old = m_lastSelection;
            m_lastSelection = now;
            if (old.r1 == now.r1 && old.c1 == now.c1)
                return;
            // This event is raised only after the current cell has already moved, and Cancel is
            // never read. C1FlexGrid raises BeforeRowColChange before the move, and a set Cancel
            // keeps the old cell.
            if (this.BeforeRowColChange != null)
                this.BeforeRowColChange(this, new RangeEventArgs(old, now));
            if (this.AfterRowColChange != null)
                this.AfterRowColChange(this, new RangeEventArgs(old, now));
        }

        protected override void OnCellValidating(DataGridViewCellValidatingEventArgs e)
        {
            base.OnCellValidating(e);
            if (this.ValidateEdit != null && this.IsCurrentCellInEditMode && e.RowIndex >= 0 && e.ColumnIndex >= 0)
            {
                ValidateEditEventArgs args = new ValidateEditEventArgs(e.RowIndex + this.Rows.Fixed, e.ColumnIndex + this.Cols.Fixed);
                this.ValidateEdit(this, args);
                e.Cancel |= args.Cancel;
            }
        }

        Control m_keyEditor;

        protected override void OnEditingControlShowing(DataGridViewEditingControlShowingEventArgs e)
        {
            if (m_keyEditor != null)
            {
                m_keyEditor.KeyDown -= Editor_KeyDown;
                m_keyEditor.KeyUp -= Editor_KeyUp;
                m_keyEditor.KeyPress -= Editor_KeyPress;
            }
            m_keyEditor = e.Control;
            m_keyEditor.KeyDown += Editor_KeyDown;
            m_keyEditor.KeyUp += Editor_KeyUp;
            m_keyEditor.KeyPress += Editor_KeyPress;
            RaiseSetupEditor(e);
        }

        void Editor_KeyDown(object sender, KeyEventArgs e)
        {
            if (this.KeyDownEdit != null)
                this.KeyDownEdit(this, new KeyEditEventArgs(this.Row, this.Col, e.KeyData));
        }

        void Editor_KeyUp(object sender, KeyEventArgs e)
        {
            if (this.KeyUpEdit != null)
                this.KeyUpEdit(this, new KeyEditEventArgs(this.Row, this.Col, e.KeyData));
        }

        void Editor_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (this.KeyPressEdit != null)
                this.KeyPressEdit(this, e);
        }
    }

    public partial class Column
    {
        public bool AllowMerging { get; set; }
    }

    public partial class ColumnCollection
    {
        /// <summary>
        /// The column's grid index, or -1.
        /// </summary>
        public int IndexOf(string name)
        {
            return Contains(name) ? this[name].Index : -1;
        }

        public void Remove(string name)
        {
            if (Contains(name))
                m_grid.Columns.Remove(Find(name));
        }

        /// <summary>
        /// Moves the column at index to position (grid indexes).
        /// </summary>
        public void Move(int index, int position)
        {
            this[index].Move(position);
        }
    }

    public partial class RowCollection
    {
        public int MinSize
        {
            get { return m_grid.RowTemplate.MinimumHeight; }
            set { m_grid.RowTemplate.MinimumHeight = Math.Max(2, value); }
        }

        /// <summary>
        /// Adds an empty row at the end of an unbound grid.
        /// </summary>
        public Row Add()
        {
            int index = m_grid.GridRows.Add();
            return this[index + this.Fixed];
        }
    }
}
