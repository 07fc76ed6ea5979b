// Stand-in for the entitlement gateway web service on 127.0.0.1: it answers each request, unsigned, since no gateway key can be had.
using System.Net;
using System.Xml;
using LocalServers;

namespace LicensingServers
{
    /// <summary>
    /// Answers each gateway request with a success answer to the request it names
    /// (an EnablementRequest gets an EnablementResponse); the answer carries no signature.
    /// </summary>
    public sealed class GatewayServer : LocalHttpServer
    {
        /// <summary>
        /// The body of the last request received.
        /// </summary>
        public string LastRequest { get; private set; }

        protected override string Handle(HttpListenerRequest request, string body, out int status, out string contentType)
        {
            LastRequest = body;
            status = 200;
            contentType = "text/xml";
            XmlDocument document = new XmlDocument();
            document.LoadXml(body);
            string name = "Generic";
            foreach (XmlNode child in document.DocumentElement.ChildNodes)
            {
                if (child is XmlElement)
                {
                    name = child.LocalName.Replace("Request", "");
                    break;
                }
            }
            return string.Format(
                "<GatewayResponse xmlns=\"{0}\"><ResponseContent><ErrorInfo ErrorCode=\"0\" SupplementalErrorCode=\"0\" Message=\"\"/>" +
                "<{1}Response Id=\"{1}ResponseContents\"/></ResponseContent></GatewayResponse>",
                document.DocumentElement.NamespaceURI, name);
        }
    }
}
