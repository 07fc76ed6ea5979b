// Stand-in for the in-product notification service: answers the notifications published to it, to a client that sends an API key.
using System.Collections.Generic;
using System.Net;

namespace LocalServers
{
    /// <summary>
    /// Answers a POST of the client's profile (JSON) with the JSON array of the notifications published
    /// so far; a request without an "intuit_apikey=" authorization gets 401.
    /// </summary>
    public class NotificationServer : LocalHttpServer
    {
        private readonly List<string> mNotifications = new List<string>();

        /// <summary>
        /// The profiles the clients sent, in order.
        /// </summary>
        public List<string> Requests { get; } = new List<string>();

        /// <summary>
        /// Publishes a notification, given as a JSON object.
        /// </summary>
        public void Publish(string notificationJson)
        {
            lock (this)
                mNotifications.Add(notificationJson);
        }

        protected override string Handle(HttpListenerRequest request, string body, out int status, out string contentType)
        {
            contentType = "application/json";
            string authorization = request.Headers["Authorization"] ?? string.Empty;
            if (request.HttpMethod != "POST" || !authorization.Contains("intuit_apikey="))
            {
                status = 401;
                return "{\"error\":\"unauthorized\"}";
            }

            status = 200;
            Requests.Add(body);
            return "[" + string.Join(",", mNotifications) + "]";
        }
    }
}
