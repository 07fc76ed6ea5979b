// Stand-in plumbing: a small HTTP server on 127.0.0.1 that hands each request to a subclass.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace LocalServers
{
    public abstract class LocalHttpServer : IDisposable
    {
        private readonly HttpListener mListener = new HttpListener();
        private readonly Thread mThread;

        protected LocalHttpServer()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = "http://127.0.0.1:" + Port + "/";
            mListener.Prefixes.Add(BaseUrl);
            mListener.Start();
            mThread = new Thread(Serve) { IsBackground = true };
            mThread.Start();
        }

        public int Port { get; private set; }

        /// <summary>
        /// The address to hand to the client, ending with "/".
        /// </summary>
        public string BaseUrl { get; private set; }

        /// <summary>
        /// When set, every request is answered with this HTTP status and no body.
        /// </summary>
        public int? FailWithStatus { get; set; }

        /// <summary>
        /// Answers one request: the status code, the content type and the body.
        /// </summary>
        protected virtual string Handle(HttpListenerRequest request, string body, out int status, out string contentType)
        {
            status = 404;
            contentType = "text/plain";
            return null;
        }

        /// <summary>
        /// Answers one request from its raw body; by default as UTF-8 text through the other Handle.
        /// </summary>
        protected virtual byte[] Handle(HttpListenerRequest request, byte[] body, out int status, out string contentType)
        {
            return Encoding.UTF8.GetBytes(Handle(request, Encoding.UTF8.GetString(body), out status, out contentType) ?? "");
        }

        private void Serve()
        {
            while (mListener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = mListener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            try
            {
                MemoryStream body = new MemoryStream();
                context.Request.InputStream.CopyTo(body);
                int status = 200;
                string contentType = "text/xml";
                byte[] bytes = new byte[0];
                if (FailWithStatus.HasValue)
                    status = FailWithStatus.Value;
                else
                {
                    lock (this)
                        bytes = Handle(context.Request, body.ToArray(), out status, out contentType);
                }
                context.Response.StatusCode = status;
                context.Response.ContentType = contentType;
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception exception)
            {
                Console.Error.WriteLine(exception);
                try { context.Response.Abort(); } catch (Exception) { }
            }
        }

        public void Dispose()
        {
            mListener.Close();
        }
    }
}
