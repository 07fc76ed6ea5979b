using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Net;
using Intuit.Dalvevik.Map.UI.Wpf;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Constants;
using Intuit.Dalvevik.Wte.Service.Reporter.Reporter.WPF;
using Intuit.Dalvevik.Wte.UseCase;
using Intuit.Jalrato.Map.Features.Reporter;

namespace Intuit.Dalvevik.Wte.Service.Reporter
{
    /// <summary>
    /// Reports the product's problems through the crash pipeline of the reporter library: the zipped
    /// report goes to the logs upload endpoint ("Endpoint.UploadPayloadtoS3"), its facts with the
    /// caller's fields to the report index endpoint ("Endpoint.UploadReportToES"). Unless problem
    /// reports are sent automatically, the user first confirms in the problem report dialog.
    /// </summary>
    public class ProblemReporterService : IProblemReporterService
    {
        private const string FeatureCustomField = "Feature";
        private static readonly ProblemReporterService myInstance = new ProblemReporterService();

        public static ProblemReporterService Instance
        {
            get { return myInstance; }
        }

        public bool ProcessingReport { get; set; }

        public bool AutoSendProblemReport { get; set; }

        /// <summary>
        /// Reads whether reports go without asking and points the crash pipeline at the configured endpoints.
        /// </summary>
        public void Initalize()
        {
            AutoSendProblemReport = ConfigManager.GetBoolean(ConfigConst.WntaPreferences, CrashPipelineConstants.AutoSendCrashReportConfigName, false);
            CrashReporterService.Instance.LogsUploadUri = EndpointAddress(CrashPipelineConstants.endPointOfS3Gateway) ?? CrashReporterService.Instance.LogsUploadUri;
            CrashReporterService.Instance.ReportIndexUri = EndpointAddress(CrashPipelineConstants.endPointOfESGateway) ?? CrashReporterService.Instance.ReportIndexUri;
        }

        public void Deinitialize()
        {
            ProcessingReport = false;
        }

        public void ReportException(object sender, Exception exception)
        {
            SendProblemReport(sender, exception);
        }

        public void ReportException(object sender, Exception exception, string message)
        {
            SendProblemReport(sender, exception, message);
        }

        public void SendProblemReport(object sender, Exception exception)
        {
            SendProblemReport(sender, exception, null);
        }

        /// <summary>
        /// Asks the user (unless reports go automatically) and sends the report on a worker thread.
        /// </summary>
        public void SendProblemReport(object sender, Exception exception, string message, Int32 errorCode = 0, bool isESDLogRequired = false)
        {
            var fields = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(message))
            {
                fields["Message"] = message;
            }

            if (errorCode != 0)
            {
                fields["ErrorCode"] = errorCode.ToString();
            }

            SendReportInBackground(sender, exception, null, fields, !AutoSendProblemReport);
        }

        /// <summary>
        /// Sends the report of the exception, with the feature it happened in and the caller's fields,
        /// on a worker thread; returns the report's error code, or 0 when the user declined to send it.
        /// </summary>
        public long SendReportInBackground(object sender, Exception exception, string productDirectory,
                                           Dictionary<string, string> customFieldDataDict = null,
                                           bool showProblemReportUI = false)
        {
            if (showProblemReportUI && !AskUser())
            {
                return 0;
            }

            ProblemReport report = new ProblemReport(exception, new ProductInfo(
                ConfigManager.GetString(ConfigConst.ProductAttributes, "Product", string.Empty),
                ConfigManager.GetString(ConfigConst.ProductAttributes, "Edition", string.Empty),
                Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                TaxYearConst.Cy4Digit));
            var fields = new Dictionary<string, string>(customFieldDataDict ?? new Dictionary<string, string>());
            if (!string.IsNullOrEmpty(productDirectory))
            {
                fields[FeatureCustomField] = productDirectory;
            }

            fields[CrashPipelineConstants.reportSourceCustomField] = sender == null ? string.Empty : sender.GetType().FullName;
            ProcessingReport = true;
            Task.Run(() => Send(report, exception, fields));
            return report.ErrorCode;
        }

        private void Send(ProblemReport report, Exception exception, Dictionary<string, string> fields)
        {
            try
            {
                string logsUrl = CrashReporterService.Instance.sendLogsToS3(report.ErrorCode, Convert.ToBase64String(report.GetZipData()));
                if (!CrashReporterService.Instance.SendDatatoES(report, exception, logsUrl, fields))
                {
                    Logger.Instance().Error("ProblemReporterService: the report index did not take the report");
                }
            }
            catch (Exception e)
            {
                Logger.Instance().Error("ProblemReporterService: the report could not be sent: " + e.Message);
            }
            finally
            {
                ProcessingReport = false;
            }
        }

        /// <summary>
        /// Shows the problem report dialog; the e-mail address and comments the user gives go with the report.
        /// </summary>
        private static bool AskUser()
        {
            ProblemReportDialog dialog = new ProblemReportDialog();
            object result = UseCaseMeditor.CommandMediator.Publish("Intuit.Dalvevik.Wte.UseCase.Commands.DialogPrompt", new WpfDialogPromptProxy(dialog), EventArgs.Empty);
            if (!(result is bool) || !(bool)result)
            {
                return false;
            }

            CrashReporterService.Instance.EmailAddress = dialog.EmailAddress;
            CrashReporterService.Instance.UserComments = dialog.UserComments;
            return true;
        }

        private static string EndpointAddress(string key)
        {
            Endpoint endpoint = EndpointBuilder.EndpointFromConfig(ConfigConst.ProductUrlConfiguration, key);
            return endpoint == null ? null : endpoint.Address;
        }
    }
}
