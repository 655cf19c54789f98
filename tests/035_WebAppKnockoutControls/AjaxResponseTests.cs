/*
 * Tests AjaxResponse writing its JSON into an HttpResponse over a StringWriter. Actions are
 * queued, then a sending call writes them out in SortIndex order with status OK and ends the
 * response. Ending raises ThreadAbortException, which each test catches and cancels so it can go
 * on to parse the text that was written.
 */
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using Newtonsoft.Json.Linq;
using WebApp.KnockoutControls.Protokoll;
using Xunit;

namespace Tests.WebAppKnockoutControls
{
    // A process of its own: the pages built here make Mono swap the process's configuration system.
    [Trait("Process", "WebServiceClient")]
    public class AjaxResponseTests
    {
        [Fact]
        public void ActionsGoOutInSortIndexOrderAndTheSendingHelperEnds()
        {
            var sw = new StringWriter();
            // The response has no request, and its whole body lands in sw.
            var response = new AjaxResponse(new HttpResponse(sw));
            // Queued in reverse of their SortIndex: reload 999, plain 99, file 90, alert 2.
            response.AddAction(new AjaxResponseAction("hardReload") { SortIndex = 999 });
            response.AddAction("clearMessageStack2");
            response.OpenFile("file.pdf", endRequest: false);
            response.ShowAlertMessage("Saved", sendAndEnd: false);
            try
            {
                // Confirm (100) sends the response and ends it.
                response.Confirm("Delete?", "delKey", "row1");
            }
            catch (ThreadAbortException)
            {
                // Without ResetAbort the abort would be raised again at the end of the catch
                // block, and the assertions would never run.
                Thread.ResetAbort();
            }
            var json = JObject.Parse(sw.ToString());
            Assert.Equal("OK", json["status"].ToString());
            var names = json["actions"].Select(a => (string)a["name"]).ToArray();
            // In ascending SortIndex the order is alert 2, file 90, plain action 99, confirm 100
            // and reload 999, whatever order they were queued in.
            Assert.Equal(new[] { "showAlert", "downloadFile", "clearMessageStack2", "doConfirm", "hardReload" }, names);
            var confirm = json["actions"].First(a => (string)a["name"] == "doConfirm");
            Assert.Equal("delKey", (string)confirm["key"]);
            Assert.Equal("row1", (string)confirm["actionData"]);
        }

        [Fact]
        public void ClosingADialogWithoutARequestResetsDirtyAndCloses()
        {
            var sw = new StringWriter();
            try
            {
                // There is no request behind this response, yet CloseDialog still sends and ends
                // it.
                new AjaxResponse(new HttpResponse(sw)).CloseDialog();
            }
            catch (ThreadAbortException)
            {
                Thread.ResetAbort();
            }
            var json = JObject.Parse(sw.ToString());
            // setDirty goes out before closeDialog.
            Assert.Equal(new[] { "setDirty", "closeDialog" }, json["actions"].Select(a => (string)a["name"]).ToArray());
        }
    }
}
