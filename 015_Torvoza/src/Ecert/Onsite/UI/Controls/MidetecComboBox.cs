/*
 * Draws a solid border in a chosen colour around a flat-style combo box, after Windows has done
 * its own painting. The WndProc override repaints the border after each WM_PAINT and WM_NCPAINT
 * message. Setting BorderColor invalidates the control, which leads to a new paint pass with the
 * new colour. The other properties only hold settings and draw nothing.
 */
using ValnoVio.eCInterfaces.Controls;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ecert.Onsite.UI.Controls
{
    public class MidetecComboBox : ComboBox, IHaveObjectProperties
    {
        #region Member Variables and Contants

        private const int WM_PAINT = 0x000F;
        private const int WM_NCPAINT = 0x0085;

        /// <summary>
        /// Starts at ControlDark to match the DefaultValue on BorderColor, so the designer
        /// serializes the colour only when it was changed.
        /// </summary>
        private Color m_borderColor = SystemColors.ControlDark;
        /// <summary>
        /// Backs ObjektProperties and starts as a new instance, so the getter returns an object
        /// until one is assigned.
        /// </summary>
        private ObjektProperties cmd = new ObjektProperties();

        #endregion

        #region Properties

        [DefaultValue(typeof(Color), "ControlDark")]
        public Color BorderColor
        {
            get { return m_borderColor; }
            set
            {
                m_borderColor = value;
                // Invalidate triggers a repaint, which goes through WndProc and draws the new
                // border colour.
                Invalidate();
            }
        }

        [DefaultValue(false)]
        public bool UseDelFlagAdapter { get; set; }

        [Bindable(false)]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Category("Datem")]
        [MergableProperty(true)]
        [TypeConverter(typeof(ObjektPropertiesConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DefaultValue(typeof(ObjektProperties), "")]
        public ObjektProperties ObjektProperties
        {
            get { return cmd; }
            set { cmd = value; }
        }

        /// <summary>
        /// Legt die DisplayMember-Eigenschaft in Hinblick auf die angebundenen Daten fest.
        /// </summary>
        [Category("Daten")]
        [DefaultValue(null)]
        public string DataItemMember { get; set; }


        /// <summary>
        /// Legt fest, ob der Wert der ausgaewhlten Eigenschaft gleich <code>null</code> ist,
        /// wenn kein gueltiger Wert in der Auflistung ausgewaehlt ist.
        /// </summary>
        /// <remarks>Wenn dieser Wert auf <code>false</code> gesetzt ist, ist der Wert der ausgewaehlten Eigenschaft
        /// gleich <code>0</code> (zero).</remarks>
        [DefaultValue(false)]
        public bool AllowEmpty { get; set; }

        #endregion
        
        #region WndProc

        protected override void WndProc(ref Message m)
        {
            // The base handler runs first, so the border is drawn over the native painting instead
            // of being painted over by it.
            base.WndProc(ref m);

            // With any style other than Flat, or with Black as the border colour, no border is
            // drawn and the native look stays.
            if (FlatStyle == FlatStyle.Flat && BorderColor != Color.Black)
            {
                switch (m.Msg)
                {
                    case WM_PAINT:
                    case WM_NCPAINT:
                        using (Graphics g = CreateGraphics())
                        {
                            Rectangle r = DisplayRectangle;

                            ControlPaint.DrawBorder(g, r, BorderColor, ButtonBorderStyle.Solid);
                        }
                        break;
                }
            }
        }

        #endregion
    }
}
