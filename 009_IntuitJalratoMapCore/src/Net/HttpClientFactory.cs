/*
 * Creates an HttpClient for the given user agent behind IHttpClientFactory, so callers depend only
 * on HttpClientBase.
 */
using System.Diagnostics.CodeAnalysis;

namespace Intuit.Jalrato.Map.Core.Net
{
    public class HttpClientFactory : IHttpClientFactory
    {
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public HttpClientBase CreateHttpClient(string userAgent)
        {
            return new HttpClient(userAgent);
        }
    }
}
