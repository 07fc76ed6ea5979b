// Stand-in for the MEF-to-FormML converter library (a Java library run through IKVM, not to be had): it turns the forms of an orchestration request's IRS e-file return data into FormML, one field per data element.
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Intuit.Dalvevik.Wte.Service.Converters
{
    public enum LogLevel
    {
        Info
    }

    /// <summary>
    /// The settings the converter is started with.
    /// </summary>
    public class MEFParserProperties
    {
        public string MEFLogFilePath { get; private set; }
        public string LogLevel { get; private set; }
        public MEFParserTKEClientCallback TKEClient { get; private set; }

        public void SetMEFLogFilePath(string path) { MEFLogFilePath = path; }
        public void SetLogLevel(string level) { LogLevel = level; }
        public void SetTKEClient(MEFParserTKEClientCallback client) { TKEClient = client; }
    }

    /// <summary>
    /// The calculation engine the converter would ask; the stand-in never calls it.
    /// </summary>
    public class MEFParserTKEClientCallback
    {
    }

    /// <summary>
    /// The converter: each request of an orchestration body ("doOrchestration") carries IRS e-file
    /// XML whose ReturnData holds the forms; each form becomes a FormML Form, each data element a
    /// Field (nested elements are named by their path, e.g. "EmployerUSAddress/CityNm").
    /// </summary>
    public class MEFParser
    {
        public MEFParserProperties Properties { get; private set; }

        public void InitializeMEFClient(MEFParserProperties properties) { Properties = properties; }

        /// <summary>
        /// The answer per request: code 200 and the FormML of its forms, at most
        /// transactionPartitionSize forms to one answer. Empty when the body holds no forms.
        /// </summary>
        public string GetResponse(string requestBody, int transactionPartitionSize, string formsetId)
        {
            XElement body;
            try
            {
                body = XElement.Parse(requestBody);
            }
            catch (XmlException)
            {
                return string.Empty;
            }

            var answer = new XElement("doOrchestrationResponse");
            foreach (XElement request in body.DescendantsAndSelf().Where(e => e.Name.LocalName == "request"))
            {
                XElement content = request.Elements().FirstOrDefault(e => e.Name.LocalName == "content");
                if (content == null || string.IsNullOrWhiteSpace(content.Value))
                    continue;
                XElement returns = XElement.Parse(content.Value);
                var forms = new List<XElement>();
                var copies = new Dictionary<string, int>();
                foreach (XElement form in returns.Descendants().Where(e => e.Name.LocalName == "ReturnData").SelectMany(d => d.Elements()))
                {
                    string id = form.Name.LocalName;
                    copies[id] = copies.TryGetValue(id, out int copy) ? copy + 1 : 0;
                    var formML = new XElement("Form", new XAttribute("id", id), new XAttribute("copy", copies[id]));
                    if (form.Attribute("uuid") != null)
                        formML.Add(new XAttribute("uuid", form.Attribute("uuid").Value));
                    AddFields(formML, form, string.Empty);
                    forms.Add(formML);
                }

                int size = transactionPartitionSize > 0 ? transactionPartitionSize : forms.Count;
                for (int start = 0; start < forms.Count; start += size)
                {
                    answer.Add(new XElement("response",
                        new XAttribute("uuid", (string)request.Attribute("uuid") ?? string.Empty),
                        new XElement("responseCode", "200"),
                        new XElement("content", new XElement("FormML",
                            new XElement("Formset", new XAttribute("id", formsetId ?? string.Empty), forms.Skip(start).Take(size))))));
                }
            }

            return answer.HasElements ? answer.ToString(SaveOptions.DisableFormatting) : string.Empty;
        }

        private static void AddFields(XElement formML, XElement element, string path)
        {
            foreach (XElement child in element.Elements())
            {
                string name = path + child.Name.LocalName;
                if (child.HasElements)
                    AddFields(formML, child, name + "/");
                else
                    formML.Add(new XElement("Field", new XAttribute("id", name), child.Value));
            }
        }
    }
}
