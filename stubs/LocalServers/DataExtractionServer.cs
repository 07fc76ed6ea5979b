// Stand-in for the PDF data extraction service: reads the filled-in form fields of a posted PDF (names "Form.Field", uncompressed field dictionaries) and answers them as FormML.
using System.Collections.Generic;
using System.Net;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;

namespace LocalServers
{
    /// <summary>
    /// Answers a POST of a PDF with the FormML of its fields, or with a JSON error when the body is
    /// no PDF or has no fields. The FormML leaves the version and form set placeholders for the
    /// client to fill in.
    /// </summary>
    public class DataExtractionServer : LocalHttpServer
    {
        private static readonly Regex FieldPattern = new Regex(@"/T\s*\(((?:\\.|[^\\)])*)\)[^>]*?/V\s*\(((?:\\.|[^\\)])*)\)", RegexOptions.Singleline);

        /// <summary>
        /// The number of PDFs posted so far.
        /// </summary>
        public int Requests { get; private set; }

        protected override byte[] Handle(HttpListenerRequest request, byte[] body, out int status, out string contentType)
        {
            Requests++;
            status = 200;
            string pdf = Encoding.GetEncoding("ISO-8859-1").GetString(body);
            if (request.HttpMethod != "POST" || !pdf.StartsWith("%PDF"))
                return Error("INVALID_FILE", "The file is not a PDF.", out contentType);

            var forms = new SortedDictionary<string, StringBuilder>();
            foreach (Match field in FieldPattern.Matches(pdf))
            {
                string name = Unescape(field.Groups[1].Value);
                int dot = name.IndexOf('.');
                if (dot <= 0)
                    continue;
                string form = name.Substring(0, dot);
                if (!forms.ContainsKey(form))
                    forms[form] = new StringBuilder();
                forms[form].Append("<Field id=\"" + SecurityElement.Escape(name.Substring(dot + 1)) + "\">" + SecurityElement.Escape(Unescape(field.Groups[2].Value)) + "</Field>");
            }

            if (forms.Count == 0)
                return Error("NO_DATA", "We couldn't find any tax data in this PDF.", out contentType);

            var formML = new StringBuilder("<FormML serviceImplementationVersion=\"%FormML.serviceImplementationVersion%\" compatibilityVersion=\"%FormML.compatibilityVersion%\">" +
                                           "<Formset id=\"%formset.id%\" implementationVersion=\"%formset.implementationVersion%\">");
            foreach (var form in forms)
                formML.Append("<Form id=\"" + SecurityElement.Escape(form.Key) + "\" copy=\"0\">").Append(form.Value).Append("</Form>");
            contentType = "application/xml";
            return Encoding.UTF8.GetBytes(formML.Append("</Formset></FormML>").ToString());
        }

        private static byte[] Error(string code, string message, out string contentType)
        {
            contentType = "application/json";
            return Encoding.UTF8.GetBytes("{\"error\":{\"code\":\"" + code + "\",\"type\":\"EXTRACTION\",\"message\":\"" + message + "\"}}");
        }

        private static string Unescape(string pdfString)
        {
            return Regex.Replace(pdfString, @"\\(.)", m => m.Groups[1].Value);
        }
    }
}
