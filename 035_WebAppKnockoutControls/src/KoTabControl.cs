/*
 * Renders a set of KoTabPage children as one Knockout-bound container in one of the TabPresentView
 * layouts, and hands the active tab to the client script registered by the constructor. OnInit
 * runs first. When the request carries a dtstrg ticket, it picks the active tab from the posted
 * view model, from markup, from the TabsOnPage entry stored for this control in the ticket's page
 * data, or from the first tab. It also records which tabs count as loaded, marks lazy tabs, and
 * then puts TabPages into Controls. doRender reads those flags to write a header list, a single
 * div header or accordion headings, renders each page through RenderTab and registers
 * MidetecKo.TabControl.Initialize with the active tab, the layout number and the switches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.ComponentModel;

namespace WebApp.KnockoutControls
{
    [ToolboxItem(true), ToolboxData("<{0}:KoTabControl runat=server></{0}:KoTabControl>"), ParseChildren(true), PersistChildren(false)]
    public class KoTabControl : KoBaseControl<ControlModel.ModelContainer, ControlModel.Validation.KoContainerValidator>, INCSSRendering, ControlModel.Interfaces.IWebAppControlModelView
    {
        public const string KoTabControl_ScriptPath = "~/Scripts/controls/KoTabControl.js";
        public KoTabControl()
            : base(ControlModel.Interfaces.ControlViewType.KoTabControl)
        {
            // Each instance registers KoTabControl.js with the page's script storage as it is
            // constructed, before any property from markup is applied.
            WebPageFramework.PageScriptStorage.registerFormScripts(this.ResolveUrl(WebApp.WebPageFramework.PageScriptStorage.BuildTypeScriptPath(KoTabControl_ScriptPath)));
            TabPresent = TabPresentView.TabPage;
        }

        /// <summary>
        /// The numeric values go to the client as (int)TabPresent in the Initialize call, so the
        /// script receives these numbers rather than the names.
        /// </summary>
        public enum TabPresentView
        {
            TabPage = 1,
            Accordion = 2,
            /// <summary>
            /// Shows only a Header for one Tab
            /// </summary>
            SingleTabShowHeader = 3,
            /// <summary>
            /// Hides Header for a single Tab
            /// </summary>
            SingleTabHideHeader = 4,
            /// <summary>
            /// SideMenu has no case of its own in doRender and renders like TabPage on the server.
            /// </summary>
            SideMenu = 5,
            OneBelowTheOther = 6
        };
        [ParseChildren(true), PersistChildren(false)]
        public new class KoTabPageList : List<KoTabPage>
        {
            /// <summary>
            /// Matches IDs case-insensitively, and list order decides, so with nameEndsWith an
            /// earlier page whose ID only ends with tabName wins over a later exact match. A null
            /// or empty name, or no match, gives null.
            /// </summary>
            public KoTabPage TabPage(string tabName, bool nameEndsWith = false)
            {
                if (string.IsNullOrEmpty(tabName)) return null;
                for (int i = 0; i < Count; i++)
                {
                    if (tabName.Equals(this[i].ID, StringComparison.InvariantCultureIgnoreCase))
                        return this[i];
                    if (nameEndsWith && this[i].ID != null && this[i].ID.EndsWith(tabName, StringComparison.InvariantCultureIgnoreCase))
                        return this[i];
                }
                return null;
            }
            /// <summary>
            /// Moves a page to index after removing it, e.g. [A, B, C] with MoveTo("C") becomes [C,
            /// A, B]; an unknown name does nothing, and an index greater than the count left after
            /// removal makes Insert throw.
            /// </summary>
            public void MoveTo(string name, int index = 0, bool nameEndsWith = false)
            {
                KoTabPage tp = TabPage(name, nameEndsWith);
                if (tp != null)
                {
                    this.Remove(tp);
                    this.Insert(index, tp);
                }
            }

            /// <summary>
            /// Uses KoTabPage.Visible, which is false for a page not loaded yet, so unloaded lazy
            /// tabs are not counted.
            /// </summary>
            public int CountVisible()
            {
                int c = 0;
                for (int i = 0; i < Count; i++)
                {
                    if (this[i].Visible)
                        c++;
                }
                return c;
            }
        }

        // Collection that holds auto generated TabPages while base OnInit
        private readonly KoTabPageList _tabPages = new KoTabPageList();

        protected override void OnInit(EventArgs e)
        {
            // check if TabPages are dynamic controls which was "loaded" from session (lazy tab)
            string ticket = this.Page.Request.QueryString["dtstrg"];
            // Without a dtstrg ticket, or when the ticket holds no IPageDataStorage, no active-tab
            // or lazy-loading state is set up and only the Controls rebuild below runs.
            if (ticket != null)
            {
                // find tab collection within page data storage
                Interfaces.IPageDataStorage pageData = ((Interfaces.IVController_All)this.Page).Ticket[ticket] as Interfaces.IPageDataStorage;
                if (pageData != null)
                {
                    if (pageData.TabsOnPage == null)
                        pageData.TabsOnPage = new List<Interfaces.ITabsOnPage>();

                    // to be sure only one tab is activated, we track when this is already done (due to many ko-tab-control elements could be on one page)
                    bool tabIsActivated = false;

                    // Look into the request in case of form-posted
                    string jsonString = Page.Request.Form["vm" + Page.Request.QueryString["path"].Replace("-", "")];
                    // The posted view model is read from a form field named "vm" plus the path
                    // query value without hyphens, e.g. path "ab-12" gives "vmab12"; a path query
                    // string is needed whenever dtstrg is present, since Replace is called on it.
                    if (!string.IsNullOrEmpty(jsonString))
                    {
                        Newtonsoft.Json.JsonSerializer _jsonSerializer = new Newtonsoft.Json.JsonSerializer()
                        {
                            DateTimeZoneHandling = Newtonsoft.Json.DateTimeZoneHandling.Utc,
                            DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore,
                            StringEscapeHandling = Newtonsoft.Json.StringEscapeHandling.EscapeHtml
                        };
                        _jsonSerializer.Converters.Add(KnockoutSerializer.KoDataJsonConverter.Instance);
                        using (var json = new Newtonsoft.Json.JsonTextReader(new System.IO.StringReader(jsonString)))
                        {
                            Protokoll.AjaxRequest request = null;
                            request = _jsonSerializer.Deserialize<Protokoll.AjaxRequest>(json);
                            // ActiveTabs is itself a JSON object keyed by tab control ClientID,
                            // e.g. {"ctl_tabs":"ctl_tabs_p2"}; a posted entry for this control
                            // overrides any ActiveTabId set in markup.
                            if (!string.IsNullOrEmpty(request.ActiveTabs))
                            {
                                var obj = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(request.ActiveTabs);
                                if (obj.ContainsKey(ClientID))
                                    ActiveTabId = obj[ClientID];
                            }
                        }
                    }


                    // Each tab control keeps one TabsOnPage entry in the ticket's data, found by
                    // ClientID, so its active tab and loaded tabs carry over to later requests
                    // with the same ticket.
                    WebApp.Interfaces.ITabsOnPage tabOfPage = pageData.TabsOnPage.Find(t => t.ControlID == this.ClientID);
                    if (tabOfPage == null)
                    {
                        tabOfPage = new WebPageFramework.TabsOnPage(ClientID);
                        pageData.TabsOnPage.Add(tabOfPage);
                    }
                    // Order of precedence for the active tab: posted value, then the markup value,
                    // then the stored one; the result is written back at once.
                    if (string.IsNullOrEmpty(ActiveTabId) && !string.IsNullOrEmpty(tabOfPage.ActiveTab))
                        ActiveTabId = tabOfPage.ActiveTab;
                    tabOfPage.ActiveTab = ActiveTabId;
                    // find TabPages already in collection
                    for (int i = 0; i < TabPages.Count; i++)
                    {
                        KoTabPage page = TabPages[i];
                        // Without LazyLoading every page is recorded as loaded, and the first page
                        // becomes active when no tab id is known yet; the check is against null,
                        // so an empty id is left as it is.
                        if (!LazyLoading)
                        {
                            tabOfPage.LoadedTabs.Add(page.ClientID);
                            if (ActiveTabId == null && !tabIsActivated)
                            {
                                tabOfPage.ActiveTab = ActiveTabId = page.ClientID;
                                tabIsActivated = true;
                            }
                        }
                        else
                        {
                            // With LazyLoading a page starts as not loaded; only pages visible by
                            // their own setting (ControlVisible) can become loaded, namely the
                            // active one and any already in LoadedTabs from earlier requests.
                            page.IsLoaded = false;
                            if (page.ControlVisible)
                            {
                                //all tabs from one page use the same ID, so "IsLazyloading" must be remebered somewhere else
                                page.IsLazyLoading = true;
                                page.RenderClientID = true;
                                if (ActiveTabId == null && !tabIsActivated)
                                {
                                    tabOfPage.ActiveTab = ActiveTabId = page.ClientID;
                                    tabIsActivated = true;
                                }
                                // Example: with pages p1, p2, p3 and no active id, p1 becomes
                                // active and loaded; a later post that activates p2 adds p2, so on
                                // that request p1 and p2 render their content and p3 stays an
                                // empty div.
                                if (ActiveTabId == page.ClientID && !tabOfPage.LoadedTabs.Contains(page.ClientID))
                                    tabOfPage.LoadedTabs.Add(page.ClientID);
                                if (tabOfPage.LoadedTabs.Contains(page.ClientID))
                                    page.IsLoaded = true;
                            }
                        }
                    }
                    tabOfPage.ActiveTab = ActiveTabId;
                }
            }
            // empty TabPages controls
            this.Controls.Clear();
            // add all TabPages to control control collection
            for (int i = 0; i < TabPages.Count; i++)
                this.Controls.Add(TabPages[i]);
            // base.OnInit runs the init phase of the base class after the TabPages are added.
            base.OnInit(e);
        }

        /// <summary>
        /// Checks if Enabled property is changed to propagate this to all child controls
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            // Child controls are only touched when the value actually changes; setting the same
            // value again leaves individually changed children as they are.
            set
            {
                if (base.Enabled != value)
                    setEnabled(this, value);
                base.Enabled = value;
            }
        }
        /// <summary>
        /// With ParseChildren(true) and InnerProperty, the KoTabPage elements written inside the
        /// TabPages tag in markup fill this list; the getter always returns the same list, which
        /// OnInit and GetControls copy into Controls.
        /// </summary>
        [Category("KoTabControl"), PersistenceMode(PersistenceMode.InnerProperty),
        TemplateContainer(typeof(KoTabControl))]
        public KoTabPageList TabPages
        {
            get
            {
                return _tabPages;
            }
        }
        /// <summary>
        /// Switch for tab volatile tab content laziness
        /// </summary>
        [DefaultValue(null), Bindable(true), Category("KoTabControl")]
        public bool LazyLoading { get; set; }

        /// <summary>
        /// Only passed to the client script, as "true" or "false", in the Initialize call.
        /// </summary>
        [DefaultValue(null), Bindable(true), Category("KoTabControl")]
        public bool AutoRequestAfterTabChanged { get; set; }

        /// <summary>
        /// The ClientID of the <see cref="KoTabPage"/> that must be activated on page load. 
        /// </summary>
        [DefaultValue(null), Bindable(true), Category("KoTabControl")]
        public string ActiveTabId { get; set; }
        
        [DefaultValue(TabPresentView.TabPage), Bindable(true), Category("KoTabControl")]
        public TabPresentView TabPresent { get; set; }

        protected override void doRender(HtmlTextWriter writer)
        {
            bool asAccordion = false;
            bool asHeader = true;
            bool asDivHeader = false;
            bool asCrowd = false;

            // TabPage and SideMenu write a ul of tab links. With exactly one visible page,
            // SingleTabShowHeader writes a div header instead and SingleTabHideHeader writes no
            // header; with more pages both behave like TabPage. OneBelowTheOther never writes a
            // header.
            switch (TabPresent)
            {
                case TabPresentView.Accordion:
                    asAccordion = true;
                    break;
                case TabPresentView.SingleTabShowHeader:
                    if (TabPages.CountVisible() == 1)
                    {
                        asHeader = false;
                        asDivHeader = true;
                    }
                    break;
                case TabPresentView.SingleTabHideHeader:
                    if (TabPages.CountVisible() == 1)
                    {
                        asHeader = false;
                        asDivHeader = false;
                    }
                    break;
                case TabPresentView.OneBelowTheOther:
                    asHeader = false;
                    asDivHeader = false;
                    asCrowd = true;
                    break;
            }

            writer.WriteBeginTag("div");
            writer.WriteAttribute("id", ClientID);
            // SingleTabHideHeader gets neither class, even with several visible pages, although it
            // still writes the ul header in that case.
            if (asAccordion)
            {
                checkClassAdded("accordion");
            }
            else if (TabPresent != TabPresentView.SingleTabHideHeader)
            {
                checkClassAdded("koTBC");
            }

            WriteCommonHtmlAttributes(writer);

            writer.Write(">");

            if (asAccordion)
            {
                renderAccordion(writer);
            }
            else
            {
                // write the liste of tabs (li's)
                if (asHeader || asDivHeader)
                {
                    if (asHeader)
                        writer.WriteFullBeginTag("ul");

                    for (int i = 0; i < TabPages.Count; i++)
                    {
                        KoTabPage page = TabPages[i];
                        // The header lists a page that is visible by its own setting, may be made
                        // visible on the client, or is lazy, so lazy pages get a tab before they
                        // are loaded.
                        if (page.ControlVisible || page.AllowUIsetVisible || page.IsLazyLoading)
                        {
                            if (asHeader)
                            {
                                writer.WriteFullBeginTag("li");
                                // "tab"
                                writer.WriteBeginTag("a");
                                // tab target
                                writer.WriteAttribute("href", "#" + page.ClientID); 
                                // text tab
                                if (!string.IsNullOrEmpty(page.Label.Class))
                                    writer.WriteAttribute("class", page.Label.Class);
                                string composite = page.ModelData.CompositeKey;
                                // Tab text comes from a Knockout text binding on the page's model,
                                // not from server-side text.
                                StringBuilder bindings = GetStandardDataBindings("text", composite, "txt", false, false, false);
                                writer.WriteAttribute("data-bind", bindings.ToString());
                                if (IsEditMode)
                                    writer.WriteAttribute("data-editmodeobjekt", string.Format("{0}|{1}", page.ModelData.LocSecDoneObjekt, page.ModelData.LocSecDoneAttribute));
                                writer.Write(">");

                                // text tab end
                                writer.WriteEndTag("a");

                                // Required asterisc
                                writer.WriteBeginTag("span");
                                writer.WriteAttribute("class", "validationLabelElement");
                                // The binding reads "visible: !" + composite + ".isValid()", so
                                // the asterisk shows while the page's model is invalid.
                                writer.WriteAttribute("data-bind", string.Format("{0}: !{1}.{2}",
                                "visible", composite, "isValid()"));
                                writer.Write(">*");
                                writer.WriteEndTag("span");

                                // "tab" end
                                writer.WriteEndTag("li");
                            }
                            else if (asDivHeader)
                            {
                                // hide Header for single Tab
                                renderOneDivHeader(writer, page, asCrowd);
                            }
                        }
                    }
                    if (asHeader)
                        writer.WriteEndTag("ul");
                }

                // write the tabs
                for (int i = 0; i < TabPages.Count; i++)
                {
                    KoTabPage page = TabPages[i];
                    // The body check uses Visible, which includes IsLoaded, but with LazyLoading
                    // every page div is written anyway; KoTabPage leaves the unloaded ones empty.
                    if (page.Visible || page.AllowUIsetVisible || LazyLoading)
                    {
                        page.RenderTab(writer);
                    }
                }


            }
            // closing tag of main div container
            writer.WriteEndTag("div");
            // Client initialisation is skipped only for SingleTabHideHeader with at most one
            // visible page; the active id is JavaScript-string-encoded and the layout is passed as
            // its number.
            if (TabPresent != TabPresentView.SingleTabHideHeader || TabPages.CountVisible() > 1)
                WebApp.WebPageFramework.PageScriptStorage.registerScript("MidetecKo.TabControl.Initialize('{0}', '{1}', {2}, {3}, {4});",
                    this.ClientID,
                    !string.IsNullOrEmpty(ActiveTabId) ? System.Web.HttpUtility.JavaScriptStringEncode(ActiveTabId) : "",
                    (int)TabPresent,
                    LazyLoading.ToString().ToLower(),
                    AutoRequestAfterTabChanged.ToString().ToLower()
                    );
        }

        /// <summary>
        /// Writes one header div for a single page; with href set, the text is wrapped in an anchor
        /// to the page's div. The text is the server-side ModelData.Text, or Label.Text when that
        /// is null, written as it stands without a Knockout binding.
        /// </summary>
        private void renderOneDivHeader(HtmlTextWriter writer, KoTabPage tab, bool href)
        {
            // "header"
            writer.WriteBeginTag("div");
            writer.WriteAttribute("class", "WrapperInhaltTitle TabHeader");
            if (IsEditMode)
                writer.WriteAttribute("data-editmodeobjekt", string.Format("{0}|{1}", tab.ModelData.LocSecDoneObjekt, tab.ModelData.LocSecDoneAttribute));
            writer.Write(">");
            // "Ü-Icon Zeile" 
            writer.WriteBeginTag("div");
            writer.WriteAttribute("class", "panelTitle");
            writer.Write(">");
            // text "tab"
            if (href)
            {
                writer.WriteBeginTag("a");
                // tab target
                writer.WriteAttribute("href", "#" + tab.ClientID);
                writer.Write(">");
            }
            writer.WriteBeginTag("span");
            writer.Write(">");
            writer.Write(tab.ModelData.Text ?? tab.Label.Text); // set text
            writer.WriteEndTag("span");
            if (href)
            {
                // text tab end
                writer.WriteEndTag("a");
            }

            // "Ü-Icon Zeile" end
            writer.WriteEndTag("div");
            // "header" end
            writer.WriteEndTag("div");
        }

        /// <summary>
        /// Writes an h3 with a bound span before each page that is Visible or may be made visible
        /// on the client. LazyLoading is not considered here, so a page not loaded yet gets neither
        /// heading nor div unless AllowUIsetVisible is set.
        /// </summary>
        private void renderAccordion(HtmlTextWriter writer)
        {
            for (int i = 0; i < TabPages.Count; i++)
            {
                if (TabPages[i].Visible || TabPages[i].AllowUIsetVisible)
                {
                    writer.WriteFullBeginTag("h3");
                    // "tab"

                    writer.WriteBeginTag("span");
                    string composite = TabPages[i].ModelData.CompositeKey;
                    StringBuilder bindings = GetStandardDataBindings("text", composite, "txt", true, false, true);
                    writer.WriteAttribute("data-bind", bindings.ToString());
                    if (IsEditMode)
                        writer.WriteAttribute("data-editmodeobjekt", string.Format("{0}|{1}", TabPages[i].ModelData.LocSecDoneObjekt, TabPages[i].ModelData.LocSecDoneAttribute));
                    writer.Write(">");
                    writer.WriteEndTag("span");

                    // "tab" end
                    writer.WriteEndTag("h3");
                    if (TabPages[i].Visible || TabPages[i].AllowUIsetVisible)
                    {
                        TabPages[i].RenderTab(writer);
                    }

                }
            }
        }

        /// <summary>
        /// Propagates Enabled property through the all child controls.
        /// </summary>
        /// <remarks>
        /// Implementation of recursive logic. 
        /// </remarks>
        private void setEnabled(Control c, bool enabled)
        {
            // Children and grandchildren are set in this loop; deeper controls are reached by the
            // recursion on each grandchild.
            foreach (Control ic in c.Controls)
            {
                if ((ic as WebControl) != null)
                {
                    (ic as WebControl).Enabled = enabled;
                }
                if (ic.Controls.Count > 0)
                {
                    foreach (Control jc in ic.Controls)
                    {
                        if ((jc as WebControl) != null)
                            (jc as WebControl).Enabled = enabled;
                        setEnabled(jc, enabled);
                    }
                }
            }
        }

        /// <summary>
        /// As an iterator this runs only when enumerated: Controls is cleared on the first MoveNext
        /// and each page is added just before it is yielded, so a caller that stops early leaves
        /// Controls holding only the pages seen so far.
        /// </summary>
        public override IEnumerable<Control> GetControls()
        {
            this.Controls.Clear();
            for (int i = 0; i < TabPages.Count; i++)
            {
                this.Controls.Add(TabPages[i]);
                yield return TabPages[i];
            }
        }
        /// <summary>
        /// Serialises the container model together with this control through
        /// KoJsonSerializableContainer.
        /// </summary>
        public override ControlModel.Interfaces.IWebAppSerializableData CreateSerializableData(ControlModel.Interfaces.IWebAppSerializableDataEventArgs eventArgs)
        {
            return new KnockoutSerializer.KoJsonSerializableContainer(_model, this);
        }
    }
}
