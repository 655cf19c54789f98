// Stand-in for Infragistics' UltraGridBand (Infragistics is not available here): its columns are the
// DataGridView columns of the grid, each wrapped once.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
    public class UltraGridBand
    {
        readonly UltraGrid m_grid;
        readonly Dictionary<DataGridViewColumn, UltraGridColumn> m_columns = new Dictionary<DataGridViewColumn, UltraGridColumn>();

        internal UltraGridBand(UltraGrid grid)
        {
            m_grid = grid;
        }

        public ColumnsCollection Columns
        {
            get
            {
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
    }

    public class ColumnsCollection : IEnumerable<UltraGridColumn>
    {
        readonly List<UltraGridColumn> m_columns;

        internal ColumnsCollection(List<UltraGridColumn> columns)
        {
            m_columns = columns;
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
