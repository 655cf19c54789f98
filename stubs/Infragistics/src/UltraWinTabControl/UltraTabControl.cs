// Stand-in for Infragistics' UltraTabControl (Infragistics is not available here): a TabControl whose
// UltraTabs each show their UltraTabPageControl; a hidden tab's page is taken out of the tab row. The
// shared-controls page is kept out of the tab row. The appearance settings are kept.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTabControl
{
    public partial class UltraTabControl : TabControl, System.ComponentModel.ISupportInitialize
    {
        public void BeginInit()
        {
            this.SuspendLayout();
        }

        public void EndInit()
        {
            this.ShowTabs();
            this.ResumeLayout();
        }

        public UltraTabControl()
        {
            this.Tabs = new UltraTabsCollection(this);
        }

        public UltraTabsCollection Tabs { get; private set; }

        public UltraTabSharedControlsPage SharedControlsPage { get; set; }

        /// <summary>
        /// App styling, flat mode, OS themes, hot tracking and Style are only stored; the library's
        /// tab control changes how its tabs are drawn and behave by them.
        /// </summary>
        public bool UseAppStyling { get; set; }
        public DefaultableBoolean UseFlatMode { get; set; }
        public DefaultableBoolean UseOsThemes { get; set; }
        public DefaultableBoolean UseHotTracking { get; set; }
        public UltraTabControlStyle Style { get; set; }
        public Appearance Appearance { get; set; } = new Appearance();
        public Appearance ActiveTabAppearance { get; } = new Appearance();
        public Appearance SelectedTabAppearance { get; } = new Appearance();
        public Appearance ClientAreaAppearance { get; } = new Appearance();
        public Appearance TabHeaderAreaAppearance { get; } = new Appearance();

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            UltraTabSharedControlsPage shared = e.Control as UltraTabSharedControlsPage;
            if (shared != null)
            {
                this.SharedControlsPage = shared;
                this.TabPages.Remove(shared);
            }
        }

        /// <summary>
        /// Puts the pages of the visible tabs into the tab row, in the tabs' order.
        /// </summary>
        internal void ShowTabs()
        {
            TabPage selected = base.SelectedTab;
            List<TabPage> pages = new List<TabPage>();
            foreach (UltraTab tab in this.Tabs)
            {
                if (tab.Visible && tab.TabPage != null)
                    pages.Add(tab.TabPage);
            }
            for (int i = this.TabPages.Count - 1; i >= 0; i--)
            {
                if (!pages.Contains(this.TabPages[i]))
                    this.TabPages.RemoveAt(i);
            }
            for (int i = 0; i < pages.Count; i++)
            {
                if (!this.TabPages.Contains(pages[i]))
                    this.TabPages.Insert(i, pages[i]);
            }
            if (selected != null && this.TabPages.Contains(selected))
                base.SelectedTab = selected;
        }
    }

    public partial class UltraTabsCollection : IEnumerable<UltraTab>
    {
        readonly UltraTabControl m_control;
        readonly List<UltraTab> m_tabs = new List<UltraTab>();

        internal UltraTabsCollection(UltraTabControl control)
        {
            m_control = control;
        }

        public int Count
        {
            get { return m_tabs.Count; }
        }

        public UltraTab this[int index]
        {
            get { return m_tabs[index]; }
        }

        public UltraTab this[string key]
        {
            get { return m_tabs.Find(t => t.Key == key); }
        }

        public void AddRange(UltraTab[] tabs)
        {
            foreach (UltraTab tab in tabs)
            {
                tab.Control = m_control;
                m_tabs.Add(tab);
            }
            m_control.ShowTabs();
        }

        public IEnumerator<UltraTab> GetEnumerator()
        {
            return m_tabs.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public partial class UltraTab
    {
        string m_text;
        bool m_visible = true;
        bool m_enabled = true;
        UltraTabPageControl m_page;

        public UltraTab()
        {
        }

        public UltraTab(string key, string text)
        {
            this.Key = key;
            this.Text = text;
        }

        internal UltraTabControl Control { get; set; }

        public string Key { get; set; }

        public string Text
        {
            get { return m_text; }
            set
            {
                m_text = value;
                if (m_page != null)
                    m_page.Text = value;
            }
        }

        public bool Visible
        {
            get { return m_visible; }
            set
            {
                m_visible = value;
                if (this.Control != null)
                    this.Control.ShowTabs();
            }
        }

        public bool Enabled
        {
            get { return m_enabled; }
            set
            {
                m_enabled = value;
                if (m_page != null)
                    m_page.Enabled = value;
            }
        }

        public UltraTabPageControl TabPage
        {
            get { return m_page; }
            set
            {
                m_page = value;
                if (value != null)
                {
                    value.Text = m_text;
                    value.Enabled = m_enabled;
                }
            }
        }
    }

    public class UltraTabPageControl : TabPage
    {
    }

    public class UltraTabSharedControlsPage : TabPage
    {
    }

    public enum UltraTabControlStyle
    {
        Default,
        Flat,
        VisualStudio,
        Office2007Ribbon,
        Wizard
    }
}
