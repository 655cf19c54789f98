/*
 * Renders a Knockout-bound panel control: body children and a separate set of header controls are
 * written as HTML with data-bind attributes, and script snippets let the browser call save, load
 * and postback on the panel. RenderControl opens an optional wrapper chosen by PanelBorder and
 * PanelToggle, writes the header block through renderHeader, then calls Render, which hands off to
 * doRender for the bound div and its children. ViewDataBind can add a reset-filter button and an
 * expand button to the header, then re-fetches the control models so ModelData includes them.
 * Model data can be saved to and restored from JSON per panel ID through a page implementing
 * IUserSettingProvider. RenderControlDynamic writes the body followed by pending page scripts
 * inline.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebApp.ControlModel;
using WebApp.WebPageFramework;
using IBusinessLayerBase;
using System.Reflection;

namespace WebApp.KnockoutControls
{
    /// <summary>
    /// A KoPanel is a set of controls managed by a KoDataSource
    /// </summary>
    [ToolboxData("<{0}:KoPanel runat=server></{0}:KoPanel>")]
    [ToolboxItem(true)]
    [PersistChildren(true)]
    [ParseChildren(false)]
    [DefaultProperty("Controls")]
    public class KoPanel : KoBaseContainer<ModelContainer, WebApp.ControlModel.Validation.KoContainerValidator>, INCSSRendering, WebApp.ControlModel.Interfaces.IWebAppControlModelView
    {
        /// <summary>
        /// App-relative path of the panel's client script; the save, load and postback snippets
        /// built below call into the KoPanel object this script provides.
        /// </summary>
        public const string KoPanel_ScriptPath = "~/Scripts/controls/KoPanel.js";

        /// <summary>
        /// Serves as the CSS class of the header toolbar list and as the suffix of its id, so
        /// LocalToolBarId and the ul written in renderHeader share one value.
        /// </summary>
        private const string localToolBarSuffix = "localToolbar";

        /// <summary>
        /// Header controls live in their own collection owned by this panel, apart from Controls,
        /// so they are reached only through HeaderControls and GetControls and not through base
        /// child rendering or setEnabled.
        /// </summary>
        private ControlCollection _headerControls;

        #region enums
        public enum ActionEnum
        {
            None,
            Save,
            Load,
            Postback
        }

        /// <summary>
        /// Selects the wrapper RenderControl writes around header and body: None writes no wrapper,
        /// Section writes a section element, Border writes a div with class WrapperInhalt, and
        /// Title adds the section title classes to that div.
        /// </summary>
        public enum PanelBorderType
        {
            None,
            Border,
            Section,
            Title
        }
        /// <summary>
        /// Any value other than False adds the toggle classes to PanelBorderClass and CssClass in
        /// RenderControl; only DefaultOpen adds the open class.
        /// </summary>
        public enum ToggleWrapper
        {
            False,

            DefaultOpen,

            DefaultClosed
        }
        /// <summary>
        /// Each value other than None makes doRender append its own grid or column-group class to
        /// CssClass; Both adds the outer and inner grid classes together.
        /// </summary>
        public enum GridType
        {
            None,

            Both,

            Inner,

            Outer,

            Group,

            InnerGroup
        }
        #endregion

        public KoPanel()
            : base(WebApp.ControlModel.Interfaces.ControlViewType.PanelView)
        {
            // Passing this as owner makes the panel the parent of every header control added here.
            _headerControls = new ControlCollection(this);
        }

        #region properties
        public override bool Enabled
        {
            get { return base.Enabled; }
            // setEnabled runs only when the value changes, and it is called before base.Enabled is
            // updated.
            set
            {
                if (base.Enabled != value)
                {
                    // Pushes the new state down to every WebControl among the body descendants;
                    // header controls are not reached because they are outside Controls.
                    setEnabled(this, value);
                }
                base.Enabled = value;
            }
        }
        [ParseChildren(true)]
        [PersistChildren(false)]
        public class HeaderControlList : List<Control>
        {
            public HeaderControlList() { }
        }

        /// <summary>
        /// Yields all header controls first and then the body controls, so a consumer of this
        /// sequence sees the toolbar before the content.
        /// </summary>
        public override IEnumerable<Control> GetControls()
        {
            foreach (Control c in _headerControls)
            {
                yield return c;
            }
            foreach (Control c in this.Controls)
            {
                yield return c;
            }
        }

        /// <summary>
        /// Matches the id renderHeader gives the toolbar list: for ID "pnl" this is
        /// "pnllocalToolbar".
        /// </summary>
        public string LocalToolBarId
        {
            get
            {
                return this.ID + localToolBarSuffix;
            }
        }

        /// <summary>
        ///  Chrildcontrols
        /// </summary>  
        [Category("KoPanel")]
        [PersistenceMode(PersistenceMode.InnerDefaultProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TemplateContainer(typeof(KoPanel))]
        public override ControlCollection Controls
        {
            // Returns the base collection unchanged; the attributes on this property only control
            // how the designer and page parser persist the body children.
            get
            {
                return base.Controls;
            }
        }

        /// <summary>
        ///  Headercontrols
        /// </summary>  
        [Category("KoPanel")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ControlCollection HeaderControls
        {
            get { return _headerControls; }
        }

        /// <summary>
        /// doRender uses a positive value as the panel's CSS width, overriding Width, and writes it
        /// as a WidthPanelMin attribute; 0 turns this off.
        /// </summary>
        [Bindable(false)]
        [Category("KoPanel")]
        [DefaultValue(0)]
        [Description("Wenn Wert > 0: Falls das Grid breiter ist als dieser Wert, wird eine horizontale Scrollbar angezeigt.")]
        public int WidthPanelMin { get; set; }

        /// <summary>
        /// When true, doRender forces client-ID rendering and the SearchFilter class, and
        /// ViewDataBind adds a reset-filter button to the header.
        /// </summary>
        [Bindable(false)]
        [Category("KoPanel")]
        [DefaultValue(false)]
        [Description("fügt RenderCliendId und die CssClass serachFilter hinzu")]
        public bool SearchPanel { get; set; }
        [Bindable(false)]
        [Category("KoPanel")]
        [DefaultValue(false)]
        [Description("fügt die CssClass WrapperInhalt hinzu")]
        public PanelBorderType PanelBorder { get; set; }

        /// <summary>
        /// Read only by RenderControl; the toggle classes it adds to PanelBorderClass reach the
        /// markup only when PanelBorder writes a wrapper.
        /// </summary>
        [Bindable(false)]
        [Category("KoPanel")]
        [DefaultValue(false)]
        [Description("if not set to \"noToggle\": binds toggle Functionality to Panel")]
        public ToggleWrapper PanelToggle { get; set; }

        [Bindable(false)]
        [Category("KoPanel")]
        [DefaultValue(false)]
        [Description("setzt die CssGrid Variante")]
        public GridType CssGrid { get; set; }

        /// <summary>
        /// When true, ViewDataBind registers the expand and unexpand texts and adds the expand
        /// button to the header.
        /// </summary>
        [Bindable(false)]
        [Category("KoPanel")]
        [DefaultValue(false)]
        [Description("aktiviert Zoomfunktion für Panels")]
        public bool Resizeable { get; set; }

        /// <summary>
        /// Appended to the wrapper's class attribute in RenderControl; with PanelBorder None it is
        /// not written by this control.
        /// </summary>
        [Bindable(false)]
        [Category("KoPanel")]
        [DefaultValue(false)]
        [Description("fügt die CssClass zum Border div hinzu")]
        public string PanelBorderClass { get; set; }

        [Bindable(false)]
        [Category("KoPanel")]
        [DefaultValue(0)]
        [Description("Nur wenn WidthPanelMin > 0; Breite des Panels für den Inhalt. Wenn Wert = 0 wird nach dem Viewport ausgerichtet (gesamte Breite des Fensters).")]
        public int WidthPanelMax
        {
            get;
            set;
        }

        /// <summary>
        /// When true, the Visible getter returns IsEditMode and ignores the stored Visible value.
        /// </summary>
        [Bindable(true)]
        [Category("Appearance")]
        [DefaultValue(false)]
        public bool IsEditModePanel
        {
            get;
            set;
        }

        /// <summary>
        /// Suppresses the title in renderHeader even when Label.Text is set; the toolbar can still
        /// appear.
        /// </summary>
        [Category("KoPanel")]
        public bool DoNotShowLabel
        {
            get;
            set;
        }
        #endregion

        #region Methoden

        /// <summary>
        /// Renders only the children and then writes, after them, the startup scripts held by the
        /// page's client script manager and the scripts stored under two PageScriptStorage keys.
        /// </summary>
        public virtual void RenderControlDynamic(HtmlTextWriter writer)
        {
            RenderChildren(writer);


            // Bugtracker id: 13545
            MemberInfo[] members = this.Page.ClientScript.GetType().GetMember("_clientStartupScripts", BindingFlags.NonPublic | BindingFlags.Instance);
            if (members.Length > 0)
            {
                FieldInfo prop = members[0] as FieldInfo;
                if (prop != null)
                {
                    // The type is ArrayList normally, by reflection we cannot get the item object with it's type.
                    var coll = prop.GetValue(this.Page.ClientScript) as System.Collections.ArrayList;
                    if (coll != null)
                    {
                        foreach (var obj in coll)
                        {
                            // The tuple type item. It is: Tuple<string, string>
                            var value = obj.GetType().GetProperty("Item2").GetValue(obj, null);
                            // Null or empty script entries are skipped.
                            if (value != null && !String.IsNullOrEmpty(value.ToString()))
                            {
                                var script = value.ToString();
                                // Scripts already holding a script tag are written as-is; bare
                                // code is wrapped. The test lowercases first, so "<SCRIPT" also
                                // counts as a tag.
                                if (!script.ToLower().Contains("<script"))
                                    writer.Write(String.Format("<script>{0};</script>", script));
                                else
                                    writer.Write(script);
                            }
                        }
                    }
                }
            }

            // normal Script
            StringBuilder sb = new StringBuilder();

            // Resource-data scripts are written before the client startup scripts, each group
            // joined into a single script block.
            List<string> pageScripts = PageScriptStorage.getResteredScripts("___SessionRessourceDataScript___");
            if (pageScripts != null)
            {
                foreach (string s in pageScripts)
                {
                    sb.Append(s);
                }
            }
            string outer = sb.ToString().Trim();
            // Trimming first keeps a group of whitespace-only entries from producing an empty
            // script block.
            if (outer.Length > 0)
            {
                writer.Write("<script type=\"text/javascript\">{0}</script>", outer);
            }

            // The builder is reused for the second group, so it must be cleared or the first
            // group's scripts would be written twice.
            sb.Clear();

            pageScripts = PageScriptStorage.getResteredScripts("___SessionClientStartupScript___");
            if (pageScripts != null)
            {
                foreach (string s in pageScripts)
                {
                    sb.Append(s);
                }
            }
            outer = sb.ToString().Trim();
            if (outer.Length > 0)
            {
                writer.Write("<script type=\"text/javascript\">{0}</script>", outer);
            }
        }


        /// <summary>
        /// sets Visible in IsEditMode
        /// </summary>
        public override bool Visible
        {
            // With IsEditModePanel set, visibility follows IsEditMode, so the panel appears only
            // in edit mode regardless of what was assigned to Visible.
            get
            {
                if (this.IsEditModePanel == true)
                {
                    return this.IsEditMode;
                }
                else
                {
                    return base.Visible;
                }
            }
            set { base.Visible = value; }
        }

        /// <summary>
        /// Writes, in order, the optional wrapper opening tag, the header block, the panel body
        /// through Render, and the closing wrapper tag; the header therefore sits inside the
        /// wrapper.
        /// </summary>
        public override void RenderControl(HtmlTextWriter writer)
        {
            // A hidden panel is still rendered when AllowUIsetVisible is true, which leaves its
            // markup in the page for the client to show later.
            if(Visible == false && AllowUIsetVisible == false) return;

            // s keeps the column width as text for building the class name: a CssColumnWidth of 6
            // gives s "6" and cssWidthForAllScreens 6, which later becomes the class " col6-12".
            string s = this.CssColumnWidth.ToString();
            bool border = false;
            int cssWidthForAllScreens = -1;
            if (!String.IsNullOrEmpty(s) && (this.CssColumnWidth > 0))
            {
                cssWidthForAllScreens = Int32.Parse(s);
            }

            // Stays "div" unless PanelBorder is Section, and is reused for the matching end tag.
            string border_tagname = "div";

            // These classes are added before the wrapper branches read PanelBorderClass, so the
            // wrapper picks them up; the assignments append to the properties themselves.
            if (PanelToggle != ToggleWrapper.False)
            {
                PanelBorderClass += " ToggleWrapper";
                CssClass = CssClass + " toggle-wrapper--content";

                if (PanelToggle == ToggleWrapper.DefaultOpen)
                {
                    PanelBorderClass += " toggle-wrapper--open";
                }
            }

            if (PanelBorder == PanelBorderType.Section)
            {
                string border_class = "";

                if (!String.IsNullOrEmpty(this.PanelBorderClass))
                {
                    border_class += " " + this.PanelBorderClass;
                }
                // The width class goes on the wrapper, and s and cssWidthForAllScreens are reset
                // so the later check does not add it to the panel's CssClass a second time.
                if (cssWidthForAllScreens > 0)
                {
                    border_class = border_class + " col" + s + "-12";  //Wir versuchen auf mobile-Geräten immer die volle Breite zu verwenden
                    s = String.Empty;
                    cssWidthForAllScreens = -1;
                }

                border_tagname = "section";
                writer.WriteBeginTag(border_tagname);
                writer.WriteAttribute("class", border_class);
                writer.WriteAttribute("data-bind", this.getVisualBinding());
                writer.Write(HtmlTextWriter.TagRightChar);
                border = true;
            }
            else if (PanelBorder == PanelBorderType.Border || PanelBorder == PanelBorderType.Title)
            {
                string wrapper_class = "WrapperInhalt";
                // Example: PanelBorder Title with PanelBorderClass "x" gives the class
                // "WrapperInhalt section section__title x".
                if (PanelBorder == PanelBorderType.Title)
                {
                    wrapper_class += " section section__title";
                }
                if (!String.IsNullOrEmpty(this.PanelBorderClass))
                {
                    wrapper_class = wrapper_class + " " + this.PanelBorderClass;
                }
                if (cssWidthForAllScreens > 0)
                {
                    wrapper_class = wrapper_class + " col" + s + "-12";  //Wir versuchen auf mobile-Geräten immer die volle Breite zu verwenden
                    s = String.Empty;
                    cssWidthForAllScreens = -1;
                }
                writer.WriteBeginTag(border_tagname);
                writer.WriteAttribute("class", wrapper_class);
                writer.WriteAttribute("data-bind", this.getVisualBinding());
                writer.Write(HtmlTextWriter.TagRightChar);
                border = true;
            }

            // Reached with a positive width only when no wrapper took the column class, so it then
            // goes on the panel's own CssClass.
            if (cssWidthForAllScreens > 0)
            {
                this.CssClass = this.CssClass + " col" + s + "-12";  //Wir versuchen auf mobile-Geräten immer die volle Breite zu verwenden
                s = String.Empty;
                cssWidthForAllScreens = -1;
            }

            // Written before Render so the title and toolbar come before the body inside any
            // wrapper.
            renderHeader(writer);

            //*** Render des KoPanel beginnt
            Render(writer);
            //*** Render des KoPanel endet

            if (border)
            {
                writer.WriteEndTag(border_tagname);
            }
        }

        //*** die Header-Controls in dem HTML im Header-Block ausgeben
        private void renderHeader(HtmlTextWriter writer)
        {
            // First pass only decides whether the toolbar is needed: it stops at the first header
            // control that counts as visible. Model-view controls are judged by ControlVisible
            // alone here.
            bool showControls = false;

            for (int i = 0; i < HeaderControls.Count; i++)
            {
                bool visible = false;
                if (HeaderControls[i] is WebApp.ControlModel.Interfaces.IWebAppControlModelView)
                {
                    visible = ((WebApp.ControlModel.Interfaces.IWebAppControlModelView)HeaderControls[i]).ControlVisible;
                }
                else
                {
                    visible = HeaderControls[i].Visible;
                }
                if (visible == true)
                {
                    showControls = true;
                    break;
                }
            }
            // The title needs non-empty Label.Text even though the text written later prefers
            // ModelData.Text.
            bool showLabel = String.IsNullOrEmpty(Label.Text) == false && !DoNotShowLabel;

            if (showLabel || showControls)
            {
                // The header div gets the same visual binding as the wrapper, plus the edit-mode
                // attributes.
                writer.WriteBeginTag("div");
                writer.WriteAttribute("class", "WrapperInhaltTitle");
                RenderEditModeAttributes(writer);
                writer.WriteAttribute("data-bind", this.getVisualBinding());
                writer.Write(HtmlTextWriter.TagRightChar);

                // Example: with ModelData.Text null and Label.Text "Orders", the span shows
                // "Orders"; a non-null ModelData.Text replaces it.
                if (showLabel)
                {
                    //*** Label
                    writer.WriteBeginTag("div");
                    writer.WriteAttribute("class", "panelTitle");
                    writer.Write(HtmlTextWriter.TagRightChar);

                    writer.WriteBeginTag("span");
                    writer.Write(HtmlTextWriter.TagRightChar);
                    // Issue 4105 The ModelData Text has priority over the Label Text
                    writer.Write(ModelData.Text ?? Label.Text);
                    writer.WriteEndTag("span");
                    CssRenderingHelper.renderSpanContentHelpText(writer, ModelData.HelpText, false);

                    writer.WriteEndTag("div");
                }
                //*** Button-Leiste rendern
                if (showControls)
                {
                    // The ul id matches LocalToolBarId.
                    writer.WriteBeginTag("ul");
                    writer.WriteAttribute("class", localToolBarSuffix);
                    writer.WriteAttribute("id", this.ID + localToolBarSuffix);
                    writer.Write(HtmlTextWriter.TagRightChar);

                    for (int i = 0; i < HeaderControls.Count; i++)
                    {
                        Control panelControl = HeaderControls[i];
                        bool visible = false;

                        WebApp.ControlModel.Interfaces.IWebAppControlModelView viewModelControl = panelControl as WebApp.ControlModel.Interfaces.IWebAppControlModelView;
                        if (viewModelControl != null)
                        {
                            // Unlike the first pass, a model-view control is rendered when
                            // ControlVisible or AllowUIsetVisible is true, so its markup exists
                            // for the client to reveal.
                            visible = viewModelControl.ControlVisible | viewModelControl.AllowUIsetVisible;
                        }
                        else
                        {
                            visible = panelControl.Visible;
                        }

                        if (visible == true)
                        {

                            // Matches the expand button ViewDataBind creates with ID "btnExpand"
                            // plus the panel ID, and puts it in a list item with class "fr". Each
                            // visible header control needs a non-null ID at this point.
                            if (HeaderControls[i].ID.Contains("btnExpand"))
                            {
                                writer.WriteBeginTag("li");
                                writer.WriteAttribute("class", "fr");
                                writer.Write(HtmlTextWriter.TagRightChar);
                            }
                            else
                            {
                                // Other controls take their list item class from their own label
                                // class when they implement INCSSRendering; without one the li
                                // gets no class attribute.
                                string liClass = "";
                                if (HeaderControls[i] is INCSSRendering)
                                {
                                    liClass = ((INCSSRendering)HeaderControls[i]).Label.Class;
                                }
                                writer.WriteBeginTag("li");
                                if (!String.IsNullOrEmpty(liClass))
                                    writer.WriteAttribute("class", liClass);
                                writer.Write(HtmlTextWriter.TagRightChar);
                            }
                            //*** control in li
                            HeaderControls[i].RenderControl(writer);
                            writer.WriteEndTag("li");
                        }
                    }
                    writer.WriteEndTag("ul");
                }
                writer.WriteEndTag("div");
            }
        }

        /// <summary>
        /// Repeats the visibility guard so a direct call to Render obeys the same rule as
        /// RenderControl.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            if(Visible == false && AllowUIsetVisible == false) return;
           
            // Render the containing controls
            this.doRender(writer);
        }
        /// <summary>
        /// Sets AllowUIsetVisible on currentControl, when it is a model-view control, and then
        /// recursively on every descendant.
        /// </summary>
        private void allowSetVisible(bool visible, Control currentControl)
        {
            var uicontrol = currentControl as WebApp.ControlModel.Interfaces.IWebAppControlModelView;
            if (uicontrol != null)
            {
                uicontrol.AllowUIsetVisible = visible;
            }

            foreach (var child in currentControl.Controls)
            {
                allowSetVisible(visible, (Control)child);
            }
        }

        public bool LockDataSource
        {
            get;
            set;
        }
        protected virtual void onPostBack() { }

        /// <summary>
        /// Returns JavaScript that calls save on the panel's client object. Example: ClientID "p1"
        /// and query "a=1" give "$('p1').KoPanel.save('a=1')". The values are inserted into the
        /// quoted arguments as-is.
        /// </summary>
        public string getAjaxSaveMethod()
        {
            return this.getAjaxSaveMethod(String.Empty);
        }
        public string getAjaxSaveMethod(string additionalQuery)
        {
            return getAjaxSaveMethod(additionalQuery, String.Empty, String.Empty);
        }
        /// <summary>
        /// A non-empty fkt selects the four-argument form, with a null query replaced by an empty
        /// string; otherwise a non-empty query gives the one-argument form, and with neither the
        /// call has no arguments.
        /// </summary>
        public string getAjaxSaveMethod(string additionalQuery, string fkt, string senderID)
        {
            if (!String.IsNullOrEmpty(fkt))
            {
                if (additionalQuery == null)
                { additionalQuery = String.Empty; }
                return String.Format("$('{0}').KoPanel.save('{1}', '{2}', '{3}')", this.ClientID, additionalQuery, fkt, senderID);
            }
            if (!String.IsNullOrEmpty(additionalQuery))
            {
                return String.Format("$('{0}').KoPanel.save('{1}')", this.ClientID, additionalQuery);
            }

            return String.Format("$('{0}').KoPanel.save()", this.ClientID);
        }
        public string getAjaxLoadMethod()
        {
            return this.getAjaxLoadMethod(String.Empty);
        }
        /// <summary>
        /// An empty or null query gives "$('&lt;ClientID&gt;').KoPanel.load()" with no argument.
        /// </summary>
        public string getAjaxLoadMethod(string additionalQuery)
        {
            if (!String.IsNullOrEmpty(additionalQuery))
            {
                return String.Format("$('{0}').KoPanel.load('{1}')", this.ClientID, additionalQuery);
            }
            return String.Format("$('{0}').KoPanel.load()", this.ClientID);
        }
        public string getPostBackMethod()
        {
            return this.getPostBackMethod(String.Empty);
        }
        /// <summary>
        /// Same pattern as the load method, calling postback on the client object.
        /// </summary>
        public string getPostBackMethod(string additionalQuery)
        {
            if (!string.IsNullOrEmpty(additionalQuery))
            {
                return String.Format("$('{0}').KoPanel.postback('{1}')", this.ClientID, additionalQuery);
            }
            return String.Format("$('{0}').KoPanel.postback()", this.ClientID);
        }

        // Enables/ Disables any contained webcontols
        private void setEnabled(Control c, bool enabled)
        {
            foreach (Control child in c.Controls)
            {
                if (child is WebControl)
                    (child as WebControl).Enabled = enabled;
                if (child.Controls.Count > 0)
                    setEnabled(child, enabled);
            }
        }
        /// <summary>
        /// Checks only the direct members of col by exact, case-sensitive ID comparison;
        /// descendants are not searched.
        /// </summary>
        private bool ContainsControl(ControlCollection col, string id)
        {
            foreach (Control c in col)
            {
                if (c.ID == id)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Renders the visible header controls as bare li elements, using the same visibility rule
        /// as the toolbar pass of renderHeader but without the ul, the li classes or the
        /// expand-button class, and returns the markup as a string.
        /// </summary>
        public string GetHTMLRefreshSourceString()
        {
            var w = new StringWriter();
            using (var html = new HtmlTextWriter(w))
            {
                for (int i = 0; i < HeaderControls.Count; i++)
                {
                    Control panelControl = HeaderControls[i];
                    bool visible = false;

                    WebApp.ControlModel.Interfaces.IWebAppControlModelView viewModelControl = panelControl as WebApp.ControlModel.Interfaces.IWebAppControlModelView;
                    if (viewModelControl != null)
                    {
                        visible = viewModelControl.ControlVisible | viewModelControl.AllowUIsetVisible;
                    }
                    else
                    {
                        visible = panelControl.Visible;
                    }

                    if (visible == true)
                    {
                        html.WriteFullBeginTag("li");
                        HeaderControls[i].RenderControl(html);
                        html.WriteEndTag("li");
                    }
                }
            }
            return w.ToString();
        }
        /// <summary>
        /// Shortcut to modeldata of the toolbarheader.
        //<Value>The toolbarheader modeldata</Value>
        /// </summary>
        public ModelContainer LocalToolbarModelData
        {
            // Builds a new container from the first three nodes of _model; _model must hold at
            // least three nodes, or the indexer throws.
            get
            {
                // As in the modeldata are multiple ModelToolbars for the header we need to decompose  them..
                var modelcontainer = new ModelContainer();
                ((List<WebApp.ControlModel.Interfaces.IWebAppControlModelNode>)modelcontainer).Add(((List<WebApp.ControlModel.Interfaces.IWebAppControlModelNode>)_model)[0]);
                ((List<WebApp.ControlModel.Interfaces.IWebAppControlModelNode>)modelcontainer).Add(((List<WebApp.ControlModel.Interfaces.IWebAppControlModelNode>)_model)[1]);
                ((List<WebApp.ControlModel.Interfaces.IWebAppControlModelNode>)modelcontainer).Add(((List<WebApp.ControlModel.Interfaces.IWebAppControlModelNode>)_model)[2]);

                return modelcontainer;
            }
        }
        #endregion

        #region Things to do on Databind of each control inside the kopanel
        /// <summary>
        /// Adds generated header buttons for search and resizable panels. The ID checks keep
        /// repeated data binding from adding a button twice.
        /// </summary>
        public override void ViewDataBind(System.Data.DataSet daten, System.Data.DataSet dsMetaDaten)
        {
            if (SearchPanel == true)
            {
                // Panels whose CssClass contains "SidePanel" get no reset button.
                if (!CssClass.Contains("SidePanel"))
                {
                    string btnIDString = "btnResetFilterPanel";
                    if (ContainsControl(HeaderControls, btnIDString) == false)
                    {
                        string btnTxt = LocObjectStoreProvider.GetLocAttributeText("StandardMethoden", "ResetFilter");
                        // Falls back to the literal text when the localised text is missing.
                        if (btnTxt == null) btnTxt = "Reset Filter";

                        KoButton btn = new KoButton()
                        {
                            ID = btnIDString,
                            ImageAndText = KoButton.ImageAndTextRelation.ImageOnly,
                            CommandValue = this.ID + ".ResetFilter",
                            Text = btnTxt,
                            PageButtonType = WebApp.Interfaces.PageButtonsEnum.ResetFilter,
                            CssClass = "tbbResetFilter",
                            Behaviour = WebApp.Interfaces.Toolbar.MultiToolbarButtonBehaviour.Split
                        };
                        HeaderControls.Add(btn);
                        // The button was added after the models were fetched, so they are fetched
                        // again to give it a model in ModelData.
                        this.ModelData.FetchControlModels(this);

                    }
                }
            }
            if (Resizeable)
            {
                // Filled by TryGetLocAttribute as an out value; only res is used after the calls.
                string keyToBestZoomIn;
                ILocAttribute res = LocObjectStoreProvider.TryGetLocAttribute(new string[] { "expand" }, "StandardTexte", null, out keyToBestZoomIn, this.IsEditMode);
                if (res != null && string.IsNullOrEmpty(res.Text) == false)
                {
                    // The expand and unexpand texts are registered only when localisation returns
                    // a non-empty text.
                    PageScriptStorage.registerScript("Midetec.LocalToolbarMessages.expand = '{0}';", res.Text);
                }
                res = LocObjectStoreProvider.TryGetLocAttribute(new string[] { "unexpand" }, "StandardTexte", null, out keyToBestZoomIn, this.IsEditMode);
                if (res != null && string.IsNullOrEmpty(res.Text) == false)
                {
                    PageScriptStorage.registerScript("Midetec.LocalToolbarMessages.unexpand = '{0}';", res.Text);
                }

                // The ID "btnExpand" plus the panel ID is what renderHeader tests for to give this
                // button its right-aligned list item.
                KoButton btn = new KoButton();
                btn.ID = "btnExpand" + this.ID;
                btn.CssClass = "tbbOpenFocussed";
                btn.Behaviour = WebApp.Interfaces.Toolbar.MultiToolbarButtonBehaviour.NoSplit;
                btn.ImageAndText = KoButton.ImageAndTextRelation.ImageOnly;
                btn.CommandValue = "ExpandDiv";
                btn.RenderClientID = true;
                if (ContainsControl(HeaderControls, btn.ID) == false)
                {
                    HeaderControls.Add(btn);
                }
                // With a Border wrapper the resizable class goes on the wrapper, which is written
                // from PanelBorderClass; otherwise it goes on the panel's own CssClass.
                if (this.PanelBorder == PanelBorderType.Border)
                {
                    this.PanelBorderClass = this.PanelBorderClass + " WrapperResizable";
                }
                else
                {
                    this.CssClass = this.CssClass + " WrapperResizable";
                }

                this.ModelData.FetchControlModels(this);

            }
        }
        #endregion

        /// <summary>
        /// Writes the panel's own div: classes, common attributes and the Knockout data-bind built
        /// from the model's composite key, then size attributes, then the children.
        /// </summary>
        protected override void doRender(HtmlTextWriter writer)
        {
            if (SearchPanel)
            {
                this.RenderClientID = true;
            }
            writer.WriteBeginTag("div");

            // Checks for the grid types are independent ifs but at most one matches a single enum
            // value; None adds nothing.
            if (CssGrid == GridType.Both)
            {
                CssClass = CssClass + " midetec-grid midetec-grid--inner";
            }
            if (CssGrid == GridType.Outer)
            {
                CssClass = CssClass + " midetec-grid";
            }
            if (CssGrid == GridType.Inner)
            {
                CssClass = CssClass + " midetec-grid--inner";
            }
            if (CssGrid == GridType.Group)
            {
                CssClass = CssClass + " col-group";
            }
            if (CssGrid == GridType.InnerGroup)
            {
                CssClass = CssClass + " col-group--inner";
            }

            if (SearchPanel)
            {
                checkClassAdded("SearchFilter");
            }

            WriteCommonHtmlAttributes(writer);

            // The model's composite key is the name the standard data bindings point at on the
            // client.
            string databindID = this.ModelData.CompositeKey;


            StringBuilder bindingBuilder = this.GetStandardDataBindings(databindID, false, false, true);
            writer.WriteAttribute("data-bind", bindingBuilder.ToString());

            // Only positive sizes are copied into Style; a WidthPanelMin above 0 replaces the
            // width set here.
            if (this.Height.Value > 0)
            {
                this.Style[HtmlTextWriterStyle.Height] = this.Height.ToString();
            }
            if (this.Width.Value > 0)
            {
                this.Style[HtmlTextWriterStyle.Width] = this.Width.ToString();
            }
            // max Width
            if (WidthPanelMin > 0)
            {
                this.Style[HtmlTextWriterStyle.Width] = new Unit(WidthPanelMin).ToString();
                // Written with the invariant culture so the number is always plain digits.
                writer.WriteAttribute("WidthPanelMin", this.WidthPanelMin.ToString(System.Globalization.CultureInfo.InvariantCulture));
                // Bugtracker id: 13876
                // Wenn PostBack ist, muss am neuen Position erstellt werden.
                if (this.Page.IsPostBack)
                {
                    // The scroll position of the content from the last postback.
                    string postedScrollPos = this.Page.Request.Form[this.ClientID + "_scrollmemory"];
                    int scrollPosition;
                    if (int.TryParse(postedScrollPos, out scrollPosition))
                        writer.WriteAttribute("WidthPanelMinScrollmemory", postedScrollPos);

                }
            }
            // Edit-mode attributes must be written before the tag is closed on the next line.
            RenderEditModeAttributes(writer);
            writer.Write(HtmlTextWriter.TagRightChar);
            

            this.RenderChildren(writer);

            writer.WriteEndTag("div");
        }
        #region allowUIsetVisible
        /// <summary>
        /// zum testen
        /// </summary>
        public void ResetAllValuesToNull()
        {
            // FetchControlModels returns the panel's control models, and each is reset to its
            // default value.
            var controlls = this.ModelData.FetchControlModels(this);

            for (int i = 0; i < controlls.Count; i++)
            {
                controlls[i].ResetToDefaultValue();
            }
        }
        /// <summary>
        /// speichert den Inhalt des Panels in die IBusienssenLayer.
        /// </summary>
        public void SaveControlsAsUserSettings()
        {
            // Does nothing unless the hosting page implements IUserSettingProvider; the data is
            // stored under this panel's ID.
            var userSettingsPage = this.Page as IUserSettingProvider;
            if (userSettingsPage != null)
            {
                // Only data marked as user-defined is collected for saving.
                var saveData = this.ModelData.CollectSerializableData(new WebApp.ControlModel.EventArgs.SerializableDataEventArgs() { RequestMode = WebApp.ControlModel.EventArgs.SerializableDataMode.UserDefinedData });

                var sb = new StringBuilder();

                // The serializer writes dates as UTC, omits default values and escapes HTML
                // characters; LoadControlsUserSettings uses the same settings to read the JSON
                // back.
                var s = new Newtonsoft.Json.JsonSerializer()
                {
                    DateTimeZoneHandling = Newtonsoft.Json.DateTimeZoneHandling.Utc,
                    DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore,
                    StringEscapeHandling = Newtonsoft.Json.StringEscapeHandling.EscapeHtml,
                };

                s.Converters.Add(WebApp.KnockoutControls.KnockoutSerializer.KoDataJsonConverter.Instance);

                using (StringWriter sw = new StringWriter(sb))
                {
                    using (Newtonsoft.Json.JsonWriter jsonWriter = new Newtonsoft.Json.JsonTextWriter(sw))
                    {
                        s.Converters.Add(WebApp.KnockoutControls.KnockoutSerializer.KoDataJsonConverter.Instance);
                        s.Serialize(jsonWriter, saveData);

                        // Runs inside the writer's using block, so it stores the JSON written by
                        // Serialize before the writers are disposed.
                        userSettingsPage.setControlUserData(this.ID, sb.ToString());
                    }
                }
            }
        }
        /// <summary>
        /// afterSubmit hook die die saveUserSetting methode vom PageLevel aufruft
        /// </summary>
        public void SaveControlsUserSettingsToDb()
        {
            // Enthält der Controltree ein KoPanel kann dies für das Modell genutzt werden
            var userSettingsPage = this.Page as IUserSettingProvider;
            // Same serialization as SaveControlsAsUserSettings, followed by saveControlUserData to
            // persist the stored entry for this panel ID.
            if (userSettingsPage != null)
            {
                var saveData = this.ModelData.CollectSerializableData(new WebApp.ControlModel.EventArgs.SerializableDataEventArgs() { RequestMode = WebApp.ControlModel.EventArgs.SerializableDataMode.UserDefinedData });

                var sb = new StringBuilder();

                var s = new Newtonsoft.Json.JsonSerializer()
                {
                    DateTimeZoneHandling = Newtonsoft.Json.DateTimeZoneHandling.Utc,
                    DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore,
                    StringEscapeHandling = Newtonsoft.Json.StringEscapeHandling.EscapeHtml,
                };

                s.Converters.Add(WebApp.KnockoutControls.KnockoutSerializer.KoDataJsonConverter.Instance);

                using (StringWriter sw = new StringWriter(sb))
                {
                    using (Newtonsoft.Json.JsonWriter jsonWriter = new Newtonsoft.Json.JsonTextWriter(sw))
                    {
                        s.Converters.Add(WebApp.KnockoutControls.KnockoutSerializer.KoDataJsonConverter.Instance);
                        s.Serialize(jsonWriter, saveData);

                        userSettingsPage.setControlUserData(this.ID, sb.ToString());
                        userSettingsPage.saveControlUserData(this.ID);
                    }
                }
            }
        }
        /// <summary>
        /// lädt den Inhalt des Panels aus der IBusienssenLayer.
        /// </summary>
        public void LoadControlsUserSettings()
        {
            var userSettingsPage = this.Page as IUserSettingProvider;
            if (userSettingsPage != null)
            {
                // Data saved from a null model serializes to the text "null", so that value is
                // skipped along with null and empty.
                string loadData = userSettingsPage.getControlUserData(this.ID);

                if (!String.IsNullOrEmpty(loadData) && loadData != "null")
                {
                    try
                    {
                        using (var txtReader = new StringReader(loadData))
                        {
                            // Settings and converter match those used when saving, so the same
                            // JSON shape is read back.
                            var s = new Newtonsoft.Json.JsonSerializer()
                            {
                                DateTimeZoneHandling = Newtonsoft.Json.DateTimeZoneHandling.Utc,
                                DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore,
                                StringEscapeHandling = Newtonsoft.Json.StringEscapeHandling.EscapeHtml
                            };
                            s.Converters.Add(WebApp.KnockoutControls.KnockoutSerializer.KoDataJsonConverter.Instance);
                            using (Newtonsoft.Json.JsonTextReader jsonReader = new Newtonsoft.Json.JsonTextReader(txtReader))
                            {
                                var obj = s.Deserialize<WebApp.ControlModel.Interfaces.IWebAppSerializableData>(jsonReader);
                                //Hier muss ein InitialContext vorhanden sein, wenn userSettings vor dem initialContext geladen werden
                                if (!this.ModelData.Initialized)
                                {
                                    this.ModelData.FetchControlModels(this);
                                }
                                this.ModelData.SpreadSerializableData(obj);

                            }
                        }
                    }
                    catch
                    {
                        // Seems to have no valid datenbase entry 
                    }
                }
            }
        }


        #endregion


        /// <summary>
        /// Gathers the current model state into a serializable structure
        /// Exclusion mechanism: do not save controls not being rendered into html
        /// </summary>
        /// <param name="eventArgs"></param>
        /// <returns></returns>
        public override WebApp.ControlModel.Interfaces.IWebAppSerializableData CreateSerializableData(WebApp.ControlModel.Interfaces.IWebAppSerializableDataEventArgs eventArgs)
        {
            // When the panel itself may be shown from the client, every body descendant is marked
            // the same way before the model is wrapped; header controls are not touched.
            if (this.AllowUIsetVisible == true)
            {
                foreach (var child in this.Controls)
                {
                    allowSetVisible(true, (Control)child);
                }
            }
            // The container wraps the panel's full model together with this panel.
            return new WebApp.KnockoutControls.KnockoutSerializer.KoJsonSerializableContainer(this._model, this);
        }
    }
}
