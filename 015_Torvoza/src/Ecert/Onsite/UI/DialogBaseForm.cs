/*
 * Base dialog form that paints a border in BorderColor around the client area and, when ShowLogo
 * is on, the form's icon near the top-right corner; it applies the application style on load. Both
 * setters invalidate the form, so a change is repainted at once.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ecert.Onsite.UI.Styles;

namespace Ecert.Onsite.UI
{
    /// <summary>
    /// Base of the application's dialogs: a frame drawn in BorderColor and, when ShowLogo is on, the
    /// application's icon at the top right of the client area.
    /// </summary>
    public class DialogBaseForm : Form
    {
        private Color m_borderColor = EcertColors.BorderColor;
        private bool m_showLogo = true;

        public DialogBaseForm()
        {
            // ResizeRedraw repaints the whole client area on resize, so the border along the edges
            // leaves no stale lines.
            this.SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public Color BorderColor
        {
            get { return m_borderColor; }
            set
            {
                m_borderColor = value;
                this.Invalidate();
            }
        }

        [DefaultValue(true)]
        public bool ShowLogo
        {
            get { return m_showLogo; }
            set
            {
                m_showLogo = value;
                this.Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            ControlPaint.DrawBorder(e.Graphics, this.ClientRectangle, m_borderColor, ButtonBorderStyle.Solid);
            if (m_showLogo && this.Icon != null)
            {
                // A 32x32 square 8 pixels from the top and right edges; a client area 320 wide
                // puts it at x 280.
                Rectangle logo = new Rectangle(this.ClientSize.Width - 40, 8, 32, 32);
                e.Graphics.DrawIcon(this.Icon, logo);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            StyleManager.ApplyStyle(this, true);
            base.OnLoad(e);
        }
    }
}
