// Local stand-in for the crash-report back ends: logs upload, report index and the simple feedback loop, on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ReportServices
{
    /// <summary>
    /// Takes what the reporter sends and keeps it for the caller to look at:
    /// POST /logs?errorCode=N (base64 zip; answers the address of the stored logs),
    /// GET /logs/ID (the stored base64 zip), POST /reports (JSON report facts),
    /// POST /feedback?... (zipped report, with its query string).
    /// </summary>
    public sealed class LocalReportServices : IDisposable
    {
        private readonly HttpListener mListener = new HttpListener();
        private readonly Thread mThread;
        private readonly List<string> mLogs = new List<string>();
        private readonly List<string> mReports = new List<string>();
        private readonly List<KeyValuePair<string, byte[]>> mFeedback = new List<KeyValuePair<string, byte[]>>();

        public LocalReportServices()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUri = "http://127.0.0.1:" + port + "/";
            mListener.Prefixes.Add(BaseUri);
            mListener.Start();
            mThread = new Thread(Serve) { IsBackground = true };
            mThread.Start();
        }

        public string BaseUri { get; private set; }

        public string LogsUploadUri { get { return BaseUri + "logs"; } }

        public string ReportIndexUri { get { return BaseUri + "reports"; } }

        public string FeedbackUri { get { return BaseUri + "feedback"; } }

        /// <summary>
        /// When set, every request is answered with 500.
        /// </summary>
        public bool Failing { get; set; }

        public IList<string> Logs { get { lock (mLogs) return mLogs.ToArray(); } }

        public IList<string> Reports { get { lock (mReports) return mReports.ToArray(); } }

        public IList<KeyValuePair<string, byte[]>> Feedback { get { lock (mFeedback) return mFeedback.ToArray(); } }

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
                try
                {
                    Handle(context);
                }
                catch (Exception ex)
                {
                    Answer(context.Response, 500, ex.Message);
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            if (Failing)
            {
                Answer(context.Response, 500, "failing");
                return;
            }
            string path = request.Url.AbsolutePath.TrimEnd('/');
            byte[] body;
            using (MemoryStream ms = new MemoryStream())
            {
                request.InputStream.CopyTo(ms);
                body = ms.ToArray();
            }
            if (request.HttpMethod == "POST" && path == "/logs")
            {
                int id;
                lock (mLogs)
                {
                    mLogs.Add(Encoding.UTF8.GetString(body));
                    id = mLogs.Count - 1;
                }
                Answer(context.Response, 200, BaseUri + "logs/" + id);
            }
            else if (request.HttpMethod == "GET" && path.StartsWith("/logs/"))
            {
                int id;
                string[] logs = (string[])Logs;
                if (int.TryParse(path.Substring("/logs/".Length), out id) && id < logs.Length)
                {
                    Answer(context.Response, 200, logs[id]);
                }
                else
                {
                    Answer(context.Response, 404, "no such logs");
                }
            }
            else if (request.HttpMethod == "POST" && path == "/reports")
            {
                lock (mReports)
                {
                    mReports.Add(Encoding.UTF8.GetString(body));
                }
                Answer(context.Response, 201, "created");
            }
            else if (request.HttpMethod == "POST" && path == "/feedback")
            {
                lock (mFeedback)
                {
                    mFeedback.Add(new KeyValuePair<string, byte[]>(request.Url.Query, body));
                }
                Answer(context.Response, 200, "received");
            }
            else
            {
                Answer(context.Response, 404, "not found");
            }
        }

        private static void Answer(HttpListenerResponse response, int status, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            response.StatusCode = status;
            response.ContentType = "text/plain";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.OutputStream.Close();
        }

        public void Dispose()
        {
            mListener.Close();
        }
    }
}
