/*
 * Contract for attaching tooltip text to a context object; implementations are disposable.
 */
using System;

namespace torvoZa.UI.Localization.Tooltips
{
    public interface ITooltipHandler : IDisposable
    {
        void SetTooltip(object context, string tooltip);
    }
}
