// Stand-in for Infragistics' UltraGridColumn (Infragistics is not available here): reads and writes
// the DataGridView column it wraps; a column of a layout loaded from XML keeps its values itself.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
    public partial class UltraGridColumn
    {
        DataGridViewColumn m_column;
        readonly string m_key;
        int m_width = 100;
        bool m_hidden;

        internal UltraGridColumn(DataGridViewColumn column)
        {
            m_column = column;
            this.Header = new ColumnHeader(column);
        }

        internal UltraGridColumn(string key)
        {
            m_key = key;
            this.Header = new ColumnHeader(null);
        }

        internal DataGridViewColumn GridColumn
        {
            get { return m_column; }
        }

        /// <summary>
        /// The grid made the column anew: this column now reads and writes the new one.
        /// </summary>
        internal void Attach(DataGridViewColumn column)
        {
            m_column = column;
            this.Header.Attach(column);
        }

        public string Key
        {
            get { return m_column != null ? m_column.Name : m_key; }
        }

        public int Index
        {
            get { return m_column != null ? m_column.Index : -1; }
        }

        public ColumnHeader Header { get; private set; }

        public bool Hidden
        {
            get { return m_column != null ? !m_column.Visible : m_hidden; }
            set
            {
                if (m_column != null)
                    m_column.Visible = !value;
                else
                    m_hidden = value;
            }
        }

        public int Width
        {
            get { return m_column != null ? m_column.Width : m_width; }
            set
            {
                if (m_column != null)
                    m_column.Width = value;
                else
                    m_width = value;
            }
        }

        /// <summary>
        /// The stand-in grid has no column chooser; the value is only kept.
        /// </summary>
        public ExcludeFromColumnChooser ExcludeFromColumnChooser { get; set; }

        public SortIndicator SortIndicator { get; set; }

        public bool IsGroupByColumn { get; set; }

        Activation m_cellActivation = Activation.AllowEdit;

        public Activation CellActivation
        {
            get { return m_cellActivation; }
            set
            {
                m_cellActivation = value;
                if (m_column != null)
                    m_column.ReadOnly = (value != Activation.AllowEdit);
            }
        }
    }

    public partial class ColumnHeader
    {
        DataGridViewColumn m_column;
        string m_caption;
        string m_toolTipText;
        int m_visiblePosition;
        bool m_fixed;

        internal ColumnHeader(DataGridViewColumn column)
        {
            m_column = column;
        }

        internal void Attach(DataGridViewColumn column)
        {
            m_column = column;
        }

        public string Caption
        {
            get { return m_column != null ? m_column.HeaderText : m_caption; }
            set
            {
                if (m_column != null)
                    m_column.HeaderText = value;
                else
                    m_caption = value;
            }
        }

        public string ToolTipText
        {
            get { return m_column != null ? m_column.ToolTipText : m_toolTipText; }
            set
            {
                if (m_column != null)
                    m_column.ToolTipText = value;
                else
                    m_toolTipText = value;
            }
        }

        /// <summary>
        /// The column's place among the shown columns. Mono's DataGridView sorts its columns by
        /// DisplayIndex and numbers them again, a column set to an index already taken falling
        /// behind or before the holder by chance; so the columns go to the end one after the
        /// other in their new order, past the last index.
        /// </summary>
        public int VisiblePosition
        {
            get { return m_column != null ? m_column.DisplayIndex : m_visiblePosition; }
            set
            {
                if (m_column == null)
                    m_visiblePosition = value;
                else if (m_column.DataGridView != null)
                {
                    List<DataGridViewColumn> order = m_column.DataGridView.Columns.Cast<DataGridViewColumn>().OrderBy(c => c.DisplayIndex).ToList();
                    order.Remove(m_column);
                    order.Insert(System.Math.Max(0, System.Math.Min(value, order.Count)), m_column);
                    foreach (DataGridViewColumn column in order)
                        column.DisplayIndex = order.Count;
                }
            }
        }

        /// <summary>
        /// A fixed column stays in view when the grid scrolls sideways.
        /// </summary>
        public bool Fixed
        {
            get { return m_column != null ? m_column.Frozen : m_fixed; }
            set
            {
                if (m_column != null)
                    m_column.Frozen = value;
                else
                    m_fixed = value;
            }
        }
    }

    public enum ExcludeFromColumnChooser
    {
        Default,
        True,
        False
    }

    public enum Activation
    {
        AllowEdit,
        ActivateOnly,
        NoEdit,
        Disabled
    }

    public enum SortIndicator
    {
        Default,
        None,
        Ascending,
        Descending,
        Disabled
    }
}
