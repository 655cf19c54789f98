// Stand-in for Infragistics.Win.Misc's UltraGroupBox (Infragistics is not available here): a GroupBox
// whose header appearance gives the caption's colours; the children keep their own.
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    /// <summary>
    /// Paints a GroupBox frame in the dark control colour and the caption in the header
    /// appearance's colours, else its own; ViewStyle and UseAppStyling are only stored and change
    /// no drawing.
    /// </summary>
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
            this.HeaderAppearance.Changed += delegate { this.Invalidate(); };
        }

        /// <summary>
        /// The frame, and the caption on it in the header's colours (where set).
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            int top = this.Font.Height / 2;
            using (Pen pen = new Pen(SystemColors.ControlDark))
                e.Graphics.DrawRectangle(pen, 0, top, this.Width - 1, this.Height - top - 1);
            if (string.IsNullOrEmpty(this.Text))
                return;
            Size size = TextRenderer.MeasureText(e.Graphics, this.Text, this.Font);
            Rectangle caption = new Rectangle(6, 0, System.Math.Min(size.Width, this.Width - 12), this.Font.Height);
            using (SolidBrush brush = new SolidBrush(this.HeaderAppearance.BackColor.IsEmpty ? this.BackColor : this.HeaderAppearance.BackColor))
                e.Graphics.FillRectangle(brush, caption);
            TextRenderer.DrawText(e.Graphics, this.Text, this.Font, caption,
                this.HeaderAppearance.ForeColor.IsEmpty ? this.ForeColor : this.HeaderAppearance.ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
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
