// Stand-in member of ComponentOne's C1FlexGrid (not available here) that 013's grid edit form calls.
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
    public partial class C1FlexGridBase
    {
        /// <summary>
        /// Sizes every column to its contents.
        /// </summary>
        public void AutoSizeCols()
        {
            AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
        }
    }
}
