// Stand-in for Infragistics.Win.Misc's UltraGroupBox (Infragistics is not available here): a GroupBox
// whose header appearance gives the caption colour.
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    public class UltraGroupBox : GroupBox, System.ComponentModel.ISupportInitialize
    {
        public void BeginInit()
        {
            this.SuspendLayout();
        }

        public void EndInit()
        {
            this.ResumeLayout();
        }

        public UltraGroupBox()
        {
            this.HeaderAppearance = new Appearance();
            this.HeaderAppearance.Changed += delegate
            {
                if (!this.HeaderAppearance.ForeColor.IsEmpty)
                    this.ForeColor = this.HeaderAppearance.ForeColor;
            };
        }

        public Appearance HeaderAppearance { get; private set; }

        public GroupBoxViewStyle ViewStyle { get; set; }

        public bool UseAppStyling { get; set; }
    }

    public enum GroupBoxViewStyle
    {
        Default,
        Office2007,
        Office2003,
        XP
    }
}
