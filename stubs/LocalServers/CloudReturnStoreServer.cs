// Stand-in for the cloud tax-return store (list, get, put and delete of returns as XML messages): the returns are kept in memory, one version per save.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Xml;
using System.Xml.Linq;

namespace LocalServers
{
    /// <summary>
    /// Answers the store's POSTed requests by their root element: a put stores the document under
    /// its key (a new key when it has none) with a new version, a list gives every return's
    /// information, a get one return with its document, a delete removes it.
    /// </summary>
    public class CloudReturnStoreServer : LocalHttpServer
    {
        private static readonly XNamespace Ns = "http://cfp.intuit.com/service/taxreturn";
        private readonly Dictionary<string, XElement> mInfos = new Dictionary<string, XElement>();
        private readonly Dictionary<string, string> mDocuments = new Dictionary<string, string>();

        /// <summary>The authorization headers the requests carried.</summary>
        public readonly List<string> Authorizations = new List<string>();

        protected override string Handle(HttpListenerRequest request, string body, out int status, out string contentType)
        {
            contentType = "text/xml";
            status = 200;
            XElement message = XElement.Parse(body);
            lock (mInfos)
            {
                Authorizations.Add(request.Headers["Authorization"]);
                switch (message.Name.LocalName)
                {
                    case "PutReturnRequest":
                        return Put(message);
                    case "ListReturnsRequest":
                        return Reply("ListReturnsResponse", mInfos.Values.Select(i => new XElement(i)));
                    case "GetReturnRequest":
                        string key = (string)message.Element("taxDocumentId");
                        if (!mInfos.ContainsKey(key))
                            return Error(1002);
                        return Reply("GetReturnResponse", new XElement(mInfos[key]), new XElement("document", mDocuments[key]));
                    case "DeleteReturnRequest":
                        string deleted = (string)message.Element("taxDocumentId");
                        if (!mInfos.Remove(deleted))
                            return Error(1002);
                        mDocuments.Remove(deleted);
                        return Reply("DeleteReturnResponse");
                    default:
                        return Error(1015);
                }
            }
        }

        private string Put(XElement message)
        {
            XElement info = new XElement(message.Element("documentInformation"));
            string key = (string)info.Element("key");
            if (string.IsNullOrEmpty(key))
                key = Guid.NewGuid().ToString();
            else if (!mInfos.ContainsKey(key))
                return Error(1002);
            info.SetElementValue("key", key);
            info.SetElementValue("version", XmlConvert.ToString(DateTime.UtcNow, XmlDateTimeSerializationMode.Utc));
            mInfos[key] = info;
            mDocuments[key] = (string)message.Element("document");
            return Reply("PutReturnResponse", new XElement(info));
        }

        private static string Reply(string name, params object[] content)
        {
            return new XElement(Ns + name, content).ToString();
        }

        private static string Error(int code)
        {
            return new XElement(Ns + "ErrorResponse",
                new XElement("errorStatus", new XElement("scope", "TAXRETURN"), new XElement("code", code))).ToString();
        }
    }
}
