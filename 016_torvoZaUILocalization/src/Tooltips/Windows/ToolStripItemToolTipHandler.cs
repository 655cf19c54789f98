/*
 * Writes a tooltip onto a Windows Forms ToolStripItem; the context must be a ToolStripItem, or the
 * cast throws InvalidCastException.
 */
using System;
using System.Windows.Forms;

namespace torvoZa.UI.Localization.Tooltips.Windows
{
    public class ToolStripItemToolTipHandler : ITooltipHandler
    {
        #region ITooltipHandler Members

        public void SetTooltip(object context, string tooltip)
        {
            ((ToolStripItem)context).ToolTipText = tooltip;
        }

        #endregion


        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion
    }
}
