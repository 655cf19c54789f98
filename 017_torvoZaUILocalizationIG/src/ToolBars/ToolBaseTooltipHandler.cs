/*
 * Applies a tooltip string to a toolbar tool, given as a ToolBase context, by writing it to the
 * tool's SharedProps. Dispose releases nothing.
 */
using System;

using torvoZa.UI.Localization.Tooltips;

using Infragistics.Win.UltraWinToolbars;

namespace torvoZa.UI.Localization.IG.ToolBars
{
    public class ToolBaseTooltipHandler : ITooltipHandler
    {
        public void SetTooltip(Object context, String tooltip)
        {
            ((ToolBase)context).SharedProps.ToolTipText = tooltip;
        }

        public void Dispose()
        {
        }
    }
}
