/*
 * Builds a fixed-size WinForms dialog that asks whether to send a problem report, taking its
 * texts, icons, colours and per-case choices from a WinFormReportViewConfig. Assigning
 * ReportSolution switches the introduction, detail line, solution link, "Do not send" option,
 * default selection and the e-mail/description panel between the found and not-found variants of
 * that config. The constructor assigns null, so a new dialog shows the not-found variant until a
 * solution is set. When the dialog is closed with Send, callers read SendSelected and the Text of
 * the two element-reference controls.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Intuit.Jalrato.Map.Features.Reporter.UI.Winforms
{
    /// <summary>
    /// Which send option the dialog preselects; any value other than SendAllDiagnostics checks "Do
    /// not send" in the ReportSolution setter.
    /// </summary>
    public enum DefaultReportingBehavior
    {
        SendAllDiagnostics,
        DoNotSend
    }

    /// <summary>
    /// The texts and choices of the WinForms problem report dialog, for the cases with and without
    /// a known solution.
    /// </summary>
    public class WinFormReportViewConfig
    {
        /// <summary>
        /// Only the two colours get defaults; every other member starts at its type's default, so
        /// both DefaultSelection properties start as SendAllDiagnostics, the enum's first value.
        /// </summary>
        public WinFormReportViewConfig()
        {
            BannerBackgroundColor = SystemColors.Window;
            BodyBackgroundColor = SystemColors.Control;
        }

        public string Title { get; set; }
        public string AppShortName { get; set; }
        public string IntroductionWhenSolutionFound { get; set; }
        public string IntroductionWhenSolutionNotFound { get; set; }
        public string DetailLineWhenSolutionFound { get; set; }
        public string DetailLineWhenSolutionNotFound { get; set; }
        /// <summary>
        /// These set only whether the "Do not send" option is visible; which option is checked
        /// comes from the DefaultSelection properties.
        /// </summary>
        public bool ShowDoNotSendWhenSolutionFound { get; set; }
        public bool ShowDoNotSendWhenSolutionNotFound { get; set; }
        public DefaultReportingBehavior DefaultSelectionWhenSolutionFound { get; set; }
        public DefaultReportingBehavior DefaultSelectionWhenSolutionNotFound { get; set; }
        /// <summary>
        /// Controls the panel with the e-mail and description boxes; the e-mail check on Send runs
        /// only while that panel is visible.
        /// </summary>
        public bool CanCollectUserInfoWhenSolutionFound { get; set; }
        public bool CanCollectUserInfoWhenSolutionNotFound { get; set; }
        public bool CheckValidEmail { get; set; }
        public IWin32Window Owner { get; set; }
        public Image ProductIcon { get; set; }
        public Icon FormIcon { get; set; }
        public Uri PrivacyPolicyUri { get; set; }
        public Uri CustomerSupportUri { get; set; }
        public Color BannerBackgroundColor { get; set; }
        public Color BodyBackgroundColor { get; set; }
    }

    /// <summary>
    /// The WinForms problem report dialog: what happened, a link to a known solution, the choice
    /// to send, the user's e-mail address and description, and Send / Close.
    /// </summary>
    public class ProblemReportView : Form
    {
        private static readonly Regex sEmail = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        private readonly WinFormReportViewConfig mConfig;
        private readonly Label mIntroduction = new Label { AutoSize = false, Dock = DockStyle.Top, Height = 60 };
        private readonly Label mDetail = new Label { AutoSize = false, Dock = DockStyle.Top, Height = 30 };
        private readonly LinkLabel mSolution = new LinkLabel { Dock = DockStyle.Top, Height = 24, Visible = false };
        private readonly RadioButton mSend = new RadioButton { Text = "Send the report with all diagnostics", Dock = DockStyle.Top, Checked = true };
        private readonly RadioButton mDoNotSend = new RadioButton { Text = "Do not send", Dock = DockStyle.Top };
        private readonly TextBox mEmail = new TextBox { Dock = DockStyle.Top };
        private readonly TextBox mDescription = new TextBox { Dock = DockStyle.Top, Multiline = true, Height = 70 };
        private readonly Panel mUserInfo = new Panel { Dock = DockStyle.Top, Height = 130 };
        /// <summary>
        /// A button's DialogResult closes a modal dialog with that result, unless the click handler
        /// resets it.
        /// </summary>
        private readonly Button mSendButton = new Button { Text = "Send", DialogResult = DialogResult.OK };
        private readonly Button mCloseButton = new Button { Text = "Close", DialogResult = DialogResult.Cancel };
        private ReportSolution mReportSolution;

        public ProblemReportView(WinFormReportViewConfig config)
        {
            mConfig = config;
            Text = config.Title;
            if (config.FormIcon != null)
            {
                Icon = config.FormIcon;
            }
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(480, 380);
            BackColor = config.BodyBackgroundColor;
            // Enter acts as Send, so it also goes through the e-mail check, and Esc acts as Close.
            AcceptButton = mSendButton;
            CancelButton = mCloseButton;

            Panel banner = new Panel { Dock = DockStyle.Top, Height = 48, BackColor = config.BannerBackgroundColor };
            // The name starts at x 52, to the right of the 32-pixel icon placed at x 8.
            banner.Controls.Add(new Label { Text = config.AppShortName, Font = new Font(Font.FontFamily, 12f, FontStyle.Bold), AutoSize = true, Location = new Point(52, 14) });
            banner.Controls.Add(new PictureBox { Image = config.ProductIcon, Size = new Size(32, 32), Location = new Point(8, 8), SizeMode = PictureBoxSizeMode.Zoom });

            // Docked controls are laid out from the last added to the first, so the last added Top
            // control sits highest: the e-mail label and box come above the description label and
            // box.
            mUserInfo.Controls.Add(mDescription);
            mUserInfo.Controls.Add(new Label { Text = "What were you doing when the problem happened?", Dock = DockStyle.Top });
            mUserInfo.Controls.Add(mEmail);
            mUserInfo.Controls.Add(new Label { Text = "Your e-mail address (optional):", Dock = DockStyle.Top });

            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(mCloseButton);
            buttons.Controls.Add(mSendButton);
            if (config.PrivacyPolicyUri != null)
            {
                LinkLabel privacy = new LinkLabel { Text = "Privacy policy", AutoSize = true, Margin = new Padding(3, 8, 3, 3) };
                privacy.LinkClicked += (s, e) => Open(config.PrivacyPolicyUri);
                buttons.Controls.Add(privacy);
            }
            // The link is visible only when the current solution has a SolutionUri, and Open also
            // ignores null.
            mSolution.LinkClicked += (s, e) => Open(mReportSolution.SolutionUri);

            // The reverse add order puts mIntroduction at the top and mUserInfo at the bottom; the
            // form adds body first so that it fills the space left by the banner and the button
            // row.
            Panel body = new Panel { Dock = DockStyle.Fill, Padding = new Padding(10) };
            body.Controls.Add(mUserInfo);
            body.Controls.Add(mDoNotSend);
            body.Controls.Add(mSend);
            body.Controls.Add(mSolution);
            body.Controls.Add(mDetail);
            body.Controls.Add(mIntroduction);
            Controls.Add(body);
            Controls.Add(buttons);
            Controls.Add(banner);
            mSendButton.Click += SendButton_Click;
            // Runs the setter once, so every text and choice starts in its not-found variant.
            ReportSolution = null;
        }

        /// <summary>
        /// The text box whose text is the user's e-mail address when the report is sent.
        /// </summary>
        public Control EmailElementReference
        {
            // Typed as Control; callers read its Text once the dialog is closed.
            get { return mEmail; }
        }

        /// <summary>
        /// The text box whose text is the user's description when the report is sent.
        /// </summary>
        public Control ProblemDescriptionElementReference
        {
            get { return mDescription; }
        }

        public bool SendSelected
        {
            get { return mSend.Checked; }
        }

        /// <summary>
        /// Shows the texts and choices for a found solution (with its link) or for none.
        /// </summary>
        public ReportSolution ReportSolution
        {
            get
            {
                return mReportSolution;
            }
            set
            {
                mReportSolution = value;
                // A null solution and one without SolutionExists are both treated as "not found".
                bool found = value != null && value.SolutionExists;
                mIntroduction.Text = found ? mConfig.IntroductionWhenSolutionFound : mConfig.IntroductionWhenSolutionNotFound;
                mDetail.Text = found ? mConfig.DetailLineWhenSolutionFound : mConfig.DetailLineWhenSolutionNotFound;
                mSolution.Visible = found && value.SolutionUri != null;
                // The link's text is the solution address itself, and it is empty whenever the
                // link is hidden.
                mSolution.Text = found && value.SolutionUri != null ? value.SolutionUri.ToString() : "";
                mDoNotSend.Visible = found ? mConfig.ShowDoNotSendWhenSolutionFound : mConfig.ShowDoNotSendWhenSolutionNotFound;
                DefaultReportingBehavior selection = found ? mConfig.DefaultSelectionWhenSolutionFound : mConfig.DefaultSelectionWhenSolutionNotFound;
                // Unchecking a radio button does not check its sibling, so both states are set;
                // for example, a DoNotSend default leaves mSend false and mDoNotSend true.
                mSend.Checked = selection == DefaultReportingBehavior.SendAllDiagnostics;
                mDoNotSend.Checked = !mSend.Checked;
                mUserInfo.Visible = found ? mConfig.CanCollectUserInfoWhenSolutionFound : mConfig.CanCollectUserInfoWhenSolutionNotFound;
            }
        }

        /// <summary>
        /// An e-mail address that is given must look like one when CheckValidEmail is set.
        /// </summary>
        private void SendButton_Click(object sender, EventArgs e)
        {
            string email = mEmail.Text.Trim();
            // The check applies only when it is enabled, the e-mail box is shown and the box is
            // not empty.
            if (mConfig.CheckValidEmail && mUserInfo.Visible && email.Length > 0 && !sEmail.IsMatch(email))
            {
                MessageBox.Show(this, "Please enter a valid e-mail address, or leave it empty.", Text);
                // The button has already set the form's result to OK; resetting it to None keeps
                // the dialog open so the address can be corrected.
                DialogResult = DialogResult.None;
            }
        }

        /// <summary>
        /// Doing nothing on null lets both link handlers call this without checks of their own.
        /// </summary>
        private static void Open(Uri uri)
        {
            if (uri != null)
            {
                Process.Start(uri.ToString());
            }
        }
    }
}
