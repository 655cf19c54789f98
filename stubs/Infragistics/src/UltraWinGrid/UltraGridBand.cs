// Stand-in for Infragistics' UltraGridBand (Infragistics is not available here): its columns are the
// DataGridView columns of the grid, each wrapped once (or, for a layout loaded from XML, the columns
// read); its filters hide the rows that fail them, its sorted columns sort the grid. Columns the
// grid makes anew for the same keys keep their settings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
    public partial class UltraGridBand
    {
        readonly UltraGrid m_grid;
        readonly Dictionary<DataGridViewColumn, UltraGridColumn> m_columns = new Dictionary<DataGridViewColumn, UltraGridColumn>();
        readonly List<UltraGridColumn> m_detachedColumns = new List<UltraGridColumn>();

        internal UltraGridBand(UltraGrid grid, int index)
        {
            m_grid = grid;
            this.Index = index;
            this.ColumnFilters = new ColumnFiltersCollection(this);
            this.SortedColumns = new SortedColumnsCollection(this);
        }

        internal UltraGrid Grid
        {
            get { return m_grid; }
        }

        public int Index { get; private set; }

        public ColumnsCollection Columns
        {
            get
            {
                if (m_grid == null)
                    return new ColumnsCollection(m_detachedColumns);

                List<UltraGridColumn> columns = new List<UltraGridColumn>();
                foreach (DataGridViewColumn column in m_grid.Columns)
                {
                    UltraGridColumn wrapper;
                    if (!m_columns.TryGetValue(column, out wrapper))
                    {
                        wrapper = new UltraGridColumn(column);
                        m_columns.Add(column, wrapper);
                    }

                    columns.Add(wrapper);
                }

                return new ColumnsCollection(columns);
            }
        }

        /// <summary>
        /// The columns the grid made anew keep the settings of those before of the same key (shown,
        /// width, caption, tip, read-only, sorting, place, fixed) and their UltraGridColumns, as the
        /// UltraGrid keeps its layout while the bound schema is unchanged.
        /// </summary>
        internal void KeepColumnSettings(List<DataGridViewColumn> before)
        {
            List<DataGridViewColumn> order = new List<DataGridViewColumn>();
            List<DataGridViewColumn> fixedColumns = new List<DataGridViewColumn>();
            foreach (DataGridViewColumn old in before)
            {
                if (m_grid.Columns.Contains(old))
                {
                    order.Add(old);
                    continue;
                }
                if (!m_grid.Columns.Contains(old.Name))
                    continue;
                DataGridViewColumn column = m_grid.Columns[old.Name];
                column.Visible = old.Visible;
                if (old.AutoSizeMode != DataGridViewAutoSizeColumnMode.Fill)
                    column.Width = old.Width;
                column.HeaderText = old.HeaderText;
                column.ToolTipText = old.ToolTipText;
                column.ReadOnly = old.ReadOnly;
                column.SortMode = old.SortMode;
                if (old.HeaderCell.HasStyle)
                    column.HeaderCell.Style = old.HeaderCell.Style;
                if (old.Frozen)
                    fixedColumns.Add(column);
                UltraGridColumn wrapper;
                if (m_columns.TryGetValue(old, out wrapper))
                {
                    m_columns.Remove(old);
                    wrapper.Attach(column);
                    m_columns[column] = wrapper;
                }
                order.Add(column);
            }
            List<DataGridViewColumn> shown = m_grid.Columns.Cast<DataGridViewColumn>().OrderBy(c => c.DisplayIndex).ToList();
            order.AddRange(shown.FindAll(c => !order.Contains(c)));
            // To the end one after the other, as VisiblePosition places a column.
            if (order.Count == shown.Count && !order.SequenceEqual(shown))
            {
                foreach (DataGridViewColumn column in order)
                    column.DisplayIndex = order.Count;
            }
            foreach (DataGridViewColumn column in fixedColumns)
                column.Frozen = true;
        }

        internal void AddDetachedColumn(UltraGridColumn column)
        {
            m_detachedColumns.Add(column);
        }

        public ColumnFiltersCollection ColumnFilters { get; private set; }

        public SortedColumnsCollection SortedColumns { get; private set; }

        /// <summary>
        /// Shows the rows that pass every column filter and hides the others. The current row
        /// moves to the first shown row first, as the current row of a bound grid cannot be hidden
        /// (when no row passes, that one row stays shown).
        /// </summary>
        internal void ApplyFilters()
        {
            if (m_grid == null)
                return;
            List<DataGridViewRow> shown = new List<DataGridViewRow>();
            List<DataGridViewRow> hidden = new List<DataGridViewRow>();
            foreach (DataGridViewRow row in m_grid.GridRows)
            {
                if (row.IsNewRow)
                    continue;
                bool visible = true;
                foreach (ColumnFilter filter in this.ColumnFilters)
                {
                    if (!filter.Matches(row.Cells[filter.Column.Key].Value))
                    {
                        visible = false;
                        break;
                    }
                }
                (visible ? shown : hidden).Add(row);
            }
            foreach (DataGridViewRow row in shown)
                row.Visible = true;
            if (shown.Count > 0 && m_grid.CurrentRow != null && hidden.Contains(m_grid.CurrentRow))
            {
                foreach (DataGridViewCell cell in shown[0].Cells)
                {
                    if (cell.Visible)
                    {
                        m_grid.CurrentCell = cell;
                        break;
                    }
                }
            }
            foreach (DataGridViewRow row in hidden)
            {
                try
                {
                    row.Visible = false;
                }
                catch (InvalidOperationException)
                {
                    // The bound list's current row: it stays shown.
                }
            }
        }
    }

    public class ColumnsCollection : IEnumerable<UltraGridColumn>
    {
        readonly List<UltraGridColumn> m_columns;

        internal ColumnsCollection(List<UltraGridColumn> columns)
        {
            m_columns = columns;
        }

        public int Count
        {
            get { return m_columns.Count; }
        }

        public UltraGridColumn this[int index]
        {
            get { return m_columns[index]; }
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown key; keys match whatever their case, as in Infragistics.
        /// </summary>
        public UltraGridColumn this[string key]
        {
            get
            {
                UltraGridColumn column = m_columns.Find(c => string.Equals(c.Key, key, StringComparison.OrdinalIgnoreCase));
                if (column == null)
                    throw new KeyNotFoundException("No column with the key '" + key + "'.");
                return column;
            }
        }

        /// <summary>
        /// Whether a column has the key, whatever its case (as the indexer finds it).
        /// </summary>
        public bool Exists(string key)
        {
            return m_columns.Exists(c => string.Equals(c.Key, key, StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerator<UltraGridColumn> GetEnumerator()
        {
            return m_columns.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class SortedColumnsCollection : IEnumerable<UltraGridColumn>
    {
        readonly UltraGridBand m_band;
        readonly List<UltraGridColumn> m_columns = new List<UltraGridColumn>();

        internal SortedColumnsCollection(UltraGridBand band)
        {
            m_band = band;
        }

        public int Count
        {
            get { return m_columns.Count; }
        }

        public void Clear()
        {
            foreach (UltraGridColumn column in m_columns)
                column.SortIndicator = SortIndicator.None;
            m_columns.Clear();
        }

        /// <summary>
        /// Sorts by the column with this key; the grid sorts by the last column added.
        /// </summary>
        public UltraGridColumn Add(string key, bool ascending, bool groupBy)
        {
            UltraGridColumn column = m_band.Columns[key];
            column.SortIndicator = ascending ? SortIndicator.Ascending : SortIndicator.Descending;
            column.IsGroupByColumn = groupBy;
            m_columns.Remove(column);
            m_columns.Add(column);
            if (m_band.Grid != null && column.GridColumn != null && column.GridColumn.SortMode != DataGridViewColumnSortMode.NotSortable
                && (m_band.Grid.DataSource == null || m_band.Grid.DataSource is IBindingList && ((IBindingList)m_band.Grid.DataSource).SupportsSorting
                    || m_band.Grid.DataSource is IListSource))
                m_band.Grid.Sort(column.GridColumn, ascending ? ListSortDirection.Ascending : ListSortDirection.Descending);
            return column;
        }

        internal void AddDetached(UltraGridColumn column)
        {
            m_columns.Add(column);
        }

        public IEnumerator<UltraGridColumn> GetEnumerator()
        {
            return m_columns.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
