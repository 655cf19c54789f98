// Stand-in for Infragistics' UltraGridRow and UltraGridCell (Infragistics is not available here): a
// DataGridView row and its cells; a cell's value is the DataGridView cell's value, its appearance is
// drawn by the grid.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
    public partial class UltraGridRow
    {
        readonly UltraGrid m_grid;

        internal UltraGridRow(UltraGrid grid, DataGridViewRow row)
        {
            m_grid = grid;
            this.GridRow = row;
            this.Cells = new CellsCollection(this);
            this.Appearance = new Appearance();
            this.Appearance.Changed += delegate
            {
                row.DefaultCellStyle.BackColor = this.Appearance.BackColor;
                row.DefaultCellStyle.ForeColor = this.Appearance.ForeColor;
            };
            this.RowSelectorAppearance = new Appearance();
            this.RowSelectorAppearance.Changed += delegate
            {
                if (!this.RowSelectorAppearance.BackColor.IsEmpty)
                    row.HeaderCell.Style.BackColor = this.RowSelectorAppearance.BackColor;
            };
        }

        internal UltraGrid Grid
        {
            get { return m_grid; }
        }

        internal DataGridViewRow GridRow { get; private set; }

        public int Index
        {
            get { return this.GridRow.Index; }
        }

        public object ListObject
        {
            get { return this.GridRow.DataBoundItem; }
        }

        public CellsCollection Cells { get; private set; }

        /// <summary>
        /// The row's colours (empty colours leave the grid's).
        /// </summary>
        public Appearance Appearance { get; private set; }

        public Appearance RowSelectorAppearance { get; private set; }
    }

    public class CellsCollection
    {
        readonly UltraGridRow m_row;
        readonly Dictionary<string, UltraGridCell> m_cells = new Dictionary<string, UltraGridCell>();

        internal CellsCollection(UltraGridRow row)
        {
            m_row = row;
        }

        /// <summary>
        /// The cell of the column with this key, or null when the grid has no such column.
        /// </summary>
        public UltraGridCell this[string key]
        {
            get { return Find(key); }
        }

        /// <summary>
        /// The cell already wrapped for this column key, or null.
        /// </summary>
        internal UltraGridCell Existing(string key)
        {
            UltraGridCell cell;
            return m_cells.TryGetValue(key, out cell) ? cell : null;
        }

        internal UltraGridCell Find(string key)
        {
            UltraGridCell cell;
            if (!m_cells.TryGetValue(key, out cell))
            {
                if (!m_row.Grid.Columns.Contains(key))
                    return null;
                cell = new UltraGridCell(m_row, key);
                m_cells.Add(key, cell);
            }
            return cell;
        }
    }

    public partial class UltraGridCell
    {
        readonly UltraGridRow m_row;
        readonly string m_key;

        internal UltraGridCell(UltraGridRow row, string key)
        {
            m_row = row;
            m_key = key;
            this.Appearance = new Appearance();
            this.Appearance.Changed += delegate { m_row.Grid.InvalidateCell(GridCell); };
        }

        DataGridViewCell GridCell
        {
            get { return m_row.GridRow.Cells[m_key]; }
        }

        public UltraGridRow Row
        {
            get { return m_row; }
        }

        public UltraGridColumn Column
        {
            get { return m_row.Grid.DisplayLayout.Bands[0].Columns[m_key]; }
        }

        public object Value
        {
            get { return GridCell.Value; }
            set { GridCell.Value = value; }
        }

        public Appearance Appearance { get; private set; }

        public bool IsInEditMode
        {
            get { return GridCell.IsInEditMode; }
        }

        /// <summary>
        /// The editor of a cell in edit mode: its text box.
        /// </summary>
        public object EditorResolved
        {
            get
            {
                TextBox textBox = m_row.Grid.EditingControl as TextBox;
                return IsInEditMode && textBox != null ? new EditorWithText(textBox) : null;
            }
        }

        /// <summary>
        /// The cell's element where the cell is shown, or null while it is scrolled out of view.
        /// </summary>
        public UIElement GetUIElement(RowScrollRegion region)
        {
            if (!GridCell.Displayed)
                return null;
            Rectangle rect = m_row.Grid.GetCellDisplayRectangle(GridCell.ColumnIndex, GridCell.RowIndex, true);
            return new UIElement(rect);
        }
    }
}
