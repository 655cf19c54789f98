using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Moq;
using WebApp.Interfaces;
using WebApp.KnockoutControls;
using Xunit;

namespace Tests.WebAppKnockoutControls
{
    // A process of its own: the pages built here make Mono swap the process's configuration system.
    [Trait("Process", "WebServiceClient")]
    public class KoControlsTests
    {
        internal static Page NewPage()
        {
            var page = new Mock<Page> { CallBase = true };
            page.As<IVController_All>().SetupAllProperties();
            // The page's request, as the ASP.NET runtime gives it to the page it runs.
            var context = new HttpContext(new HttpRequest("Page.aspx", "http://127.0.0.1/Page.aspx", ""), new HttpResponse(new StringWriter()));
            foreach (var (field, value) in new (string, object)[] { ("_context", context), ("_request", context.Request), ("_response", context.Response) })
                typeof(Page).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic)?.SetValue(page.Object, value);
            return page.Object;
        }

        static string Render(Control c)
        {
            var sw = new StringWriter();
            c.RenderControl(new HtmlTextWriter(sw));
            return sw.ToString();
        }

        [Fact]
        public void EachKindOfControlRendersItsKnockoutBinding()
        {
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
                Assert.Contains(binding, html);
            }
        }
    }
}
