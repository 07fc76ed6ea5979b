/*
 * Builds one entry in an update list for a single update activity. The entry holds a status icon
 * and bold title, the end time, the package summary when expanded, and for a failed activity an
 * error line and a link. Clicking that link raises ErrorLinkClicked with an
 * ErrorLinkClickedEventArgs holding the activity's message and result code, so the form holding
 * the panel decides what to do with it. CustomLinkLabel gives that link its hand cursor, hover
 * underline and link role.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.Core.Util;
using Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced;
using Intuit.Jalrato.Esd.WinClient.Application.UX.Properties;

namespace Intuit.Jalrato.Esd.WinClient.Application.UX
{
    /// <summary>
    /// The user asked for the error of an update: its code and message, and whether to look for
    /// a solution online first.
    /// </summary>
    public class ErrorLinkClickedEventArgs : EventArgs
    {
        /// <summary>
        /// Only stores the values; this panel passes a null error and gives the activity's message
        /// and result code instead.
        /// </summary>
        public ErrorLinkClickedEventArgs(Exception error, string errorMessage, int? resultCode, bool checkForSolution)
        {
            Error = error;
            ErrorMessage = errorMessage;
            ResultCode = resultCode;
            CheckForSolution = checkForSolution;
        }

        public Exception Error { get; private set; }
        public string ErrorMessage { get; private set; }
        public int? ResultCode { get; private set; }
        public bool CheckForSolution { get; private set; }
    }

    /// <summary>
    /// One update in a list: status icon, title, when it ended, its summary when expanded, and for
    /// a failure its error with links to the solution and to help.
    /// </summary>
    public class RecentUpdatePanel : TableLayoutPanel
    {
        private readonly UpdateActivity mActivity;

        public RecentUpdatePanel(UpdateActivity activity, bool expanded)
        {
            mActivity = activity;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ColumnCount = 2;
            // The first column sizes itself to the 16-pixel icon, and the second takes all the
            // remaining width, so every text row lines up under the title.
            ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));

            UpdatePackage package = activity.UpdatePackage;
            // An activity with no package, such as a check for updates, is titled by its type
            // name.
            string title = package == null ? activity.GetType().Name : package.ShownDisplayTitle;
            PictureBox icon = new PictureBox { Image = activity.IsSuccessful ? Resources.Success16x16 : Resources.Error16x16, Size = new Size(16, 16), Margin = new Padding(0, 2, 5, 0) };
            Label titleLabel = new Label { Text = title, AutoSize = true, Font = new Font(Font, FontStyle.Bold) };
            Controls.Add(icon, 0, 0);
            Controls.Add(titleLabel, 1, 0);
            // The "g" pattern gives the short date and short time in the user's current culture.
            AddText(activity.EndDateTime.ToString("g", CultureInfo.CurrentCulture));
            if (expanded && package != null && !string.IsNullOrEmpty(package.ShownSummary))
            {
                AddText(package.ShownSummary);
            }
            if (!activity.IsSuccessful)
            {
                // The space comes first only when there is a code. With a result code of 5 and a
                // localised word of Error, the line reads "Error 5: ...". With no code it reads
                // "Error: ...".
                string code = activity.ResultCode == null ? "" : " " + activity.ResultCode.Value.ToString(CultureInfo.InvariantCulture);
                AddText(Resources.ResourceManager.GetString("Error", new CultureInfo(LocalisationUtilities.ProductLocale)) + code + ": " + ViewerUtilities.LocaliseErrorMessage(activity.ErrorMessage));
                CustomLinkLabel solution = new CustomLinkLabel { Text = Resources.ResourceManager.GetString("CheckForSolutionLinkText", new CultureInfo(LocalisationUtilities.ProductLocale)), AutoSize = true };
                // This is the only link the panel makes, so the event it raises always carries
                // checkForSolution true.
                solution.LinkClicked += (s, e) => OnErrorLinkClicked(true);
                Controls.Add(solution, 1, RowCount++);
            }
        }

        public event EventHandler<ErrorLinkClickedEventArgs> ErrorLinkClicked;

        public UpdateActivity Activity
        {
            get { return mActivity; }
        }

        private void AddText(string text)
        {
            // A height of 0 in MaximumSize leaves the height free, so the label wraps at the
            // panel's maximum width, with no limit when that width is 0. RowCount++ puts the label
            // in row RowCount and then moves it on for the next call.
            Controls.Add(new Label { Text = text, AutoSize = true, MaximumSize = new Size(MaximumSize.Width, 0) }, 1, RowCount++);
        }

        private void OnErrorLinkClicked(bool checkForSolution)
        {
            // Copying the delegate first keeps a handler that is removed between the check and the
            // call from becoming a null call.
            EventHandler<ErrorLinkClickedEventArgs> handler = ErrorLinkClicked;
            if (handler != null)
            {
                handler(this, new ErrorLinkClickedEventArgs(null, mActivity.ErrorMessage, mActivity.ResultCode, checkForSolution));
            }
        }
    }

    /// <summary>
    /// A link label that takes the focus cue and hand cursor of a link, and reads as a link to
    /// accessibility tools.
    /// </summary>
    public class CustomLinkLabel : LinkLabel
    {
        public CustomLinkLabel()
        {
            Cursor = Cursors.Hand;
            LinkBehavior = LinkBehavior.HoverUnderline;
            AccessibleRole = AccessibleRole.Link;
        }
    }
}
