/*
 * Recognizes a proxy 407 response inside a WebException. It records the realm from the
 * Proxy-Authenticate header and the proxy URI that serves the requested address, so a caller can
 * prompt for proxy credentials.
 */
using System;
using System.Net;

namespace Intuit.Dalvevik.Map.Net
{
    [System.ComponentModel.Localizable(false)]
    public class ProxyAuthentication
    {
        public ProxyAuthentication()
        {
            Realm = "";
            Uri = "";
        }

        public string Realm { get; set; }
        public string Uri { get; set; }

        /// <summary>
        /// Returns true only for a protocol error whose status is ProxyAuthenticationRequired.
        /// Realm may then be null if the header is absent or unparseable, and Uri keeps its
        /// previous value when no proxy is given.
        /// </summary>
        public bool IsAuthenticationRequired(WebException we, IWebProxy proxy, string address)
        {
            if (we.Response != null) 
            {
                HttpWebResponse response = we.Response as HttpWebResponse;
                if ((we.Status == WebExceptionStatus.ProtocolError) && (response.StatusCode == HttpStatusCode.ProxyAuthenticationRequired))
                {
                    Realm = ExtractProxyAuthenticationRealm(we);
                    if (proxy != null)
                    {
                        Uri = proxy.GetProxy(new System.Uri(address)).ToString();
                    }
                    return true;
                }
            }
            return false;
        }

        static string ExtractProxyAuthenticationRealm(System.Net.WebException webException)
        {
            try
            {
                HttpWebResponse response = (HttpWebResponse)webException.Response;
                string proxyAuthenticate = response.Headers["Proxy-Authenticate"];
                if (String.IsNullOrEmpty(proxyAuthenticate))
                {
                    return null;
                }
                return ExtractProxyAuthenticationRealm(proxyAuthenticate);
            }
            catch (Exception)
            {
                return null;
            }
        }
        
        internal static string ExtractProxyAuthenticationRealm(string proxyAuthenticateHeader)
        {
            try
            {
                // Adding one skips the opening quote, so the value must be quoted. Example: for
                // Basic realm="Proxy" the match is at 6, startIndex is 13, the closing quote is at
                // 18 and the result is Proxy. A missing closing quote gives a negative length,
                // which throws and returns null.
                int startIndex = proxyAuthenticateHeader.ToLower().IndexOf("realm=") + "realm=".Length + 1;
                int leftIndexOfRightQuote = proxyAuthenticateHeader.ToLower().IndexOf("\"", startIndex);
                return proxyAuthenticateHeader.Substring(startIndex, leftIndexOfRightQuote - startIndex);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
