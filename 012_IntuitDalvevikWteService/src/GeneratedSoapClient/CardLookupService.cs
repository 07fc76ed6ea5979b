/*
 * Calls the card lookup SOAP service either synchronously or asynchronously and returns its
 * response code, message and XML. Process blocks on Invoke and casts the first result.
 * ProcessAsync starts InvokeAsync and, when the call ends, wraps the outcome in
 * ProcessCompletedEventArgs for the ProcessCompleted event, whose Result rethrows any failure
 * before reading.
 */
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;

namespace GeneratedSoapClient
{
    /// <summary>
    /// SOAP client of the card lookup service: one Process call carrying a CardLookupRequest element.
    /// </summary>
    [WebServiceBinding(Name = "CardLookupServiceSoap", Namespace = CardLookupService.ServiceNamespace)]
    public class CardLookupService : SoapHttpClientProtocol
    {
        /// <summary>
        /// This string is the XML namespace of requests, responses and the response type, and it is
        /// the prefix of the SOAP action, which becomes this string followed directly by "Process".
        /// </summary>
        public const string ServiceNamespace = "urn:CardLookupService";

        public event ProcessCompletedEventHandler ProcessCompleted;

        [SoapDocumentMethod(ServiceNamespace + "Process", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace, Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public CardLookupResponse Process(XmlElement request)
        {
            object[] results = Invoke("Process", new object[] { request });
            return (CardLookupResponse)results[0];
        }

        public void ProcessAsync(XmlElement request)
        {
            // The callback gets the framework's completion arguments; the event is raised only if
            // something subscribed, and otherwise the result is dropped.
            InvokeAsync("Process", new object[] { request }, state =>
            {
                InvokeCompletedEventArgs args = (InvokeCompletedEventArgs)state;
                ProcessCompleted?.Invoke(this, new ProcessCompletedEventArgs(args.Results, args.Error, args.Cancelled, args.UserState));
            }, null);
        }
    }

    [XmlType(Namespace = CardLookupService.ServiceNamespace)]
    public class CardLookupResponse
    {
        public string ResponseCode { get; set; }
        public string ResponseMessage { get; set; }
        public XmlElement ResponseXml { get; set; }
    }

    public class ProcessCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal ProcessCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public CardLookupResponse Result
        {
            get
            {
                // Throws when the call failed or was cancelled, so Result never hands back an
                // absent response as if it were valid.
                RaiseExceptionIfNecessary();
                return (CardLookupResponse)results[0];
            }
        }
    }
}
