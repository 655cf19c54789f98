using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.WebAppKnockoutControls
{
    // The example program (WebApp.Example) as it is started: its own process serving on 127.0.0.1.
    [Trait("Process", "WebServiceClient")]
    public class WebAppExampleTests
    {
        // Starts the example on a free port and waits for its page; html is the page's first answer.
        static Process StartExample(out string url, out string html)
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            string exe = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "WebApp.Example", "bin", "Release", "net48", "WebApp.Example.exe"));
            var host = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + port) { UseShellExecute = false, WorkingDirectory = Path.GetDirectoryName(exe) });
            url = "http://127.0.0.1:" + port + "/Example.aspx";
            html = null;
            for (int i = 0; html == null; i++)
            {
                try { html = new WebClient().DownloadString(url); }
                catch (WebException) when (i < 60 && !host.HasExited) { Thread.Sleep(500); }
            }
            return host;
        }

        [Fact]
        public void ExamplePageAnswersGetAndAjaxPost()
        {
            var host = StartExample(out string url, out string html);
            try
            {
                Assert.Contains("textInput : pnlInspection.txtName.val", html);
                Assert.Contains("checked : pnlInspection.chkDone.val", html);
                Assert.Contains("datepicker : pnlInspection.dtpDue.val", html);
                Assert.Contains("{\"k\":2,\"v\":\"River farm\"}", html);
                Assert.Contains("<table id=\"grdMeasures\"", html);
                Assert.Contains("Label the feed store", html);
                // The toolbar, and its button script, registered while it rendered.
                Assert.Contains("<div id=\"T\" class=\"multitoolbar\">", html);
                Assert.Contains("new Midetec.Toolbar('T').init(T_Buttons);", html);

                // The toolbar's save button posts the panel's model back with the name changed; the answer carries the model read in.
                string model = html.Split(new[] { "id=\"vmpnlInspection\">" }, StringSplitOptions.None)[1].Split(new[] { "</script>" }, StringSplitOptions.None)[0];
                var client = new WebClient();
                client.Headers["X-Requested-With"] = "XMLHttpRequest";
                client.Headers["Content-Type"] = "application/json";
                var answer = JObject.Parse(client.UploadString(url, "{\"transferKey\":\"t1\",\"pageButton\":32,\"data\":" + model.Replace("Dairy farm, spring audit", "Pig farm") + "}"));
                Assert.Equal("OK", (string)answer["status"]);
                Assert.Equal("Pig farm", (string)answer["actions"].First(a => (string)a.SelectToken("koData.info.id") == "pnlInspection")["koData"]["children"]["txtName"]["val"]);
                Assert.Equal("Saved: Pig farm", (string)answer["actions"].First(a => (string)a["name"] == "showInfo")["infoText"]);
            }
            finally
            {
                host.Kill();
            }
        }

        [Fact]
        public void ExampleGridAnswersItsRemotePagingRequest()
        {
            var host = StartExample(out string url, out string html);
            try
            {
                // As igGrid asks for a page: a POST to the page's URL with the grid's ID, the page, its size and the sort.
                var client = new WebClient();
                client.Headers["X-Requested-With"] = "XMLHttpRequest";
                var page = JObject.Parse(client.UploadString(url + "?iggrid=grdMeasures&Page=1&PageSize=3&$orderby=Points%20desc", ""));
                Assert.StartsWith("application/json", client.ResponseHeaders["Content-Type"]);
                Assert.Equal(new[] { 5m, 3m, 2m }, page["Records"].Select(r => (decimal)r["Points"]));
                Assert.Equal(7, (int)page["TotalRecordsCount"]);

                // Past the last page the first page comes back.
                client.Headers["X-Requested-With"] = "XMLHttpRequest";
                page = JObject.Parse(client.UploadString(url + "?iggrid=grdMeasures&Page=3&PageSize=3", ""));
                Assert.Equal(new[] { "Clean the milking parlour", "Label the feed store", "Repair the pasture fence" }, page["Records"].Select(r => (string)r["Name"]));
            }
            finally
            {
                host.Kill();
            }
        }
    }
}
