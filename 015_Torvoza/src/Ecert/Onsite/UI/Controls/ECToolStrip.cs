/*
 * ToolStrip subclass that only calls the base constructor.
 */
using System.Windows.Forms;

namespace Ecert.Onsite.UI.Controls 
{
    public class ECToolStrip : ToolStrip
    {
        public ECToolStrip() : base()
        { }
    }
}
