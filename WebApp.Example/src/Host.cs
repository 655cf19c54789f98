// The example's web host (as stubs/InspectionOrderService does it): an HttpListener on
// 127.0.0.1 hands each request to ASP.NET (System.Web, in the application domain that
// ApplicationHost creates), which runs the page.
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace WebApp.Example
{
    /// <summary>
    /// Lives in the ASP.NET application domain; Start opens the listener there and serves each
    /// request on a pool thread.
    /// </summary>
    public class Host : MarshalByRefObject
    {
        /// <summary>
        /// Set by Start and then read by the Listen thread, so Start has to run before any request
        /// can be served; the field stays null until then.
        /// </summary>
        private HttpListener m_listener;

        /// <summary>
        /// Returning null gives the remoting proxy an unlimited lease, so this object in the
        /// ASP.NET application domain is not collected while the caller in the default domain holds
        /// its proxy.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public void Start(int port)
        {
            m_listener = new HttpListener();
            m_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            m_listener.Start();
            // A background thread does not keep the process alive, so the caller has to block;
            // Program does this with Thread.Sleep.
            new Thread(Listen) { IsBackground = true }.Start();
        }

        private void Listen()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // GetContext blocks until a request arrives. Once the listener is stopped or
                    // closed it throws HttpListenerException, which ends this thread.
                    context = m_listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                // context is declared inside the loop, so each lambda captures its own request
                // rather than a shared variable.
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        private static void Serve(HttpListenerContext context)
        {
            try
            {
                // ASP.NET drives the response through the worker request's overrides, which end
                // with EndOfRequest closing it.
                HttpRuntime.ProcessRequest(new ListenerWorkerRequest(context));
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                // Any exception escaping ASP.NET is logged and answered with status 500 before the
                // response is closed.
                context.Response.StatusCode = 500;
                context.Response.Close();
            }
        }
    }

    /// <summary>
    /// Passes one HttpListener request to ASP.NET: the body is read beforehand, the answer goes
    /// into the listener's response.
    /// </summary>
    internal class ListenerWorkerRequest : SimpleWorkerRequest
    {
        private readonly HttpListenerContext m_context;
        /// <summary>
        /// The whole request body, read in the constructor before ASP.NET starts.
        /// </summary>
        private readonly byte[] m_body;

        /// <summary>
        /// The base gets the path without its leading slash and the query without '?', so
        /// /Example.aspx?id=3 becomes "Example.aspx" and "id=3". The output writer is null because
        /// output goes through the Send overrides instead.
        /// </summary>
        public ListenerWorkerRequest(HttpListenerContext context)
            : base(context.Request.Url.AbsolutePath.TrimStart('/'), context.Request.Url.Query.TrimStart('?'), null)
        {
            m_context = context;
            using (var buffer = new MemoryStream())
            {
                // The body is read in full here, so ASP.NET is told it is entirely preloaded and
                // never needs ReadEntityBody.
                context.Request.InputStream.CopyTo(buffer);
                m_body = buffer.ToArray();
            }
        }

        public override string GetHttpVerbName() { return m_context.Request.HttpMethod; }
        public override string GetUriPath() { return m_context.Request.Url.AbsolutePath; }
        public override string GetRawUrl() { return m_context.Request.RawUrl; }
        public override string GetRemoteAddress() { return m_context.Request.RemoteEndPoint.Address.ToString(); }
        public override string GetLocalAddress() { return m_context.Request.LocalEndPoint.Address.ToString(); }
        public override int GetLocalPort() { return m_context.Request.LocalEndPoint.Port; }
        public override byte[] GetPreloadedEntityBody() { return m_body; }
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }
        /// <summary>
        /// Nothing is left to read, because all of the body was handed over by
        /// GetPreloadedEntityBody.
        /// </summary>
        public override int ReadEntityBody(byte[] buffer, int size) { return 0; }

        public override string GetKnownRequestHeader(int index)
        {
            // The length comes from the buffered bytes, so a chunked request with no
            // Content-Length header still reports, say, 120 for a 120-byte body.
            if (index == HeaderContentLength)
                return m_body.Length.ToString();
            return m_context.Request.Headers[GetKnownRequestHeaderName(index)];
        }

        public override string GetUnknownRequestHeader(string name)
        {
            return m_context.Request.Headers[name];
        }

        public override string[][] GetUnknownRequestHeaders()
        {
            var headers = m_context.Request.Headers;
            var list = new System.Collections.Generic.List<string[]>();
            foreach (string name in headers.AllKeys)
            {
                // Headers with a known index are already served by GetKnownRequestHeader, so they
                // are skipped here to avoid reporting them twice.
                if (GetKnownRequestHeaderIndex(name) < 0)
                    list.Add(new[] { name, headers[name] });
            }
            return list.ToArray();
        }

        public override void SendStatus(int statusCode, string statusDescription)
        {
            m_context.Response.StatusCode = statusCode;
            m_context.Response.StatusDescription = statusDescription;
        }

        public override void SendKnownResponseHeader(int index, string value)
        {
            // Known headers are turned back into their names and go through the same path as the
            // others.
            SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value);
        }

        public override void SendUnknownResponseHeader(string name, string value)
        {
            // Content-Length and Transfer-Encoding are dropped; the listener sets length or
            // chunking itself from what is written and when Close is called.
            if (string.Equals(name, "Content-Length", StringComparison.OrdinalIgnoreCase) || string.Equals(name, "Transfer-Encoding", StringComparison.OrdinalIgnoreCase))
                return;
            // Content-Type goes through the ContentType property; every other header goes into the
            // Headers collection.
            if (string.Equals(name, "Content-Type", StringComparison.OrdinalIgnoreCase))
                m_context.Response.ContentType = value;
            else
                m_context.Response.Headers[name] = value;
        }

        public override void SendResponseFromMemory(byte[] data, int length)
        {
            // HttpListener sends the status and headers with the first write, so SendStatus and
            // the headers have to come before this.
            m_context.Response.OutputStream.Write(data, 0, length);
        }

        public override void FlushResponse(bool finalFlush)
        {
            // finalFlush is not used; the end of the response is left to EndOfRequest.
            m_context.Response.OutputStream.Flush();
        }

        public override void EndOfRequest()
        {
            // Closing sends any buffered output and ends the response; the context cannot be used
            // after this.
            m_context.Response.Close();
        }
    }
}
