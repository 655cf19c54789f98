/*
 * Tests PageFramework's navigation over a page tree held in memory. NavTable builds the rows and
 * Navigator wraps them. Each Request call sets up an HttpContext whose handler is a NavPage,
 * passes the page to framework.OnRequest and clears the context again. Requests made one after
 * another on the same framework share state: a context parameter set on a parent's request is seen
 * from its child's request, and a request by page name returns an ancestor's open request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Web;
using System.Web.UI;
using IBusinessLayerBase;
using IBusinessLayerBase.Authentication;
using WebApp.Interfaces;
using WebApp.Interfaces.LookUpParam;
using WebApp.Interfaces.Toolbar;
using WebApp.WebPageFramework;
using Xunit;

namespace Tests.WebPageFrameworkTests
{
    // A process of its own: the web request built here makes Mono swap the process's configuration system.
    [Trait("Process", "WebServiceClient")]
    public class NavigationTests
    {
        // The page handling the request: PageRequest reads the path key from the URL (?path=).
        private class NavPage : Page, IVController_All
        {
            /// <summary>
            /// A missing path gives null, while a value that is not a Guid makes the Guid
            /// constructor throw.
            /// </summary>
            public Guid? getPathKeyFromUrl() { var p = HttpContext.Current.Request.QueryString["path"]; return p == null ? (Guid?)null : new Guid(p); }
            public ITicket Ticket { get; set; }
            public bool IsPageInitRequest { get; set; }
            public IMultiToolbar Toolbar => null;
            public bool Restricted { get; set; }
            public int NoLayout { get; set; }
            public bool NoStyle { get; set; }
            public bool IsEditMode { get; set; }
            public bool IsTestMode { get; set; }
            public WebFrameworkType FrameworkType { get; set; }
            public string FormID => null;
            /// <summary>
            /// Errors are rethrown, so they fail the test instead of being shown.
            /// </summary>
            public void ShowError(Exception ex) => throw ex;
            /// <summary>
            /// Members the tests do not reach throw NotSupportedException, so a test that does
            /// reach one fails.
            /// </summary>
            public string BuildUrl(Guid path, bool checkDataStorage, bool checkPersonContext, LayoutMode layout) => throw new NotSupportedException();
            public string BuildUrl(Guid path, IPageDataStorage pds, LayoutMode layout, bool checkPersonContext = false) => throw new NotSupportedException();
            public string BuildLookupUrl(ILookUpParameter param, bool checkPersonContext, string additionalQuery, IPageDataStorage pds, LayoutMode layout, bool forceNoPopUp = false, bool saveToQueryParam = true) => throw new NotSupportedException();
            public ILookUpParameter GetLookupParameter() => null;
            public string Redirect(Guid path, bool isAjaxKoResponse = false) => throw new NotSupportedException();
            public Dictionary<string, string> QueryParam => null;
            public void ForwardToPage(string currentPageName, string forwardPageName, bool noRequest) => throw new NotSupportedException();
            public string ForwardToPage(string currentPageName, string forwardPageName, bool noRequest, bool isAjaxKoRequest) => throw new NotSupportedException();
            public void ForwardToPage(string currentPageName, string forwardPageName) => throw new NotSupportedException();
            public void BackToLastPage() => throw new NotSupportedException();
            public Guid GetPreviousPageKey(Guid? notThisOne, bool doPop) => throw new NotSupportedException();
            public string getLastPageName(Guid currenPathKey) => null;
            public Guid? GetPageKey(string pageNameFull) => null;
            public Guid? GetPageKeyCustom(string pageNameShort) => null;
            public Guid? GetPageKeyNearest(string pageNameFull) => null;
            public void dynRespondControl(Control control, string locSecObjectName, bool writeStartUpScripts, params string[] additional) => throw new NotSupportedException();
            public Control loadPageControl(string pageName) => null;
            public ArrayList getStartupScripts() => null;
            public ArrayList getAllClientScripts() => null;
            public string getPageParamQuery() => null;
            public string getControlUserData(string controlID) => null;
            public void setControlUserData(string controlID, string data) { }
            public void saveControlUserData(string controlID) { }
            public IBenutzereinstellungenWeb UserData => null;
            /// <summary>
            /// Reports that no settings page exists.
            /// </summary>
            public bool getSettingsPageKey(string settingPage, out Guid pathKey) { pathKey = Guid.Empty; return false; }
            public Guid currentPageKey() => Guid.Empty;
            public Guid currentPathKey() => Guid.Empty;
            public IGridEinstellungenWebObjectStore GetGridEinstellungenWeb() => null;
        }

        // tblPageZuContext rows: Start.aspx > Liste.aspx > Detail.aspx, and a second root Info.aspx.
        internal static DataTable NavTable(Guid start, Guid liste, Guid detail)
        {
            // The columns are grouped by type: Guid, int, bool, then string.
            var t = new DataTable("PageZuContext");
            foreach (var c in "PK_PageZuContext FK_PageZuContextParent FK_PageZuContextRedirect FK_Page HelpDocumentObject".Split(' ')) t.Columns.Add(c, typeof(Guid));
            foreach (var c in "Index_Eintrag NoLayout CountGruppe FK_FilemanagerForm FaktorReihung".Split(' ')) t.Columns.Add(c, typeof(int));
            foreach (var c in "IsMenu IsPopup IsAssistant existHelp restricted Visible Enabled SysGruppe CheckGruppe Nutriweb CheckHasData HasFeedbackData CreateAuthToken".Split(' ')) t.Columns.Add(c, typeof(bool));
            foreach (var c in "PageName MenuName Infotext MenuNameLocOriginal PageKey ExternalLink ExternalLinkIconClass".Split(' ')) t.Columns.Add(c, typeof(string));
            // Adds one tree node with a new FK_Page. It is a menu entry that is visible and
            // enabled, with every other bool false and every int 0.
            Action<Guid, Guid?, int, string> add = (pk, parent, index, page) =>
            {
                var r = t.NewRow();
                // Guid and string columns not set below stay DBNull.
                foreach (DataColumn c in t.Columns) if (c.DataType == typeof(bool)) r[c] = false; else if (c.DataType == typeof(int)) r[c] = 0;
                // A null parent becomes DBNull, which makes the row a root.
                r["PK_PageZuContext"] = pk; r["FK_PageZuContextParent"] = (object)parent ?? DBNull.Value; r["FK_Page"] = Guid.NewGuid();
                r["Index_Eintrag"] = index; r["PageName"] = page; r["MenuName"] = page.Replace(".aspx", ""); r["IsMenu"] = r["Visible"] = r["Enabled"] = true;
                t.Rows.Add(r);
            };
            // The children are added before their parents, so resolving the tree cannot rely on
            // row order. Info.aspx is a second root with index 2.
            add(Guid.NewGuid(), null, 2, "Info.aspx");
            add(detail, liste, 1, "Detail.aspx");
            add(liste, start, 1, "Liste.aspx");
            add(start, null, 1, "Start.aspx");
            return t;
        }

        private static PageRequest Request(PageFramework framework, string query)
        {
            var page = new NavPage();
            // The response writes to TextWriter.Null, since only the returned PageRequest is
            // checked.
            HttpContext.Current = new HttpContext(new HttpRequest("x.aspx", "http://127.0.0.1/x.aspx", query), new HttpResponse(TextWriter.Null)) { Handler = page };
            // Outside a hosted application the page gets its request as ProcessRequest would give it.
            typeof(Page).GetField("_request", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(page, HttpContext.Current.Request);
            // The context is cleared even when OnRequest throws, so no request leaks into the next
            // call.
            try { return framework.OnRequest(page); }
            finally { HttpContext.Current = null; }
        }

        [Fact]
        public void PathKeyAndPageNameResolveInTheTreeAndPassTheContextDown()
        {
            Guid start = Guid.NewGuid(), liste = Guid.NewGuid(), detail = Guid.NewGuid();
            // The same framework serves every request below, which is what lets the context carry
            // from Liste to Detail.
            var framework = new PageFramework(new Navigator(NavTable(start, liste, detail)), "DE");

            var listRequest = Request(framework, "path=" + liste);
            Assert.Equal("Liste.aspx", listRequest.Location.PageName);
            // The value is set on the parent's context.
            listRequest.Context.ContextParameter.Set("FK_Betrieb", 42);

            var detailRequest = Request(framework, "path=" + detail);
            Assert.Equal("Detail.aspx", detailRequest.Location.PageName);
            // Detail, a child of Liste, sees the value set on Liste's request.
            Assert.Equal(42, detailRequest.Context.ContextParameter.Get("FK_Betrieb"));
            // The result lists the ancestors from the root down, each followed by " | ", and
            // leaves out Detail itself.
            Assert.Equal("Start | Liste | ", framework.GetTreeFromHere(detail, null));

            // By name, from Detail: the ancestor Liste is found and hands back its open request.
            Assert.Same(listRequest, Request(framework, "Page=liste.aspx"));
            // A query with neither a path nor a page name gives no request.
            Assert.Null(Request(framework, ""));
        }

        [Fact]
        public void TheFirstChildMustPassThePersonsGroupCheck()
        {
            Guid start = Guid.NewGuid(), liste = Guid.NewGuid(), detail = Guid.NewGuid();
            var nav = NavTable(start, liste, detail);
            // Turns on the group check for Detail.
            nav.Select("PK_PageZuContext = '" + detail + "'")[0]["SysGruppe"] = true;
            var framework = new PageFramework(new Navigator(nav), "DE");
            // Makes Liste the current request, so its first child is Detail.
            Request(framework, "path=" + liste);

            // The person's table grants no group for Detail, the only child of Liste.
            var person = new DataTable();
            person.Columns.Add("PK_PageZuContext", typeof(Guid));
            person.Columns.Add("HasData", typeof(bool));
            // The person's table has no row for Detail, so the check fails.
            Assert.Null(framework.getFirstChildWithPersonContextCheckHasDataAndSysGruppe(person));
            // A row for Detail with HasData true lets the check pass.
            person.Rows.Add(detail, true);
            Assert.Equal("Detail.aspx", framework.getFirstChildWithPersonContextCheckHasDataAndSysGruppe(person).PageName);
        }

        public class InitTarget
        {
            /// <summary>
            /// Starts at -1, so a null after initialisation shows that OnPageInit ran.
            /// </summary>
            public int? Betrieb = -1;
            /// <summary>
            /// The parameter name matches the init parameter key FK_Betrieb.
            /// </summary>
            public void OnPageInit(int? FK_Betrieb) { Betrieb = FK_Betrieb; }
        }

        [Fact]
        public void ANullInitParameterReachesANullableParameter()
        {
            Guid start = Guid.NewGuid(), liste = Guid.NewGuid(), detail = Guid.NewGuid();
            var request = Request(new PageFramework(new Navigator(NavTable(start, liste, detail)), "DE"), "path=" + liste);
            // The value set is null, and it must reach the int? parameter as null.
            request.Context.InitParameter.Set("FK_Betrieb", null);
            var target = new InitTarget();
            new PageInitializer(request).Initialize(target);
            Assert.Null(target.Betrieb);
        }
    }
}
