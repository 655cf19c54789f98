using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ecert.Onsite.UI.Controls
{
    /// <summary>
    /// Date picker that, in flat style, draws a single-line border in BorderColor over the native
    /// frame.
    /// </summary>
    public class MidetecDateTimePicker : DateTimePicker
    {
        private const int WM_PAINT = 0x000F;
        private const int WM_NCPAINT = 0x0085;

        private Color m_borderColor = SystemColors.ControlDark;
        private bool m_flatStyle;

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

        [DefaultValue(false)]
        public bool FlatStyle
        {
            get { return m_flatStyle; }
            set
            {
                m_flatStyle = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// The value for the database: DBNull when the picker's check box is shown and unchecked,
        /// else the date. Setting DBNull or null unchecks it.
        /// </summary>
        [Browsable(false)]
        public object DBValue
        {
            get { return this.ShowCheckBox && !this.Checked ? (object)System.DBNull.Value : this.Value; }
            set
            {
                if (value == null || value is System.DBNull)
                {
                    if (this.ShowCheckBox)
                        this.Checked = false;
                }
                else
                {
                    this.Value = System.Convert.ToDateTime(value);
                    if (this.ShowCheckBox)
                        this.Checked = true;
                }
            }
        }

        /// <summary>
        /// How the picker sizes itself in a layout (kept for the designer).
        /// </summary>
        public AutoSizeMode AutoSizeMode { get; set; }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m_flatStyle && (m.Msg == WM_PAINT || m.Msg == WM_NCPAINT) && this.IsHandleCreated)
            {
                using (Graphics g = this.CreateGraphics())
                {
                    ControlPaint.DrawBorder(g, this.ClientRectangle, m_borderColor, ButtonBorderStyle.Solid);
                }
            }
        }
    }
}
