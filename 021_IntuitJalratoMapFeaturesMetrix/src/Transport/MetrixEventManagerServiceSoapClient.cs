/*
 * Subclasses the SOAP service client so that every request it issues runs under a fixed 100-second
 * limit.
 */
namespace Intuit.Jalrato.Map.Features.Metrix.Transport
{
    using System;
    using System.Net;
    using System.Web.Services.Protocols;

    internal class MetrixEventManagerServiceSoapClient : MetrixEventManagerService
    {
        #region Fields

        private const int sTimeoutInMilliseconds = 100000;

        #endregion

        #region Constructors

        public MetrixEventManagerServiceSoapClient(string url, SoapProtocolVersion soapVersion)
        {
            SoapVersion = soapVersion;
            Url = url;
        }

        #endregion

        protected override WebRequest GetWebRequest(Uri uri)
        {
            HttpWebRequest request = (HttpWebRequest)base.GetWebRequest(uri);
            // Timeout bounds the wait for the response, and ReadWriteTimeout bounds each stream
            // read or write; 100000 ms is 100 seconds for both.
            request.Timeout = sTimeoutInMilliseconds;
            request.ReadWriteTimeout = sTimeoutInMilliseconds;
            return request;
        }
    }
}
