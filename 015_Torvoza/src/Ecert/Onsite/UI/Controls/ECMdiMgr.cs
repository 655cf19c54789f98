/*
 * Tabbed MDI manager subclass that adds nothing beyond its default and container-registering
 * constructors.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Shared;
using Infragistics.Win.UltraWinTabbedMdi;

namespace Ecert.Onsite.UI.Controls
{
    public class ECMdiMgr : UltraTabbedMdiManager
    {
        public ECMdiMgr() : base()
        { }

        public ECMdiMgr(IContainer container) : base(container)
        {
        }
    }
}
