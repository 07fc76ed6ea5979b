using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// <summary>
    /// Sends crash reports: the zipped report to the logs upload service, then the report's facts,
    /// with the address of the stored logs, to the report index service. Both addresses are
    /// settings (appSettings "CrashReporterLogsUploadUri" and "CrashReporterReportIndexUri") or
    /// set by the program; the user's consent, e-mail address and comments are kept for the session.
    /// </summary>
    public class CrashReporterService
    {
        private static readonly CrashReporterService sInstance = new CrashReporterService();

        private CrashReporterService()
        {
            EmailAddress = "";
            UserComments = "";
            LogsUploadUri = ConfigurationManager.AppSettings["CrashReporterLogsUploadUri"];
            ReportIndexUri = ConfigurationManager.AppSettings["CrashReporterReportIndexUri"];
        }

        public static CrashReporterService Instance
        {
            get { return sInstance; }
        }

        /// <summary>
        /// The user's answer to sending crash data: null until asked.
        /// </summary>
        public bool? PermitCrashDataUpload { get; set; }

        public ViewConfiguration ViewConfig { get; set; }

        public string EmailAddress { get; set; }

        public string UserComments { get; set; }

        public string LogsUploadUri { get; set; }

        public string ReportIndexUri { get; set; }

        /// <summary>
        /// Writes the zipped report to a new file in the temp folder and returns its path.
        /// </summary>
        public string AttachFiles(Report report)
        {
            string path = Path.Combine(Path.GetTempPath(), "CrashReport_" + Guid.NewGuid().ToString("N") + ".zip");
            File.WriteAllBytes(path, report.GetZipData());
            return path;
        }

        /// <summary>
        /// Uploads the base64 zip under the error code; returns the address of the stored logs
        /// that the service answers, or null when the upload failed or has no address.
        /// </summary>
        public string sendLogsToS3(int errorCode, string base64Zip)
        {
            if (!Uri.IsWellFormedUriString(LogsUploadUri, UriKind.Absolute))
            {
                return null;
            }
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.Headers.Add("Content-Type", "text/plain");
                    string url = LogsUploadUri + (LogsUploadUri.Contains("?") ? "&" : "?") + "errorCode=" + errorCode.ToString(CultureInfo.InvariantCulture);
                    return client.UploadString(url, "POST", base64Zip).Trim();
                }
            }
            catch (WebException)
            {
                return null;
            }
        }

        /// <summary>
        /// Posts the report's facts as JSON; true when the service took them.
        /// </summary>
        public bool SendDatatoES(ProblemReport report, Exception exception, string logsUrl, IDictionary<string, string> additionalData)
        {
            if (!Uri.IsWellFormedUriString(ReportIndexUri, UriKind.Absolute))
            {
                return false;
            }
            Dictionary<string, object> document = new Dictionary<string, object>();
            ProductInfo product = report.ProductInfo;
            document["product"] = product == null ? null : product.ProductName;
            document["subProduct"] = product == null ? null : product.SubProductName;
            document["version"] = product == null ? null : product.ProductVersion;
            document["release"] = product == null ? null : product.Release;
            document["errorCode"] = report.ErrorCode;
            document["exceptionType"] = exception == null ? null : exception.GetType().FullName;
            document["message"] = exception == null ? null : exception.Message;
            document["stackTrace"] = exception == null ? null : exception.ToString();
            document["email"] = EmailAddress;
            document["comments"] = UserComments;
            document["logsUrl"] = logsUrl;
            document["machine"] = Environment.MachineName;
            document["os"] = Environment.OSVersion.ToString();
            document["time"] = DateTime.UtcNow.ToString("o");
            if (additionalData != null)
            {
                foreach (KeyValuePair<string, string> pair in additionalData)
                {
                    document[pair.Key] = pair.Value;
                }
            }
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.Encoding = Encoding.UTF8;
                    client.Headers.Add("Content-Type", "application/json");
                    client.UploadString(ReportIndexUri, "POST", JsonConvert.SerializeObject(document));
                    return true;
                }
            }
            catch (WebException)
            {
                return false;
            }
        }
    }
}
