using System;
using System.Drawing;
using System.Windows.Forms;
using Intuit.Jalrato.Map.Features.Reporter.UI.Winforms;

namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// <summary>
    /// Runs the problem report dialog: looks for a known solution when asked to, lets the user
    /// choose, has the appenders add to the report, and sends it.
    /// </summary>
    public class ProblemReportController
    {
        private readonly ProblemReportView mView;
        private readonly Report mReport;
        private readonly ReportSender mSender;
        private readonly IWin32Window mOwner;

        public ProblemReportController(ProblemReportView view, Report report, ReportSender sender)
        {
            mView = view;
            mReport = report;
            mSender = sender;
        }

        /// <summary>
        /// A controller for the sender's report, with a dialog made from the view configuration.
        /// </summary>
        public ProblemReportController(ReportSender sender, WinFormsViewConfiguration viewConfiguration)
            : this(new ProblemReportView(ToViewConfig(viewConfiguration)), sender.Report, sender)
        {
            mOwner = viewConfiguration.Owner;
        }

        /// <summary>
        /// Raised before the report is sent, so that handlers add to it.
        /// </summary>
        public event EventHandler<AppendToReportEventArgs> AppendToReport;

        /// <summary>
        /// The solution found, or null when none was looked for.
        /// </summary>
        public ReportSolution ReportSolution { get; private set; }

        /// <summary>
        /// OK when the report was sent, Cancel when the user closed the dialog, chose not to send,
        /// or the sending failed (the user is told).
        /// </summary>
        public DialogResult ShowModal(ProblemReportOperation operation)
        {
            if (operation == ProblemReportOperation.FindSolutionAndSend || operation == ProblemReportOperation.CheckForSolutionAndCreateProblemReport)
            {
                ReportSolution = mSender.CheckForSolution(mReport);
            }
            mView.ReportSolution = ReportSolution;
            DialogResult result = mView.ShowDialog(mOwner);
            if (result != DialogResult.OK || !mView.SendSelected)
            {
                return DialogResult.Cancel;
            }
            using (new WaitCursorScope())
            {
                AppendToReportEventArgs args = new AppendToReportEventArgs(mReport);
                EventHandler<AppendToReportEventArgs> handler = AppendToReport;
                if (handler != null)
                {
                    handler(this, args);
                }
                bool wasSent;
                mSender.Send(mReport, out wasSent);
                if (!wasSent)
                {
                    MessageBox.Show(mOwner, "The report could not be sent: " + mSender.LastError.Message, mView.Text);
                    return DialogResult.Cancel;
                }
            }
            return DialogResult.OK;
        }

        private static WinFormReportViewConfig ToViewConfig(WinFormsViewConfiguration configuration)
        {
            WinFormReportViewConfig config = new WinFormReportViewConfig();
            config.Title = configuration.Title;
            config.AppShortName = configuration.AppShortName;
            config.IntroductionWhenSolutionFound = configuration.HeaderWhenSolutionFound;
            config.IntroductionWhenSolutionNotFound = configuration.HeaderWhenSolutionNotFound;
            config.DetailLineWhenSolutionFound = configuration.DetailWhenSolutionFound;
            config.DetailLineWhenSolutionNotFound = configuration.DetailWhenSolutionNotFound;
            config.CanCollectUserInfoWhenSolutionFound = true;
            config.CanCollectUserInfoWhenSolutionNotFound = true;
            config.CheckValidEmail = true;
            config.Owner = configuration.Owner;
            config.FormIcon = configuration.ProductIcon;
            config.ProductIcon = configuration.ProductIcon == null ? null : configuration.ProductIcon.ToBitmap();
            config.PrivacyPolicyUri = configuration.PrivacyPolicyUri;
            config.CustomerSupportUri = configuration.CustomerSupportUri;
            if (configuration.BannerBackgroundColor.HasValue)
            {
                config.BannerBackgroundColor = configuration.BannerBackgroundColor.Value;
            }
            if (configuration.BodyBackgroundColor.HasValue)
            {
                config.BodyBackgroundColor = configuration.BodyBackgroundColor.Value;
            }
            return config;
        }

        private sealed class WaitCursorScope : IDisposable
        {
            private readonly Cursor mPrevious = Cursor.Current;

            public WaitCursorScope()
            {
                Cursor.Current = Cursors.WaitCursor;
            }

            public void Dispose()
            {
                Cursor.Current = mPrevious;
            }
        }
    }
}
