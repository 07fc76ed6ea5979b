using System;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Drawing;
using System.Globalization;

using Intuit.Jalrato.Esd.Core.Portable.Logging;
using Intuit.Jalrato.Esd.Core.Specific.Native;
using Intuit.Jalrato.Map.Features.Reporter;
using Intuit.Jalrato.Map.Features.Reporter.UI.Winforms;
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Resource = Intuit.Jalrato.Esd.Client.Common.Resources.XAML_Resource;
using System.Windows.Forms;

namespace Intuit.Jalrato.Esd.Client.Common.Utilities
{
    /// <summary>
    /// Reports a problem and compiles some diagnostics 
    /// </summary>
    public class ProblemReporter
    {
        /// <summary>
        /// Initializes the ProductInfo on the provided target.
        /// </summary>
        public static void InitializeProductInfo(string productName, string version, IReportErrorOverride target)
        {
            // This uses the same static sub product and release values as CreateInitializedReport,
            // so overrides and reports stay consistent.
            target.ProductName = productName;
            target.Version = version;
            target.SubProductName = ProblemReporter.mSubProductName;
            target.Release = ProblemReporter.mRelease;
        }

        /// <summary>
        /// Constructs an instance of the ProblemReporter that sends
        /// ESD Exception reports
        /// </summary>
        public ProblemReporter(IWin32Window owner, Exception ex, string problemReportDestination, string productName, string version)
        {
            this.mOwner = owner;
            this.mException = ex;
            this.mProblemReportDestination = problemReportDestination;
            this.mVersion = version;
            this.mProductName = productName;
        }

        /// <summary>
        /// Constructs an instance of the ProblemReporter that sends
        /// ESD error reports
        /// </summary>
        public ProblemReporter(IWin32Window owner, string errorMessage, string problemReportDestination, string productName, string version)
        {
            this.mOwner = owner;
            this.mErrorMessage = errorMessage;
            this.mProblemReportDestination = problemReportDestination;
            this.mVersion = version;
            this.mProductName = productName;
        }



        /// <summary>
        /// Generates a report from the handed exception
        /// and sends the report to the report destination.
        /// </summary>
        /// <param name="showUI">
        /// If <c>true</c>, the report will be shown to the user for approval before being sent. 
        /// If <c>false</c>, the report will be sent without being shown to the user.
        /// </param>
        public DialogResult Send(bool showUI)
        {
            bool ignore;
            return this.GenerateAndSendReport(
                ProblemReportOperation.SendOnly,
                showUI,
                out ignore);
        }

        /// <summary>
        /// Shows the problem report UI, generates a report from the handed exception,
        /// attempts to locate a solution, and if that attempt fails, will send the report.
        /// </summary>
        public DialogResult CheckForSolutionAndSend()
        {
            bool ignore;
            bool showUI = true;
            return this.GenerateAndSendReport(
                ProblemReportOperation.FindSolutionAndSend,
                showUI,
                out ignore);
        }

        /// <summary>
        /// Shows the problem report UI, generates a report from the handed exception,
        /// attempts to locate a solution, and if that attempt fails, will send the report.
        /// </summary>
        /// <param name="solutionExists">
        /// <c>True</c>: Solution was found and solution was displayed to user (report not sent)
        /// <c>False</c>: Solution not found, report was taken (report sent depending on user preference)
        /// </param>
        public DialogResult CheckForSolutionAndSend(out bool solutionExists)
        {
            bool showUI = true;
            return this.GenerateAndSendReport(
                ProblemReportOperation.FindSolutionAndSend,
                showUI,
                out solutionExists);
        }

        /// <summary>
        /// Shared path for Send and both CheckForSolutionAndSend overloads. Without UI the report
        /// goes straight to the sender. With UI the controller decides, through the modal dialog,
        /// whether a solution is shown or the report is sent. solutionExists is only ever set true
        /// on the UI path.
        /// </summary>
        public DialogResult GenerateAndSendReport(
            ProblemReportOperation problemReportOperation,
            bool showUI,
            out bool solutionExists)
        {
            // Set first, because the out parameter must be assigned before the early Cancel return
            // below and before the non-UI branch, which never touches it.
            solutionExists = false;

            mLog.Debug("Creating report");
            ProblemReport theReport = CreateInitializedReport();
            // CreateInitializedReport as shown always returns a new report, so this guard only
            // matters if report creation is changed to return null. Nothing is then sent or shown.
            if (theReport == null)
            {
                return System.Windows.Forms.DialogResult.Cancel;
            }

            mLog.Debug("Creating sender");
            ReportSender sender = CreateInitializedSender();

            var sendResult = DialogResult.OK;

            if (showUI)
            {
                mLog.Debug("Creating view");
                ProblemReportView view = CreateInitializedView(problemReportOperation);
                // The e-mail and description fields are bound to the view's input elements, so
                // this has to happen after the view exists and before the controller shows it. The
                // simple feedback loop sender gets no such fields.
                QuickBaseReportSender qbSender = sender as QuickBaseReportSender;
                if (qbSender != null)
                {
                    qbSender.AddReportField(
                        "Email Address",
                        view.EmailElementReference);
                    qbSender.AddReportField(
                        "Description",
                        view.ProblemDescriptionElementReference);
                }

                mLog.Debug("Creating controller");
                ProblemReportController c = new ProblemReportController(view, theReport, sender);
                // The appender runs when the controller raises AppendToReport rather than
                // immediately. Diagnostics are then gathered at the point the controller asks for
                // them, not at dialog creation.
                c.AppendToReport +=
                    delegate(object eventSender, AppendToReportEventArgs appendToReportEventArgs)
                    {
                        // AppendEsdDiagnosticInfo once for IReportAppenders, otherwise should only
                        // generate ESD diagnostics if it is not a problem handled exception
                        if (!(this.mException is IReportAppender))
                        {
                            ProblemReportAppender.AppendEsdDiagnosticInfo(appendToReportEventArgs.Report, appendToReportEventArgs);
                        }
                    };
                view.ShowInTaskbar = true; //this allows the report window to flash continuously in the taskbar for attention

                // Needs the view's handle, so reading form.Handle here creates the window handle
                // before ShowModal. This relies on ShowInTaskbar having been set just above.
                FlashForm(view);

                mLog.Debug("Showing reporter");
                // Blocks until the user closes the dialog. ReportSolution is read only afterwards
                // because it is filled in during the modal session.
                sendResult = c.ShowModal(problemReportOperation);

                // ReportSolution stays null when no solution lookup happened, for example with
                // SendOnly. solutionExists then keeps its false default.
                if (c.ReportSolution != null)
                {
                    solutionExists = c.ReportSolution.SolutionExists;
                }
            }
            else
            {
                // AppendEsdDiagnosticInfo once for IReportAppenders, otherwise should only
                // generate ESD diagnostics if it is not a problem handled exception
                if (!(this.mException is IReportAppender))
                {
                    ProblemReportAppender.AppendEsdDiagnosticInfo(theReport);
                }

                bool wasSent;
                sender.Send(theReport, out wasSent);
                sendResult = wasSent ? DialogResult.OK : DialogResult.Cancel;
            }

            return sendResult;
        }

        internal ProblemReportView CreateInitializedView(ProblemReportOperation problemReportOperation)
        {
            WinFormReportViewConfig viewConfig = new WinFormReportViewConfig();

            string whatHappenedIntroductionWhenSolutionFound = "";
            string whatHappenedIntroductionWhenSolutionNotFound = "";
            // A user-initiated report hides the "do not send" choice in both solution states and
            // clears the detail lines. A crash report keeps the choice visible. Both default to
            // sending all diagnostics.
            if (UserSolicited)
            {
                //here we set the text based on the custom user solicited ("Send Problem Report") usecase:

                viewConfig.ShowDoNotSendWhenSolutionFound = false;
                viewConfig.ShowDoNotSendWhenSolutionNotFound = false;
                viewConfig.DefaultSelectionWhenSolutionFound = DefaultReportingBehavior.SendAllDiagnostics;
                viewConfig.DefaultSelectionWhenSolutionNotFound = DefaultReportingBehavior.SendAllDiagnostics;

                viewConfig.DetailLineWhenSolutionFound = "";
                viewConfig.DetailLineWhenSolutionNotFound = "";

                switch (problemReportOperation)
                {
                    case ProblemReportOperation.FindSolutionAndSend:
                        whatHappenedIntroductionWhenSolutionFound = Resource.ProblemReporterIntroduction_SolutionFound;
                        whatHappenedIntroductionWhenSolutionNotFound = Resource.ProblemReporterIntroduction_SolutionNotFound;
                        break;
                    // SendOnly and any unknown operation share the diagnostics introduction, so
                    // the same text appears whether or not a solution is found.
                    case ProblemReportOperation.SendOnly:
                    default:
                        whatHappenedIntroductionWhenSolutionFound = string.Format(
                            CultureInfo.CurrentCulture, Resource.ProblemReporterIntroductionDiagnostics, ProductDisplayName);
                        whatHappenedIntroductionWhenSolutionNotFound = string.Format(
                            CultureInfo.CurrentCulture, Resource.ProblemReporterIntroductionDiagnostics, ProductDisplayName);
                        break;
                }
            }
            else
            {
                //here we set the default text used with the "Send Problem Report" and "CrashHandler" use cases:

                //Set a couple of other culled report element details:
                viewConfig.ShowDoNotSendWhenSolutionFound = true;
                viewConfig.ShowDoNotSendWhenSolutionNotFound = true;
                viewConfig.DefaultSelectionWhenSolutionFound = DefaultReportingBehavior.SendAllDiagnostics;
                viewConfig.DefaultSelectionWhenSolutionNotFound = DefaultReportingBehavior.SendAllDiagnostics;

                whatHappenedIntroductionWhenSolutionFound = string.Format(CultureInfo.CurrentCulture,
                    Resource.ProblemReporterIntroductionOnCrash, ProductDisplayName);
                whatHappenedIntroductionWhenSolutionNotFound = string.Format(CultureInfo.CurrentCulture,
                    Resource.ProblemReporterIntroductionOnCrash, ProductDisplayName);
            }

            viewConfig.IntroductionWhenSolutionFound = whatHappenedIntroductionWhenSolutionFound;
            viewConfig.IntroductionWhenSolutionNotFound = whatHappenedIntroductionWhenSolutionNotFound;
            viewConfig.CanCollectUserInfoWhenSolutionFound = true;
            viewConfig.CanCollectUserInfoWhenSolutionNotFound = true;
            viewConfig.CheckValidEmail = true;

            // Normalized to empty so AppShortName and the title format never receive null. The
            // introductions above were already formatted before this, with the value as it was
            // then.
            if (ProductDisplayName == null)
            {
                ProductDisplayName = "";
            }
            viewConfig.AppShortName = ProductDisplayName;
            viewConfig.Title = string.Format(CultureInfo.CurrentCulture, Resource.ProblemReporterTitle, ProductDisplayName);

            // A handle that is no longer a live window, for example from an owner that has already
            // closed, is dropped. The dialog is then shown unowned instead of being parented to a
            // dead HWND.
            if (mOwner == null)
            {
                viewConfig.Owner = null;
            }
            else
            {
                IntPtr windowHandle = mOwner.Handle;
                bool isWindow = User32NativeMethods.IsWindow(windowHandle);
                if (isWindow)
                {
                    viewConfig.Owner = mOwner;
                }
                else
                {
                    viewConfig.Owner = null;
                }
            }

            Icon formIcon = null;
            if (AppIconLocation != null)
            {
                try
                {
                    using (Icon resourceIcon = ResourceManager.GetIcon(AppIconLocation))
                    {
                        // The product icon is rendered onto a fixed 32x32 bitmap regardless of the
                        // source icon's size. The bitmap is not disposed here because the view
                        // config keeps it.
                        Bitmap bitmap = new Bitmap(32, 32);
                        using (Graphics graphic = Graphics.FromImage(bitmap))
                        {
                            graphic.DrawIcon(resourceIcon, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
                        }

                        viewConfig.ProductIcon = bitmap;

                        // The icon is copied because resourceIcon is disposed at the end of the
                        // using block while the form keeps using the copy.
                        formIcon = new Icon(resourceIcon, resourceIcon.Size);
                        viewConfig.FormIcon = formIcon;
                    }
                }
                catch (Exception ex)
                {
                    mLog.Error("Failed to set the application icon in the Problem Reporter.", ex);
                }
            }

            // Each optional setting is copied only when provided, so the view config keeps its own
            // defaults for unset values.
            if (this.PrivacyPolicyUri != null)
            {
                viewConfig.PrivacyPolicyUri = this.PrivacyPolicyUri;
            }

            if (this.CustomerSupportUri != null)
            {
                viewConfig.CustomerSupportUri = this.CustomerSupportUri;
            }

            if (this.BannerBackgroundColor.HasValue)
            {
                viewConfig.BannerBackgroundColor = this.BannerBackgroundColor.Value;
            }

            if (this.BodyBackgroundColor.HasValue)
            {
                viewConfig.BodyBackgroundColor = this.BodyBackgroundColor.Value;
            }

            return new ProblemReportView(viewConfig);
        }

        /// <summary>
        /// Any absolute, well-formed URI counts as a feedback loop endpoint. Anything else, such as
        /// a bare id, is treated as a QuickBase application id.
        /// </summary>
        public static bool IsSimpleFeedbackLoopDestination(string destination)
        {
            return Uri.IsWellFormedUriString(destination, UriKind.Absolute);
        }

        internal ReportSender CreateInitializedSender()
        {
            if (IsSimpleFeedbackLoopDestination(mProblemReportDestination))
            {
                string alternateDestination = this.AlternateDestination;
                return new SFLoopReportSender(mProblemReportDestination, alternateDestination);
            }
            else
            {
                return CreateInitializedQuickBaseSender(mProblemReportDestination);
            }
        }

        internal QuickBaseReportSender CreateInitializedQuickBaseSender(string applicationId)
        {
            QuickBaseReportSender sender = new QuickBaseReportSender();

            //this is the API token for all ESD QuickBase data tables:
            sender.QuickBaseTicket = "<QUICKBASE_USER_TOKEN>";

            //specifies the quickbase system alternate to send the report to if the customer's app does not override it:
            sender.QuickBaseSystemAlternateUri = AlternateDestination;
            sender.ApplicationId = applicationId;
            sender.CollectMetrics = true;

            sender.CollectMoreDiagnosticsFieldName = "Collect More Diagnostics";
            sender.DefaultSolutionFieldName = "Default Solution";
            sender.ErrorCodeFieldName = "Error Code";
            sender.ErrorMessageFieldName = "Message";
            sender.ProductFieldName = "Product Name";
            sender.ReleaseFieldName = "Release";
            sender.ReportFileFieldName = "Report";
            sender.SolutionURIFieldName = "Solution URI";
            sender.SubProductNameFieldName = "Sub Product Name";
            sender.VersionFieldName = "Version";

            string message;
            if (mException != null)
            {
                message = mException.Message;

                IReportErrorOverride reportErrorOverride = mException as IReportErrorOverride;
                if (reportErrorOverride != null)
                {
                    // The error code is prefixed only when the message does not already contain
                    // it. For example, code 42 with message "Failed" becomes "TypeName: 42,
                    // Failed", while "Error 42" stays unchanged.
                    if (!message.Contains(reportErrorOverride.ErrorCode.ToString()))
                    {
                        message = mException.GetType().Name + ": " + reportErrorOverride.ErrorCode + ", " + message;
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

            // Added after the field names are configured, because it is keyed by
            // ErrorMessageFieldName.
            sender.AddReportField(sender.ErrorMessageFieldName, message);

            sender.AddReportField("Category", "Electronic Software Delivery");
            sender.AddReportField("Process Name", System.Diagnostics.Process.GetCurrentProcess().ProcessName);
            // MachineName can throw. The field is then omitted and the report is still sent.
            try
            {
                sender.AddReportField("Computer Name", Environment.MachineName);
            }
            catch (Exception ex)
            {
                mLog.Error("Failed to get the MachineName to send with problem report.", ex);
            }
            sender.AddReportField("Metrics Source", this.MetricsSource);

            return sender;
        }

        internal ProblemReport CreateInitializedReport()
        {
            ProblemReport problemReport = null;

            // The sub product name and release come from the static fields, so every report
            // carries "ESD" and this assembly's version rather than values supplied by the caller.
            ProductInfo productInfo = new ProductInfo(mProductName, mSubProductName, mVersion, mRelease);
            if (mException != null)
            {
                problemReport = new ProblemReport(mException, productInfo);
            }
            else
            {
                problemReport = new ProblemReport(productInfo);
            }

            return problemReport;
        }

        private static bool FlashForm(Form form)
        {
            IntPtr hwnd = form.Handle;

            FLASHWINFO fInfo = new FLASHWINFO();
            // FLASHWINFO requires cbSize to hold the marshaled struct size, or the call fails.
            fInfo.cbSize = Convert.ToUInt32(Marshal.SizeOf(fInfo));
            fInfo.hwnd = hwnd;
            fInfo.dwFlags = 15u; //flash caption and taskbar button until the window comes to the foreground
            // A maximum count together with a zero timeout makes flashing continue at the default
            // rate until the window comes to the foreground.
            fInfo.uCount = uint.MaxValue;
            fInfo.dwTimeout = 0;

            return User32NativeMethods.FlashWindowEx(ref fInfo) == 0; //flash until this form has focus
        }

        private IWin32Window mOwner;
        private Exception mException;
        private string mErrorMessage;
        private string mProblemReportDestination;
        private string mProductName;
        private static string mSubProductName = "ESD";
        /// <summary>
        /// Evaluated once per process from the assembly that contains this class, not from the
        /// calling application.
        /// </summary>
        private static string mRelease = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        private string mVersion;

        private static ClientLogger mLog = ClientLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Gets or sets the tertiary destination. This is where 
        /// the domain is not available as the tertiary destination.
        /// </summary>
        public string AlternateDestination { get; set; }

        /// <summary>
        /// Gets or sets the app icon location.
        /// </summary>
        public string AppIconLocation { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the user has solicited
        /// to send the problem report.
        /// </summary>
        public bool UserSolicited { get; set; }
        public string ProductDisplayName { get; set; }

        public string MetricsSource { get; set; }

        /// <summary>
        /// Gets or sets a user-specified URI for an administrator's specified privacy policy.
        /// </summary>
        public Uri PrivacyPolicyUri { get; set; }

        /// <summary>
        /// Gets or sets a user-specified URI for an administrator's specified customer support resource.
        /// </summary>
        public Uri CustomerSupportUri { get; set; }

        /// <summary>
        /// The color used for the banner at the top of report view.
        /// </summary>
        public Color? BannerBackgroundColor { get; set; }

        /// <summary>
        /// The color used for the background of report view.
        /// </summary>
        public Color? BodyBackgroundColor { get; set; }
    }
}
