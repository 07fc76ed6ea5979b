// Stand-in for the store's refund-transfer orchestration service: carts, orders placed on them and their cancellation, for callers with the configured API key.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;

namespace LocalServers
{
    /// <summary>
    /// POST /rt/cart opens a cart for a guest account; POST /rt/cart/{cartId}/order places its order;
    /// POST /rt/order/{orderNumber}/cancel cancels an order. Every call needs the API key in its Authorization header.
    /// </summary>
    public class RefundTransferServer : LocalHttpServer
    {
        private readonly string myApiKey;
        private readonly Dictionary<string, string> myCarts = new Dictionary<string, string>();
        private readonly Dictionary<string, string> myOrders = new Dictionary<string, string>();

        public RefundTransferServer(string apiKey)
        {
            myApiKey = apiKey;
        }

        /// <summary>
        /// The orders placed and not cancelled.
        /// </summary>
        public ICollection<string> Orders
        {
            get { lock (this) return new List<string>(myOrders.Keys); }
        }

        public string LastBody { get; private set; }

        protected override string Handle(HttpListenerRequest request, string body, out int status, out string contentType)
        {
            contentType = "application/json";
            string authorization = request.Headers["Authorization"] ?? "";
            if (request.HttpMethod != "POST" || !authorization.Contains("intuit_apikey = " + myApiKey + ","))
            {
                status = 401;
                return "";
            }
            LastBody = body;
            string path = request.Url.AbsolutePath.TrimEnd('/');
            Match match;
            status = 200;
            if (path.EndsWith("/rt/cart"))
            {
                string cart = Guid.NewGuid().ToString("N");
                string account = Guid.NewGuid().ToString("N");
                myCarts[cart] = account;
                return "{\"CartId\":\"" + cart + "\",\"accountId\":\"" + account + "\"}";
            }
            if ((match = Regex.Match(path, "/rt/cart/([^/]+)/order$")).Success && myCarts.ContainsKey(match.Groups[1].Value))
            {
                string account = myCarts[match.Groups[1].Value];
                myCarts.Remove(match.Groups[1].Value);
                string order = "RT" + (myOrders.Count + 1001);
                myOrders[order] = account;
                return "{\"orderNumber\":\"" + order + "\",\"accountId\":\"" + account + "\"}";
            }
            if ((match = Regex.Match(path, "/rt/order/([^/]+)/cancel$")).Success && myOrders.ContainsKey(match.Groups[1].Value)
                && body.Contains("\"customerCommerceIdentifier\":\"" + myOrders[match.Groups[1].Value] + "\""))
            {
                myOrders.Remove(match.Groups[1].Value);
                return "{\"status\":\"CANCELLED\"}";
            }
            status = 404;
            return "";
        }
    }
}
