// Stand-in for Infragistics' UltraToolbarsManager (Infragistics is not available here): holds the root
// tools and the toolbars, and shows each toolbar as a MenuStrip/ToolStrip in the form's top dock area
// (or at the top of DockWithinContainer when no dock area is set up). A click on a shown tool raises
// the tool's and the manager's ToolClick with the root tool.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Shared;

namespace Infragistics.Win.UltraWinToolbars
{
    public class UltraToolbarsManager : UltraComponentBase
    {
        readonly List<UltraToolbarsDockArea> m_dockAreas = new List<UltraToolbarsDockArea>();
        readonly List<ToolStrip> m_strips = new List<ToolStrip>();
        readonly HashSet<ToolBase> m_watched = new HashSet<ToolBase>();

        public UltraToolbarsManager()
            : this(null)
        {
        }

        public UltraToolbarsManager(IContainer container)
            : base(container)
        {
            this.Tools = new ToolsCollection();
            this.Toolbars = new UltraToolbarsCollection();
            this.Appearance = new Appearance();
            this.Ribbon = new Ribbon();
            this.Tools.Changed += delegate { Rebuild(); };
            this.Toolbars.Changed += delegate { Rebuild(); };
        }

        public event ToolClickEventHandler ToolClick;

        public ToolsCollection Tools { get; private set; }

        public UltraToolbarsCollection Toolbars { get; private set; }

        public Appearance Appearance { get; set; }

        public Ribbon Ribbon { get; private set; }

        public int DesignerFlags { get; set; }

        public Type DockWithinContainerBaseType { get; set; }

        public bool Office2007UICompatibility { get; set; }

        public int ShowFullMenusDelay { get; set; }

        public ToolbarStyle Style { get; set; }

        public DefaultableBoolean UseFlatMode { get; set; }

        ContainerControl m_dockWithinContainer;

        public ContainerControl DockWithinContainer
        {
            get { return m_dockWithinContainer; }
            set { m_dockWithinContainer = value; Rebuild(); }
        }

        internal void Register(UltraToolbarsDockArea dockArea)
        {
            if (!m_dockAreas.Contains(dockArea))
                m_dockAreas.Add(dockArea);
            Rebuild();
        }

        protected override void OnEndInit()
        {
            Rebuild();
        }

        /// <summary>
        /// Shows the toolbars again from the current tools; runs whenever tools, toolbars or a
        /// tool's shared properties change.
        /// </summary>
        void Rebuild()
        {
            if (this.Initializing)
                return;

            Control host = m_dockAreas.Find(a => a.DockedPosition == DockedPosition.Top);
            if (host == null)
                host = m_dockWithinContainer;
            if (host == null)
                return;

            foreach (ToolStrip strip in m_strips)
            {
                strip.Parent = null;
                strip.Dispose();
            }
            m_strips.Clear();

            // Added in reverse so the first toolbar ends up on top of the docked stack.
            for (int i = this.Toolbars.Count - 1; i >= 0; i--)
            {
                UltraToolbar toolbar = this.Toolbars[i];
                if (!toolbar.Visible)
                    continue;
                // Each visible toolbar becomes one strip docked to the top of the host, stacked in
                // collection order with its grip hidden. DockedRow, DockedColumn, Settings, Style
                // and the manager's Appearance are not read, and only a Top dock area receives
                // toolbars. Infragistics places each toolbar by its dock area, row and column, and
                // draws it in the chosen style.
                ToolStrip strip = toolbar.IsMainMenuBar ? new MenuStrip() : new ToolStrip();
                strip.Name = toolbar.Key;
                strip.Text = toolbar.Text;
                strip.Dock = DockStyle.Top;
                strip.GripStyle = ToolStripGripStyle.Hidden;
                foreach (ToolBase instance in toolbar.Tools)
                    AddItem(strip.Items, instance, toolbar.IsMainMenuBar);
                m_strips.Add(strip);
                host.Controls.Add(strip);
            }

            UltraToolbarsDockArea area = host as UltraToolbarsDockArea;
            if (area != null)
            {
                int height = 0;
                foreach (ToolStrip strip in m_strips)
                    height += strip.PreferredSize.Height;
                area.Height = height;
            }
        }

        void AddItem(ToolStripItemCollection items, ToolBase instance, bool menu)
        {
            ToolBase root = this.Tools.Find(instance.Key) ?? instance;
            Watch(root);
            if (!root.SharedProps.Visible)
                return;

            if (instance.InstanceProps.IsFirstInGroup && items.Count > 0)
                items.Add(new ToolStripSeparator());

            ToolStripItem item;
            PopupMenuTool popup = root as PopupMenuTool;
            if (popup != null || menu)
            {
                ToolStripMenuItem menuItem = new ToolStripMenuItem();
                if (popup != null)
                {
                    foreach (ToolBase child in popup.Tools)
                        AddItem(menuItem.DropDownItems, child, true);
                }
                else
                {
                    // Only menu items get a shortcut, so a tool shown only as a toolbar button has
                    // no working shortcut here, unlike Infragistics, where the manager handles a
                    // tool's shortcut wherever the tool is shown.
                    menuItem.ShortcutKeys = (Keys)root.SharedProps.Shortcut;
                }
                item = menuItem;
            }
            else
            {
                // Any tool that is not a popup menu becomes a plain button, or a menu item on the
                // main menu bar and in popups. Infragistics instead shows each tool type, such as
                // a state button or a combo box, with its own look and behaviour.
                item = new ToolStripButton();
            }

            item.Name = root.Key;
            item.Text = root.SharedProps.Caption ?? root.Key;
            item.ToolTipText = root.SharedProps.ToolTipText;
            item.Image = root.SharedProps.AppearancesSmall.Appearance.Image as Image;
            item.Enabled = root.SharedProps.Enabled;
            if (popup == null)
                item.Click += delegate { OnToolClick(root); };
            items.Add(item);
        }

        void Watch(ToolBase root)
        {
            if (!m_watched.Add(root))
                return;
            root.SharedProps.Changed += delegate { Rebuild(); };
            PopupMenuTool popup = root as PopupMenuTool;
            if (popup != null)
                popup.Tools.Changed += delegate { Rebuild(); };
        }

        void OnToolClick(ToolBase root)
        {
            ToolClickEventArgs e = new ToolClickEventArgs(root);
            root.OnToolClick(e);
            if (this.ToolClick != null)
                this.ToolClick(this, e);
        }
    }

    public class UltraToolbarsDockArea : Panel
    {
        DockedPosition m_dockedPosition;
        UltraToolbarsManager m_manager;

        public DockedPosition DockedPosition
        {
            get { return m_dockedPosition; }
            set
            {
                m_dockedPosition = value;
                switch (value)
                {
                    case DockedPosition.Top: this.Dock = DockStyle.Top; break;
                    case DockedPosition.Bottom: this.Dock = DockStyle.Bottom; break;
                    case DockedPosition.Left: this.Dock = DockStyle.Left; break;
                    case DockedPosition.Right: this.Dock = DockStyle.Right; break;
                }
            }
        }

        public UltraToolbarsManager ToolbarsManager
        {
            get { return m_manager; }
            set
            {
                m_manager = value;
                if (value != null)
                    value.Register(this);
            }
        }
    }

    /// <summary>
    /// The ribbon's appearance settings; the stand-in shows no ribbon, so they are only kept.
    /// </summary>
    public class Ribbon
    {
        public Ribbon()
        {
            this.TabAreaAppearance = new Appearance();
            this.GroupSettings = new RibbonGroupSettings();
            this.TabSettings = new RibbonTabSettings();
        }

        public Appearance TabAreaAppearance { get; private set; }
        public RibbonGroupSettings GroupSettings { get; private set; }
        public RibbonTabSettings TabSettings { get; private set; }
    }

    public class RibbonGroupSettings
    {
        public Appearance Appearance { get; } = new Appearance();
        public Appearance CaptionAppearance { get; } = new Appearance();
        public Appearance PressedAppearance { get; } = new Appearance();
        public Appearance HotTrackAppearance { get; } = new Appearance();
    }

    public class RibbonTabSettings
    {
        public Appearance Appearance { get; } = new Appearance();
        public Appearance TabItemAppearance { get; } = new Appearance();
        public Appearance HotTrackTabItemAppearance { get; } = new Appearance();
        public Appearance HotTrackSelectedTabItemAppearance { get; } = new Appearance();
        public Appearance SelectedTabItemAppearance { get; } = new Appearance();
    }
}
