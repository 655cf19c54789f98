using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web;
using IBusinessLayerBase.Authentication;
using Moq;
using Newtonsoft.Json.Linq;
using WebApp.Interfaces.WebExtentions;
using WebApp.KnockoutControls;
using WebApp.WebPageFramework.BaseObjects;
using Xunit;

namespace Tests.WebAppKnockoutControls
{
    // A process of its own: the pages built here make Mono swap the process's configuration system.
    [Trait("Process", "WebServiceClient")]
    public class KoBasePageTests
    {
        // One request as a web server hands it to ASP.NET: verb, query, body; the answer is collected.
        class Request : HttpWorkerRequest
        {
            readonly string verb, query; readonly byte[] body;
            public readonly MemoryStream Output = new MemoryStream();
            public Request(string verb, string query, string body = "") { this.verb = verb; this.query = query; this.body = Encoding.UTF8.GetBytes(body); }
            public override string GetHttpVerbName() => verb;
            public override string GetQueryString() => query;
            public override string GetRawUrl() => "/Page.aspx?" + query;
            public override string GetUriPath() => "/Page.aspx";
            public override string GetFilePath() => "/Page.aspx";
            public override string GetAppPath() => "/";
            public override string GetAppPathTranslated() => Path.GetTempPath();
            public override string GetFilePathTranslated() => Path.Combine(Path.GetTempPath(), "Page.aspx");
            public override string GetHttpVersion() => "HTTP/1.0";
            public override string GetLocalAddress() => "127.0.0.1";
            public override int GetLocalPort() => 80;
            public override string GetRemoteAddress() => "127.0.0.1";
            public override int GetRemotePort() => 5000;
            public override string GetKnownRequestHeader(int index) =>
                index == HeaderContentType && verb == "POST" ? "application/json" : index == HeaderContentLength ? body.Length.ToString() : null;
            public override byte[] GetPreloadedEntityBody() => body;
            public override bool IsEntireEntityBodyIsPreloaded() => true;
            public override void SendResponseFromMemory(byte[] data, int length) => Output.Write(data, 0, length);
            public override void SendStatus(int statusCode, string statusDescription) { }
            public override void SendKnownResponseHeader(int index, string value) { }
            public override void SendUnknownResponseHeader(string name, string value) { }
            public override void SendResponseFromFile(string filename, long offset, long length) { }
            public override void SendResponseFromFile(IntPtr handle, long offset, long length) { }
            public override void FlushResponse(bool finalFlush) { }
            public override void EndOfRequest() { }
            public string Text => Encoding.UTF8.GetString(Output.ToArray());
        }

        // The base page holding a panel and a text box, run through the page life cycle.
        static (string output, KoTextBox txt) Run(Request wr, ITicket ticket = null)
        {
            var page = new Mock<KoBasePage> { CallBase = true }.Object;
            page.Ticket = ticket;
            page.ClientIDMode = System.Web.UI.ClientIDMode.AutoID; // as web.config's <pages clientIDMode> sets it
            // As the runtime does: the request's context is the current one, the page its handler
            // (made current once the page has read its configuration and theme, which needs a hosted application).
            var context = new HttpContext(wr) { Handler = page };
            page.Init += (s, e) => HttpContext.Current = context;
            var txt = new KoTextBox { ID = "txtName", DataMember = "Obj.Name" };
            page.Init += (s, e) =>
            {
                var panel = new KoPanel { ID = "pnl" };
                panel.Controls.Add(txt);
                page.Controls.Add(panel);
            };
            page.Load += (s, e) => { if (!page.Request.IsAjaxRequest()) txt.ModelData.Value = "Anna"; };
            try
            {
                page.ProcessRequest(context);
                context.Response.Flush();
            }
            catch (ThreadAbortException)
            {
                Thread.ResetAbort();
            }
            finally
            {
                HttpContext.Current = null;
            }
            return (wr.Text, txt);
        }

        [Fact]
        public void GetRendersTheControlsWithTheirModelAndAjaxPostReadsTheModelAndAnswers()
        {
            var (html, _) = Run(new Request("GET", ""));
            Assert.Contains("textInput : ", html);
            // The initial model of the panel, with the text box's value, goes out with the page.
            string model = html.Split(new[] { "id=\"vmpnl\">" }, StringSplitOptions.None)[1].Split(new[] { "</script>" }, StringSplitOptions.None)[0];
            Assert.Contains("Anna", model);

            // The client posts the model back with the text changed.
            string body = "{\"transferKey\":\"t1\",\"data\":" + model.Replace("Anna", "Bob") + "}";
            var (json, txt) = Run(new Request("POST", "X-Requested-With=XMLHttpRequest", body));
            Assert.Equal("Bob", txt.ModelData.Value);
            var answer = JObject.Parse(json);
            Assert.Equal("t1", (string)answer["transferKey"]);
            Assert.Equal("OK", (string)answer["status"]);
            Assert.Contains("updateModel", answer["actions"].Select(a => (string)a["name"]));
        }
    
        [Fact]
        public void RequestResolvesInTheTicketsNavigationAndKeysThePageAndItsSettings()
        {
            Guid start = Guid.NewGuid(), liste = Guid.NewGuid(), detail = Guid.NewGuid();
            var navigation = Tests.WebPageFrameworkTests.NavigationTests.NavTable(start, liste, detail);
            // The ticket as the business layer leaves it: a store by name holding the navigation table.
            var store = new System.Collections.Generic.Dictionary<string, object> { ["PageZuContextDataTable"] = navigation };
            var ticket = new Mock<ITicket>();
            ticket.Setup(t => t[It.IsAny<string>()]).Returns((string k) => store.TryGetValue(k, out var v) ? v : null);
            ticket.SetupSet(t => t[It.IsAny<string>()] = It.IsAny<object>()).Callback((string k, object v) => store[k] = v);

            var page = (KoBasePage)Run(new Request("GET", "path=" + detail), ticket.Object).txt.Page;
            Assert.Equal(detail, page.currentPathKey());
            Assert.Equal(navigation.Select("PK_PageZuContext='" + detail + "'")[0]["FK_Page"], page.currentPageKey());
            // From Detail, the page name finds its ancestor.
            Assert.Equal(start, page.GetPageKey("Start.aspx"));
            Assert.Null(page.GetPageKey("Missing.aspx"));
        }
    }
}
