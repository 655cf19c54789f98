// Stand-in for Infragistics' UltraDockManager (Infragistics is not available here): the dock areas
// and their panes, each showing a control; the layout (pane keys, texts, sizes) is saved as XML.
// The appearance settings are kept.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Xml.Linq;
using Infragistics.Shared;

namespace Infragistics.Win.UltraWinDock
{
    public partial class UltraDockManager : UltraComponentBase
    {
        public UltraDockManager()
            : this(null)
        {
        }

        public UltraDockManager(IContainer container)
            : base(container)
        {
            this.DockAreas = new List<DockableGroupPane>();
            this.DefaultGroupSettings = new GroupSettings();
            this.DefaultPaneSettings = new PaneSettings();
        }

        public List<DockableGroupPane> DockAreas { get; private set; }

        public DefaultableBoolean UseFlatMode { get; set; }

        public DefaultableBoolean UseOsThemes { get; set; }

        public GroupSettings DefaultGroupSettings { get; private set; }

        public PaneSettings DefaultPaneSettings { get; private set; }

        public void SaveAsXML(Stream stream)
        {
            XElement root = new XElement("DockManager");
            foreach (DockableGroupPane area in this.DockAreas)
            {
                XElement areaElement = new XElement("DockArea", new XAttribute("Key", area.Key ?? ""));
                foreach (DockablePaneBase pane in area.Panes)
                {
                    areaElement.Add(new XElement("Pane",
                        new XAttribute("Key", pane.Key ?? ""),
                        new XAttribute("Text", pane.Text ?? ""),
                        new XAttribute("Width", pane.Size.Width),
                        new XAttribute("Height", pane.Size.Height)));
                }
                root.Add(areaElement);
            }
            root.Save(stream);
        }
    }

    public class GroupSettings
    {
        public Appearance TabAreaAppearance { get; } = new Appearance();
    }

    public partial class PaneSettings
    {
        public UIElementBorderStyle BorderStylePane { get; set; }
        public UIElementBorderStyle BorderStyleCaption { get; set; }
        public Appearance CaptionAppearance { get; } = new Appearance();
        public Appearance ActiveCaptionAppearance { get; } = new Appearance();
        public Appearance ActiveTabAppearance { get; } = new Appearance();
        public Appearance TabAppearance { get; } = new Appearance();
    }

    public abstract partial class DockablePaneBase
    {
        public string Key { get; set; }

        public virtual string Text { get; set; }

        public System.Drawing.Size Size { get; set; }
    }

    public partial class DockableGroupPane : DockablePaneBase
    {
        public DockableGroupPane()
        {
            this.Panes = new List<DockablePaneBase>();
        }

        public List<DockablePaneBase> Panes { get; private set; }
    }

    /// <summary>
    /// A pane showing one control; its text is the control's text.
    /// </summary>
    public partial class DockableControlPane : DockablePaneBase
    {
        public DockableControlPane(string key, string text, Control control)
        {
            this.Key = key;
            this.Control = control;
            this.Text = text;
        }

        public Control Control { get; set; }

        public override string Text
        {
            get { return this.Control != null ? this.Control.Text : base.Text; }
            set
            {
                if (this.Control != null)
                    this.Control.Text = value;
                else
                    base.Text = value;
            }
        }
    }

    /// <summary>
    /// The control a dock area is shown in.
    /// </summary>
    public partial class WindowDockingArea : Panel
    {
    }

    /// <summary>
    /// The control holding the tabs of unpinned panes.
    /// </summary>
    public partial class UnpinnedTabArea : Panel
    {
    }

    /// <summary>
    /// The window a pane's control is shown in.
    /// </summary>
    public partial class DockableWindow : Panel
    {
    }
}

namespace Infragistics.Win.UltraWinDock
{
    /// <summary>
    /// The control an unpinned pane slides out in; Owner is its dock manager. The stand-in keeps
    /// panes docked, so nothing slides out and the control stays hidden.
    /// </summary>
    public class AutoHideControl : Panel
    {
        public AutoHideControl()
        {
            this.Visible = false;
        }

        public UltraDockManager Owner { get; set; }
    }
}
