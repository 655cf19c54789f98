// Stand-in for Infragistics' UltraTabbedMdiManager (Infragistics is not available here): shows a tab
// strip above the MDI area with one tab per MDI child; clicking a tab activates the child, the close
// button of the active tab closes it. The appearance settings are kept.
using System;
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
        TabControl m_tabs;
        bool m_syncing;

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
                    m_tabs = new TabControl();
                    m_tabs.Dock = DockStyle.Top;
                    m_tabs.Height = 22;
                    m_tabs.Visible = false;
                    m_tabs.SelectedIndexChanged += this.Tabs_SelectedIndexChanged;
                    m_tabs.MouseUp += this.Tabs_MouseUp;
                }
                value.Controls.Add(m_tabs);
            }
        }

        void MdiParent_MdiChildActivate(object sender, EventArgs e)
        {
            if (m_syncing)
                return;
            m_syncing = true;
            try
            {
                m_tabs.TabPages.Clear();
                foreach (Form child in m_mdiParent.MdiChildren)
                {
                    if (child.IsDisposed || !child.Visible)
                        continue;
                    TabPage page = new TabPage(child.Text);
                    page.Tag = child;
                    m_tabs.TabPages.Add(page);
                    if (child == m_mdiParent.ActiveMdiChild)
                        m_tabs.SelectedTab = page;
                    if (this.TabGroupSettings.TabHeight > 0)
                        m_tabs.ItemSize = new Size(m_tabs.ItemSize.Width, this.TabGroupSettings.TabHeight);
                }
                m_tabs.Visible = m_tabs.TabPages.Count > 0;
            }
            finally
            {
                m_syncing = false;
            }
        }

        void Tabs_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_syncing || m_tabs.SelectedTab == null)
                return;
            ((Form)m_tabs.SelectedTab.Tag).Activate();
        }

        void Tabs_MouseUp(object sender, MouseEventArgs e)
        {
            // A middle click closes the tab's form when closing is allowed.
            if (e.Button != MouseButtons.Middle || this.TabSettings.AllowClose == DefaultableBoolean.False)
                return;
            for (int i = 0; i < m_tabs.TabPages.Count; i++)
            {
                if (m_tabs.GetTabRect(i).Contains(e.Location))
                {
                    ((Form)m_tabs.TabPages[i].Tag).Close();
                    return;
                }
            }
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
