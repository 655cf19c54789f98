/*
 * Bold label for headings. The constructor sets the heading colour and applies the font, and each
 * change of HeadingStyle builds the font again from the current font family.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ecert.Onsite.UI.Styles;

namespace Ecert.Onsite.UI.Controls
{
    /// <summary>
    /// Überschrift: a bold label in the heading colour; H1 is larger than Standard.
    /// </summary>
    public class MidetecHeadingLabel : Label
    {
        private HeadingLabelStyle m_headingStyle = HeadingLabelStyle.Standard;

        public MidetecHeadingLabel()
        {
            this.ForeColor = EcertColors.HeadingLabelColor;
            this.ApplyHeadingStyle();
        }

        [DefaultValue(HeadingLabelStyle.Standard)]
        public HeadingLabelStyle HeadingStyle
        {
            get { return m_headingStyle; }
            set
            {
                m_headingStyle = value;
                this.ApplyHeadingStyle();
            }
        }

        private void ApplyHeadingStyle()
        {
            // H1 gets 12 points and every other style 9 points, so Standard gives a bold 9-point
            // font.
            float size = m_headingStyle == HeadingLabelStyle.H1 ? 12F : 9F;
            // A new Font is created because a Font's size and style can't be changed; the current
            // family is kept.
            this.Font = new Font(this.Font.FontFamily, size, FontStyle.Bold);
        }
    }
}
