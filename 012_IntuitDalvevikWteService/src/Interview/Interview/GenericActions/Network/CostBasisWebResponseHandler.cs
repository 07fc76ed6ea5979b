using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Map.Net;
using Intuit.Dalvevik.Wte.Service.Outline;
using System.Text;

namespace Intuit.Dalvevik.Wte.Service.Interview.Interview.GenericActions.Network
{
    /// <summary>
    /// Handler to process request to send web service request directly to the endpoint.
    /// This was added to move cost basis call into wte-service only.
    /// </summary>
    public class CostBasisWebResponseHandler : IWebResponseHandler
    {
        /// <summary>
        /// Used as both the registration name and the trace label.
        /// </summary>
        const string kServiceName = "CostBasis";
              
        public string Name
        {
            get { return kServiceName; }
        }

        /// <summary>
        /// Traces the request, posts it as UTF-8, then traces the response. Returns null when no
        /// IWebResponse is registered.
        /// </summary>
        public string SendRequest(Endpoint endPoint, string request)
        {
            IEasyStepDebugTrace debugTrace = Ioc.Resolve<IEasyStepDebugTrace>();

            string logName = kServiceName;
            //Log COA token in webtrace
            if (endPoint.BasicHttpBinding.CustomHeadersList.Count > 0)
            {
                // With custom headers, the first one goes into the outgoing trace label on its own
                // line.
                logName = $"{kServiceName}: \r\n{endPoint.BasicHttpBinding.CustomHeadersList[0]}\r\n";
            }
            debugTrace.PostWebTransaction(logName, false, WebDataSource.Other, request, WebDataType.Json);

            IWebResponse webResponse = Ioc.TryResolve<IWebResponse>();
            // The request has already been traced by this point, even when no response service
            // exists and nothing is sent.
            if (webResponse == null )
                return null;
            string responseText = webResponse.GetPostResponse(endPoint, request, Encoding.UTF8);
            // The response trace always uses the plain service name, without the header.
            debugTrace.PostWebTransaction(kServiceName, true, WebDataSource.Other, responseText, WebDataType.Json);

            return responseText;
        }
    }
}
