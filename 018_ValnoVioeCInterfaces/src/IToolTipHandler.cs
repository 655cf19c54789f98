/*
 * Attaches tooltip text to a Windows Forms control.
 */
using System.Windows.Forms;

namespace ValnoVio.eCInterfaces
{
    public interface IToolTipHandler
    {
        void SetToolTip( Control control, string text );
    }
}
