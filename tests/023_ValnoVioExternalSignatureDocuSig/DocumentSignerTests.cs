/*
 * Starts an HttpListener on a free loopback port and runs a server task for one request. The task
 * parses the JSON body, appends one byte to the decoded file, and replies with Success and the new
 * base64 SignedDocument. DocumentSigner builds the request and posts it, and the test checks the
 * fields that were sent and the decoded reply.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using ValnoVio.ExternalSignature.DocuSign;
using Xunit;

namespace Tests.ExternalSignatureDocuSignTests
{
    public class DocumentSignerTests
    {
        [Fact]
        public void SignFilePostsTheRequestAndReadsTheSignedDocument()
        {
            // The endpoint setting ("DocuSignInterface.OnPremiseEndpoint") points at a listener on this machine.
            int port;
            // Port 0 lets the system pick a free port. The probe is stopped so that HttpListener
            // can bind to that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // HttpListener prefixes must end with '/'.
            string endpoint = "http://127.0.0.1:" + port + "/sign/";

            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(endpoint);
                listener.Start();
                JObject received = null;
                Task server = Task.Run(() =>
                {
                    // GetContext blocks until a request arrives, so this task serves exactly one
                    // call.
                    HttpListenerContext context = listener.GetContext();
                    using (var reader = new StreamReader(context.Request.InputStream))
                        received = JObject.Parse(reader.ReadToEnd());
                    // The service answers with the document it got, "signed" by a trailer.
                    byte[] signed = Convert.FromBase64String((string)received["FileData"]);
                    // The four bytes "%PDF" grow by 'S' into "%PDFS", which the last assertion
                    // decodes.
                    Array.Resize(ref signed, signed.Length + 1);
                    signed[signed.Length - 1] = (byte)'S';
                    byte[] reply = Encoding.UTF8.GetBytes(new JObject { ["Success"] = true, ["SignedDocument"] = Convert.ToBase64String(signed) }.ToString());
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(reply, 0, reply.Length);
                    context.Response.Close();
                });

                var signer = new DocumentSigner();
                // Width 80 and the value 20 are passed here. The server is expected to receive
                // Width 80 and the sign field name "__Signature_1".
                DocuSignRequest request = signer.CreateMessageWithSize("user", "secret", "approved", 80, 20);
                DocuSignResponse response = signer.SignFile(Convert.ToBase64String(Encoding.ASCII.GetBytes("%PDF")), request, endpoint);
                // Waiting for the server makes sure received is set before the assertions, and any
                // exception in the task is rethrown here.
                server.Wait();

                Assert.Equal("user", (string)received["Username"]);
                Assert.Equal("approved", (string)received["Reason"]);
                Assert.Equal(80, (int)received["Width"]);
                Assert.Equal("__Signature_1", (string)received["SignFieldData"]);
                Assert.True(response.Success);
                Assert.Equal("%PDFS", Encoding.ASCII.GetString(Convert.FromBase64String(response.SignedDocument)));
            }
        }
    }
}
