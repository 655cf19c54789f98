/*
 * Derives from ECExplorerBar with an empty constructor, so it behaves like that bar and its
 * Infragistics base.
 */
using System.Windows.Forms;
using Infragistics.Shared;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win;
using Infragistics.Win.Misc;

namespace Ecert.Onsite.UI.Controls
{
    public class ECOutlookExplorerBar:ECExplorerBar
    {
        public ECOutlookExplorerBar()
            : base()
        {

        }
    }
}
