// Stand-in for the cloud tax return store: keeps the returns it is sent (XML list/get/put/delete requests at one address) and answers from what it holds.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Xml;
using System.Xml.Linq;

namespace LocalServers
{
    public class TaxReturnStoreServer : LocalHttpServer
    {
        private static readonly XNamespace TaxReturn = "http://cfp.intuit.com/service/taxreturn";
        private static readonly XNamespace Base = "http://cfp.intuit.com/base";

        private class StoredReturn
        {
            public XElement Information;
            public string Document;
        }

        private readonly Dictionary<string, StoredReturn> mReturns = new Dictionary<string, StoredReturn>();

        /// <summary>
        /// The keys of the returns held.
        /// </summary>
        public IList<string> Keys
        {
            get { lock (this) return mReturns.Keys.ToList(); }
        }

        /// <summary>
        /// The return's document (base64, as sent), or null.
        /// </summary>
        public string Document(string key)
        {
            lock (this)
            {
                StoredReturn stored;
                return mReturns.TryGetValue(key, out stored) ? stored.Document : null;
            }
        }

        protected override string Handle(HttpListenerRequest request, string body, out int status, out string contentType)
        {
            status = 200;
            contentType = "text/xml";
            string auth = request.Headers["Authorization"];
            if (auth == null || !auth.StartsWith("Bearer ") || auth.Length <= 7)
                return Error(Base + "ErrorResponse", "CORE", 1001, null);

            XElement message = XElement.Parse(body);
            switch (message.Name.LocalName)
            {
                case "ListReturnsRequest":
                    return Reply("ListReturnsResponse", mReturns.Values.Select(r => new XElement(r.Information)).ToArray());
                case "GetReturnRequest":
                    StoredReturn found;
                    if (!mReturns.TryGetValue((string)message.Element("taxDocumentId") ?? "", out found))
                        return Error(Base + "ErrorResponse", "TAXRETURN", 1002, null);
                    return Reply("GetReturnResponse", new XElement(found.Information), new XElement("document", found.Document));
                case "PutReturnRequest":
                    return Put(message);
                case "DeleteReturnRequest":
                    if (!mReturns.Remove((string)message.Element("taxDocumentId") ?? ""))
                        return Error(Base + "ErrorResponse", "TAXRETURN", 1002, null);
                    return Reply("DeleteReturnResponse");
                default:
                    return Error(Base + "ErrorResponse", "TAXRETURN", 1015, null);
            }
        }

        /// <summary>
        /// A return without a key is new and gets one; a known key is saved over unless the client's
        /// version is older than the held one and is not the version it asks to skip.
        /// </summary>
        private string Put(XElement message)
        {
            XElement information = message.Element("documentInformation");
            if (information == null || message.Element("document") == null)
                return Error(Base + "ErrorResponse", "TAXRETURN", 1015, null);

            string key = (string)information.Element("key");
            StoredReturn held;
            if (!string.IsNullOrEmpty(key) && mReturns.TryGetValue(key, out held))
            {
                string heldVersion = (string)held.Information.Element("version");
                string sentVersion = (string)information.Element("version");
                string skipVersion = (string)message.Element("skipVersion");
                if (!SameTime(sentVersion, heldVersion) && !SameTime(skipVersion, heldVersion))
                    return Error(TaxReturn + "PutReturnErrorResponse", "TAXRETURN", 1012, new XElement(held.Information));
            }
            else if (string.IsNullOrEmpty(key))
            {
                key = Guid.NewGuid().ToString("N");
            }

            information.SetElementValue("key", key);
            information.SetElementValue("version", XmlConvert.ToString(DateTime.UtcNow, XmlDateTimeSerializationMode.Utc));
            mReturns[key] = new StoredReturn { Information = new XElement(information), Document = (string)message.Element("document") };
            return Reply("PutReturnResponse", new XElement(information));
        }

        private static bool SameTime(string a, string b)
        {
            DateTime x, y;
            return a != null && b != null && DateTime.TryParse(a, null, System.Globalization.DateTimeStyles.RoundtripKind, out x)
                && DateTime.TryParse(b, null, System.Globalization.DateTimeStyles.RoundtripKind, out y) && x.ToUniversalTime() == y.ToUniversalTime();
        }

        private static string Reply(string name, params object[] content)
        {
            return new XElement(TaxReturn + name, content).ToString();
        }

        private static string Error(XName name, string scope, int code, XElement information)
        {
            return new XElement(name, new XElement("errorStatus", new XElement("scope", scope), new XElement("code", code)), information).ToString();
        }
    }
}
