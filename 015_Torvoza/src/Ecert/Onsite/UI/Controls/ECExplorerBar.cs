/*
 * Subclasses the Infragistics explorer bar, adding nothing beyond its base constructor.
 */
using Infragistics.Win.UltraWinExplorerBar;
using System.Windows.Forms;

namespace Ecert.Onsite.UI.Controls
{
    public class ECExplorerBar:UltraExplorerBar
    {
        public ECExplorerBar()
            : base()
        {
        }
    }
}
