// Stand-in members of Infragistics' grid and tab control (Infragistics is not available here) that
// 013's report selection, person and document selection forms call: band-wide column sizing and
// header visibility, the rows the filters leave shown, the padding of the tabs.
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
    public partial class UltraGridBand
    {
        /// <summary>
        /// Sizes the grid's columns to their contents (the grid shows one band).
        /// </summary>
        public void PerformAutoResizeColumns(bool sizeHiddenColumns, PerformAutoSizeType autoSizeType)
        {
            if (m_grid != null)
                m_grid.DisplayLayout.PerformAutoResizeColumns(sizeHiddenColumns, autoSizeType);
        }

        public bool ColHeadersVisible
        {
            get { return m_grid == null || m_grid.ColumnHeadersVisible; }
            set
            {
                if (m_grid != null)
                    m_grid.ColumnHeadersVisible = value;
            }
        }
    }

    public partial class RowsCollection
    {
        /// <summary>
        /// The data rows the filters leave shown (the grid has no group-by rows).
        /// </summary>
        public UltraGridRow[] GetFilteredInNonGroupByRows()
        {
            return this.Where(r => r.GridRow.Visible).ToArray();
        }
    }
}

namespace Infragistics.Win.UltraWinTabControl
{
    public partial class UltraTabControl
    {
        /// <summary>
        /// The space around each tab's text.
        /// </summary>
        public Size TabPadding
        {
            get { return new Size(this.Padding.X, this.Padding.Y); }
            set { this.Padding = new Point(value.Width, value.Height); }
        }
    }
}
