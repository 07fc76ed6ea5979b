// Stand-in for the server that receives support reports: takes each HTTP POST on 127.0.0.1 and keeps its body.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace ReportReceiver
{
    public class ReportReceiver : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        /// <summary>Address to post to, e.g. http://127.0.0.1:40123/reports/.</summary>
        public string Url { get; }

        /// <summary>Bodies of the posts received, in order.</summary>
        public List<byte[]> Reports { get; } = new List<byte[]>();

        public ReportReceiver()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint) probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/reports/";
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                var body = new MemoryStream();
                context.Request.InputStream.CopyTo(body);
                bool post = context.Request.HttpMethod == "POST";
                if (post)
                    lock (Reports) Reports.Add(body.ToArray());
                context.Response.StatusCode = post ? 200 : 405;
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
