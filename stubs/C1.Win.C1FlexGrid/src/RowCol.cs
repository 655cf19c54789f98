// Stand-in for ComponentOne's C1FlexGrid columns and rows (not served by any registry): a Column wraps
// a DataGridView column (column 0, the fixed row-header column, wraps none); a Row wraps a
// DataGridView row (row 0, the fixed header row, wraps none).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
    public partial class Column
    {
        readonly C1FlexGridBase m_grid;
        readonly DataGridViewColumn m_column;

        internal Column(C1FlexGridBase grid, DataGridViewColumn column)
        {
            m_grid = grid;
            m_column = column;
        }

        public int Index
        {
            get { return m_column == null ? 0 : m_column.Index + m_grid.Cols.Fixed; }
        }

        /// <summary>
        /// The bound field's name; "" for the fixed column.
        /// </summary>
        public string Name
        {
            get { return m_column == null ? "" : m_column.Name; }
            set { if (m_column != null) m_column.Name = value; }
        }

        /// <summary>
        /// The header text; "" for the fixed column (never null, as in C1).
        /// </summary>
        public string Caption
        {
            get { return m_column == null ? "" : m_column.HeaderText; }
            set { if (m_column != null) m_column.HeaderText = value; }
        }

        public bool Visible
        {
            get { return m_column == null ? m_grid.RowHeadersVisible : m_column.Visible; }
            set
            {
                if (m_column == null)
                    m_grid.RowHeadersVisible = value;
                else
                    m_column.Visible = value;
            }
        }

        public int Width
        {
            get { return m_column == null ? m_grid.RowHeadersWidth : m_column.Width; }
            set
            {
                if (m_column == null)
                    m_grid.RowHeadersWidth = Math.Max(4, value);
                else
                    m_column.Width = Math.Max(m_column.MinimumWidth, value);
            }
        }

        public bool AllowEditing
        {
            get { return m_column != null && !m_column.ReadOnly; }
            set { if (m_column != null) m_column.ReadOnly = !value; }
        }

        public Type DataType
        {
            get { return m_column == null ? null : m_column.ValueType; }
            set { if (m_column != null) m_column.ValueType = value; }
        }

        /// <summary>
        /// Maps cell values to the texts shown for them.
        /// </summary>
        public IDictionary DataMap { get; set; }

        public string ComboList { get; set; }

        public object UserData { get; set; }

        /// <summary>
        /// Shows the column at this position among the scrollable columns. Mono's DataGridView
        /// sorts its columns by DisplayIndex and numbers them again, a column set to an index
        /// already taken falling behind or before the holder by chance; so the columns go to the
        /// end one after the other in their new order, past the last index.
        /// </summary>
        public void Move(int position)
        {
            if (m_column == null)
                return;
            List<DataGridViewColumn> order = m_grid.Columns.Cast<DataGridViewColumn>().OrderBy(c => c.DisplayIndex).ToList();
            order.Remove(m_column);
            order.Insert(Math.Max(0, Math.Min(position - m_grid.Cols.Fixed, order.Count)), m_column);
            foreach (DataGridViewColumn column in order)
                column.DisplayIndex = order.Count;
        }
    }

    public partial class ColumnCollection : IEnumerable<Column>
    {
        readonly C1FlexGridBase m_grid;

        internal ColumnCollection(C1FlexGridBase grid)
        {
            m_grid = grid;
        }

        int m_fixed = 1;

        /// <summary>
        /// 1: column 0 is the row-header column; 0: no row headers, column 0 is the first grid column.
        /// </summary>
        public int Fixed
        {
            get { return m_fixed; }
            set
            {
                m_fixed = Math.Min(1, Math.Max(0, value));
                m_grid.RowHeadersVisible = m_fixed > 0;
            }
        }

        /// <summary>
        /// Setting the count adds unbound text columns or removes the last ones.
        /// </summary>
        public int Count
        {
            get { return m_grid.Columns.Count + this.Fixed; }
            set
            {
                int wanted = Math.Max(0, value - this.Fixed);
                while (m_grid.Columns.Count > wanted)
                    m_grid.Columns.RemoveAt(m_grid.Columns.Count - 1);
                while (m_grid.Columns.Count < wanted)
                    Add();
            }
        }

        public Column this[int index]
        {
            get
            {
                if (index < 0 || index >= this.Count)
                    throw new ArgumentOutOfRangeException("index");
                return m_grid.GetColumn(index < this.Fixed ? null : m_grid.Columns[index - this.Fixed]);
            }
        }

        /// <summary>
        /// Throws ArgumentException for an unknown name. Names are matched without regard to case.
        /// </summary>
        public Column this[string name]
        {
            get
            {
                DataGridViewColumn column = Find(name);
                if (column == null)
                    throw new ArgumentException("No column named '" + name + "'.", "name");
                return m_grid.GetColumn(column);
            }
        }

        public bool Contains(string name)
        {
            return Find(name) != null;
        }

        internal DataGridViewColumn Find(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            foreach (DataGridViewColumn column in m_grid.Columns)
            {
                if (string.Equals(column.Name, name, StringComparison.OrdinalIgnoreCase))
                    return column;
            }
            return null;
        }

        public bool Contains(Column column)
        {
            foreach (Column c in this)
            {
                if (c == column)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Adds an unbound text column at the end.
        /// </summary>
        public Column Add()
        {
            DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
            m_grid.Columns.Add(column);
            return m_grid.GetColumn(column);
        }

        public IEnumerator<Column> GetEnumerator()
        {
            for (int i = 0; i < this.Count; i++)
                yield return this[i];
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public partial class Row
    {
        readonly C1FlexGridBase m_grid;
        readonly DataGridViewRow m_row;
        CellStyle m_style;

        internal Row(C1FlexGridBase grid, DataGridViewRow row)
        {
            m_grid = grid;
            m_row = row;
        }

        public int Index
        {
            get { return m_row == null ? 0 : m_row.Index + m_grid.Rows.Fixed; }
        }

        public int Height
        {
            get { return m_row == null ? m_grid.ColumnHeadersHeight : m_row.Height; }
            set
            {
                if (m_row == null)
                {
                    m_grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
                    m_grid.ColumnHeadersHeight = Math.Max(4, value);
                }
                else
                    m_row.Height = Math.Max(m_row.MinimumHeight, value);
            }
        }

        public bool Visible
        {
            get { return m_row == null ? m_grid.ColumnHeadersVisible : m_row.Visible; }
            set
            {
                if (m_row == null)
                    m_grid.ColumnHeadersVisible = value;
                else
                    m_row.Visible = value;
            }
        }

        /// <summary>
        /// The item the row shows (a DataRowView for a DataTable or DataView), or null.
        /// </summary>
        public object DataSource
        {
            get { return m_row == null ? null : m_row.DataBoundItem; }
        }

        public object UserData { get; set; }

        Node m_node;

        /// <summary>
        /// An outline row (group row); its Node holds its level.
        /// </summary>
        public bool IsNode
        {
            get { return m_node != null; }
            set { m_node = value ? (m_node ?? new Node()) : null; }
        }

        public Node Node
        {
            get { return m_node; }
        }

        public CellStyle Style
        {
            get { return m_style; }
            set
            {
                m_style = value;
                if (m_row != null)
                    m_row.DefaultCellStyle = value == null ? null : value.ToGridStyle();
            }
        }

        public object this[string columnName]
        {
            get { return m_grid[this.Index, m_grid.Cols[columnName].Index]; }
            set { m_grid[this.Index, m_grid.Cols[columnName].Index] = value; }
        }

        public object this[int col]
        {
            get { return m_grid[this.Index, col]; }
            set { m_grid[this.Index, col] = value; }
        }
    }

    public partial class RowCollection : IEnumerable<Row>
    {
        readonly C1FlexGridBase m_grid;
        readonly Row m_fixedRow;

        internal RowCollection(C1FlexGridBase grid)
        {
            m_grid = grid;
            m_fixedRow = new Row(grid, null);
        }

        public int Fixed
        {
            get { return 1; }
        }

        /// <summary>
        /// Setting the count adds empty rows or removes the last ones (unbound grid).
        /// </summary>
        public int Count
        {
            get { return m_grid.GridRows.Count + this.Fixed; }
            set
            {
                int wanted = Math.Max(0, value - this.Fixed);
                while (m_grid.GridRows.Count > wanted)
                    m_grid.GridRows.RemoveAt(m_grid.GridRows.Count - 1);
                if (m_grid.GridRows.Count < wanted && m_grid.Columns.Count > 0)
                    m_grid.GridRows.Add(wanted - m_grid.GridRows.Count);
            }
        }

        /// <summary>
        /// The height of the rows; at least the font's height and 5 pixels, as Mono's text cells
        /// draw no line that the cell's height (less border and margins) cuts.
        /// </summary>
        public int DefaultSize
        {
            get { return m_grid.RowTemplate.Height; }
            set
            {
                m_grid.RowTemplate.Height = Math.Max(value, m_grid.Font.Height + 5);
                foreach (DataGridViewRow row in m_grid.GridRows)
                    row.Height = m_grid.RowTemplate.Height;
            }
        }

        public Row this[int index]
        {
            get
            {
                if (index < 0 || index >= this.Count)
                    throw new ArgumentOutOfRangeException("index");
                return index < this.Fixed ? m_fixedRow : m_grid.GetRow(m_grid.GridRows[index - this.Fixed]);
            }
        }

        /// <summary>
        /// Removes the row (and, for a bound grid, its item from the data source).
        /// </summary>
        public void Remove(int index)
        {
            if (index < this.Fixed || index >= this.Count)
                throw new ArgumentOutOfRangeException("index");
            m_grid.GridRows.RemoveAt(index - this.Fixed);
        }

        public IEnumerator<Row> GetEnumerator()
        {
            for (int i = 0; i < this.Count; i++)
                yield return this[i];
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// An outline node (group row).
    /// </summary>
    public partial class Node
    {
        public int Level { get; set; }
    }
}
