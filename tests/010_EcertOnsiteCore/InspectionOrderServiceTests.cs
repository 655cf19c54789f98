using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Ecert.Onsite.Core.Data;
using ICSharpCode.SharpZipLib.Zip;
using ValnoVio.CypherLib;
using Xunit;

namespace Tests.EcertOnsiteCore
{
    /// <summary>
    /// The loader and its SOAP client against a small responder on 127.0.0.1 that answers each
    /// SOAPAction with a fixed body and keeps the requests.
    /// </summary>
    public class InspectionOrderServiceTests : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, string> answers = new Dictionary<string, string>();
        private readonly Dictionary<string, string> requests = new Dictionary<string, string>();
        private readonly string url;

        public InspectionOrderServiceTests()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            url = "http://127.0.0.1:" + port + "/InspectionOrderService.asmx";
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); } catch { return; }
                string op = context.Request.Headers["SOAPAction"].Trim('"').Replace("http://tempuri.org/", "");
                using (var reader = new StreamReader(context.Request.InputStream))
                    lock (requests) requests[op] = reader.ReadToEnd();
                byte[] body = Encoding.UTF8.GetBytes(
                    "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" +
                    "<" + op + "Response xmlns=\"http://tempuri.org/\"><" + op + "Result>" + answers[op] + "</" + op + "Result></" + op + "Response></soap:Body></soap:Envelope>");
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }

        private static byte[] Zip(DataSet data)
        {
            using (var buffer = new MemoryStream())
            {
                using (var zip = new ZipOutputStream(buffer))
                {
                    zip.PutNextEntry(new ZipEntry(data.DataSetName));
                    data.WriteXml(zip, XmlWriteMode.WriteSchema);
                }
                return buffer.ToArray();
            }
        }

        private static DataSet Unzip(byte[] zipped)
        {
            using (var zip = new ZipInputStream(new MemoryStream(zipped)))
            {
                zip.GetNextEntry();
                var data = new DataSet();
                data.ReadXml(zip, XmlReadMode.ReadSchema);
                return data;
            }
        }

        [Fact]
        public void LoginSendsTheHashAndLaterCallsCarryTheSession()
        {
            Guid session = Guid.NewGuid(), user = Guid.NewGuid();
            var orders = new DataSet("Orders");
            orders.Tables.Add("KonZertSammelauftrag").Columns.Add("AuftragNr");
            orders.Tables[0].Rows.Add("A-17");
            answers["Login"] = "<Success>true</Success><SessionID>" + session + "</SessionID><FK_User>" + user + "</FK_User><Username>Jane Doe</Username>";
            answers["GetOrders"] = "<Success>true</Success><Data>" + Convert.ToBase64String(Zip(orders)) + "</Data>";

            using (var loader = new WebServiceInspectionOrderLoader(url))
            {
                LoginResult login = loader.Login("jdoe ", "Secret#1", HashingModeEnum.Standard, 1, new Version(4, 2));
                DataSet received = loader.GetOrders(login.FK_User, "de-DE");

                Assert.True(login.Success);
                Assert.Equal("Jane Doe", login.Username);
                Assert.Contains("<password>" + new Hashing().Compute("jdoe" + "Secret#1", HashingModeEnum.Standard) + "</password>", requests["Login"]);
                Assert.DoesNotContain("Secret#1", requests["Login"]);
                Assert.Contains("<sessionId>" + session + "</sessionId>", requests["GetOrders"]);
                Assert.Contains("<FK_User>" + user + "</FK_User>", requests["GetOrders"]);
                Assert.Equal("A-17", received.Tables["KonZertSammelauftrag"].Rows[0]["AuftragNr"]);
            }
        }

        [Fact]
        public void UploadSendsTheHeaderTablesWholeAndOtherTablesOnlyTheirMarkedRows()
        {
            var order = new DataSet("Order");
            DataTable header = order.Tables.Add("HeaderData");
            header.Columns.Add("Nr");
            header.Rows.Add("1");
            header.Rows.Add("2");
            DataTable notes = order.Tables.Add("Notizen");
            notes.Columns.Add("Text");
            notes.Columns.Add("__RowStatus", typeof(int));
            notes.Rows.Add("unchanged", 0);
            notes.Rows.Add("edited", 2);
            notes.Rows.Add("deleted", 3);
            order.Tables.Add("Lookup").Columns.Add("Code");
            order.Tables["Lookup"].Rows.Add("X");
            answers["UploadOrder"] = "<Success>true</Success><MergeConflict>false</MergeConflict>";

            using (var loader = new WebServiceInspectionOrderLoader(url))
            {
                UploadResult result = loader.UploadOrder(Guid.NewGuid(), order, false, true);

                Assert.True(result.Success);
                Assert.Contains("<isComplete>true</isComplete>", requests["UploadOrder"]);
                DataSet sent = Unzip(Convert.FromBase64String(Regex.Match(requests["UploadOrder"], "<data>([^<]*)</data>").Groups[1].Value));
                Assert.Equal(2, sent.Tables["HeaderData"].Rows.Count);
                Assert.Equal(new[] { "edited", "deleted" }, new[] { sent.Tables["Notizen"].Rows[0]["Text"], sent.Tables["Notizen"].Rows[1]["Text"] });
                Assert.Equal(2, sent.Tables["Notizen"].Rows.Count);
                Assert.Empty(sent.Tables["Lookup"].Rows);
            }
        }

        [Fact]
        public void AFailedResultThrowsTheServerMessageAndPreLoginFallsBackWhenTheServerIsGone()
        {
            answers["GetInspectors"] = "<Success>false</Success><Message>Session expired</Message>";

            using (var loader = new WebServiceInspectionOrderLoader(url))
            {
                Assert.Equal("Session expired", Assert.Throws<Exception>(() => loader.GetInspectors()).Message);
                Assert.False(loader.IsSessionValid());
            }

            listener.Close();
            using (var loader = new WebServiceInspectionOrderLoader(url))
            {
                var settings = loader.GetPreLoginSettings();
                Assert.Equal(1, settings.SettingHashingAlgorithmInt);
                Assert.False(settings.FremdLoginUseWeb);
                Assert.False(string.IsNullOrEmpty(settings.Message));
            }
        }
    }
}
