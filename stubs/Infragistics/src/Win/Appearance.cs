// Stand-in for Infragistics.Win's Appearance and its shared enums (Infragistics is not available
// here): the colours, image and alignment an Infragistics element is drawn with. Stand-in controls
// copy what applies to their framework control.
using System;
using System.Drawing;

namespace Infragistics.Win
{
    public partial class Appearance
    {
        public Appearance()
        {
            this.FontData = new FontData();
        }

        /// <summary>
        /// Raised when a value changes, so the control using the appearance can redraw itself.
        /// </summary>
        public event EventHandler Changed;

        Color m_backColor = Color.Empty;
        Color m_foreColor = Color.Empty;
        Image m_image;

        public Color BackColor
        {
            get { return m_backColor; }
            set { m_backColor = value; OnChanged(); }
        }

        public Color ForeColor
        {
            get { return m_foreColor; }
            set { m_foreColor = value; OnChanged(); }
        }

        public object Image
        {
            get { return m_image; }
            set { m_image = value as Image; OnChanged(); }
        }

        public Color BackColor2 { get; set; }
        public Color BackColorDisabled { get; set; }
        public Color BackColorDisabled2 { get; set; }

        public void ResetBackColor()
        {
            this.BackColor = Color.Empty;
        }

        public void ResetForeColor()
        {
            this.ForeColor = Color.Empty;
        }

        public void ResetBackColor2()
        {
            this.BackColor2 = Color.Empty;
        }

        public void ResetBackColorDisabled()
        {
            this.BackColorDisabled = Color.Empty;
        }

        public Color BorderColor { get; set; }
        public Color BorderColor2 { get; set; }
        public Color BorderColor3DBase { get; set; }
        public Alpha BorderAlpha { get; set; }
        public GradientStyle BackGradientStyle { get; set; }
        public HAlign TextHAlign { get; set; }
        public VAlign TextVAlign { get; set; }
        public HAlign ImageHAlign { get; set; }
        public VAlign ImageVAlign { get; set; }
        public FontData FontData { get; private set; }

        public string TextHAlignAsString
        {
            get { return this.TextHAlign.ToString(); }
            set { this.TextHAlign = (HAlign)Enum.Parse(typeof(HAlign), value, true); }
        }

        public string TextVAlignAsString
        {
            get { return this.TextVAlign.ToString(); }
            set { this.TextVAlign = (VAlign)Enum.Parse(typeof(VAlign), value, true); }
        }

        void OnChanged()
        {
            if (this.Changed != null)
                this.Changed(this, EventArgs.Empty);
        }
    }

    public class FontData
    {
        public DefaultableBoolean Bold { get; set; }

        public DefaultableBoolean Italic { get; set; }
    }

    public enum DefaultableBoolean
    {
        Default,
        True,
        False
    }

    public enum GradientStyle
    {
        Default,
        None,
        Vertical,
        Horizontal
    }

    public enum UIElementBorderStyle
    {
        Default,
        None,
        Solid,
        Dotted,
        Dashed,
        Rounded1
    }

    public enum HAlign
    {
        Default,
        Left,
        Center,
        Right
    }

    public enum VAlign
    {
        Default,
        Top,
        Middle,
        Bottom
    }

    public enum Alpha
    {
        Default,
        Opaque,
        Transparent,
        UseAlphaLevel
    }

    public enum HeaderStyle
    {
        Default,
        Standard,
        WindowsXPCommand,
        XPThemed
    }
}
