// Stand-in for Infragistics' UltraToolbar (Infragistics is not available here): a named row of tool
// instances; the main menu bar is shown as a MenuStrip, other toolbars as ToolStrips.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Infragistics.Win.UltraWinToolbars
{
    public class UltraToolbar
    {
        public UltraToolbar(string key)
        {
            this.Key = key;
            this.Tools = new ToolsCollection();
            this.Settings = new ToolbarSettings();
            this.Visible = true;
        }

        public string Key { get; private set; }

        public string Text { get; set; }

        public bool Visible { get; set; }

        public int DockedColumn { get; set; }

        public int DockedRow { get; set; }

        public bool IsMainMenuBar { get; set; }

        public ToolsCollection Tools { get; private set; }

        /// <summary>
        /// The designer's name for the toolbar's own tools.
        /// </summary>
        public ToolsCollection NonInheritedTools
        {
            // Returns the same object as Tools, so a tool added under either name shows in both;
            // in Infragistics, Tools also holds the tools inherited from a base form, and
            // NonInheritedTools holds only the toolbar's own tools.
            get { return this.Tools; }
        }

        public ToolbarSettings Settings { get; private set; }
    }

    public class ToolbarSettings
    {
        public ToolbarSettings()
        {
            this.Appearance = new Appearance();
        }

        public DefaultableBoolean AllowCustomize { get; set; }
        public DefaultableBoolean AllowDockBottom { get; set; }
        public DefaultableBoolean AllowDockLeft { get; set; }
        public DefaultableBoolean AllowDockRight { get; set; }
        public DefaultableBoolean AllowDockTop { get; set; }
        public DefaultableBoolean AllowFloating { get; set; }
        public DefaultableBoolean AllowHiding { get; set; }
        public Appearance Appearance { get; set; }
        public GrabHandleStyle GrabHandleStyle { get; set; }
    }

    public class UltraToolbarsCollection : IEnumerable<UltraToolbar>
    {
        readonly List<UltraToolbar> m_toolbars = new List<UltraToolbar>();

        internal event EventHandler Changed;

        public int Count
        {
            get { return m_toolbars.Count; }
        }

        public UltraToolbar this[int index]
        {
            get { return m_toolbars[index]; }
        }

        public UltraToolbar this[string key]
        {
            // An unknown key gives null here, while Infragistics' collection throws for it.
            get { return m_toolbars.Find(t => t.Key == key); }
        }

        public void AddRange(UltraToolbar[] toolbars)
        {
            m_toolbars.AddRange(toolbars);
            foreach (UltraToolbar toolbar in toolbars)
                toolbar.Tools.Changed += delegate { OnChanged(); };
            OnChanged();
        }

        void OnChanged()
        {
            if (this.Changed != null)
                this.Changed(this, EventArgs.Empty);
        }

        public IEnumerator<UltraToolbar> GetEnumerator()
        {
            return m_toolbars.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public enum ToolbarStyle
    {
        Default,
        Office2000,
        OfficeXP,
        Office2003,
        VisualStudio2005,
        Office2007,
        Office2010
    }

    public enum DockedPosition
    {
        Top,
        Bottom,
        Left,
        Right
    }

    public enum GrabHandleStyle
    {
        Default,
        None,
        Office2000,
        Office2003,
        VisualStudio2005
    }
}
