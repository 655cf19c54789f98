// Stand-in for Infragistics.Win.Misc's UltraPanel (Infragistics is not available here): a Panel whose
// child controls live in a ClientArea panel filling it; its appearance gives the back colour.
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    public class UltraPanel : Panel
    {
        Appearance m_appearance = new Appearance();

        public UltraPanel()
        {
            this.ClientArea = new Panel();
            this.ClientArea.Dock = DockStyle.Fill;
            this.Controls.Add(this.ClientArea);
        }

        public Panel ClientArea { get; private set; }

        public Appearance Appearance
        {
            get { return m_appearance; }
            set
            {
                m_appearance = value ?? new Appearance();
                if (!m_appearance.BackColor.IsEmpty)
                    this.BackColor = m_appearance.BackColor;
            }
        }

        public new UIElementBorderStyle BorderStyle
        {
            get { return base.BorderStyle == System.Windows.Forms.BorderStyle.None ? UIElementBorderStyle.None : UIElementBorderStyle.Solid; }
            set { base.BorderStyle = (value == UIElementBorderStyle.None || value == UIElementBorderStyle.Default) ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
        }
    }
}
