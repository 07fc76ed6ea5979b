using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Core.Util;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.UX;
using Intuit.Jalrato.Esd.WinClient.Api.UXSettingsDescriptor;

namespace Intuit.Jalrato.Esd.WinClient.Application.UX
{
    /// <summary>
    /// Help pages that the update dialogs open.
    /// </summary>
    public enum HelpTopic
    {
        UpdateError,
        UninstallingUpdates
    }

    /// <summary>
    /// The base of the update dialogs: takes the product's look and names from the dialog data
    /// (ApplySkin), hands them on to the dialogs it opens (CopySkin), and sends problem reports
    /// and opens help for the errors shown.
    /// </summary>
    public class BaseForm : Form
    {
        private static readonly ClientLogger sLogger = ClientLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);
        private UXDialogData mDialogData = new UXDialogData();

        public BaseForm()
        {
            Font = SystemFonts.MessageBoxFont;
            BaseFlatStyle = FlatStyle.System;
            HighlightColor = SystemColors.Window;
        }

        /// <summary>
        /// The update history behind the dialog.
        /// </summary>
        public Model Model { get; set; }

        public string ApplicationId
        {
            get { return mDialogData.ApplicationId ?? (Model == null ? null : Model.ApplicationId); }
        }

        public string DisplayName
        {
            get { return mDialogData.DisplayName ?? ""; }
        }

        public string ProductLocale
        {
            get { return string.IsNullOrEmpty(mDialogData.ProductLocale) ? LocalisationUtilities.ProductLocale : mDialogData.ProductLocale; }
        }

        public System.Resources.ResourceManager UXResourceManager
        {
            get { return Properties.Resources.ResourceManager; }
        }

        public Image BannerImage
        {
            get { return mDialogData.BannerImage ?? Properties.Resources.DefaultBannerImage; }
        }

        public UXTheme? Theme
        {
            get { return mDialogData.UXSettings.ApplicableUXSettings.Theme; }
        }

        public Font LargerFont { get; private set; }

        public Font BoldFont { get; private set; }

        public Color HighlightColor { get; protected set; }

        public FlatStyle BaseFlatStyle { get; protected set; }

        /// <summary>
        /// Takes the names, locale, icon, art and look of the dialog data.
        /// </summary>
        public virtual void ApplySkin(UXDialogData dialogData)
        {
            mDialogData = dialogData ?? new UXDialogData();
            ViewerUtilities.ErrorMessageResources = UXResourceManager;
            Text = DisplayName + " - " + UXResourceManager.GetString("Updater", new CultureInfo(ProductLocale));
            LargerFont = new Font(Font.FontFamily, Font.Size * 1.25f, FontStyle.Bold);
            BoldFont = new Font(Font, FontStyle.Bold);
            if (mDialogData.Icon != null)
            {
                Icon = mDialogData.Icon;
            }
            else
            {
                ShowIcon = false;
            }
            if (Theme == UXTheme.Modern || Theme == UXTheme.ThemeTwo)
            {
                BackColor = Color.White;
                BaseFlatStyle = FlatStyle.Flat;
            }
            RightToLeft = new CultureInfo(ProductLocale).TextInfo.IsRightToLeft ? RightToLeft.Yes : RightToLeft.No;
        }

        /// <summary>
        /// Gives a dialog opened from this one the same skin and model.
        /// </summary>
        public void CopySkin(BaseForm form)
        {
            form.Model = Model;
            form.ApplySkin(mDialogData);
        }

        /// <summary>
        /// Sends a problem report that the user asked for, about the error when there is one.
        /// </summary>
        public void SendDiagnostics(Exception error)
        {
            Reporter reporter = error != null
                ? new Reporter(this, error, mDialogData.ProblemReportDestination, DisplayName, mDialogData.ProductVersion)
                : new Reporter(this, "Diagnostic information sent by the user.", mDialogData.ProblemReportDestination, DisplayName, mDialogData.ProductVersion);
            reporter.UserSolicited = true;
            reporter.ProductDisplayName = DisplayName;
            reporter.Send(true);
        }

        /// <summary>
        /// Looks for a known solution to the error and sends the report; solutionLaunched tells
        /// whether a solution was found and shown.
        /// </summary>
        public void CheckForSolutionAndSendProblemReport(Exception error, string errorMessage, out bool solutionLaunched)
        {
            Reporter reporter = error != null
                ? new Reporter(this, error, mDialogData.ProblemReportDestination, DisplayName, mDialogData.ProductVersion)
                : new Reporter(this, errorMessage ?? "", mDialogData.ProblemReportDestination, DisplayName, mDialogData.ProductVersion);
            reporter.UserSolicited = true;
            reporter.ProductDisplayName = DisplayName;
            reporter.CheckForSolutionAndSend(out solutionLaunched);
        }

        public void ShowHelpTopic(HelpTopic topic)
        {
            OpenHelp("topic=" + topic);
        }

        public void ShowHelpTopic(Exception error)
        {
            OpenHelp("topic=" + HelpTopic.UpdateError + "&error=" + Uri.EscapeDataString(error.GetType().Name));
        }

        public void ShowHelpTopic(int? resultCode)
        {
            OpenHelp("topic=" + HelpTopic.UpdateError + (resultCode == null ? "" : "&error=" + resultCode.Value.ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Opens the product's help address with the query; without one, nothing opens.
        /// </summary>
        private void OpenHelp(string query)
        {
            if (mDialogData.HelpUri == null)
            {
                sLogger.Warning("No help address to open for " + query);
                return;
            }
            string uri = mDialogData.HelpUri + (mDialogData.HelpUri.Query.Length > 0 ? "&" : "?") + query;
            try
            {
                Process.Start(uri);
            }
            catch (Exception ex)
            {
                sLogger.Error("Failed to open help " + uri, ex);
            }
        }
    }
}
