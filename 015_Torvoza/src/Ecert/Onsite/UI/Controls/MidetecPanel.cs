using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ecert.Onsite.UI.Controls
{
    /// <summary>
    /// Panel whose single-line border is drawn in BorderColor.
    /// </summary>
    public class MidetecPanel : Panel
    {
        private Color m_borderColor = SystemColors.ControlDark;

        public MidetecPanel()
        {
            this.SetStyle(ControlStyles.ResizeRedraw, true);
        }

        [DefaultValue(typeof(Color), "ControlDark")]
        public Color BorderColor
        {
            get { return m_borderColor; }
            set
            {
                m_borderColor = value;
                this.Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The native frame is painted over in the border colour.
            if (this.BorderStyle == BorderStyle.FixedSingle)
                ControlPaint.DrawBorder(e.Graphics, this.ClientRectangle, m_borderColor, ButtonBorderStyle.Solid);
        }
    }
}
