// Stand-in for Infragistics' UltraTabbedMdiManager (Infragistics is not available here): a tab strip
// above the MDI area with one tab per shown MDI child, captioned with the child's text; the tabs
// follow the children as they are activated, renamed, hidden and closed, and the active child is
// shown filling the MDI area in front. Clicking a tab activates its child, a middle click closes
// it. The strip is a ToolStrip, not a TabControl (as the real tab area is none): the host's
// localization gives a TabControl's pages the captions of their names. The appearance settings
// are kept.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Shared;
using Infragistics.Win.UltraWinTabs;

namespace Infragistics.Win.UltraWinTabbedMdi
{
    public class UltraTabbedMdiManager : UltraComponentBase
    {
        Form m_mdiParent;
        ToolStrip m_tabs;
        readonly Dictionary<Form, ToolStripButton> m_tabOf = new Dictionary<Form, ToolStripButton>();

        public UltraTabbedMdiManager()
            : this(null)
        {
        }

        public UltraTabbedMdiManager(IContainer container)
            : base(container)
        {
            this.TabSettings = new MdiTabSettings();
            this.TabGroupSettings = new MdiTabGroupSettings();
            this.Appearance = new Appearance();
        }

        public MdiTabSettings TabSettings { get; private set; }

        public MdiTabGroupSettings TabGroupSettings { get; private set; }

        public Appearance Appearance { get; private set; }

        public Color BorderColor { get; set; }

        public MdiClientBorderStyle BorderStyle { get; set; }

        public DefaultableBoolean UseFlatMode { get; set; }

        public Form MdiParent
        {
            get { return m_mdiParent; }
            set
            {
                if (m_mdiParent != null)
                    m_mdiParent.MdiChildActivate -= this.MdiParent_MdiChildActivate;
                m_mdiParent = value;
                if (value == null)
                    return;
                value.MdiChildActivate += this.MdiParent_MdiChildActivate;
                if (m_tabs == null)
                {
                    m_tabs = new ToolStrip();
                    m_tabs.Dock = DockStyle.Top;
                    m_tabs.GripStyle = ToolStripGripStyle.Hidden;
                    m_tabs.Visible = false;
                    m_tabs.ItemClicked += this.Tabs_ItemClicked;
                    m_tabs.MouseUp += this.Tabs_MouseUp;
                }
                value.Controls.Add(m_tabs);
            }
        }

        void MdiParent_MdiChildActivate(object sender, EventArgs e)
        {
            ShowActive();
        }

        /// <summary>
        /// A child gets its tab when it is first activated; the active child's tab is the checked
        /// one, and the child fills the MDI area in front, without a frame of its own. (Mono
        /// raises no MdiChildActivate for the child it activates when another closes, only the
        /// child's Activated.)
        /// </summary>
        void ShowActive()
        {
            Form active = m_mdiParent.ActiveMdiChild;
            if (active != null && !active.IsDisposed && !m_tabOf.ContainsKey(active))
                AddTab(active);
            foreach (KeyValuePair<Form, ToolStripButton> pair in m_tabOf)
                pair.Value.Checked = pair.Key == active;
            if (active != null)
            {
                // A maximized child docked Fill resizes without end under Mono (a maximized report preview never showed).
                active.WindowState = FormWindowState.Normal;
                active.FormBorderStyle = FormBorderStyle.None;
                active.Dock = DockStyle.Fill;
                active.BringToFront();
            }
        }

        void AddTab(Form child)
        {
            ToolStripButton tab = new ToolStripButton(child.Text);
            tab.Tag = child;
            tab.Visible = child.Visible;
            if (this.TabGroupSettings.TabHeight > 0)
            {
                m_tabs.AutoSize = false;
                m_tabs.Height = this.TabGroupSettings.TabHeight;
            }
            m_tabOf.Add(child, tab);
            m_tabs.Items.Add(tab);
            child.Activated += delegate { ShowActive(); };
            child.TextChanged += delegate { tab.Text = child.Text; };
            child.VisibleChanged += delegate { tab.Visible = child.Visible; ShowStrip(); };
            child.FormClosed += delegate { RemoveTab(child); };
            child.Disposed += delegate { RemoveTab(child); };
            ShowStrip();
        }

        void RemoveTab(Form child)
        {
            ToolStripButton tab;
            if (!m_tabOf.TryGetValue(child, out tab))
                return;
            m_tabOf.Remove(child);
            m_tabs.Items.Remove(tab);
            tab.Dispose();
            ShowStrip();
        }

        /// <summary>
        /// The strip shows while a child is shown.
        /// </summary>
        void ShowStrip()
        {
            bool any = false;
            foreach (Form child in m_tabOf.Keys)
                any |= child.Visible;
            m_tabs.Visible = any;
        }

        /// <summary>
        /// A tab activates its child; the strip's overflow button, shown once the tabs no longer
        /// fit, has no child.
        /// </summary>
        void Tabs_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            Form child = e.ClickedItem.Tag as Form;
            if (child != null)
                child.Activate();
        }

        void Tabs_MouseUp(object sender, MouseEventArgs e)
        {
            // A middle click closes the tab's form when closing is allowed.
            if (e.Button != MouseButtons.Middle || this.TabSettings.AllowClose == DefaultableBoolean.False)
                return;
            ToolStripItem tab = m_tabs.GetItemAt(e.Location);
            if (tab != null)
                ((Form)tab.Tag).Close();
        }
    }

    public class MdiTabSettings
    {
        public DefaultableBoolean AllowClose { get; set; }
        public TabCloseButtonAlignment CloseButtonAlignment { get; set; }
        public TabCloseButtonVisibility CloseButtonVisibility { get; set; }
        public DefaultableBoolean DisplayFormIcon { get; set; }
        public MdiTabCloseAction TabCloseAction { get; set; }
        public Appearance TabAppearance { get; } = new Appearance();
        public Appearance ActiveTabAppearance { get; } = new Appearance();
        public Appearance HotTrackTabAppearance { get; } = new Appearance();
    }

    public class MdiTabGroupSettings
    {
        public TabCloseButtonLocation CloseButtonLocation { get; set; }
        public int TabHeight { get; set; }
        public TabStyle TabStyle { get; set; }
        public Appearance TabAreaAppearance { get; } = new Appearance();
    }

    public enum MdiClientBorderStyle
    {
        Default,
        None,
        Inset,
        Solid
    }

    public enum MdiTabCloseAction
    {
        Default,
        Close,
        Hide,
        None
    }
}

namespace Infragistics.Win.UltraWinTabs
{
    public enum TabCloseButtonLocation
    {
        Default,
        None,
        HeaderArea,
        Tab
    }

    public enum TabCloseButtonAlignment
    {
        Default,
        AfterContent,
        Right
    }

    public enum TabCloseButtonVisibility
    {
        Default,
        Always,
        Never,
        WhenSelected,
        WhenSelectedOrHotTracked
    }

    public enum TabStyle
    {
        Default,
        Flat,
        VisualStudio,
        VisualStudio2005,
        Office2007
    }
}
