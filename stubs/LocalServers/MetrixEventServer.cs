// Stand-in for the metrics event manager SOAP service (addEvents): keeps the event sets it was sent.
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace LocalServers
{
    /// <summary>
    /// Keeps each addEvents event set whose payload parses as XML once a leading byte-order mark is
    /// trimmed, and answers code 0 with a rising transaction id, or code 2 with the last parse
    /// error.
    /// </summary>
    public class MetrixEventServer : LocalHttpServer
    {
        private static readonly XNamespace sService = "http://eventmanager.example/metrix/eventmanager/";
        private int mNextTransactionId = 1;

        /// <summary>
        /// The event sets received: the application configuration id and the event payload XML.
        /// </summary>
        public List<KeyValuePair<int, string>> EventSets { get; } = new List<KeyValuePair<int, string>>();

        protected override string Handle(HttpListenerRequest request, string body, out int status, out string contentType)
        {
            status = 200;
            contentType = request.ContentType;
            XElement envelope = XDocument.Parse(body).Root;
            XNamespace soap = envelope.Name.Namespace;
            XElement addEvents = envelope.Descendants(sService + "addEvents").Single();
            int code = 0;
            string message = "OK";
            foreach (XElement set in addEvents.Elements("arg0"))
            {
                string payload = (string)set.Element("eventPayload");
                try
                {
                    XDocument.Parse(payload.TrimStart((char)0xFEFF));
                    EventSets.Add(new KeyValuePair<int, string>((int)set.Element("appConfigurationID"), payload));
                }
                catch (System.Xml.XmlException exception)
                {
                    code = 2;
                    message = "Unreadable event payload: " + exception.Message;
                }
            }
            XElement response = new XElement(sService + "addEventsResponse",
                new XElement("responseCode", code), new XElement("responseMessage", message));
            if (code == 0)
                response.Add(new XElement("transactionId", mNextTransactionId++));
            return new XDocument(new XElement(soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", soap.NamespaceName),
                new XElement(soap + "Body", response))).ToString();
        }
    }
}
