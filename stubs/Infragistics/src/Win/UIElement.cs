// Stand-in for Infragistics.Win's UIElement and EditorWithText (Infragistics is not available here):
// the place where an element is shown, and a text editor with its text box.
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win
{
    public partial class UIElement
    {
        public UIElement(Rectangle rect)
        {
            this.Rect = rect;
        }

        public Rectangle Rect { get; private set; }

        public Rectangle RectInsideBorders
        {
            get { return Rectangle.Inflate(this.Rect, -1, -1); }
        }
    }

    public class EditorWithText
    {
        public EditorWithText(TextBox textBox)
        {
            this.TextBox = textBox;
        }

        public TextBox TextBox { get; private set; }
    }
}
