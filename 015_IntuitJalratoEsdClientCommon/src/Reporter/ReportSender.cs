/*
 * Sends a finished report over HTTP and returns success instead of throwing. Send clears
 * LastError, calls the subclass's SendReport, and on any exception keeps it in LastError and
 * returns false. One sender adds the report as a record of a hosted database table through its XML
 * API. That record carries the product details, error code, user comments, caller-added fields and
 * the zipped report, and the same sender can query the table for a solution address by error code.
 * The other sender posts the zip to a feedback address with product and error code in the query
 * string, and tries a second address when the first fails with a web error.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// <summary>
    /// Sends a report somewhere. The report is given to the constructor or to Send.
    /// </summary>
    public abstract class ReportSender
    {
        protected ReportSender()
        {
        }

        protected ReportSender(Report report)
        {
            Report = report;
        }

        /// <summary>
        /// Settable, so one sender can be reused for several reports. Send(report, out) replaces it
        /// before sending.
        /// </summary>
        public Report Report { get; set; }

        /// <summary>
        /// Sends the report; wasSent tells whether it went out, and the error is kept in LastError.
        /// </summary>
        public void Send(Report report, out bool wasSent)
        {
            // The report stays assigned after the call.
            Report = report;
            wasSent = Send();
        }

        /// <summary>
        /// Never throws for a failed send: any exception from SendReport, including network and
        /// parse errors, goes to LastError and gives false. A null Report is passed on unchanged.
        /// For example, the feedback-loop sender then fails in GetZipData, and that exception
        /// becomes LastError.
        /// </summary>
        public bool Send()
        {
            // Cleared first so LastError always belongs to the latest call. A successful send
            // leaves it null.
            LastError = null;
            try
            {
                SendReport(Report);
                return true;
            }
            catch (Exception ex)
            {
                LastError = ex;
                return false;
            }
        }

        public Exception LastError { get; private set; }

        /// <summary>
        /// Looks for a known solution to the report's problem; the base knows none.
        /// </summary>
        public virtual ReportSolution CheckForSolution(Report report)
        {
            // No solution and no address.
            return new ReportSolution(false, null);
        }

        /// <summary>
        /// Sends the report, throwing when it could not.
        /// </summary>
        protected abstract void SendReport(Report report);

        /// <summary>
        /// Reads a Windows Forms control's Text at the moment of sending, so a text box added as a
        /// field sends whatever the user has typed by then. Other values use the invariant culture:
        /// 3.5 stays "3.5", and null gives an empty string.
        /// </summary>
        internal static string FieldText(object value)
        {
            Control control = value as Control;
            if (control != null)
            {
                return control.Text;
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A report that is not a ProblemReport, including null, counts as error code 0.
        /// </summary>
        internal static int ErrorCodeOf(Report report)
        {
            ProblemReport problem = report as ProblemReport;
            return problem == null ? 0 : problem.ErrorCode;
        }
    }

    /// <summary>
    /// Whether a known solution was found for a problem, and where it is.
    /// </summary>
    public class ReportSolution
    {
        public ReportSolution(bool solutionExists, Uri solutionUri)
        {
            SolutionExists = solutionExists;
            SolutionUri = solutionUri;
        }

        public bool SolutionExists { get; private set; }

        public Uri SolutionUri { get; private set; }
    }

    /// <summary>
    /// Adds the report as a record of a table of the hosted database: the product fields, the
    /// fields the caller adds (a view's text box is read when the report is sent) and the zipped
    /// report as a file attachment. A solution is looked up in the same table by error code.
    /// </summary>
    public class QuickBaseReportSender : ReportSender
    {
        /// <summary>
        /// Caller-added fields, sent after the built-in ones in the order they were added.
        /// Duplicates become repeated field elements.
        /// </summary>
        private readonly List<KeyValuePair<string, object>> mFields = new List<KeyValuePair<string, object>>();

        public QuickBaseReportSender()
        {
            // Default host, used unless the alternate address is a well-formed absolute URI.
            QuickBaseUri = "https://www.quickbase.com/";
        }

        public QuickBaseReportSender(Report report)
            : base(report)
        {
            QuickBaseUri = "https://www.quickbase.com/";
        }

        /// <summary>
        /// The hosted database's address; QuickBaseSystemAlternateUri, when set, is used instead.
        /// </summary>
        public string QuickBaseUri { get; set; }
        /// <summary>
        /// Used only when it parses as a well-formed absolute URI. Anything else, including null,
        /// falls back to QuickBaseUri.
        /// </summary>
        public string QuickBaseSystemAlternateUri { get; set; }
        /// <summary>
        /// Sent as the ticket element of every API call.
        /// </summary>
        public string QuickBaseTicket { get; set; }
        /// <summary>
        /// Placed in the request path after "db/", so every call addresses this id.
        /// </summary>
        public string ApplicationId { get; set; }
        /// <summary>
        /// What CheckForSolution returns when its lookup throws, provided it is well-formed.
        /// </summary>
        public string CheckForSolutionFallbackUri { get; set; }
        public bool CreateProblemReportWhenCheckingForSolution { get; set; }
        public bool CollectMetrics { get; set; }

        public string CollectMoreDiagnosticsFieldName { get; set; }
        public string DefaultSolutionFieldName { get; set; }
        /// <summary>
        /// Each of these field names is the label of a table field. When one is null or empty,
        /// SendReport leaves out the value that goes under it.
        /// </summary>
        public string ErrorCodeFieldName { get; set; }
        public string MessageFieldName { get; set; }
        /// <summary>
        /// Alias that reads and writes MessageFieldName.
        /// </summary>
        public string ErrorMessageFieldName { get { return MessageFieldName; } set { MessageFieldName = value; } }
        public string ProductFieldName { get; set; }
        public string ReleaseFieldName { get; set; }
        public string ReportFileFieldName { get; set; }
        public string SolutionUriFieldName { get; set; }
        /// <summary>
        /// Alias that reads and writes SolutionUriFieldName.
        /// </summary>
        public string SolutionURIFieldName { get { return SolutionUriFieldName; } set { SolutionUriFieldName = value; } }
        public string SubProductNameFieldName { get; set; }
        public string VersionFieldName { get; set; }
        public string UserCommentsFieldName { get; set; }

        /// <summary>
        /// The user's comments, sent under UserCommentsFieldName.
        /// </summary>
        public string UserComments { get; set; }

        /// <summary>
        /// The name and value are not checked. A null value is sent as an empty field, whereas
        /// built-in fields with null values are dropped.
        /// </summary>
        public void AddReportField(string fieldName, object value)
        {
            mFields.Add(new KeyValuePair<string, object>(fieldName, value));
        }

        private string HostUri
        {
            get
            {
                string host = Uri.IsWellFormedUriString(QuickBaseSystemAlternateUri, UriKind.Absolute) ? QuickBaseSystemAlternateUri : QuickBaseUri;
                // Adds a trailing slash when it is missing, so the "db/" that Post appends always
                // follows a slash.
                return host.EndsWith("/") ? host : host + "/";
            }
        }

        protected override void SendReport(Report report)
        {
            // Built-in fields come first, then the caller's fields. Product fields are added only
            // for a ProblemReport that has product info.
            List<KeyValuePair<string, object>> fields = new List<KeyValuePair<string, object>>();
            ProblemReport problem = report as ProblemReport;
            if (problem != null && problem.ProductInfo != null)
            {
                AddField(fields, ProductFieldName, problem.ProductInfo.ProductName);
                AddField(fields, SubProductNameFieldName, problem.ProductInfo.SubProductName);
                AddField(fields, VersionFieldName, problem.ProductInfo.ProductVersion);
                AddField(fields, ReleaseFieldName, problem.ProductInfo.Release);
            }
            // The error code is never null (0 for other reports), so it is sent whenever
            // ErrorCodeFieldName is set.
            AddField(fields, ErrorCodeFieldName, ErrorCodeOf(report));
            AddField(fields, UserCommentsFieldName, UserComments);
            fields.AddRange(mFields);

            // The lambda captures the field list, and Post runs it to write the fields into the
            // request body.
            XmlDocument response = Post("API_AddRecord", writer =>
            {
                foreach (KeyValuePair<string, object> field in fields)
                {
                    writer.WriteStartElement("field");
                    writer.WriteAttributeString("name", field.Key);
                    writer.WriteString(FieldText(field.Value) ?? "");
                    writer.WriteEndElement();
                }
                if (!string.IsNullOrEmpty(ReportFileFieldName))
                {
                    writer.WriteStartElement("field");
                    writer.WriteAttributeString("name", ReportFileFieldName);
                    writer.WriteAttributeString("filename", "Report.zip");
                    // Base64 makes the attachment about a third larger than the zip: a 30,000-byte
                    // zip becomes 40,000 characters.
                    writer.WriteString(Convert.ToBase64String(report.GetZipData()));
                    writer.WriteEndElement();
                }
            });
            // A response without an rid element throws here, and Send then returns false.
            RecordId = int.Parse(response.DocumentElement.SelectSingleNode("rid").InnerText, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The record id that the hosted database gave the last report sent.
        /// </summary>
        public int RecordId { get; private set; }

        /// <summary>
        /// Looks up the first record with the report's error code that names a solution (the
        /// table's schema gives the ids of the two fields); the fallback address stands for the
        /// solution when the lookup fails.
        /// </summary>
        public override ReportSolution CheckForSolution(Report report)
        {
            try
            {
                // The schema call maps field labels to ids, because the query addresses fields by
                // id. FieldId throws when a label is missing, and that leads to the fallback.
                XmlDocument schema = Post("API_GetSchema", writer => { });
                string errorCodeFid = FieldId(schema, ErrorCodeFieldName);
                string solutionFid = FieldId(schema, SolutionUriFieldName);
                XmlDocument response = Post("API_DoQuery", writer =>
                {
                    // Matches records whose error-code field equals the code exactly: code 42 with
                    // field id 7 gives {'7'.EX.'42'}. Only the solution column is returned, in
                    // structured form, so each value is an f element with an id attribute.
                    writer.WriteElementString("query", "{'" + errorCodeFid + "'.EX.'" + ErrorCodeOf(report).ToString(CultureInfo.InvariantCulture) + "'}");
                    writer.WriteElementString("clist", solutionFid);
                    writer.WriteElementString("fmt", "structured");
                });
                // Records are scanned in response order, and the first value that is a well-formed
                // absolute address wins. Empty or malformed values are passed over.
                foreach (XmlNode solution in response.SelectNodes("//record/f[@id='" + solutionFid + "']"))
                {
                    if (Uri.IsWellFormedUriString(solution.InnerText, UriKind.Absolute))
                    {
                        return new ReportSolution(true, new Uri(solution.InnerText));
                    }
                }
                // Finding no usable address is not a failure, so the fallback is not used here.
                return new ReportSolution(false, null);
            }
            catch (Exception)
            {
                // Any failure in the network call, the schema or the response gives the fallback
                // address when it is well-formed; otherwise the result is no solution.
                bool fallback = Uri.IsWellFormedUriString(CheckForSolutionFallbackUri, UriKind.Absolute);
                return new ReportSolution(fallback, fallback ? new Uri(CheckForSolutionFallbackUri) : null);
            }
        }

        /// <summary>
        /// Labels compare case-insensitively, and the first match in schema order wins.
        /// </summary>
        private static string FieldId(XmlDocument schema, string label)
        {
            foreach (XmlNode field in schema.SelectNodes("//fields/field"))
            {
                XmlNode fieldLabel = field.SelectSingleNode("label");
                if (fieldLabel != null && string.Equals(fieldLabel.InnerText, label, StringComparison.OrdinalIgnoreCase))
                {
                    return field.Attributes["id"].Value;
                }
            }
            throw new InvalidOperationException("The table has no field '" + label + "'.");
        }

        /// <summary>
        /// Drops the field when its name is unset or its value is null, so missing product details
        /// send nothing.
        /// </summary>
        private static void AddField(List<KeyValuePair<string, object>> fields, string name, object value)
        {
            if (!string.IsNullOrEmpty(name) && value != null)
            {
                fields.Add(new KeyValuePair<string, object>(name, value));
            }
        }

        /// <summary>
        /// Every API call goes through here. The body is a qdbapi element holding the ticket and
        /// the action's own elements, posted as UTF-8 XML, with the action named both in the query
        /// string and in a header. Any errcode other than 0, or none at all, throws WebException
        /// with the error text, so API errors reach callers the same way network errors do.
        /// </summary>
        private XmlDocument Post(string action, Action<XmlWriter> writeBody)
        {
            StringBuilder body = new StringBuilder();
            // The declaration is omitted because writing to a StringBuilder would declare UTF-16,
            // while the bytes actually sent are UTF-8.
            using (XmlWriter writer = XmlWriter.Create(body, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement("qdbapi");
                writer.WriteElementString("ticket", QuickBaseTicket);
                writeBody(writer);
                writer.WriteEndElement();
            }
            using (WebClient client = new WebClient())
            {
                client.Headers.Add("Content-Type", "text/xml");
                client.Headers.Add("QUICKBASE-ACTION", action);
                byte[] result = client.UploadData(HostUri + "db/" + ApplicationId + "?act=" + action, "POST", Encoding.UTF8.GetBytes(body.ToString()));
                XmlDocument response = new XmlDocument();
                // The response is decoded as UTF-8, whatever charset it declares.
                response.LoadXml(Encoding.UTF8.GetString(result));
                XmlNode errcode = response.DocumentElement.SelectSingleNode("errcode");
                if (errcode == null || errcode.InnerText != "0")
                {
                    XmlNode errtext = response.DocumentElement.SelectSingleNode("errtext");
                    throw new WebException(action + " failed: " + (errtext == null ? "no error code" : errtext.InnerText));
                }
                return response;
            }
        }
    }

    /// <summary>
    /// Posts the zipped report to a feedback address, with the product and error code in the
    /// query string; when that fails, to the final destination.
    /// </summary>
    public class SimpleFeedbackLoopReportSender : ReportSender
    {
        /// <summary>
        /// Destination is tried first, and FinalDestination only after a web error.
        /// </summary>
        public SimpleFeedbackLoopReportSender(Report report, string destination, string finalDestination)
            : base(report)
        {
            Destination = destination;
            FinalDestination = finalDestination;
        }

        public string Destination { get; private set; }

        public string FinalDestination { get; private set; }

        protected override void SendReport(Report report)
        {
            // The zip is built once and reused for the retry.
            byte[] zip = report.GetZipData();
            try
            {
                PostTo(Destination, report, zip);
            }
            catch (WebException)
            {
                // Without a well-formed absolute final address, the original web error is rethrown
                // with its stack trace kept.
                if (!Uri.IsWellFormedUriString(FinalDestination, UriKind.Absolute))
                {
                    throw;
                }
                PostTo(FinalDestination, report, zip);
            }
        }

        /// <summary>
        /// Appends to any existing query string, using "&amp;" when the address already has "?" and
        /// "?" otherwise. An address ending "?a=1", with product P, version 2 and code 5, gives
        /// "?a=1&amp;product=P&amp;version=2&amp;errorCode=5". Null product values are sent as
        /// empty.
        /// </summary>
        private static void PostTo(string destination, Report report, byte[] zip)
        {
            StringBuilder query = new StringBuilder(destination).Append(destination.Contains("?") ? "&" : "?");
            ProblemReport problem = report as ProblemReport;
            if (problem != null && problem.ProductInfo != null)
            {
                query.Append("product=").Append(Uri.EscapeDataString(problem.ProductInfo.ProductName ?? ""))
                    .Append("&version=").Append(Uri.EscapeDataString(problem.ProductInfo.ProductVersion ?? "")).Append('&');
            }
            query.Append("errorCode=").Append(ErrorCodeOf(report).ToString(CultureInfo.InvariantCulture));
            using (WebClient client = new WebClient())
            {
                client.Headers.Add("Content-Type", "application/zip");
                // The response body is ignored; only a thrown exception counts as a failure.
                client.UploadData(query.ToString(), "POST", zip);
            }
        }
    }

    /// <summary>
    /// The simple feedback loop sender under the name the older reporter uses; the report comes
    /// with Send.
    /// </summary>
    public class SFLoopReportSender : SimpleFeedbackLoopReportSender
    {
        /// <summary>
        /// Built without a report, so Send(report, out) or setting Report must supply one before
        /// sending.
        /// </summary>
        public SFLoopReportSender(string destination, string finalDestination)
            : base(null, destination, finalDestination)
        {
        }
    }
}
