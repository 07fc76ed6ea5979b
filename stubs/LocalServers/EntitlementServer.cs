// Stand-in for the product's OAuth2 client server and the store's entitled-products/activations service: nothing is entitled until a test grants it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace LocalServers
{
    /// <summary>
    /// /activate hands out client credentials, /token trades them (HTTP Basic) for a bearer token, and
    /// /entitledproducts and /activations answer only a known bearer token, with what Entitle granted;
    /// /orders/{id} answers what an online order entitles (nothing, unless PayOrder recorded it).
    /// </summary>
    public class EntitlementServer : LocalHttpServer
    {
        private readonly string mClientId = Guid.NewGuid().ToString("N");
        private readonly string mClientSecret = Guid.NewGuid().ToString("N");
        private readonly HashSet<string> mTokens = new HashSet<string>();
        private readonly Dictionary<string, string> mEditions = new Dictionary<string, string>();
        private readonly Dictionary<string, string[]> mOrders = new Dictionary<string, string[]>();
        private readonly Dictionary<string, string> mPaidLines = new Dictionary<string, string>();

        /// <summary>
        /// Records a paid edition for a credential (a machine id); only a test calls this.
        /// </summary>
        public void Entitle(string credential, string edition)
        {
            lock (this)
                mEditions[credential] = edition;
        }

        /// <summary>
        /// Records an order the store took, with its billing address line, city, state and postal code; only a test calls this.
        /// </summary>
        public void AddOrder(string orderId, string addressLine, string city, string state, string postalCode)
        {
            lock (this)
                mOrders[orderId] = new[] { addressLine, city, state, postalCode };
        }

        /// <summary>
        /// Records that an online order was paid for a product type (e.g. "Upgrade") with one attribute
        /// (e.g. upgrade=Premier); only a test calls this. Every other order comes back with nothing entitled.
        /// </summary>
        public void PayOrder(string orderId, string productType, string attribute, string value)
        {
            lock (this)
                mPaidLines[orderId] = "{\"type\":\"" + productType + "\",\"attributes\":{\"" + attribute + "\":\"" + value + "\"}}";
        }

        public string LastQuery { get; private set; }

        protected override string Handle(HttpListenerRequest request, string body, out int status, out string contentType)
        {
            contentType = "application/json";
            status = 200;
            string path = request.Url.AbsolutePath.TrimEnd('/');
            string authorization = request.Headers["Authorization"] ?? "";
            if (path.EndsWith("/activate") && request.HttpMethod == "POST")
                return "{\"client_id\":\"" + mClientId + "\",\"client_secret\":\"" + mClientSecret + "\"}";
            if (path.EndsWith("/token") && request.HttpMethod == "POST")
            {
                string expected = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(mClientId + ":" + mClientSecret));
                if (authorization.Trim() != expected || !body.Contains("grant_type=client_credentials"))
                {
                    status = 401;
                    return "{\"error\":\"invalid_client\"}";
                }
                string token = Guid.NewGuid().ToString("N");
                mTokens.Add(token);
                return "{\"access_token\":\"" + token + "\",\"token_type\":\"bearer\",\"expires_in\":3600}";
            }
            string[] segments = path.Split('/');
            if (segments.Length > 1 && segments[segments.Length - 2] == "orders" && request.HttpMethod == "POST")
            {
                // The order verification orchestration: what an online order entitles.
                string order = segments[segments.Length - 1];
                string line;
                mPaidLines.TryGetValue(order, out line);
                return "{\"type\":\"purchase\",\"orderID\":\"" + order + "\",\"entitledItems\":[" + (line ?? "") + "]}";
            }
            if (!authorization.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) || !mTokens.Contains(authorization.Substring(7).Trim()))
            {
                status = 401;
                return "{\"error\":\"unauthorized\"}";
            }
            LastQuery = request.Url.Query;
            if (path.EndsWith("/orderlookup"))
                return LookUpOrder(body, out status, out contentType);
            string credential = request.QueryString["alternateEntitlementCredential"] ?? "";
            string edition;
            bool paid = mEditions.TryGetValue(credential, out edition);
            if (path.EndsWith("/entitledproducts"))
                return paid ? "{\"entitledProducts\":[{\"entitledProductId\":\"" + credential + "\",\"features\":[{\"name\":\"edition\",\"featureCode\":\"" + edition + "\"}]}]}"
                            : "{\"entitledProducts\":[]}";
            if (path.EndsWith("/activations"))
                return paid ? "{\"productActivations\":[{\"activationId\":\"" + credential + "\",\"entitledProductId\":\"" + credential + "\"}]}"
                            : "{\"productActivations\":[]}";
            status = 404;
            return "";
        }

        // Answers a GetSalesOrder document with the order's ShowSalesOrder, or 404 for an order it never took.
        private string LookUpOrder(string body, out int status, out string contentType)
        {
            contentType = "text/xml";
            XNamespace oa = "http://www.openapplications.org/oagis";
            string id = XDocument.Parse(body).Descendants(oa + "Id").Select(e => e.Value.Trim()).FirstOrDefault() ?? "";
            string[] address;
            if (!mOrders.TryGetValue(id, out address))
            {
                status = 404;
                return "";
            }
            status = 200;
            return new XElement(oa + "ShowSalesOrder", new XElement(oa + "DataArea", new XElement(oa + "SalesOrder", new XElement(oa + "Header",
                new XElement(oa + "Parties", new XElement(oa + "CustomerParty", new XElement(oa + "Addresses", new XElement(oa + "PrimaryAddress",
                    new XElement(oa + "AddressLine", address[0]), new XElement(oa + "City", address[1]),
                    new XElement(oa + "StateOrProvince", address[2]), new XElement(oa + "PostalCode", address[3]))))))))).ToString();
        }
    }
}
