// Stand-in for Infragistics' UltraGridColumn (Infragistics is not available here): reads and writes
// the DataGridView column it wraps.
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
    public class UltraGridColumn
    {
        readonly DataGridViewColumn m_column;

        internal UltraGridColumn(DataGridViewColumn column)
        {
            m_column = column;
            this.Header = new ColumnHeader(column);
        }

        public string Key
        {
            get { return m_column.Name; }
        }

        public ColumnHeader Header { get; private set; }

        public bool Hidden
        {
            get { return !m_column.Visible; }
            set { m_column.Visible = !value; }
        }

        /// <summary>
        /// The stand-in grid has no column chooser; the value is only kept.
        /// </summary>
        public ExcludeFromColumnChooser ExcludeFromColumnChooser { get; set; }

        Activation m_cellActivation = Activation.AllowEdit;

        public Activation CellActivation
        {
            get { return m_cellActivation; }
            set
            {
                m_cellActivation = value;
                m_column.ReadOnly = (value != Activation.AllowEdit);
            }
        }
    }

    public class ColumnHeader
    {
        readonly DataGridViewColumn m_column;

        internal ColumnHeader(DataGridViewColumn column)
        {
            m_column = column;
        }

        public string Caption
        {
            get { return m_column.HeaderText; }
            set { m_column.HeaderText = value; }
        }

        public string ToolTipText
        {
            get { return m_column.ToolTipText; }
            set { m_column.ToolTipText = value; }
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
}
