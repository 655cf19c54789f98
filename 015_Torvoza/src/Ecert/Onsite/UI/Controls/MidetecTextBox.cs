using ValnoVio.eCInterfaces;
using ValnoVio.eCInterfaces.Controls;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;




namespace Ecert.Onsite.UI.Controls
{
    /// <summary>
    /// Intant Tetxbox erbt von der .NET internen Textbox.
    /// Die TextBox enthält eine Property ObjektProperties zum Ablegen individueller Eigenschaften der TextBox.
    /// </summary>
    public class MidetecTextBox : TextBox, IHaveObjectProperties
    {
        #region win32 constants
        /// <summary>
        /// Window messages after which the border is redrawn.
        /// </summary>
        private const int WM_PAINT = 0x000F;
        private const int WM_NCPAINT = 0x0085;

        [DllImport("user32.dll")]
        private static extern IntPtr GetWindowDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
        #endregion

        /// <summary>
        /// Default border colour; only used when BorderStyle is FixedSingle.
        /// </summary>
        private Color m_borderColor = SystemColors.ControlDark;

        /// <summary>Initializes a new instance of the <see cref="MidetecTextBox"/> class.</summary>
        public MidetecTextBox()
        {
        }

        private ObjektProperties cmd = new ObjektProperties();

        /// <summary>
        /// Gets or sets the object properties.
        /// </summary>
        /// <value>The object properties.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always), Category("MetaData"), MergableProperty(true)]
        [TypeConverter(typeof(ObjektPropertiesConverter))]
        [DefaultValue(typeof(ObjektProperties), "")]
        [Bindable(false)]
        public ObjektProperties ObjektProperties
        {
            get { return cmd; }
            set { cmd = value; }
        }

        /// <summary>
        /// Gets or sets the color of the border.
        /// </summary>
        /// <value>The color of the border.</value>
        [DefaultValue(typeof(Color), "ControlDark")]
        public Color BorderColor
        {
            get { return m_borderColor; }
            set
            {
                this.m_borderColor = value;
                // Invalidate triggers WM_PAINT, which redraws the border in the new colour.
                this.Invalidate();
            }
        }

        /// <summary>
        /// Wndprocs the specified m.
        /// </summary>
        /// <param name="m">The m.</param>
        protected override void WndProc(ref Message m)
        {
            // The base paints first, and the custom border is then drawn over the native one.
            base.WndProc(ref m);
            // prevent drawing with black border. set it again to what we want
            if (this.BorderStyle == BorderStyle.FixedSingle && this.BorderColor != Color.Black)
                switch (m.Msg)
                {
                    case WM_PAINT:
                    case WM_NCPAINT:
                        IntPtr hdc;
                        try
                        {
                            hdc = GetWindowDC(this.Handle);
                        }
                        catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
                        {
                            // Without user32 (as under Mono) the native frame stays as it is.
                            break;
                        }
                        if (hdc != IntPtr.Zero)
                        {
                            try
                            {
                                using (Graphics g = Graphics.FromHdc(hdc))
                                {
                                    // The window DC covers the non-client area, so
                                    // DrawBorder paints over the native frame.
                                    Rectangle rect = new Rectangle(0, 0, this.Width, this.Height);
                                    ControlPaint.DrawBorder(g, rect, BorderColor, ButtonBorderStyle.Solid);
                                }
                            }
                            finally
                            {
                                ReleaseDC(this.Handle, hdc);
                            }
                        }
                        break;
                }
        }
    }
}
