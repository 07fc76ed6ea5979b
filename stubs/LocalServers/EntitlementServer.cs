// Stand-in for the product's OAuth2 client server and the store's entitled-products/activations service: nothing is entitled until a test grants it.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace LocalServers
{
    /// <summary>
    /// /activate hands out client credentials, /token trades them (HTTP Basic) for a bearer token, and
    /// /entitledproducts and /activations answer only a known bearer token, with what Entitle granted.
    /// </summary>
    public class EntitlementServer : LocalHttpServer
    {
        private readonly string mClientId = Guid.NewGuid().ToString("N");
        private readonly string mClientSecret = Guid.NewGuid().ToString("N");
        private readonly HashSet<string> mTokens = new HashSet<string>();
        private readonly Dictionary<string, string> mEditions = new Dictionary<string, string>();

        /// <summary>
        /// Records a paid edition for a credential (a machine id); only a test calls this.
        /// </summary>
        public void Entitle(string credential, string edition)
        {
            lock (this)
                mEditions[credential] = edition;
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
            if (!authorization.StartsWith("Bearer ") || !mTokens.Contains(authorization.Substring(7).Trim()))
            {
                status = 401;
                return "{\"error\":\"unauthorized\"}";
            }
            LastQuery = request.Url.Query;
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
    }
}
