// Stand-in for the product feedback service: keeps each feedback posted to it and acknowledges it.
using System.Collections.Generic;
using System.Net;

namespace LocalServers
{
    /// <summary>
    /// Answers a POST of a JSON feedback with {"received":n}, n counting the feedbacks kept so far.
    /// </summary>
    public class FeedbackServer : LocalHttpServer
    {
        /// <summary>
        /// The bodies of the feedbacks received, in order.
        /// </summary>
        public List<string> Feedbacks { get; } = new List<string>();

        protected override string Handle(HttpListenerRequest request, string body, out int status, out string contentType)
        {
            contentType = "application/json";
            if (request.HttpMethod != "POST" || string.IsNullOrEmpty(body))
            {
                status = 400;
                return "{\"error\":\"a feedback is posted as JSON\"}";
            }

            status = 200;
            Feedbacks.Add(body);
            return "{\"received\":" + Feedbacks.Count + "}";
        }
    }
}
