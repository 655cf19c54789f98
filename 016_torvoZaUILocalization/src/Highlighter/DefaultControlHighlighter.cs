/*
 * Marks a Windows Forms control by turning its background cyan and restores the saved color on
 * unhighlight; the source must be a Control or the casts throw.
 */
using System.Drawing;
using System.Windows.Forms;

namespace torvoZa.UI.Localization.Highlighter
{
    public class DefaultControlHighlighter : HighlighterBase
    {
        public DefaultControlHighlighter(object source) : base(source)
        {
        }

        private Color BackColor { get; set; }

        public override void Highlight()
        {
            var control = (Control)this.Source;

            // Saved before recoloring so UnHighlight can put it back.
            this.BackColor = control.BackColor;
            control.BackColor = Color.Cyan;
        }

        public override void UnHighlight()
        {
            ((Control)this.Source).BackColor = this.BackColor;
        }
    }
}
