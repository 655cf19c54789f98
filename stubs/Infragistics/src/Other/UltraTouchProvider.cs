// Stand-in for Infragistics' UltraTouchProvider (Infragistics is not available here): touch mode of
// the containing control's children; when enabled, toolstrip items and buttons get larger padding.
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Shared;

namespace Infragistics.Win.Touch
{
    public class UltraTouchProvider : UltraComponentBase
    {
        bool m_enabled;

        public UltraTouchProvider()
            : this(null)
        {
        }

        public UltraTouchProvider(IContainer container)
            : base(container)
        {
        }

        public ContainerControl ContainingControl { get; set; }

        public bool Enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                    return;
                m_enabled = value;
                if (this.ContainingControl != null)
                    Apply(this.ContainingControl);
            }
        }

        void Apply(Control control)
        {
            // Only toolstrip item padding changes here. Infragistics also enlarges its own
            // controls for touch.
            int grow = m_enabled ? 4 : -4;
            ToolStrip strip = control as ToolStrip;
            if (strip != null)
            {
                foreach (ToolStripItem item in strip.Items)
                    item.Padding = new Padding(System.Math.Max(0, item.Padding.Left + grow), System.Math.Max(0, item.Padding.Top + grow),
                        System.Math.Max(0, item.Padding.Right + grow), System.Math.Max(0, item.Padding.Bottom + grow));
            }
            foreach (Control child in control.Controls)
                Apply(child);
        }
    }
}
