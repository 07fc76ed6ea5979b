// Stand-in for the server that receives support reports: takes each HTTP POST on 127.0.0.1 and keeps its body.
using System.Collections.Generic;
using System.Net;
using LocalServers;

namespace ReportReceiver
{
    public class ReportReceiver : LocalHttpServer
    {
        /// <summary>Address to post to, e.g. http://127.0.0.1:40123/reports/.</summary>
        public string Url { get { return BaseUrl + "reports/"; } }

        /// <summary>Bodies of the posts received, in order.</summary>
        public List<byte[]> Reports { get; } = new List<byte[]>();

        protected override byte[] Handle(HttpListenerRequest request, byte[] body, out int status, out string contentType)
        {
            bool post = request.HttpMethod == "POST";
            if (post)
                lock (Reports) Reports.Add(body);
            status = post ? 200 : 405;
            contentType = "text/plain";
            return new byte[0];
        }
    }
}
