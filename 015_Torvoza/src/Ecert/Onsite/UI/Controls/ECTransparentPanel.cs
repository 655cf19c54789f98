/*
 * A panel that fills itself with grey (100,100,100) at an adjustable alpha over whatever its
 * parent draws beneath it. It asks the parent to repaint instead of painting its own background.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Ecert.Onsite.UI.Controls
{
    public class ECTransparentPanel : Panel
    {
        /// <summary>
        /// Alpha passed to Color.FromArgb; 100 gives a mostly see-through grey.
        /// </summary>
        private int m_alphaLevel = 100;

        #region Construction

        public ECTransparentPanel()
        {
        }

        #endregion Construction

        #region Properties

        public int AlphaLevel
        {
            get { return m_alphaLevel; }
            // Not range-checked here; a value outside 0 to 255 makes Color.FromArgb throw when the
            // panel paints.
            set { m_alphaLevel = value; }
        }
        #endregion Properties

        #region Events

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // don't paint the background - instead render it semi-transparently on top of your background
            this.Parent.Invalidate(this.ClientRectangle);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(this.AlphaLevel, 100, 100, 100)))
            {
                e.Graphics.FillRectangle(brush, this.ClientRectangle);
            } 
        }

        #endregion Events
    }
}
