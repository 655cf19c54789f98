// Stand-in for Infragistics' UltraProgressBar (Infragistics is not available here): a ProgressBar; the
// appearance settings are kept.
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinProgressBar
{
    public class UltraProgressBar : ProgressBar
    {
        public bool UseAppStyling { get; set; }
        public DefaultableBoolean UseOsThemes { get; set; }
        public UIElementBorderStyle BorderStyle { get; set; }
        public Appearance Appearance { get; } = new Appearance();
        public Appearance FillAppearance { get; } = new Appearance();
    }
}
