/*
 * Contract for a control that supplies a CSS label, extra classes, a label localisation flag and
 * whether it needs validation.
 */
using WebApp.WebPageFramework;

namespace WebApp.KnockoutControls
{
    public interface INCSSRendering
    {
        CssLabel Label { get; }
        bool LabelLocalisationEmpty { get; set; }
        string AdditionalClasses { get; }
        bool ControlNeedsValidation { get; }
    }
}
