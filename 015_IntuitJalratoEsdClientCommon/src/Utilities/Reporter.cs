using Intuit.Jalrato.Map.Features.Reporter;
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.Core.Specific.Native;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.Client.Common.Utilities.WPF;

namespace Intuit.Jalrato.Esd.Client.Common.Utilities
{
    /// <summary>
    /// A managed code interface for generating end user problem reports, which can be customized per instance.
    /// </summary>
    /// <remarks>
    /// This class can represent a problem report for either an exception or an error message.
    /// 
    /// This class is the predominant interface to the problem reporter and is the recommended class to use to 
    /// display a problem reporting user interface unless you have a need to customize the steps that are taken to
    /// generate and then send the end user problem report.
    /// 
    /// This class uses a ProblemReport instance and a ReportSender instance under the covers.
    /// </remarks>
    public class Reporter
    {
        /// <summary>
        /// Static initializers run once per type; the logger, sub-product name and release are
        /// shared by every report instance.
        /// </summary>
        private static ClientLogger mLog = ClientLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);
        private static string mSubProductName = "ESD";
        /// <summary>
        /// Release is the version of this assembly, not of the host application, so every product
        /// reports the same release for a given build.
        /// </summary>
        private static string mRelease = Assembly.GetExecutingAssembly().GetName().Version.ToString();

        #region Properties

        /// <summary>
        /// Provides the ability to specify a alternate destination for this individual problem report.
        /// </summary>
        public string AlternateDestination
        {
            get;
            set;
        }

        /// <summary>
        /// Provides the ability to override the application icon (used in the banner and title bar) of the default UI.
        /// </summary>
        public string AppIconLocation
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a flag that indicates if this report was user-solicited as opposed to automatically generated.
        /// </summary>
        public bool UserSolicited
        {
            get;
            set;
        }

        /// <summary>
        /// Provides the ability to customize the application name and version.
        /// </summary>
        public string ProductDisplayName
        {
            get;
            set;
        }

        public string MetricsSource
        {
            get;
            set;
        }

        public Uri PrivacyPolicyUri
        {
            get;
            set;
        }

        public Uri CustomerSupportUri
        {
            get;
            set;
        }

        public Color? BannerBackgroundColor
        {
            get;
            set;
        }

        public Color? BodyBackgroundColor
        {
            get;
            set;
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes the product name, version, sub-product name and release properties of the given object using the specified values.
        /// </summary>
        /// <param name="target">An object instance that implements IReportErrorOverride.</param>
        /// <param name="productName">The name of the application.</param>
        /// <param name="version">The version of the application.</param>
        public static void InitializeProductInfo(string productName, string version, IReportErrorOverride target)
        {
            // SubProductName and Release always come from this class's statics; only product name
            // and version are taken from the caller.
            target.ProductName = productName;
            target.Version = version;
            target.SubProductName = mSubProductName;
            target.Release = mRelease;
        }

        /// <summary>
        /// Constructs a problem reporter entity which represents the exception that occurred in the client's application.
        /// </summary>
        /// <param name="owner">The client's main window handle.</param>
        /// <param name="ex">The exception that occurred in the client's application.</param>
        /// <param name="problemReportDestination">The basic configuration of where to send the problem report.</param>
        /// <param name="productName">The name of the application.</param>
        /// <param name="version">The version of the application.</param>
        /// <remarks>
        /// The alternate destination uses the default alternate destination value.
        /// </remarks>
        public Reporter(IWin32Window owner, Exception ex, string problemReportDestination,
            string productName, string version)
        {
            // Exactly one of mException and mErrorMessage is set by each constructor; the other
            // stays null, and CreateInitializedQuickBaseSender checks the exception first.
            mOwner = owner;
            mException = ex;
            mProblemReportDestination = problemReportDestination;
            mVersion = version;
            mProductName = productName;
        }

        /// <summary>
        /// Constructs a problem reporter entity which represents the error message generated in the client's application.
        /// </summary>
        /// <param name="owner">The client's main window handle.</param>
        /// <param name="errorMessage">The error message generated in the client's application.</param>
        /// <param name="problemReportDestination">The basic configuration of where to send the problem report.</param>
        /// <param name="productName">The name of the application.</param>
        /// <param name="version">The version of the application.</param>
        /// <remarks>
        /// The alternate destination uses the default alternate destination value.
        /// </remarks>
        public Reporter(IWin32Window owner, string errorMessage, string problemReportDestination,
            string productName, string version)
        {
            mOwner = owner;
            mErrorMessage = errorMessage;
            mProblemReportDestination = problemReportDestination;
            mVersion = version;
            mProductName = productName;
        }

        #endregion Constructors

        #region Public Members

        /// <summary>
        /// Gathers necessary data from the exception and causes the problem report UI to be desplayed.
        /// </summary>
        /// <param name="showUI">Whether to show the UI.</param>
        public bool? Send(bool showUI)
        {
            bool solutionExists;
            return GenerateAndSendReport(ProblemReportOperation.CreateProblemReport, showUI, out solutionExists);
        }

        public bool? CheckForSolutionAndSend()
        {
            bool solutionExists;
            bool showUI = true;
            return GenerateAndSendReport(ProblemReportOperation.CheckForSolutionAndCreateProblemReport, showUI, out solutionExists);
        }

        public bool? CheckForSolutionAndSend(out bool solutionExists)
        {
            bool showUI = true;
            return GenerateAndSendReport(ProblemReportOperation.CheckForSolutionAndCreateProblemReport, showUI, out solutionExists);
        }

        /// <summary>
        /// Returns true whenever a report was created, whatever happened during sending; false only
        /// when no report could be built. solutionExists is always left false here.
        /// </summary>
        public bool? GenerateAndSendReport(ProblemReportOperation problemReportOperation, bool showUI, out bool solutionExists)
        {
            solutionExists = false;
            mLog.Debug("Creating report");
            ProblemReport report = CreateInitializedReport();
            if (report == null)
            {
                return false;
            }

            mLog.Debug("Creating sender");
            // Exceptions implementing IReportAppender are skipped so that ESD diagnostic info is
            // only appended to reports from other exception types.
            if (!(mException is IReportAppender))
            {
                ReportAppender.AppendEsdDiagnosticInfo(report);
            }
            bool? isReportSent = true;
            try
            {
                // With showUI false the dialog still appears unless crash data upload has been
                // permitted, so the user is always asked for consent before the first upload.
                if (showUI)
                {
                    showCrashDialog(report, problemReportOperation);
                }
                else
                {
                    // PermitCrashDataUpload is compared with true so that both false and null (if
                    // nullable) lead to the dialog.
                    if (!((CrashReporterService.Instance.PermitCrashDataUpload) == true))
                        showCrashDialog(report, problemReportOperation);
                    else
                    {
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                        sendCrashDataDelegate sendCrashDataDel = new sendCrashDataDelegate(sendCrashData);

                        // The send runs on a thread-pool thread, but the caller blocks on the wait
                        // handle, so this method does not return until the upload finishes.
                        // EndInvoke is not called here, so the send result and any exception from
                        // the delegate are not observed on this path.
                        IAsyncResult asynchResult = sendCrashDataDel.BeginInvoke(CrashReporterService.Instance, report, null, null);
                        asynchResult.AsyncWaitHandle.WaitOne();
                    }

                }
            }
            catch (Exception ex)
            {
                mLog.Error("Error occured while sending the crash data. Exception : " + ex.ToString());
            }
            finally
            {
                // The wait cursor is reset in finally so that an exception during sending never
                // leaves it showing.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }

            return isReportSent;
        }
        #endregion Methods

        /// <summary>
        /// Shows the consent dialog and, if the user accepts, sends synchronously and reports the
        /// outcome in a message box. All exceptions are logged and swallowed.
        /// </summary>
        private void showCrashDialog(ProblemReport report, ProblemReportOperation problemReportOperation)
        {
            // Null means nothing was sent, so no message box appears. It is set to false before
            // sending so that a failed send still produces the error message.
            bool? diagRepSend = null;
            string messageBoxTitle = string.Empty;
            try
            {
                ViewConfiguration viewConfiguration = CreateInitializedViewConfiguration(problemReportOperation);
                // The privacy window reads this static field, so it must be set before the dialog
                // is shown.
                PrivacyInfoWindow.privacyPolicyUrl = PrivacyPolicyUri == null ? string.Empty : PrivacyPolicyUri.ToString();

                CrashReporterService.Instance.ViewConfig = viewConfiguration;

                mLog.Debug("Showing Crash Reporter");
                CrashReporterDialog form = new CrashReporterDialog();
                form.ViewConfiguration = viewConfiguration;
                form.ShowDialog();
                if (form.DialogResult == true)
                {
                    SaveUserInfo(form, report);

                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                    sendCrashDataDelegate del = new sendCrashDataDelegate(sendCrashData);
                    diagRepSend = false;
                    IAsyncResult asychResult = del.BeginInvoke(CrashReporterService.Instance, report, null, null);
                    asychResult.AsyncWaitHandle.WaitOne();
                    // EndInvoke re-throws any exception raised by sendCrashData; that exception is
                    // caught below and diagRepSend stays false.
                    diagRepSend = del.EndInvoke(asychResult);
                }

                // The title is computed after sending. If an exception is thrown earlier, the
                // failure message box still shows, but with an empty title.
                messageBoxTitle = string.IsNullOrEmpty(report.ProductInfo.ProductName)
                ? "Diagnostics Report" : string.Format("{0} {1} - Updater", report.ProductInfo.ProductName, report.ProductInfo.ProductVersion);
            }
            catch (Exception ex)
            {
                mLog.Error(ex.Message);
                mLog.Error(ex.StackTrace);
                return;
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                // The finally block runs even after the catch returns, so the outcome message is
                // shown on every path where a send was attempted.
                string message = string.Empty;
                if (diagRepSend != null)
                {
                    if (diagRepSend == true)
                    {
                        message = "Diagnostics Report was sent successfully.";
                    }
                    else
                    {
                        message = "There was an error while sending the diagnostics report. Please try again.";
                    }
                    MessageBox.Show(message, messageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }

        }

        // asynchronous implementation for sending the crash data to ES
        delegate bool sendCrashDataDelegate(CrashReporterService rep,
            ProblemReport report);

        /// <summary>
        /// The steps run in order: zip the attachments, upload them as base64 to S3, delete the
        /// local zip, then post the report to ES with the logs URL. An S3 failure does not stop the
        /// ES post; logsUrl is then null or empty.
        /// </summary>
        private bool sendCrashData(CrashReporterService rep, ProblemReport report)
        {
            bool sendReportStatus = false;
            try
            {
                string zipfPath = rep.AttachFiles(report);
                // The whole zip is read into memory and base64-encoded, which grows it by about a
                // third (for example, 3 MB becomes 4 MB).
                byte[] read = File.ReadAllBytes(zipfPath);
                string convert = Convert.ToBase64String(read);
                mLog.Debug("Starting to send crash information to S3..");
                string logsUrl = rep.sendLogsToS3(report.ErrorCode, convert);
                if (string.IsNullOrEmpty(logsUrl))
                {
                    mLog.Error("Failed to send the crash report to S3.");
                }
                else
                {
                    mLog.Debug("Done sending crash information to S3..");
                }
                // A failure to delete the temporary zip is logged only, so that it cannot prevent
                // the report from being sent.
                try
                {
                    File.Delete(zipfPath);
                }
                catch (Exception ex)
                {
                    mLog.Error("Crash Reporter: Error in deleting the zip files (temporary log folder). Exception : " + ex.ToString());
                }
                mLog.Debug("Starting to send crash information to Elastic Search..");
                sendReportStatus = rep.SendDatatoES(report, mException, logsUrl, null);

                if (sendReportStatus == true)
                {
                    mLog.Debug("The Crash report has been successfully sent to the server.");
                }
                else
                {
                    mLog.Error("Failed to send the crash report to the server.");
                }
            }
            catch (Exception e)
            {
                mLog.Error("Failed to send the crash report to the server.");
                mLog.Error(e.Message);
                mLog.Error(e.StackTrace);
            }

            return sendReportStatus;
        }

        private void SaveUserInfo(CrashReporterDialog prDialog, ProblemReport report)
        {
            try
            {
                CustomInfo ci = new CustomInfo("CrashDialogInfo");
               
                report.AddInfo(ci);
                // Email and comments are added only when both are non-empty; if either is empty,
                // neither is added. The CustomInfo section is attached to the report either way.
                if (CrashReporterService.Instance.EmailAddress.Length > 0 && CrashReporterService.Instance.UserComments.Length > 0)
                {
                    ci.AddCustomNameValuePair("UserEmail", CrashReporterService.Instance.EmailAddress);
                    ci.AddCustomNameValuePair("UserComments", CrashReporterService.Instance.UserComments);
                }
            }
            catch
            {
                mLog.Error("Saving User Info : Error in adding User Email and Comments to Crash report");
            }
          
        }

        #region Helpers

        public System.Resources.ResourceManager XAMLResourceManager
        {
            get { return Intuit.Jalrato.Esd.Client.Common.Resources.XAML_Resource.ResourceManager; }
        }

        /// <summary>
        /// Builds dialog texts from resources in the product locale. The headers differ between
        /// user-solicited and automatic reports, and between check-for-solution and plain create
        /// operations.
        /// </summary>
        internal ViewConfiguration CreateInitializedViewConfiguration(ProblemReportOperation problemReportOperation)
        {
            var winFormsViewConfiguration = new WinFormsViewConfiguration();
            string HeaderWhenSolutionFound;
            string HeaderWhenSolutionNotFound;


            // Calls when a user initiates a crash repoert from "Send Diagnostic Report" option on an error
            if (UserSolicited)
            {
                winFormsViewConfiguration.DetailWhenSolutionFound = "";
                winFormsViewConfiguration.DetailWhenSolutionNotFound = "";

                if (problemReportOperation == ProblemReportOperation.CheckForSolutionAndCreateProblemReport)
                {
                    HeaderWhenSolutionFound = XAMLResourceManager.GetString("ProblemReporterIntroduction_SolutionFound", new System.Globalization.CultureInfo(Intuit.Jalrato.Esd.Core.Util.LocalisationUtilities.ProductLocale));
                    HeaderWhenSolutionNotFound = XAMLResourceManager.GetString("ProblemReporterIntroduction_SolutionNotFound", new System.Globalization.CultureInfo(Intuit.Jalrato.Esd.Core.Util.LocalisationUtilities.ProductLocale));
                }
                else
                {
                    // The resource string is expected to take ProductDisplayName as placeholder
                    // {0}. At this point it may still be null, which formats as an empty string.
                    HeaderWhenSolutionFound = string.Format(CultureInfo.CurrentCulture, XAMLResourceManager.GetString("ProblemReporterIntroductionDiagnostics", new System.Globalization.CultureInfo(Intuit.Jalrato.Esd.Core.Util.LocalisationUtilities.ProductLocale)), ProductDisplayName);
                    HeaderWhenSolutionNotFound = string.Format(CultureInfo.CurrentCulture, XAMLResourceManager.GetString("ProblemReporterIntroductionDiagnostics", new System.Globalization.CultureInfo(Intuit.Jalrato.Esd.Core.Util.LocalisationUtilities.ProductLocale)), ProductDisplayName);

                }

            }

            //Calls when a crash report is initiated automatically when the client crashes
            else
            {
                HeaderWhenSolutionFound = string.Format(CultureInfo.CurrentCulture, XAMLResourceManager.GetString("ProblemReporterIntroductionOnCrash", new System.Globalization.CultureInfo(Intuit.Jalrato.Esd.Core.Util.LocalisationUtilities.ProductLocale)), ProductDisplayName);
                HeaderWhenSolutionNotFound = string.Format(CultureInfo.CurrentCulture, XAMLResourceManager.GetString("ProblemReporterIntroductionOnCrash", new System.Globalization.CultureInfo(Intuit.Jalrato.Esd.Core.Util.LocalisationUtilities.ProductLocale)), ProductDisplayName);
            }

            winFormsViewConfiguration.HeaderWhenSolutionFound = HeaderWhenSolutionFound;
            winFormsViewConfiguration.HeaderWhenSolutionNotFound = HeaderWhenSolutionNotFound;

            // The null check happens only after the headers are built, so it affects just
            // AppShortName and Title.
            if (ProductDisplayName == null)
                ProductDisplayName = "";
            winFormsViewConfiguration.AppShortName = ProductDisplayName;
            winFormsViewConfiguration.Title = string.Format(CultureInfo.CurrentCulture, XAMLResourceManager.GetString("ProblemReporterTitle", new System.Globalization.CultureInfo(Intuit.Jalrato.Esd.Core.Util.LocalisationUtilities.ProductLocale)), ProductDisplayName);

            // A handle that no longer names a live window is dropped, so the dialog opens without
            // an owner rather than with a stale one.
            if (mOwner == null || !Intuit.Jalrato.Esd.Core.Specific.Native.User32NativeMethods.IsWindow(mOwner.Handle))
            {
                winFormsViewConfiguration.Owner = null;
            }
            else
            {
                winFormsViewConfiguration.Owner = mOwner;
            }

            if (AppIconLocation != null)
            {
                try
                {
                    // An icon that fails to load is logged only, and the dialog keeps its default
                    // icon.
                    winFormsViewConfiguration.ProductIcon = ResourceManager.GetIcon(AppIconLocation);
                }
                catch (Exception ex)
                {
                    mLog.Error("Failed to set the application icon in the Problem Reporter.", ex);
                }
            }

            if (PrivacyPolicyUri != null)
            {
                winFormsViewConfiguration.PrivacyPolicyUri = PrivacyPolicyUri;
            }

            if (CustomerSupportUri != null)
            {
                winFormsViewConfiguration.CustomerSupportUri = CustomerSupportUri;
            }

            if (BannerBackgroundColor.HasValue)
            {
                winFormsViewConfiguration.BannerBackgroundColor = BannerBackgroundColor.Value;
            }

            if (BodyBackgroundColor.HasValue)
            {
                winFormsViewConfiguration.BodyBackgroundColor = BodyBackgroundColor.Value;
            }

            return winFormsViewConfiguration;
        }

        public static bool IsSimpleFeedbackLoopDestination(string destination)
        {
            // content can use a simple feedback loop if it recognized a valid absolute URI (including http and https)
            return Uri.IsWellFormedUriString(destination, UriKind.Absolute);
        }

        internal ReportSender CreateInitializedSender(Report report)
        {
            if (IsSimpleFeedbackLoopDestination(mProblemReportDestination))
            {
                // use a simple feedback loop destination
                string finalDestination = AlternateDestination;
                return new SimpleFeedbackLoopReportSender(report, mProblemReportDestination, finalDestination);
            }
            else
            {
                //use a QuickBase destination
                return CreateInitializedQuickBaseSender(report, mProblemReportDestination);
            }
        }

        internal QuickBaseReportSender CreateInitializedQuickBaseSender(Report report, string applicationId)
        {
            var sender = new QuickBaseReportSender(report);
            // These field names must match the column names of the receiving QuickBase application
            // exactly.
            sender.QuickBaseTicket = "QUICKBASE_TICKET_PLACEHOLDER";
            sender.CheckForSolutionFallbackUri = AlternateDestination;
            sender.ApplicationId = applicationId;
            sender.CreateProblemReportWhenCheckingForSolution = true;

            sender.CollectMoreDiagnosticsFieldName = "Collect More Diagnostics";
            sender.DefaultSolutionFieldName = "Default Solution";
            sender.ErrorCodeFieldName = "Error Code";
            sender.MessageFieldName = "Message";
            sender.ProductFieldName = "Product Name";
            sender.ReleaseFieldName = "Release";
            sender.ReportFileFieldName = "Report";
            sender.SolutionUriFieldName = "Solution URI";
            sender.SubProductNameFieldName = "Sub Product Name";
            sender.VersionFieldName = "Version";
            string message;
            if (mException != null)
            {
                message = mException.Message;
                IReportErrorOverride errorOverride = mException as IReportErrorOverride;
                if (errorOverride != null)
                {
                    // if the message doesn't already contain the error code then include it and the type of the exception
                    if (!message.Contains(errorOverride.ErrorCode.ToString()))
                    {
                        message = mException.GetType().Name + ": " + errorOverride.ErrorCode + ", " + message;
                    }
                }
            }
            else if (mErrorMessage != null)
            {
                message = mErrorMessage;
            }
            else
            {
                message = "There was not an exception nor an error message.";
            }

            sender.AddReportField(sender.MessageFieldName, message);

            sender.AddReportField("Category", "Electronic Software Delivery");
            sender.AddReportField("Metrics Source", MetricsSource);

            return sender;
        }

        internal ProblemReport CreateInitializedReport()
        {
            ProblemReport report = null;
            // A report is always returned: exception-based when an exception was given, otherwise
            // product-only. The null check in GenerateAndSendReport therefore never triggers here.
            ProductInfo product = new ProductInfo(mProductName, mSubProductName, mVersion, mRelease);

            if (mException != null)
            {
                report = new ProblemReport(mException, product);
            }
            else
            {
                report = new ProblemReport(product);
            }
            return report;
        }

        #endregion Helpers

        #region Private Members

        private static bool FlashForm(Form form)
        {
            IntPtr hWnd = form.Handle;
            var fwi = new FLASHWINFO();

            fwi.cbSize = Convert.ToUInt32(Marshal.SizeOf(fwi));
            fwi.hwnd = hWnd;
            fwi.dwFlags = 0x0000000F; // FLASHW_ALL flashes both the window caption and taskbar button;
            // uint.MaxValue is the largest count the API accepts.
            fwi.uCount = uint.MaxValue; // continue flashing until the window comes to the foreground
            fwi.dwTimeout = 0;

            // Returns true when FlashWindowEx returns 0, which is that API's value for the window
            // not having been active before the call.
            return User32NativeMethods.FlashWindowEx(ref fwi) == 0;
        }

        #endregion Private Members

        #region Private Members

        private IWin32Window mOwner;
        private Exception mException;
        private string mErrorMessage;
        private string mProblemReportDestination;
        #endregion Private Members

        #region Internal Members

        private string mProductName;
        private string mVersion;
        #endregion Internal Members
    }
}
