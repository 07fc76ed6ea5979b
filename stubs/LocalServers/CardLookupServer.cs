// Stand-in for the card network's BIN lookup SOAP service: a card takes part in the programs a test registers for its BIN (first six digits), and in none else.
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace LocalServers
{
    /// <summary>
    /// Answers the Process call: for each Program of the LookupCard, Participates is "true" when the card's BIN is registered for it.
    /// </summary>
    public class CardLookupServer : LocalHttpServer
    {
        private const string ServiceNamespace = "urn:CardLookupService";
        private readonly Dictionary<string, HashSet<string>> myPrograms = new Dictionary<string, HashSet<string>>();

        public int Requests { get; private set; }

        /// <summary>
        /// Records that cards of this BIN take part in the program; only a test calls this.
        /// </summary>
        public void AddProgram(string bin, string programId)
        {
            lock (this)
            {
                HashSet<string> programs;
                if (!myPrograms.TryGetValue(bin, out programs))
                    myPrograms[bin] = programs = new HashSet<string>();
                programs.Add(programId);
            }
        }

        protected override string Handle(HttpListenerRequest request, string body, out int status, out string contentType)
        {
            contentType = "text/xml; charset=utf-8";
            Requests++;
            XElement lookup = XDocument.Parse(body).Descendants().FirstOrDefault(e => e.Name.LocalName == "LookupCard");
            if (lookup == null)
            {
                status = 500;
                return "";
            }
            string number = (string)lookup.Attribute("NumberOrToken") ?? "";
            HashSet<string> programs;
            if (number.Length < 6 || !myPrograms.TryGetValue(number.Substring(0, 6), out programs))
                programs = new HashSet<string>();
            XElement answer = new XElement("CardLookupResponse", lookup.Elements().Where(e => e.Name.LocalName == "Program").Select(p =>
                new XElement("Program", new XAttribute("Id", (string)p.Attribute("Id") ?? ""), new XAttribute("Participates", programs.Contains((string)p.Attribute("Id")) ? "true" : "false"))));
            XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/";
            XNamespace service = ServiceNamespace;
            status = 200;
            return new XDocument(new XElement(soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", soap.NamespaceName),
                new XElement(soap + "Body", new XElement(service + "ProcessResponse", new XElement(service + "ProcessResult",
                    new XElement(service + "ResponseCode", "0"), new XElement(service + "ResponseMessage", "OK"),
                    new XElement(service + "ResponseXml", answer)))))).ToString();
        }
    }
}
