// Stand-in for Infragistics' ToolBase (Infragistics is not available here): a toolbar tool whose
// caption, tooltip, image and state live in SharedProps, shared by every instance of the tool (the
// instances in toolbars and menus are found by key in the manager's root tools).
using System;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolbars
{
    public abstract class ToolBase
    {
        protected ToolBase(string key)
        {
            this.Key = key;
            this.SharedProps = new SharedProps();
            this.InstanceProps = new InstanceProps();
        }

        public string Key { get; private set; }

        public SharedProps SharedProps { get; private set; }

        /// <summary>
        /// The designer's name for SharedProps.
        /// </summary>
        public SharedProps SharedPropsInternal
        {
            get { return this.SharedProps; }
        }

        public InstanceProps InstanceProps { get; private set; }

        public event ToolClickEventHandler ToolClick;

        internal void OnToolClick(ToolClickEventArgs e)
        {
            if (this.ToolClick != null)
                this.ToolClick(this, e);
        }
    }

    public class SharedProps
    {
        string m_caption;
        bool m_visible = true;
        bool m_enabled = true;

        public SharedProps()
        {
            this.AppearancesSmall = new AppearancesSmall();
            this.AppearancesSmall.Changed += delegate { OnChanged(); };
        }

        /// <summary>
        /// Raised when a value that the shown tool displays changes.
        /// </summary>
        public event EventHandler Changed;

        public string Caption
        {
            get { return m_caption; }
            set { m_caption = value; OnChanged(); }
        }

        public string ToolTipText { get; set; }

        public bool Visible
        {
            get { return m_visible; }
            set { m_visible = value; OnChanged(); }
        }

        public bool Enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; OnChanged(); }
        }

        public Shortcut Shortcut { get; set; }

        public AppearancesSmall AppearancesSmall { get; private set; }

        void OnChanged()
        {
            if (this.Changed != null)
                this.Changed(this, EventArgs.Empty);
        }
    }

    public class AppearancesSmall
    {
        Appearance m_appearance;

        public AppearancesSmall()
        {
            this.Appearance = new Appearance();
        }

        internal event EventHandler Changed;

        public Appearance Appearance
        {
            get { return m_appearance; }
            set
            {
                m_appearance = value ?? new Appearance();
                m_appearance.Changed += delegate { OnChanged(); };
                OnChanged();
            }
        }

        void OnChanged()
        {
            if (this.Changed != null)
                this.Changed(this, EventArgs.Empty);
        }
    }

    public class InstanceProps
    {
        /// <summary>
        /// A separator is shown before the tool.
        /// </summary>
        public bool IsFirstInGroup { get; set; }
    }

    public class ButtonTool : ToolBase
    {
        public ButtonTool(string key)
            : base(key)
        {
        }
    }

    public class PopupMenuTool : ToolBase
    {
        public PopupMenuTool(string key)
            : base(key)
        {
            this.Tools = new ToolsCollection();
        }

        public ToolsCollection Tools { get; private set; }
    }

    public delegate void ToolClickEventHandler(object sender, ToolClickEventArgs e);

    public class ToolClickEventArgs : EventArgs
    {
        public ToolClickEventArgs(ToolBase tool)
        {
            this.Tool = tool;
        }

        public ToolBase Tool { get; private set; }
    }
}
