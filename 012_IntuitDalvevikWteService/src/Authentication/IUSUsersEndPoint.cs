/*
 * Reads and writes a user's encrypted offering attributes over HTTP with JSON bodies. Both public
 * calls look up an endpoint in the product URL configuration by key. They set JSON content
 * headers, the caller's bearer token, a fixed offering id and a fresh GUID transaction id, then
 * send through the IWebResponse service resolved from the Map IoC container.
 * GetEncryptedAttributes fills a query string into the configured address and deserializes the
 * reply. PutEncryptedAttributes serializes an EncryptAttribute and posts it. Failures are logged,
 * not thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Intuit.Dalvevik.Map;
using Newtonsoft.Json;
using System.Web.Script.Serialization;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.LoggerWindows;
using Intuit.Dalvevik.Map.Net;

namespace Intuit.Dalvevik.Wte.Service.Authentication
{
    public static class IUSUsersEndPoint
    {
        /// <summary>
        /// These are keys into the product URL configuration, not addresses; the URL, binding and
        /// header lists come from that configuration entry.
        /// </summary>
        private const string GET_IUS_ENCRYPTED_ATTRIBUTES_ENDPOINT = "Endpoint.GetIUSEncryptedAttributes";
        private const string PUT_IUS_ENCRYPTED_ATTRIBUTES_ENDPOINT = "Endpoint.PutIUSEncryptedAttributes";

        /// <summary>
        /// Get endpoint for IUS
        /// </summary>
        /// <param name="configString">string configured in config</param>
        /// <returns>endpoint</returns>
        private static Dalvevik.Map.Net.Endpoint GetIUSEndpointFromConfig(string configString)
        {
            Logger.Instance().Info("IUSUsersEndPoint::GetIUSEndpointFromConfig - Get IUSEncryptedAttributes endpoint");
            Dalvevik.Map.Net.Endpoint endpoint = EndpointBuilder.EndpointFromConfig(ConfigConst.ProductUrlConfiguration, configString);
            // A missing key yields null here; GetEncryptedAttributes then returns an empty
            // EncryptAttribute and PutEncryptedAttributes returns false.
            if (endpoint == null)
            {
                Logger.Instance().Error("IUSUsersEndPoint::GetIUSEndpointFromConfig - Could not find IUSEncryptedAttributes endpoint in UrlConfig ");
            }
            return endpoint;
        }

        /// <summary>
        /// Get encrypted attributes
        /// </summary>
        /// <param name="bearerAuthToken">bearer auth token</param>
        /// <returns>EncryptAttribute</returns>
        public static EncryptAttribute GetEncryptedAttributes(string bearerAuthToken, Dictionary<string, string> parameters)
        {
            // Default result, returned unchanged when the endpoint is missing, the reply is empty
            // or anything throws, so on those paths callers get an object whose OfferingAttribute
            // is null.
            EncryptAttribute encryptAttribute = new EncryptAttribute();
            try
            {
                Logger.Instance().Info("IUSUsersEndPoint::GetEncryptedAttributes - Get encrypted attributes");

                Dalvevik.Map.Net.Endpoint endpoint = GetIUSEndpointFromConfig(GET_IUS_ENCRYPTED_ATTRIBUTES_ENDPOINT);
                if (endpoint == null)
                {
                    return encryptAttribute;
                }

                StringBuilder parameterBuilder = new StringBuilder();
                // Null or empty parameters leave the query text empty; otherwise pairs are joined
                // in dictionary enumeration order, with keys and values as given.
                if (parameters != null && parameters.Any())
                {
                    List<string> parameterList = new List<string>();
                    foreach (var parameter in parameters)
                    {
                        parameterList.Add(parameter.Key + '=' + parameter.Value);
                    }

                    parameterBuilder.Append(string.Join("&", parameterList.ToArray()));
                }

                // The configured address serves as a format string: with parameters
                // {"a":"1","b":"2"} and an address ending in "?{0}", the result ends in
                // "?a=1&b=2".
                endpoint.Address = string.Format(endpoint.Address, parameterBuilder.ToString());
                endpoint.BasicHttpBinding.Headers = new Dalvevik.Map.Net.BasicHttpBindingTypeHeaders
                {
                    ContentType = "application/json",
                    Accept = "application/json"
                };
                // No scheme is added here, so bearerAuthToken must already hold the full header
                // value, such as the "Bearer ..." text.
                endpoint.BasicHttpBinding.CustomHeadersList.Add("Authorization:" + bearerAuthToken);
                endpoint.BasicHttpBinding.CustomHeadersList.Add("intuit_offeringid:Intuit.platform.turbotaxwindows");
                // A new GUID per call gives each request its own transaction id.
                endpoint.BasicHttpBinding.CustomHeadersList.Add("intuit_tid:" + System.Guid.NewGuid().ToString());

                string response = Map.Factory.Ioc.Resolve<IWebResponse>().GetResponse(endpoint, false, "");
                // A null or empty reply skips deserialization and returns the default object.
                if (!string.IsNullOrEmpty(response))
                {
                    encryptAttribute = JsonConvert.DeserializeObject<EncryptAttribute>(response);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Error("IUSUsersEndPoint::GetEncryptedAttributes - Error on get encrypted attributes", ex);
            }
            return encryptAttribute;
        }

        /// <summary>
        /// update encrypted attributes
        /// </summary>
        /// <param name="bearerAuthToken">bearer auth token</param>
        /// <param name="body">EncryptAttribute</param>
        /// <returns>result</returns>
        public static bool PutEncryptedAttributes(string bearerAuthToken, EncryptAttribute body)
        {
            // Starts true, and only the early exits and the catch set it to false; the post's
            // return value is not inspected, so a call that completes counts as success.
            bool result = true;
            try
            {
                Logger.Instance().Info("IUSUsersEndPoint::PutEncryptedAttributes - Save encrypted attributes");

                // A null body is rejected before any configuration lookup or network work.
                if (body == null)
                {
                    return false;
                }

                Dalvevik.Map.Net.Endpoint endpoint = GetIUSEndpointFromConfig(PUT_IUS_ENCRYPTED_ATTRIBUTES_ENDPOINT);
                if (endpoint == null)
                {
                    return false;
                }

                // Serializes to the shape
                // {"offeringAttribute":[{"name":...,"value":[...],"namespace":...}]} via the
                // JsonProperty names on the model classes.
                string bodyString = JsonConvert.SerializeObject(body);
                if (string.IsNullOrEmpty(bodyString))
                {
                    return false;
                }

                endpoint.BasicHttpBinding.Headers = new Dalvevik.Map.Net.BasicHttpBindingTypeHeaders
                {
                    ContentType = "application/json",
                    Accept = "application/json"
                };
                endpoint.BasicHttpBinding.CustomHeadersList.Add("Authorization:" + bearerAuthToken);
                endpoint.BasicHttpBinding.CustomHeadersList.Add("intuit_offeringid:Intuit.platform.turbotaxwindows");
                endpoint.BasicHttpBinding.CustomHeadersList.Add("intuit_tid:" + System.Guid.NewGuid().ToString());

                // The body text is sent encoded as ASCII.
                Map.Factory.Ioc.Resolve<IWebResponse>().GetPostResponse(endpoint, bodyString, Encoding.ASCII);
            }
            catch (Exception ex)
            {
                result = false;
                Logger.Instance().Error("IUSUsersEndPoint::PutEncryptedAttributes - Error on save encrypted attributes", ex);
            }

            return result;
        }
    }
}
