/*
 * Creates the concrete HttpClient, passing the user agent string to its constructor.
 */
using System;

namespace Intuit.Jalrato.Esd.Core.Specific.Net
{
    public class HttpClientFactory : IHttpClientFactory
    {
        public HttpClientBase CreateHttpClient(String userAgent)
        {
            return new HttpClient(userAgent);
        }
    }
}
