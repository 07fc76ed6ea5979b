/*
 * Creates the concrete HttpClient for IHttpClientFactory callers, passing the user agent through.
 */
namespace Intuit.Jalrato.Map.Core.Net
{
    internal class HttpClientFactory : IHttpClientFactory
    {
        public HttpClientBase CreateHttpClient(string userAgent)
        {
            return new HttpClient(userAgent);
        }
    }
}
