/*
 * Carries the outcome of a web call, including proxy authentication state. ProxyData starts as an
 * empty ProxyAuthentication, so callers can fill its Realm and Uri without a null check.
 */
using System.Web;
using System.Net;

namespace Intuit.Dalvevik.Map.Net
{
    public class WebResult
    {
        public WebResult()
        {
            Response = null;
            HasAuthError = false;
            ProxyData = new ProxyAuthentication();
            FileResult = null;
        }

        public string Response { get; set; }
        public HttpStatusCode Status { get; set; }
        public bool Success { get; set; }
        public int? FileResult { get; set; }
        public bool HasAuthError { get; set; }
        public ProxyAuthentication ProxyData { get; set; }
    }
}
