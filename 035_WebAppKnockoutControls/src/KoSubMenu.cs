/*
 * Renders a page's sub-navigation as up to two HTML lists of links. The lists come from the path
 * tree that the page framework resolves for the Path key in the current URL. renderRegister first
 * follows the first entry of that location for as long as it keeps the current PageName. It then
 * walks back level by level with Previous(), and BuildRegister builds one list per level and marks
 * the selected entry. Once a level holds a selection, each higher level marks the location it was
 * reached from; the first-level list goes into the DivNSub div and the last deeper list found goes
 * into DivNSub2. renderRegisterItem writes each link, and skipPageZuPerson hides entries according
 * to the rows of DtPageZuContextZuPerson.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.ComponentModel;
using Midetec.Core;

namespace WebApp.KnockoutControls
{
    [DefaultProperty("Text"), ToolboxData("<{0}:KoSubMenu runat=server></{0}:KoSubMenu>")]
    public class KoSubMenu : KoBaseControl<ControlModel.NoValue, ControlModel.Validation.KoValidator>,
              WebApp.Interfaces.Toolbar.ISubMenu
    {
        /// <summary>
        /// Depth whose list is built with BuildRegister's renderCards flag and kept as the
        /// first-level list; a deeper level with a selection goes to the second-level list instead.
        /// </summary>
        private const int RegisterDisplayLevel = 1;
        private Guid _fkPageStartPage = Guid.Empty;
        private string _filePath;
        private const string PersonContextQueryString = "PCIdx";
        private const string DsQueryString = "dtstrg";

        public KoSubMenu()
            : base(ControlModel.Interfaces.ControlViewType.KoSubMenu)
        { }

        public string DSStartPage { get; set; }

        public DataTable DTPageZuPerson { get; set; }
        public DataTable DtPageZuContextZuPerson { get; set; }
        public bool OnlyActivateStartReg { get; set; }

        /// <summary>
        /// Read by reflection from a public property named Framework on the hosting page, so the
        /// page must declare one of type PageFramework; otherwise GetProperty returns null and the
        /// call throws.
        /// </summary>
        private WebPageFramework.PageFramework Framework
        {
            get
            {
                return (WebPageFramework.PageFramework)this.Page.GetType().GetProperty("Framework").GetValue(this.Page, null);
            }
        }

        /// <summary>
        /// Cached last segment of the request's file path, e.g. "/app/sub/Person.aspx" gives
        /// "Person.aspx"; renderRegisterItem puts it in front of each link's query string, so links
        /// stay on the same page and only Path changes.
        /// </summary>
        private string FilePath
        {
            get
            {
                if (_filePath == null)
                {
                    string[] nodes = this.Page.Request.FilePath.Split('/');
                    _filePath = nodes[nodes.Length - 1];
                }
                return _filePath;
            }
        }

        protected override void doRender(HtmlTextWriter output)
        {
            renderRegister(output);
        }

        /// <summary>
        /// It is, never takes a value from the model.
        /// </summary>
        public override ControlModel.Interfaces.IWebAppSerializableData CreateSerializableData(ControlModel.Interfaces.IWebAppSerializableDataEventArgs eventArgs)
        {
            return null;
        }

        private void renderRegister(HtmlTextWriter output)
        {
            WebApp.WebPageFramework.PathLocation location;
            WebApp.WebPageFramework.PathLocation locationCurrent;

            // The current handler must implement IVController_All or the cast throws; a missing
            // path key becomes Guid.Empty and then nothing is rendered at all, not even the empty
            // divs.
            Guid key = ((Interfaces.IVController_All)(HttpContext.Current.Handler)).getPathKeyFromUrl() ?? Guid.Empty;

            if (key == Guid.Empty)
                return;

            location = Framework.FromKey(key);

            // Stops when the key is unknown, sits at the root (Depth 0), or is neither a menu
            // entry nor flagged to show its parent's menu.
            if (location == null || location.Depth < 1 || (!location.IsMenu && !location.ShowParentMenu))
                return;

            if (DSStartPage != null)
                _fkPageStartPage = Framework.FromKey(new Guid(DSStartPage)).FK_Page;

            locationCurrent = location;

            // gehe nach oben auf die oberste Navigationsebene
            while (location.Count > 0)
            {
                // Stops at the first entry whose PageName differs from the requested one, so
                // location ends at the last location in the chain of first entries that still has
                // the requested PageName; locationCurrent keeps the requested location.
                if (location.Next(0).PageName != locationCurrent.PageName)
                    break;
                location = location.Next(0);
            }

            WebControl registerFirstLevel = new WebControl(HtmlTextWriterTag.Ul);
            WebControl registerSecondLevel = new WebControl(HtmlTextWriterTag.Ul);
            // Becomes true at the first level whose list holds a selected entry; from then on
            // every higher level is kept even without a selection of its own, and locationCurrent
            // moves up with it.
            bool registerLevelFound = false;

            // gehe von oberster Navigationsebene wieder nach unten um diese zu rendern
            while (location.Depth >= RegisterDisplayLevel)
            {
                if (location.Count > 0)
                {
                    bool selectedCardFound = false;

                    WebControl register = BuildRegister(location, locationCurrent, location.Depth == RegisterDisplayLevel, out selectedCardFound);

                    if (selectedCardFound || registerLevelFound)
                    {
                        // Example: with a selection found at depth 3, that list first becomes
                        // registerSecondLevel; at depth 2 locationCurrent is the depth-3 location,
                        // so its list replaces registerSecondLevel; depth 1 then fills
                        // registerFirstLevel. DivNSub2 therefore ends up with the shallowest level
                        // above 1 that was reached.
                        if (location.Depth == RegisterDisplayLevel)
                            registerFirstLevel = register;
                        else
                            registerSecondLevel = register;
                        registerLevelFound = true;
                    }
                }

                if (registerLevelFound)
                {
                    // Making this location the current one lets the next, higher level select the
                    // entry that leads here.
                    locationCurrent = location;
                }

                location = location.Previous();
            }


            var first = "";
            var second = "";

            // render div
            output.WriteBeginTag("DIV");
            output.WriteAttribute("id", "DivNSub");
            // Classes mark empty lists: an empty first level gives "regEmpty" to both divs, and an
            // empty second level appends " regEmpty2" to both; with both empty each div gets
            // "regEmpty regEmpty2", with only the second empty each gets " regEmpty2".
            if (registerFirstLevel != null)
            {
                if (registerFirstLevel.Controls.Count == 0)
                    second = first = "regEmpty";
            }
            if (registerSecondLevel != null && registerSecondLevel.Controls.Count == 0)
            {
                second += " regEmpty2";
                first += " regEmpty2";
            }
            if (!string.IsNullOrEmpty(first))
                output.WriteAttribute("class", first);
            output.Write(">");
            if (registerFirstLevel != null)
                registerFirstLevel.RenderControl(output);
            output.WriteEndTag("DIV");

            // The SubMenuMore div is always written, empty, between the two list divs.
            output.Write("<div id=\"SubMenuMore\"></div>");

            // render div
            output.WriteBeginTag("DIV");
            output.WriteAttribute("id", "DivNSub2");
            if (!string.IsNullOrEmpty(second))
                output.WriteAttribute("class", second);
            output.Write(">");
            if (registerSecondLevel != null)
                registerSecondLevel.RenderControl(output);
            output.WriteEndTag("DIV");

        }

        /// <summary>
        /// Builds the list for one level from the entries of location. hasSelectedCard reports
        /// whether any visible menu entry was marked selected, even when that entry got no list
        /// item.
        /// </summary>
        private WebControl BuildRegister(WebPageFramework.PathLocation location, WebPageFramework.PathLocation locationCurrent, bool renderCards, out bool hasSelectedCard)
        {

            WebControl ul = new WebControl(HtmlTextWriterTag.Ul);

            bool found = false;
            bool nextisVisible = false;

            // First pass over entries that are not skipped and belong to a menu. found is set when
            // one has the key of locationCurrent; until then, an entry sharing the level's FK_Page
            // sets nextisVisible as a fallback for choosing the selection.
            foreach (WebApp.WebPageFramework.PathLocation path in location)
            {
                if (!skipPageZuPerson(path) && (path.IsMenu || path.ShowParentMenu)) {
                    if (path.Key.Equals(locationCurrent.Key))
                    {
                        found = true;
                        break;
                    }
                    if (path.FK_Page.Equals(location.FK_Page))
                        nextisVisible = true;
                }
            }

            bool displayselectedFound = false;

            int? lastFaktor = null;
            foreach (WebApp.WebPageFramework.PathLocation subLocation in location)
            {
                if (skipPageZuPerson(subLocation))
                    continue;

                if (!subLocation.IsMenu && !subLocation.ShowParentMenu)
                    continue;

                if (!subLocation.Visible) continue;

                // An entry is selected either as the exact match for locationCurrent or, when
                // there is no match, as the first visible entry with the level's FK_Page;
                // resetting nextisVisible below limits that fallback to one entry.
                bool displayselected = (found && subLocation.Key.Equals(locationCurrent.Key)) || (!found && nextisVisible && subLocation.FK_Page.Equals(location.FK_Page));

                // Entries that only have ShowParentMenu still count for the selection but get no
                // list item.
                if (subLocation.IsMenu && !string.IsNullOrEmpty(subLocation.MenuName))
                    renderRegisterItem(ul, subLocation, displayselected, renderCards, ref lastFaktor);

                displayselectedFound = displayselectedFound ? displayselectedFound : displayselected;

                if (displayselected)
                    nextisVisible = false;
            }


            hasSelectedCard = displayselectedFound;
            return ul;
        }

        /// <summary>
        /// Returns true to hide an entry; with DtPageZuContextZuPerson null nothing is hidden. A
        /// CheckSysGruppe entry needs a row whose PK_PageZuContext equals its key, and a
        /// CheckHasData entry is hidden when such a row has HasData = 0.
        /// </summary>
        private bool skipPageZuPerson(WebApp.WebPageFramework.PathLocation path)
        {
            if (path.CheckSysGruppe && DtPageZuContextZuPerson != null &&
                DtPageZuContextZuPerson.Select(string.Format("PK_PageZuContext='{0}'", path.Key)).Length == 0)
                return true;
            if (path.CheckHasData && DtPageZuContextZuPerson != null &&
                DtPageZuContextZuPerson.Select(string.Format("PK_PageZuContext='{0}' and HasData = 0", path.Key)).Length != 0)
                return true;
            return false;
        }

        private void renderRegisterItem(WebControl ul, WebPageFramework.PathLocation location, Boolean selected, bool renderCards, ref int? lastFaktor)
        {
            WebControl li = new WebControl(HtmlTextWriterTag.Li);
            // First-level items mark the selection with class "t", deeper levels with "ts".
            if (renderCards)
            {
                if (selected)
                    li.CssClass = "t";
            }
            else if (selected)
            {
                li.CssClass = "ts";
            }

            // Class "newline" starts a new row when FaktorReihung is 10 or more and differs from
            // the previous item; lastFaktor is shared by ref across one BuildRegister call and
            // starts null, so values 10, 10, 20 mark the first and third items.
            if (location.FaktorReihung != null && location.FaktorReihung >= 10 && lastFaktor != location.FaktorReihung)
                li.Attributes["class"] = "newline";

            lastFaktor = location.FaktorReihung;

            // The anchor is still built below, but an item named "&nbsp;" is not added to the
            // list.
            if (!string.IsNullOrEmpty(location.MenuName) && !"&nbsp;".Equals(location.MenuName))
                ul.Controls.Add(li);

            HtmlAnchor a = new HtmlAnchor();

            bool enabled = location.Enabled;

            // With OnlyActivateStartReg set, only the selected item keeps a working link.
            if (OnlyActivateStartReg && !selected)
            {
                enabled = false;
            }

            /*  
                Die query string pcidx und dtstrg werden immer mitgegeben. 
                Außer wenn die dtstrg leer ist, wird auch der query string dtstrg ausgelassen.
                Der query string pcidx wird auch ausgelassen, wenn er nicht im querystrint vorhanden ist.
                Dies kann passieren, wenn die Seite per Programmfunktion direkt aufgerufen wird.
            */

            if (enabled)
            {
                a.InnerHtml = HttpUtility.HtmlEncode(location.MenuName);

                string args = "";
                if (this.Page.Request.QueryString[PersonContextQueryString] != null)
                    args = "&" + PersonContextQueryString + "=" + this.Page.Request.QueryString[PersonContextQueryString];

                if (!string.IsNullOrEmpty(this.Page.Request.QueryString[DsQueryString]))
                    args += "&" + DsQueryString + "=" + this.Page.Request.QueryString[DsQueryString];

                string root = "";
                string qs = "";
                // Nutriweb entries point into PageFramework.NutriwebPath, forced to end with "/",
                // and get ".aspx" appended after FilePath.
                if (location.Nutriweb)
                {
                    root = WebPageFramework.PageFramework.NutriwebPath;
                    if (!root.EndsWith("/"))
                        root += "/";
                    qs = ".aspx";
                }


                // An entry with CreateAuthToken and a HelpLinkUrl links straight to that URL and
                // flags its item with data-createAuthToken instead of getting a Path link.
                if (location.CreateAuthToken && !string.IsNullOrEmpty(location.HelpLinkUrl))
                {
                    li.Attributes["data-createAuthToken"] = "true";
                    a.HRef = location.HelpLinkUrl;
                    if (!string.IsNullOrEmpty(location.HelpLinkIconCss))
                    {
                        a.Attributes["class"] = location.HelpLinkIconCss;
                    }
                }
                else
                {
                    // E.g. FilePath "Person.aspx", key k, PCIdx "3" and dtstrg "abc" give
                    // "Person.aspx?Path=k&PCIdx=3&dtstrg=abc". In test mode the anchor's ID is
                    // "mnu" plus the lower-case key.
                    a.HRef = string.Format("{0}{1}{2}?Path={3}{4}", root, FilePath, qs, location.Key, args);
                    if (IsTestMode)
                        a.ID = "mnu" + location.Key.ToString().ToLower();
                }
            }
            else
            {
                // Disabled entries keep their encoded text but get no href.
                a.InnerHtml = HttpUtility.HtmlEncode(location.MenuName);
                a.Disabled = true;
                a.Attributes.Add("class", "disabled");
            }

            li.Controls.Add(a);
        }
    }
}
