// Stand-in for Infragistics' ToolBase (Infragistics is not available here): a toolbar tool whose
// caption, tooltip and state live in SharedProps, shared by every instance of the tool.
namespace Infragistics.Win.UltraWinToolbars
{
    public abstract class ToolBase
    {
        protected ToolBase(string key)
        {
            this.Key = key;
            this.SharedProps = new SharedProps();
        }

        public string Key { get; private set; }

        public SharedProps SharedProps { get; private set; }
    }

    public class SharedProps
    {
        public SharedProps()
        {
            this.Visible = true;
            this.Enabled = true;
        }

        public string Caption { get; set; }

        public string ToolTipText { get; set; }

        public bool Visible { get; set; }

        public bool Enabled { get; set; }
    }
}
