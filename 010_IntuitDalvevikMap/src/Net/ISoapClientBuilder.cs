/*
 * Builds a SoapHttpClientProtocol from System.Web.Services for a given Endpoint.
 */
using System.Web.Services.Protocols;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Logging;

namespace Intuit.Dalvevik.Map.Net
{
		public interface ISoapClientBuilder
		{
				SoapHttpClientProtocol GetSoapClient(Endpoint endpoint);
		}
}
