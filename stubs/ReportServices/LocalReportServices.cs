// Local stand-in for the crash-report back ends: logs upload, report index and the simple feedback loop, on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using LocalServers;

namespace ReportServices
{
    /// <summary>
    /// Takes what the reporter sends and keeps it for the caller to look at:
    /// POST /logs?errorCode=N (base64 zip; answers the address of the stored logs),
    /// GET /logs/ID (the stored base64 zip), POST /reports (JSON report facts),
    /// POST /feedback?... (zipped report, with its query string).
    /// </summary>
    public sealed class LocalReportServices : LocalHttpServer
    {
        private readonly List<string> mLogs = new List<string>();
        private readonly List<string> mReports = new List<string>();
        private readonly List<KeyValuePair<string, byte[]>> mFeedback = new List<KeyValuePair<string, byte[]>>();

        public string LogsUploadUri { get { return BaseUrl + "logs"; } }

        public string ReportIndexUri { get { return BaseUrl + "reports"; } }

        public string FeedbackUri { get { return BaseUrl + "feedback"; } }

        public IList<string> Logs { get { lock (mLogs) return mLogs.ToArray(); } }

        public IList<string> Reports { get { lock (mReports) return mReports.ToArray(); } }

        public IList<KeyValuePair<string, byte[]>> Feedback { get { lock (mFeedback) return mFeedback.ToArray(); } }

        protected override byte[] Handle(HttpListenerRequest request, byte[] body, out int status, out string contentType)
        {
            contentType = "text/plain";
            string path = request.Url.AbsolutePath.TrimEnd('/');
            if (request.HttpMethod == "POST" && path == "/logs")
            {
                int id;
                lock (mLogs)
                {
                    mLogs.Add(Encoding.UTF8.GetString(body));
                    id = mLogs.Count - 1;
                }
                return Answer(out status, 200, BaseUrl + "logs/" + id);
            }
            else if (request.HttpMethod == "GET" && path.StartsWith("/logs/"))
            {
                int id;
                string[] logs = (string[])Logs;
                if (int.TryParse(path.Substring("/logs/".Length), out id) && id < logs.Length)
                {
                    return Answer(out status, 200, logs[id]);
                }
                else
                {
                    return Answer(out status, 404, "no such logs");
                }
            }
            else if (request.HttpMethod == "POST" && path == "/reports")
            {
                lock (mReports)
                {
                    mReports.Add(Encoding.UTF8.GetString(body));
                }
                return Answer(out status, 201, "created");
            }
            else if (request.HttpMethod == "POST" && path == "/feedback")
            {
                lock (mFeedback)
                {
                    mFeedback.Add(new KeyValuePair<string, byte[]>(request.Url.Query, body));
                }
                return Answer(out status, 200, "received");
            }
            else
            {
                return Answer(out status, 404, "not found");
            }
        }

        private static byte[] Answer(out int status, int code, string text)
        {
            status = code;
            return Encoding.UTF8.GetBytes(text);
        }
    }
}
