/*
 * Extends WebClient so that each HTTP request it builds gets a timeout you can set through the
 * write-only Timeout property.
 */
using System;
using System.Net;

namespace Intuit.Dalvevik.Map.Net {
    public class WebClientWithTimeout : WebClient {
        private int timeout = WebResponse.DefaultTimeout;

        public int Timeout {
            set { timeout = value; }
        }

        protected override WebRequest GetWebRequest(Uri address) {
            WebRequest request = base.GetWebRequest(address);
            // This is an exact type match, so only a plain HttpWebRequest gets the timeout; other
            // request types keep their own setting.
            if (request.GetType() == typeof(HttpWebRequest)) {
                ((HttpWebRequest)request).Timeout = timeout;
            }
            return request;
        }
    }
}
