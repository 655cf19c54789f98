// Stand-in for Infragistics' UltraGrid (Infragistics is not available here): the DoubleClickRow
// event, raised when a data row's cell is double-clicked.
using System;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
    public delegate void DoubleClickRowEventHandler(object sender, DoubleClickRowEventArgs e);

    public class DoubleClickRowEventArgs : EventArgs
    {
        public DoubleClickRowEventArgs(UltraGridRow row)
        {
            Row = row;
        }

        public UltraGridRow Row { get; private set; }

        public bool Cancel { get; set; }
    }

    public partial class UltraGrid
    {
        public event DoubleClickRowEventHandler DoubleClickRow;

        protected override void OnCellDoubleClick(DataGridViewCellEventArgs e)
        {
            base.OnCellDoubleClick(e);
            if (this.DoubleClickRow != null && e.RowIndex >= 0 && e.RowIndex < base.Rows.Count)
                this.DoubleClickRow(this, new DoubleClickRowEventArgs(Wrap(base.Rows[e.RowIndex])));
        }
    }
}
