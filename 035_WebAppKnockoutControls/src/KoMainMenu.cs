/*
 * Builds the main navigation menu as server-side HTML: a title paragraph, then a div holding a
 * top-level list of root menu paths, each with a nested list of its child entries. renderMenu is
 * called from doRender. It picks the title, walks the root paths from the page's framework and
 * passes each kept entry to renderSubMenu, which fills one level of children. Both methods use
 * skipPageZuPerson to hide entries that DtPageZuContextZuPerson marks as having no data, so that
 * table has to be set before rendering for this filter to apply. The control sends no data to the
 * client model.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using WebApp.ControlModel;
using WebApp.ControlModel.Interfaces;
using WebApp.Interfaces.Toolbar;
using WebApp.KnockoutControls.KnockoutSerializer;
using WebApp.WebPageFramework;
using IBusinessLayerBase;

namespace WebApp.KnockoutControls
{
    /// <summary>
    /// Menu control with no value of its own; all its output is produced on the server while
    /// rendering.
    /// </summary>
    [DefaultProperty("Text"), ToolboxData("<{0}:KoMainMenu runat=server></{0}:KoMainMenu>")]
    public class KoMainMenu : KoBaseControl<NoValue, ControlModel.Validation.KoValidator>, IMainMenue
    {
        public KoMainMenu()
            : base(ControlViewType.KoMainMenu)
        {
        }

        #region Framework
        /// <summary>Gets the framework.</summary>
        PageFramework Framework => (PageFramework)Page.GetType().GetProperty(nameof(Framework)).GetValue(Page, null);

        /// <summary>
        /// DTs the page zu person.
        /// </summary>
        public DataTable DTPageZuPerson { get; set; }

        /// <summary>
        /// Gets or sets the DT page zu context zu person.
        /// </summary>
        /// <value>The DT page zu context zu person.</value>
        public DataTable DtPageZuContextZuPerson { get; set; }
        #endregion

        protected override void doRender(HtmlTextWriter output)
        {
            // Rendering is left wholly to renderMenu; nothing here is bound to a Knockout model.
            renderMenu(output);
        }

        public override IWebAppSerializableData CreateSerializableData(IWebAppSerializableDataEventArgs eventArgs)
        {
            // Returning null means the menu adds nothing to the serialized client data, since its
            // output is static HTML.
            return null;
        }

        /// <summary>
        /// Returns true only when three things hold: the path asks for a data check (CheckHasData),
        /// the table is set, and a row matches the path key with HasData = 0. With no table, every
        /// path is kept.
        /// </summary>
        private bool skipPageZuPerson(PathLocation path)
        {
            if (!path.CheckHasData) { return false; }
            if (DtPageZuContextZuPerson == null) { return false; }
            // The key is put inside quotes in a DataTable.Select filter, so key K gives
            // PK_PageZuContext='K' and HasData = 0; a single matching row is enough to hide the
            // entry.
            if (DtPageZuContextZuPerson.Select(string.Format("PK_PageZuContext='{0}' and HasData = 0", path.Key)).Length > 0)
            {
                return true;
            }
            return false;
        }
        

        /// <summary>
        /// Renders the menu.
        /// </summary>
        /// <param name="output">The output.</param>
        private void renderMenu(HtmlTextWriter output)
        {
            // Framework is looked up through reflection on every access, so it is read once here.
            // The page's type must expose a public Framework property, or GetValue is called on a
            // null PropertyInfo and fails.
            var framework = Framework;

            string MenuTitleCap = "Main Menu";
            if (framework.CurrentPageRequest != null)
            {
                var locationPath = framework.FromKey(framework.CurrentPageRequest.PathKey);
                // Walks up from the current request's path to its ancestor at depth 1; a page at
                // depth 3 calls Previous twice, and that top-level entry's MenuName becomes the
                // title. If the walk ends at null, the default title stays.
                while ((locationPath != null) && (locationPath.Depth > 1))
                {
                    locationPath = locationPath.Previous();
                }
                if (locationPath != null)
                {
                    MenuTitleCap = locationPath.MenuName;
                }
            }

            // A localized text, when one is found, overrides the title chosen above, including the
            // path-derived one.
            var locValue = LocObjectStoreProvider.GetLocAttributeText("StandardMethoden", "Menu");
            if (locValue != null)
            {
                MenuTitleCap = locValue;
            }

            var pTitle = new HtmlGenericControl("p") { InnerText = MenuTitleCap };

            var divMenu = new HtmlGenericControl("div") { ID = "divMainMenuPopUp" };


            var ulTop = new HtmlGenericControl("ul");
            ulTop.Attributes["class"] = "MainMenuTop";
            divMenu.Controls.Add(ulTop);
            var rootPath = framework.GetRoot();
            foreach (var p in rootPath)
            {
                if (!p.Visible) continue;
                if (!p.IsMenu) continue;
                if (skipPageZuPerson(p)) continue; // skip Entries in ksPageZuContextZuPerson that had no Rows on Select in Root not to show them in Mainmenu

                // Entries with no page key, no page name and no children are dropped as empty.
                if (p.PageKey == null && string.IsNullOrEmpty(p.PageName) && !p.HasSubmenu) continue; // continue ... do not display empty entries i.e. due to Versioning ...

                // Marks account/logout entries. An entry qualifies when its PageKey contains
                // AccountSection as a whole word, case-insensitive: 'Main.AccountSection' matches,
                // 'MyAccountSections' does not. It also qualifies when its menu name is exactly
                // Logout. A null PageKey is matched as empty text.
                var logoutFlag = Regex.Match(p.PageKey ?? "", @"\b(AccountSection)\b", RegexOptions.IgnoreCase).Success || p.MenuName == "Logout";

                var li = new HtmlGenericControl("li");
                // A non-empty FK_Page means the entry links to a page through VController.aspx
                // with its path key. An empty one means the menu name itself carries the link or
                // is plain text.
                if (!p.FK_Page.Equals(Guid.Empty))
                {
                    HtmlAnchor hrefLi = new HtmlAnchor();
                    // With the newer login, logout entries link to the login page with logout=true
                    // instead of to the controller.
                    if (logoutFlag && !WebApplicationSettings.UseOldLogin)
                    {
                        hrefLi.HRef = ResolveUrl(WebApplicationSettings.LoginPage) + "?logout=true";
                        hrefLi.InnerHtml = p.MenuName;
                    }
                    else
                    {
                        // In test mode, the anchor's ID is the path key, so the element can be
                        // found by that key.
                        if (IsTestMode)
                        {
                            hrefLi.ID = p.Key.ToString();
                        }
                        hrefLi.HRef = "VController.aspx?Path=" + p.Key;
                        hrefLi.InnerHtml = p.MenuName;
                    }
                    if (p.Nutriweb)
                    {
                        hrefLi.Attributes["data-nutriweb"] = "1";
                    }
                    if (logoutFlag)
                    {
                        // Logout anchors get the dn class in addition to aMainMenuSub; their list
                        // item later also gets accountsection.
                        hrefLi.Attributes["class"] = "aMainMenuSub dn";
                    }
                    var nWLink = new HtmlGenericControl("div");
                    nWLink.Controls.Add(hrefLi);
                    li.Controls.Add(nWLink);
                }
                else //it's an override of link
                {
                    // A popup entry whose MenuName holds '||' after at least one character is
                    // split into a label and a target. 'Help||target' gives link text 'Help' and
                    // href 'target', opened in a new window. A '||' at position 0 fails the > 0
                    // test and goes to the plain text branch.
                    if (p.IsPopup && p.MenuName.IndexOf("||", StringComparison.OrdinalIgnoreCase) > 0)
                    {
                        var pos = p.MenuName.Substring(p.MenuName.IndexOf("||", StringComparison.OrdinalIgnoreCase) + 2);
                        var hrefOver = new HtmlAnchor() { HRef = pos, InnerHtml = p.MenuName.Replace("||" + pos, ""), Target = "_blank" };
                        var nWLinkOver = new HtmlGenericControl("div");
                        nWLinkOver.Controls.Add(hrefOver);
                        li.Controls.Add(nWLinkOver);
                    }
                    else
                    {
                        // Entries without a link are shown as HTML-encoded text; for logout
                        // entries, the div carries the dn class.
                        li.InnerHtml = $"<div{(logoutFlag ? " class='dn'" : "")}>" + HttpUtility.HtmlEncode(p.MenuName) + "</div>";
                    }
                }
                if (logoutFlag)
                {
                    li.Attributes["class"] = "accountsection";
                }
                ulTop.Controls.Add(li);


                // Every kept root entry gets a MainMenuSub list, which stays empty when the path
                // has no children.
                var ulSub = new HtmlGenericControl("ul");
                ulSub.Attributes["class"] = "MainMenuSub";
                li.Controls.Add(ulSub);

                renderSubMenu(ulSub, p);
            }

            // The title is written before the menu div; these two elements are the whole output.
            pTitle.RenderControl(output);
            divMenu.RenderControl(output);
        }

        /// <summary>
        /// Renders the sub menu.
        /// </summary>
        /// <param name="ulSub">The sub menu list control.</param>
        /// <param name="path">The path.</param>
        private void renderSubMenu(Control ulSub, PathLocation path)
        {
            // Paths without children add nothing. Otherwise only one child level is rendered,
            // since this method does not recurse.
            if (path.Count < 1)
            {
                return;
            }

            // Children use the same menu, visibility and data-check filters as root entries, but
            // not the empty-entry or AccountSection checks.
            var subCategories = path.Where(pathSub => pathSub.IsMenu && pathSub.Visible && !skipPageZuPerson(pathSub));
            foreach (var c in subCategories)
            {
                var li = new HtmlGenericControl("li");
                if (!c.FK_Page.Equals(Guid.Empty))
                {
                    var hrefLi = new HtmlAnchor();
                    // Change Link in MenuPath for NutriWEB Team
                    // =========================================
                    string sNutriPath = path.Nutriweb && !string.IsNullOrWhiteSpace(PageFramework.NutriwebPath) ? PageFramework.NutriwebPath : "";
                    // =========================================
                    if (c.MenuName == "Logout" && !WebApplicationSettings.UseOldLogin)
                    {
                        // Sub-entries count as logout only when MenuName equals Logout; they then
                        // link to the login page with logout=true.
                        hrefLi.HRef = ResolveUrl(WebApplicationSettings.LoginPage) + "?logout=true";
                        hrefLi.InnerHtml = c.MenuName;
                    }
                    else
                    {
                        if (IsTestMode)
                        {
                            hrefLi.ID = c.Key.ToString();
                        }
                        // The prefix comes from the parent path's Nutriweb flag, not the child's.
                        // With NutriwebPath 'nw/', the href becomes nw/VController.aspx?Path= plus
                        // the key; without the flag, the href is relative.
                        hrefLi.HRef = sNutriPath + "VController.aspx?Path=" + c.Key;
                        hrefLi.InnerHtml = c.MenuName;
                    }
                    // The data-nutriweb attribute follows the child's own flag, independent of the
                    // prefix chosen above.
                    if (c.Nutriweb)
                    {
                        hrefLi.Attributes["data-nutriweb"] = "1";
                    }
                    li.Controls.Add(hrefLi);

                }
                else //Overriding the link, without controller
                {
                    // Entries without a page can take one of two routes. They either link straight
                    // to HelpLinkUrl, flagging the list item with data-createAuthToken, or they
                    // point at their first child.
                    if (c.CreateAuthToken && !string.IsNullOrEmpty(c.HelpLinkUrl))
                    {
                        li.Attributes["data-createAuthToken"] = "true";
                        var ahlink = new HtmlAnchor() { HRef = c.HelpLinkUrl, InnerHtml = HttpUtility.HtmlEncode(c.MenuName) };
                        if (!string.IsNullOrEmpty(c.HelpLinkIconCss))
                        {
                            ahlink.Attributes["class"] = c.HelpLinkIconCss;
                        }
                        li.Controls.Add(ahlink);
                    }
                    else
                    {
                        PathLocation nextPath = null;
                        try
                        {
                            if (c.Count > 0)
                            {
                                // The first child from Next(0) supplies the target; any exception
                                // here counts as having no child, so the entry falls back to plain
                                // text.
                                nextPath = c.Next(0);
                            }
                        }
                        catch (Exception)
                        {
                            nextPath = null;
                        }

                        if (nextPath != null)
                        {
                            var hrefLi = new HtmlAnchor();
                            // Change Link in MenuPath for NutriWEB Team
                            // =========================================
                            string sNutriPath = path.Nutriweb && !string.IsNullOrWhiteSpace(PageFramework.NutriwebPath) ? PageFramework.NutriwebPath : "";
                            // =========================================
                            if (nextPath.MenuName == "Logout" && !WebApplicationSettings.UseOldLogin)
                            {
                                hrefLi.HRef = ResolveUrl(WebApplicationSettings.LoginPage) + "?logout=true";
                                // The label stays the parent entry's MenuName, while the href, ID
                                // and nutriweb flag come from the first child.
                                hrefLi.InnerHtml = c.MenuName;
                            }
                            else
                            {
                                if (IsTestMode)
                                {
                                    hrefLi.ID = nextPath.Key.ToString();
                                }
                                hrefLi.HRef = sNutriPath + "VController.aspx?Path=" + nextPath.Key;
                                hrefLi.InnerHtml = c.MenuName;
                            }
                            if (nextPath.Nutriweb)
                            {
                                hrefLi.Attributes["data-nutriweb"] = "1";
                            }
                            li.Controls.Add(hrefLi);
                        }
                        else
                        {
                            // InnerText is encoded when rendered, so the name appears as plain
                            // text without a link.
                            li.InnerText = c.MenuName;
                        }
                    }
                }
                ulSub.Controls.Add(li);
            }
        }
    }
}
