/*
 * Checks Knockout web controls on their own, without running a page life cycle. NewPage builds a
 * mocked Page that carries an HttpContext, and Render writes a single control to a string through
 * an HtmlTextWriter. The tests assert on fragments of that HTML, and on the rows that workflow
 * side-bar menus leave visible. The model tree tests reuse NewPage.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using IBusinessLayerBase;
using Moq;
using WebApp.ControlModel.Interfaces;
using WebApp.Interfaces;
using WebApp.KnockoutControls;
using WebApp.KnockoutControls.SideBarMenu;
using Xunit;

namespace Tests.WebAppKnockoutControls
{
    // A process of its own: the pages built here make Mono swap the process's configuration system.
    [Trait("Process", "WebServiceClient")]
    public class KoControlsTests
    {
        internal static Page NewPage()
        {
            // CallBase keeps Page's own behaviour, and the page also implements IVController_All,
            // with all of its properties set up as settable stubs.
            var page = new Mock<Page> { CallBase = true };
            page.As<IVController_All>().SetupAllProperties();
            // The page's request, as the ASP.NET runtime gives it to the page it runs.
            var context = new HttpContext(new HttpRequest("Page.aspx", "http://127.0.0.1/Page.aspx", ""), new HttpResponse(new StringWriter()));
            // Page keeps its context, request and response in private fields, which are set here
            // by reflection; the ?. skips any field that the running framework lacks, leaving the
            // page without that value.
            foreach (var (field, value) in new (string, object)[] { ("_context", context), ("_request", context.Request), ("_response", context.Response) })
                typeof(Page).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic)?.SetValue(page.Object, value);
            return page.Object;
        }

        static string Render(Control c)
        {
            var sw = new StringWriter();
            // Only the given control and its children are rendered, not a whole page.
            c.RenderControl(new HtmlTextWriter(sw));
            return sw.ToString();
        }

        [Fact]
        public void EachKindOfControlRendersItsKnockoutBinding()
        {
            // One page serves every case, and each control is attached to it just before
            // rendering.
            var page = NewPage();
            // Each kind of control writes its input with the Knockout binding of its model path.
            var cases = new (WebControl control, string binding)[] {
                (new KoTextBox { ID = "txtName", DataMember = "Obj.Name" }, "textInput : "),
                (new KoCheckBox { ID = "chkActive", DataMember = "Obj.Active" }, "checked : "),
                (new KoNumeric { ID = "numCount", DataMember = "Obj.Count" }, "numeric : "),
                (new KoLabel { ID = "lblName", DataMember = "Obj.Name" }, "text : "),
                (new KoDate { ID = "dtpDay", DataMember = "Obj.Day" }, "datepicker : "),
            };
            foreach (var (control, binding) in cases)
            {
                control.Page = page;
                string html = Render(control);
                Assert.Contains("data-bind", html);
                // Only the presence of data-bind and the binding name is checked, not the model
                // path that follows it.
                Assert.Contains(binding, html);
            }
        }

        [Fact]
        public void LookupWithoutButtonKeepsTheClassOfItsTextBox()
        {
            var lkp = new KoLookUp { ID = "lkpOrt", DataMember = "Obj.FK_Ort", CssClass = "wide", Page = NewPage() };
            // The rendered class must start with the given CssClass, followed by txtLkp.
            Assert.Contains("class=\"wide txtLkp", Render(lkp));
        }

        [Fact]
        public void WorkflowMenusHideTheEntriesOfACollapsedLastGroup()
        {
            // Two groups with one entry each; the first group is active, so the second is collapsed.
            var t = new DataTable();
            t.Columns.Add("PK_PageZuContext", typeof(Guid));
            t.Columns.Add("PK_MenueEintrag", typeof(Guid));
            foreach (var c in "Ebene Reihung".Split(' ')) t.Columns.Add(c, typeof(int));
            foreach (var c in "Visible Enabled RolleVisible RolleEnabled".Split(' ')) t.Columns.Add(c, typeof(bool));
            t.Columns.Add("ItemName", typeof(string));
            foreach (var (name, ebene, reihung) in new[] { ("G1", 0, 1), ("E1", 1, 2), ("G2", 0, 3), ("E2", 1, 4) })
            {
                var pk = Guid.NewGuid();
                // The same Guid fills both key columns; Ebene 0 marks a group and 1 an entry,
                // Reihung orders them 1 to 4, and every visibility and enable flag is true, so
                // only the collapsed group can hide E2.
                t.Rows.Add(pk, pk, ebene, reihung, true, true, true, true, name);
            }
            // Both workflow menus are built from the same table and must leave the same rows
            // visible.
            var menus = new[] { new SideBarMenuFisheryAssessmentWorkflow(t, "Menu").DtMenuSetUp, new SideBarMenuKonZertWorkflow(t, "Menu").DtMenuSetUp };
            // DefaultView.ToTable copies only the rows that the view lets through, so E2 must be
            // filtered out.
            foreach (var menu in menus)
                Assert.Equal(new[] { "G1", "E1", "G2" }, menu.DefaultView.ToTable().Rows.Cast<DataRow>().Select(r => (string)r["ItemName"]).ToArray());
        }

        [Fact]
        public void AReadOnlyTextAreaShowsItsTextAsPlainText()
        {
            var area = new KoTextArea { ID = "txaNote", DataMember = "Obj.Note", RenderMode = RenderModeEnum.ReadOnly, Page = NewPage() };
            area.Text = "Gate repaired";
            // The text area's zoom buttons take their titles from the localisation store (no texts here).
            var provider = LocObjectStoreProvider.InternalProvider;
            // The provider is swapped only around the render and restored in finally, so later
            // tests see the original.
            LocObjectStoreProvider.InternalProvider = new Mock<ILocObjectStoreProviderInternal> { DefaultValue = DefaultValue.Mock }.Object;
            string html;
            try { html = Render(area); }
            finally { LocObjectStoreProvider.InternalProvider = provider; }
            // The text must appear in a span, and no textarea element may be rendered.
            Assert.Contains("<span>Gate repaired</span>", html);
            Assert.DoesNotContain("<textarea", html);
        }
    }
}
