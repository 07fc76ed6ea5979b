/*
 * Shows a dialog listing recent update activities, split into a succeeded section and a failed
 * section, each holding one RecentUpdatePanel per activity. A caller creates the form, may set
 * RecentUpdates and IsCurrent, then calls ApplySkin, which reads both. ApplySkin counts successes
 * and failures, collapses any empty section, and fills the remaining section or sections with
 * panels. The panels' error links, the OK button, the settings button and the diagnostics button
 * each go through a handler here. Every close path reaches the FormClosing handler, which
 * acknowledges the activities on the model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.Core.Portable.Logging;
using Intuit.Jalrato.Esd.WinClient.Api;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.UX;
using Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced;
using Intuit.Jalrato.Esd.WinClient.Application.UX.Properties;

using UXThemeSettingType = Intuit.Jalrato.Esd.WinClient.Api.UXSettingsDescriptor.UXTheme;

namespace Intuit.Jalrato.Esd.WinClient.Application.UX
{

    #region Public Classes

    /// <summary>
    /// A BaseForm whose Model, skin fonts, colours and locale are used throughout ApplySkin and the
    /// event handlers.
    /// </summary>
    public class RecentUpdatesForm : BaseForm
    {
        #region Private Fields

        // recent updates to display
        ReadOnlyCollection<UpdateActivity> mRecentUpdates;

        // is the client up to date? (do we need to display the update settings button?)
        bool mIsCurrent;

        // Is this dialog currently hidden, should we be showing it at all?
        bool mIsHidden;

        /// <summary>
        /// One logger shared by all instances, keyed on this class's type.
        /// </summary>
        private static readonly ClientLogger sLogger = ClientLogger.GetInstance(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        #endregion

        #region Public Properties

        /// <summary>
        /// If this is still null when ApplySkin runs, ApplySkin fills it from
        /// Model.RecentUpdateActivities sorted by end time; a value set here is used as given and
        /// is not sorted.
        /// </summary>
        public ReadOnlyCollection<UpdateActivity> RecentUpdates
        {
            get { return mRecentUpdates; }
            set { mRecentUpdates = value; }
        }

        /// <summary>
        /// Read only in ApplySkin, so it must be set before that call; false makes the settings
        /// button visible.
        /// </summary>
        public bool IsCurrent
        {
            get { return mIsCurrent; }
            set { mIsCurrent = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// When isHidden is true, the Load handler closes the form at once, so the activities are
        /// acknowledged without being shown.
        /// </summary>
        public RecentUpdatesForm(bool isHidden)
        {
            // Store whether we are hiding this dialog or not.
            mIsHidden = isHidden;

            // Show UI
            InitializeComponent();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Layout is suspended on all four containers before any change and resumed at the end, so
        /// the many control and panel additions cause one layout pass instead of one each.
        /// </summary>
        public override void ApplySkin(UXDialogData dialogData)
        {
            mSucceededUpdatesDetailsPanel.SuspendLayout();
            mFailedUpdatesDetailsPanel.SuspendLayout();
            mButtonsFlowLayoutPanel.SuspendLayout();
            mMainTableLayoutPanel.SuspendLayout();

            base.ApplySkin(dialogData);

            // A new CultureInfo is built from ProductLocale for every lookup, so all strings come
            // from the product's locale rather than the thread's.
            Text = DisplayName + " - " + UXResourceManager.GetString("Updater", new CultureInfo(ProductLocale));
            mBannerImagePictureBox.Image = BannerImage;
            mOkButton.Text = UXResourceManager.GetString("OkButtonText", new CultureInfo(ProductLocale));
            mOkButton.Select();
            if (!mIsCurrent)
            {
                mChangeUpdateSettingsButton.Text = UXResourceManager.GetString("ChangeUpdateSettingsButtonText", new CultureInfo(ProductLocale));
                mChangeUpdateSettingsButton.Visible = true;
            }

            if (mRecentUpdates == null)
            {
                // Only filled on the first call with a null value; later calls reuse the stored
                // collection.
                mRecentUpdates = SortRecentUpdates(Model.RecentUpdateActivities);
            }

            // Each activity counts once as success or failure; for example, three activities with
            // one failure give numSuccess 2 and numFailure 1, and both sections stay.
            int numSuccess = 0;
            int numFailure = 0;
            foreach (UpdateActivity updateActivity in mRecentUpdates)
            {
                if (updateActivity.IsSuccessful)
                {
                    ++numSuccess;
                }
                else
                {
                    ++numFailure;
                }
            }

            if (numSuccess > 0)
            {
                // initially show full header secion
                mSucceededUpdatesHeaderLabel.Font = LargerFont;

                // The cast throws if dialogData is not a UXUpdateDialogData; the custom header is
                // used only when no update failed, so a mixed result always falls back to the
                // resource string.
                var successHeader = ((UXUpdateDialogData)dialogData).CustomSuccessHeaderTextForRecentUpdatesDialog;
                if (!string.IsNullOrEmpty(successHeader) && numFailure == 0)
                {
                    mSucceededUpdatesHeaderLabel.Text = successHeader;
                }
                else
                {
                    mSucceededUpdatesHeaderLabel.Text
                        = UXResourceManager.GetString("SucceededUpdatesHeaderLabelText", new CultureInfo(ProductLocale));
                }

                // The highlight background is applied only to non-Modern themes; the Modern theme
                // keeps the designer's white details panel.
                if (dialogData.UXSettings.ApplicableUXSettings.Theme != UXThemeSettingType.Modern)
                {
                    mSucceededUpdatesDetailsPanel.BackColor = HighlightColor;
                }
            }

            if (numFailure > 0)
            {
                mFailedUpdatesHeaderLabel.Font = LargerFont;
                mFailedUpdatesHeaderLabel.Text = UXResourceManager.GetString("FailedUpdatesHeaderLabelText", new CultureInfo(ProductLocale));

                if (dialogData.UXSettings.ApplicableUXSettings.Theme != UXThemeSettingType.Modern)
                {
                    mFailedUpdatesDetailsPanel.BackColor = HighlightColor;
                }
            }

            if (dialogData.UXSettings.ApplicableUXSettings.Theme == UXThemeSettingType.Modern)
            {
                ThemeUtilities.StylePrimaryButtonForTheme(dialogData.UXSettings.ApplicableUXSettings.Theme, mOkButton);
                ThemeUtilities.StyleSecondaryButtonForTheme(dialogData.UXSettings.ApplicableUXSettings.Theme, mSendDiagnosticInfoButton);
                ThemeUtilities.StyleSecondaryButtonForTheme(dialogData.UXSettings.ApplicableUXSettings.Theme, mChangeUpdateSettingsButton);

                // With the Modern theme and no failures, the OK button text becomes the "continue
                // using" string formatted with the short display name, replacing the OK text set
                // above.
                if (numFailure == 0)
                {
                    mOkButton.Text = String.Format(UXResourceManager.GetString("ContinueUsingAppText", new CultureInfo(ProductLocale)), dialogData.ShortDisplayName);
                }
            }
            else
            {
                mOkButton.Font = BoldFont;
                mOkButton.FlatStyle = BaseFlatStyle;
                mSendDiagnosticInfoButton.FlatStyle = BaseFlatStyle;
                mChangeUpdateSettingsButton.FlatStyle = BaseFlatStyle;
            }

            mSendDiagnosticInfoButton.Text = UXResourceManager.GetString("SendDiagnosticInformation", new CultureInfo(ProductLocale));

            // Must run after the counts are known; a section whose count is zero is removed from
            // the table.
            ReconfigureMainTableLayoutPanel(numSuccess > 0, numFailure > 0);

            // HACK: I tried setting AutoSize = true on RecentUpdatePanel (see below), but it wasn't working,
            //       which seems to be a known issue: http://support.microsoft.com/kb/943536
            //       So this code explicitly computes width for the panels that contain RecentUpdatePanels.
            int width = mSucceededUpdatesBorderPanel.ClientSize.Width - 2 - 10 - SystemInformation.VerticalScrollBarWidth;

            // Each activity becomes one panel, added to the succeeded or failed details panel in
            // the order of mRecentUpdates, so sorted input gives earliest first.
            foreach (UpdateActivity updateActivity in mRecentUpdates)
            {
                // HACK: We have to pass PackageDisplayProperties overriding to RecentUpdatePanel because all the other
                //       entities which can hold them would not survive UpdateDialog.
                var componentId = Model.GetComponentIdForPackage(updateActivity.UpdatePackage);
                // Overrides are written onto the package itself.
                if (componentId != null
                    && ((UXUpdateDialogData)dialogData).PackageDisplayProperties.Contains(componentId))
                {
                    // The override is written onto the shared UpdatePackage object, so it remains
                    // on that package after this form is gone.
                    PackageDisplayProperty displayOverriding = ((UXUpdateDialogData)dialogData).PackageDisplayProperties[componentId];

                    updateActivity.UpdatePackage.OverriddenDisplayTitle = displayOverriding.Title;
                    updateActivity.UpdatePackage.OverriddenSummary = displayOverriding.Summary;
                }

                // The second argument is true only for a successful activity when exactly one
                // update succeeded.
                RecentUpdatePanel panel = new RecentUpdatePanel(updateActivity, updateActivity.IsSuccessful && numSuccess == 1);
                panel.Font = this.Font;
                panel.ForeColor = this.ForeColor;
                panel.Margin = new Padding(5);

                // HACK: we know that;
                //       * width is > 0
                //       * set the height to 0 so that the it is computed by DefaltSize + MinimumSize logic in AutoSizeComponents()
                panel.MaximumSize = new Size(width, 0);
                // The width subtracts the border panel's 1-pixel padding on each side (2), this
                // panel's 5-pixel margin on each side (10) and a vertical scroll bar; for example,
                // 544 - 2 - 10 - 17 gives 515 with a 17-pixel scroll bar.
                panel.MinimumSize = new Size(width, 0);

                // Every panel, succeeded or failed, routes its error link to the same handler.
                panel.ErrorLinkClicked += new EventHandler<ErrorLinkClickedEventArgs>(panel_ErrorLinkClicked);

                if (updateActivity.IsSuccessful)
                {
                    mSucceededUpdatesDetailsPanel.Controls.Add(panel);
                    // The flow break keeps each panel on its own row, stacking the panels
                    // vertically.
                    mSucceededUpdatesDetailsPanel.SetFlowBreak(panel, true);
                }
                else
                {
                    mFailedUpdatesDetailsPanel.Controls.Add(panel);
                    mFailedUpdatesDetailsPanel.SetFlowBreak(panel, true);
                }
            }

            mSucceededUpdatesDetailsPanel.ResumeLayout();
            mFailedUpdatesDetailsPanel.ResumeLayout();
            mButtonsFlowLayoutPanel.ResumeLayout();
            mMainTableLayoutPanel.ResumeLayout();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The handler is wired to Load in InitializeComponent.
        /// </summary>
        private void RecentUpdatesForm_Load(object sender, EventArgs e)
        {
            sLogger.Debug("Form loading");

            if(mIsHidden)
            {
                Visible = false;
                // Calling the OK handler disables OK and closes the form, which runs the
                // FormClosing handler and acknowledges the activities.
                mOkButton_Click(sender, e);
            }
        }

        private void panel_ErrorLinkClicked(object sender, ErrorLinkClickedEventArgs e)
        {
            // pass checkForSolution=true only if the results is an error
            bool solutionLaunched = false;
            if (e.CheckForSolution)
            {
                // The problem report is attempted only when the link asks for a solution check;
                // solutionLaunched stays false otherwise.
                CheckForSolutionAndSendProblemReport(e.Error, e.ErrorMessage, out solutionLaunched);
            }
            // Help is shown unless a solution was actually launched.
            bool showHelp = !solutionLaunched;
            if (showHelp)
            {
                // If there was an error - use it as the parameter, because it helps provide more detailed answers
                // Otherwise, use the result code. We need at least one.
                if (e.Error != null)
                {
                    ShowHelpTopic(e.Error);
                }
                else
                {
                    ShowHelpTopic(e.ResultCode);
                }
            }
        }

        /// <summary>
        /// Also reached from the Load handler for a hidden form and through AcceptButton and
        /// CancelButton, which are both this button; disabling it blocks a second click while the
        /// form closes.
        /// </summary>
        private void mOkButton_Click(object sender, EventArgs e)
        {
            // user has seen the recent updates
            mOkButton.Enabled = false;

            Close();
        }

        /// <summary>
        /// Does nothing when both sections have content; with neither, the else branch runs and
        /// only the succeeded section is removed.
        /// </summary>
        private void ReconfigureMainTableLayoutPanel(bool showSucceeded, bool showFailed)
        {
            if(!showSucceeded || !showFailed)
            {
                // reconfigure the main table layout to remove the succeeded updates ui or the failed updates ui
                // as appropriate, the default layout always shows both.  By removing controls and collapsing
                // the related sections (row+padding) the button row moves to the bottom location.

                if (showSucceeded)
                {
                    // Rows 4 to 7 hold the failed header, a 5-pixel gap, the failed details and a
                    // 10-pixel gap; setting them to absolute zero collapses them and moves the
                    // button row up.
                    mMainTableLayoutPanel.Controls.Remove(mFailedIconPictureBox);
                    mMainTableLayoutPanel.Controls.Remove(mFailedUpdatesHeaderLabel);
                    mMainTableLayoutPanel.Controls.Remove(mFailedUpdatesBorderPanel);

                    // remove space allocated for the failed updates along with its padding
                    for (int i = 4; i < 8; ++i)
                    {
                        mMainTableLayoutPanel.RowStyles[i] = new RowStyle(SizeType.Absolute, 0);
                    }
                }
                else
                {
                    // Rows 0 to 3 are the succeeded counterpart of rows 4 to 7: header, gap,
                    // details and gap.
                    mMainTableLayoutPanel.Controls.Remove(mSucceededIconPictureBox);
                    mMainTableLayoutPanel.Controls.Remove(mSucceededUpdatesHeaderLabel);
                    mMainTableLayoutPanel.Controls.Remove(mSucceededUpdatesBorderPanel);

                    // remove space allocated for the succeeded updates along with its padding
                    for (int i = 0; i < 4; ++i)
                    {
                        mMainTableLayoutPanel.RowStyles[i] = new RowStyle(SizeType.Absolute, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new collection; the input is only read. An empty or single-item input skips
        /// the loop and comes back as a copy.
        /// </summary>
        public static ReadOnlyCollection<UpdateActivity> SortRecentUpdates(ReadOnlyCollection<UpdateActivity> updates)
        {
            // order the updates by end time, earliest first
            List<UpdateActivity> updateList = new List<UpdateActivity>();
            foreach (UpdateActivity updateActivity in updates)
            {
                updateList.Add(updateActivity);
            }

            int index;
            DateTime indexDate;

            // Selection sort: each pass moves the earliest remaining end time to position i. For
            // end times 3, 1, 2, the first pass moves 1 to the front, giving 1, 3, 2, and the
            // second gives 1, 2, 3.
            for (int i = 0; i < updateList.Count - 1; i++)
            {
                // find the earliest update in the unsorted portion of the list
                index = i;
                indexDate = updateList[i].EndDateTime;

                for (int j = i + 1; j < updateList.Count; j++)
                {
                    // The strict comparison keeps the first of equal end times, and RemoveAt plus
                    // Insert shifts the others in order, so ties keep their input order.
                    if (updateList[j].EndDateTime.CompareTo(indexDate) < 0)
                    {
                        index = j;
                        indexDate = updateList[j].EndDateTime;
                    }
                }

                // remove it and add it to the top of the unsorted portion
                if (index != i)
                {
                    UpdateActivity ua = updateList[index];
                    updateList.RemoveAt(index);
                    updateList.Insert(i, ua);
                }
            }

            return new ReadOnlyCollection<UpdateActivity>(updateList);
        }

        private void mSendDiagnosticInfoButton_Click(object sender, EventArgs e)
        {
            try
            {
                mSendDiagnosticInfoButton.Enabled = false;
                UseWaitCursor = true;
                // DoEvents lets the disabled button and wait cursor paint before SendDiagnostics
                // runs on the UI thread.
                System.Windows.Forms.Application.DoEvents();

                SendDiagnostics(null);
            }
            catch (Exception ex)
            {
                sLogger.Error("Failed to send diagnostic information.", ex);
                // The exception is logged and rethrown; the finally block still restores the
                // cursor and the button first.
                throw;
            }
            finally
            {
                UseWaitCursor = false;
                mSendDiagnosticInfoButton.Enabled = true;
            }
        }

        private void mChangeUpdateSettingsButton_Click(object sender, EventArgs e)
        {
            mChangeUpdateSettingsButton.Enabled = false;

            sLogger.Debug("Showing SetAutomaticUpdateSettingForm");
            // The child is modal, owned by this form, offset 40 pixels right and down from this
            // form, and given this form's skin before it is shown; the button stays disabled until
            // it closes.
            using (SetAutomaticUpdateSettingForm form = new SetAutomaticUpdateSettingForm())
            {
                form.StartPosition = FormStartPosition.Manual;
                form.Location = new Point(Location.X + 40, Location.Y + 40);
                form.Size = new Size(600, 400);
                form.ShowInTaskbar = false;
                CopySkin(form);
                form.ShowDialog(this);
            }

            mChangeUpdateSettingsButton.Enabled = true;
        }

        /// <summary>
        /// Runs on every close path, including OK, Escape through CancelButton and the window's
        /// close box, so activities are acknowledged however the form closes.
        /// </summary>
        private void RecentUpdatesForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // user has seen the recent updates
            Model.AcknowledgeRecentUpdateActivities();

            sLogger.Debug(string.Format("Form closing with DialogResult: '{0}', CloseReason: '{1}'", this.DialogResult.ToString(), e.CloseReason.ToString()));
        }

        private void RecentUpdatesForm_ResizeBegin(object sender, EventArgs e)
        {
            // Pairs with the ResizeEnd handler so layout is suspended while the user drags and is
            // redone once at the end.
            SuspendLayout();
        }

        private void RecentUpdatesForm_ResizeEnd(object sender, EventArgs e)
        {
            ResumeLayout();
        }

        private void mBannerImagePictureBox_MouseClick(object sender, MouseEventArgs e)
        {
            mBannerImagePictureBox.Enabled = false;
            try
            {
                // Only a left click while Control is the only modifier held shows the diagnostics
                // button, which is hidden in the designer; it then stays visible for the life of
                // the form.
                if (e.Button == MouseButtons.Left && Control.ModifierKeys == Keys.Control)
                {
                    sLogger.Info("BACKDOOR: Showing the Send Diagnostic Info button.");
                    mSendDiagnosticInfoButton.Visible = true;
                }
            }
            finally
            {
                mBannerImagePictureBox.Enabled = true;
            }
        }
        
        #endregion

        #region Windows Forms Designer Generated Code

        /// <summary>
        /// Disposes the designer container when it exists, then lets the base form release its own
        /// resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
        #region AUTO-GENERATED CODE (UI DESIGNER)

        /// <summary>
        /// Builds the designer layout: a banner docked on top, and below it a padded panel holding
        /// a four-column table whose rows carry the succeeded section, the failed section and a
        /// bottom button row.
        /// </summary>
        private void InitializeComponent()
        {
            mSendDiagnosticInfoButton = new System.Windows.Forms.Button();
            mSucceededIconPictureBox = new System.Windows.Forms.PictureBox();
            mFailedIconPictureBox = new System.Windows.Forms.PictureBox();
            mMainTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            mButtonsFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            mChangeUpdateSettingsButton = new System.Windows.Forms.Button();
            mFailedUpdatesHeaderLabel = new System.Windows.Forms.Label();
            mSucceededUpdatesBorderPanel = new System.Windows.Forms.Panel();
            mSucceededUpdatesDetailsPanel = new System.Windows.Forms.FlowLayoutPanel();
            mFailedUpdatesBorderPanel = new System.Windows.Forms.Panel();
            mFailedUpdatesDetailsPanel = new System.Windows.Forms.FlowLayoutPanel();
            mSucceededUpdatesHeaderLabel = new System.Windows.Forms.Label();
            mOkButton = new System.Windows.Forms.Button();
            mBannerImagePictureBox = new System.Windows.Forms.PictureBox();
            mResizeSupportPanel = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(mSucceededIconPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(mFailedIconPictureBox)).BeginInit();
            mMainTableLayoutPanel.SuspendLayout();
            mButtonsFlowLayoutPanel.SuspendLayout();
            mSucceededUpdatesBorderPanel.SuspendLayout();
            mFailedUpdatesBorderPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(mBannerImagePictureBox)).BeginInit();
            mResizeSupportPanel.SuspendLayout();
            SuspendLayout();
            // 
            // mSendDiagnosticInfoButton
            // 
            mSendDiagnosticInfoButton.AutoSize = true;
            mSendDiagnosticInfoButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            mSendDiagnosticInfoButton.Location = new System.Drawing.Point(139, 0);
            mSendDiagnosticInfoButton.Margin = new System.Windows.Forms.Padding(0);
            mSendDiagnosticInfoButton.MinimumSize = new System.Drawing.Size(75, 23);
            mSendDiagnosticInfoButton.Name = "mSendDiagnosticInfoButton";
            mSendDiagnosticInfoButton.Padding = new System.Windows.Forms.Padding(5, 0, 5, 0);
            mSendDiagnosticInfoButton.Size = new System.Drawing.Size(169, 23);
            mSendDiagnosticInfoButton.TabIndex = 1;
            mSendDiagnosticInfoButton.Text = "Send &Diagnostic Information...";
            mSendDiagnosticInfoButton.UseVisualStyleBackColor = true;
            mSendDiagnosticInfoButton.Visible = false;
            mSendDiagnosticInfoButton.Click += new System.EventHandler(mSendDiagnosticInfoButton_Click);
            // 
            // mSucceededIconPictureBox
            // 
            mSucceededIconPictureBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            mSucceededIconPictureBox.Image = (System.Drawing.Image)Intuit.Jalrato.Esd.WinClient.Application.UX.Properties.Resources.Success24x24;
            mSucceededIconPictureBox.Location = new System.Drawing.Point(0, 0);
            mSucceededIconPictureBox.Margin = new System.Windows.Forms.Padding(0);
            mSucceededIconPictureBox.MinimumSize = new System.Drawing.Size(24, 24);
            mSucceededIconPictureBox.Name = "mSucceededIconPictureBox";
            mSucceededIconPictureBox.Size = new System.Drawing.Size(24, 24);
            mSucceededIconPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            mSucceededIconPictureBox.TabIndex = 0;
            mSucceededIconPictureBox.TabStop = false;
            // 
            // mFailedIconPictureBox
            // 
            mFailedIconPictureBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            mFailedIconPictureBox.Image = (System.Drawing.Image)Intuit.Jalrato.Esd.WinClient.Application.UX.Properties.Resources.Error24x24;
            mFailedIconPictureBox.Location = new System.Drawing.Point(0, 128);
            mFailedIconPictureBox.Margin = new System.Windows.Forms.Padding(0);
            mFailedIconPictureBox.MinimumSize = new System.Drawing.Size(24, 24);
            mFailedIconPictureBox.Name = "mFailedIconPictureBox";
            mFailedIconPictureBox.Size = new System.Drawing.Size(24, 24);
            mFailedIconPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            mFailedIconPictureBox.TabIndex = 0;
            mFailedIconPictureBox.TabStop = false;
            // 
            // mMainTableLayoutPanel
            // 
            mMainTableLayoutPanel.AutoSize = true;
            mMainTableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            mMainTableLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            mMainTableLayoutPanel.ColumnCount = 4;
            mMainTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            mMainTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 5F));
            mMainTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            mMainTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            mMainTableLayoutPanel.Controls.Add(mButtonsFlowLayoutPanel, 0, 8);
            mMainTableLayoutPanel.Controls.Add(mFailedUpdatesHeaderLabel, 2, 4);
            mMainTableLayoutPanel.Controls.Add(mSucceededUpdatesBorderPanel, 0, 2);
            mMainTableLayoutPanel.Controls.Add(mFailedUpdatesBorderPanel, 0, 6);
            mMainTableLayoutPanel.Controls.Add(mFailedIconPictureBox, 0, 4);
            mMainTableLayoutPanel.Controls.Add(mSucceededIconPictureBox, 0, 0);
            mMainTableLayoutPanel.Controls.Add(mSucceededUpdatesHeaderLabel, 2, 0);
            mMainTableLayoutPanel.Controls.Add(mOkButton, 3, 8);
            mMainTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            mMainTableLayoutPanel.Location = new System.Drawing.Point(20, 20);
            mMainTableLayoutPanel.Margin = new System.Windows.Forms.Padding(11, 11, 11, 6);
            mMainTableLayoutPanel.Name = "mMainTableLayoutPanel";
            mMainTableLayoutPanel.RowCount = 8;
            mMainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            mMainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
            mMainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            mMainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            mMainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            mMainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
            mMainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            mMainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            mMainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            mMainTableLayoutPanel.Size = new System.Drawing.Size(544, 279);
            mMainTableLayoutPanel.TabIndex = 0;
            // 
            // mButtonsFlowLayoutPanel
            // 
            mButtonsFlowLayoutPanel.AutoSize = true;
            mButtonsFlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            mMainTableLayoutPanel.SetColumnSpan(mButtonsFlowLayoutPanel, 3);
            mButtonsFlowLayoutPanel.Controls.Add(mChangeUpdateSettingsButton);
            mButtonsFlowLayoutPanel.Controls.Add(mSendDiagnosticInfoButton);
            mButtonsFlowLayoutPanel.Location = new System.Drawing.Point(0, 256);
            mButtonsFlowLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            mButtonsFlowLayoutPanel.Name = "mButtonsFlowLayoutPanel";
            mButtonsFlowLayoutPanel.Size = new System.Drawing.Size(308, 23);
            mButtonsFlowLayoutPanel.TabIndex = 4;
            // 
            // mChangeUpdateSettingsButton
            // 
            mChangeUpdateSettingsButton.AutoSize = true;
            mChangeUpdateSettingsButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            mChangeUpdateSettingsButton.Location = new System.Drawing.Point(0, 0);
            mChangeUpdateSettingsButton.Margin = new System.Windows.Forms.Padding(0, 0, 5, 0);
            mChangeUpdateSettingsButton.MinimumSize = new System.Drawing.Size(75, 23);
            mChangeUpdateSettingsButton.Name = "mChangeUpdateSettingsButton";
            mChangeUpdateSettingsButton.Padding = new System.Windows.Forms.Padding(5, 0, 5, 0);
            mChangeUpdateSettingsButton.Size = new System.Drawing.Size(134, 23);
            mChangeUpdateSettingsButton.TabIndex = 0;
            mChangeUpdateSettingsButton.Text = "Updater &Preferences...";
            mChangeUpdateSettingsButton.UseVisualStyleBackColor = true;
            mChangeUpdateSettingsButton.Visible = false;
            mChangeUpdateSettingsButton.Click += new System.EventHandler(mChangeUpdateSettingsButton_Click);
            // 
            // mFailedUpdatesHeaderLabel
            // 
            mFailedUpdatesHeaderLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            mFailedUpdatesHeaderLabel.AutoSize = true;
            mMainTableLayoutPanel.SetColumnSpan(mFailedUpdatesHeaderLabel, 2);
            mFailedUpdatesHeaderLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            mFailedUpdatesHeaderLabel.Location = new System.Drawing.Point(29, 128);
            mFailedUpdatesHeaderLabel.Margin = new System.Windows.Forms.Padding(0);
            mFailedUpdatesHeaderLabel.Name = "mFailedUpdatesHeaderLabel";
            mFailedUpdatesHeaderLabel.Size = new System.Drawing.Size(120, 24);
            mFailedUpdatesHeaderLabel.TabIndex = 2;
            mFailedUpdatesHeaderLabel.Text = "Failed updates:";
            mFailedUpdatesHeaderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // mSucceededUpdatesBorderPanel
            // 
            mSucceededUpdatesBorderPanel.AutoSize = true;
            mSucceededUpdatesBorderPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            mSucceededUpdatesBorderPanel.BackColor = System.Drawing.SystemColors.ControlDark;
            mMainTableLayoutPanel.SetColumnSpan(mSucceededUpdatesBorderPanel, 4);
            mSucceededUpdatesBorderPanel.Controls.Add(mSucceededUpdatesDetailsPanel);
            mSucceededUpdatesBorderPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            mSucceededUpdatesBorderPanel.Location = new System.Drawing.Point(0, 29);
            mSucceededUpdatesBorderPanel.Margin = new System.Windows.Forms.Padding(0);
            mSucceededUpdatesBorderPanel.Name = "mSucceededUpdatesBorderPanel";
            mSucceededUpdatesBorderPanel.Padding = new System.Windows.Forms.Padding(1);
            mSucceededUpdatesBorderPanel.Size = new System.Drawing.Size(544, 89);
            mSucceededUpdatesBorderPanel.TabIndex = 1;
            // 
            // mSucceededUpdatesDetailsPanel
            // 
            mSucceededUpdatesDetailsPanel.AutoScroll = true;
            mSucceededUpdatesDetailsPanel.AutoSize = true;
            mSucceededUpdatesDetailsPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            mSucceededUpdatesDetailsPanel.BackColor = System.Drawing.Color.White;
            mSucceededUpdatesDetailsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            mSucceededUpdatesDetailsPanel.Location = new System.Drawing.Point(1, 1);
            mSucceededUpdatesDetailsPanel.Margin = new System.Windows.Forms.Padding(0);
            mSucceededUpdatesDetailsPanel.Name = "mSucceededUpdatesDetailsPanel";
            mSucceededUpdatesDetailsPanel.Size = new System.Drawing.Size(542, 87);
            mSucceededUpdatesDetailsPanel.TabIndex = 0;
            // 
            // mFailedUpdatesBorderPanel
            // 
            mFailedUpdatesBorderPanel.AutoSize = true;
            mFailedUpdatesBorderPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            mFailedUpdatesBorderPanel.BackColor = System.Drawing.SystemColors.ControlDark;
            mMainTableLayoutPanel.SetColumnSpan(mFailedUpdatesBorderPanel, 4);
            mFailedUpdatesBorderPanel.Controls.Add(mFailedUpdatesDetailsPanel);
            mFailedUpdatesBorderPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            mFailedUpdatesBorderPanel.Location = new System.Drawing.Point(0, 157);
            mFailedUpdatesBorderPanel.Margin = new System.Windows.Forms.Padding(0);
            mFailedUpdatesBorderPanel.Name = "mFailedUpdatesBorderPanel";
            mFailedUpdatesBorderPanel.Padding = new System.Windows.Forms.Padding(1);
            mFailedUpdatesBorderPanel.Size = new System.Drawing.Size(544, 89);
            mFailedUpdatesBorderPanel.TabIndex = 3;
            // 
            // mFailedUpdatesDetailsPanel
            // 
            mFailedUpdatesDetailsPanel.AutoScroll = true;
            mFailedUpdatesDetailsPanel.AutoSize = true;
            mFailedUpdatesDetailsPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            mFailedUpdatesDetailsPanel.BackColor = System.Drawing.Color.White;
            mFailedUpdatesDetailsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            mFailedUpdatesDetailsPanel.Location = new System.Drawing.Point(1, 1);
            mFailedUpdatesDetailsPanel.Margin = new System.Windows.Forms.Padding(0);
            mFailedUpdatesDetailsPanel.Name = "mFailedUpdatesDetailsPanel";
            mFailedUpdatesDetailsPanel.Size = new System.Drawing.Size(542, 87);
            mFailedUpdatesDetailsPanel.TabIndex = 0;
            // 
            // mSucceededUpdatesHeaderLabel
            // 
            mSucceededUpdatesHeaderLabel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            mSucceededUpdatesHeaderLabel.AutoSize = true;
            mMainTableLayoutPanel.SetColumnSpan(mSucceededUpdatesHeaderLabel, 2);
            mSucceededUpdatesHeaderLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            mSucceededUpdatesHeaderLabel.Location = new System.Drawing.Point(29, 0);
            mSucceededUpdatesHeaderLabel.Margin = new System.Windows.Forms.Padding(0);
            mSucceededUpdatesHeaderLabel.Name = "mSucceededUpdatesHeaderLabel";
            mSucceededUpdatesHeaderLabel.Size = new System.Drawing.Size(154, 24);
            mSucceededUpdatesHeaderLabel.TabIndex = 0;
            mSucceededUpdatesHeaderLabel.Text = "Successful updates:";
            mSucceededUpdatesHeaderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // mOkButton
            // 
            mOkButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            mOkButton.AutoSize = true;
            mOkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            mOkButton.Location = new System.Drawing.Point(469, 256);
            mOkButton.Margin = new System.Windows.Forms.Padding(0);
            mOkButton.MinimumSize = new System.Drawing.Size(75, 23);
            mOkButton.Name = "mOkButton";
            mOkButton.Padding = new System.Windows.Forms.Padding(5, 0, 5, 0);
            mOkButton.Size = new System.Drawing.Size(75, 23);
            mOkButton.TabIndex = 5;
            mOkButton.Text = "OK";
            mOkButton.UseVisualStyleBackColor = true;
            mOkButton.Click += new System.EventHandler(mOkButton_Click);
            // 
            // mBannerImagePictureBox
            // 
            mBannerImagePictureBox.Dock = System.Windows.Forms.DockStyle.Top;
            mBannerImagePictureBox.Location = new System.Drawing.Point(0, 0);
            mBannerImagePictureBox.Margin = new System.Windows.Forms.Padding(0, 0, 0, 9);
            mBannerImagePictureBox.Name = "mBannerImagePictureBox";
            mBannerImagePictureBox.Size = new System.Drawing.Size(584, 50);
            mBannerImagePictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            mBannerImagePictureBox.TabIndex = 5;
            mBannerImagePictureBox.TabStop = false;
            mBannerImagePictureBox.MouseClick += new System.Windows.Forms.MouseEventHandler(mBannerImagePictureBox_MouseClick);
            // 
            // mResizeSupportPanel
            // 
            mResizeSupportPanel.AutoSize = true;
            mResizeSupportPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            mResizeSupportPanel.BackColor = System.Drawing.Color.Transparent;
            mResizeSupportPanel.Controls.Add(mMainTableLayoutPanel);
            mResizeSupportPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            mResizeSupportPanel.Location = new System.Drawing.Point(0, 50);
            mResizeSupportPanel.Name = "mResizeSupportPanel";
            mResizeSupportPanel.Padding = new System.Windows.Forms.Padding(20, 20, 20, 15);
            mResizeSupportPanel.Size = new System.Drawing.Size(584, 314);
            mResizeSupportPanel.TabIndex = 0;
            // 
            // RecentUpdatesForm
            // 
            AcceptButton = mOkButton;
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            CancelButton = mOkButton;
            ClientSize = new System.Drawing.Size(584, 364);
            Controls.Add(mResizeSupportPanel);
            Controls.Add(mBannerImagePictureBox);
            MaximizeBox = false;
            MaximumSize = new System.Drawing.Size(600, 2048);
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(600, 400);
            Name = "RecentUpdatesForm";
            SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "RecentUpdatesForm";
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(RecentUpdatesForm_FormClosing);
            Load += new System.EventHandler(RecentUpdatesForm_Load);
            ResizeBegin += new System.EventHandler(RecentUpdatesForm_ResizeBegin);
            ResizeEnd += new System.EventHandler(RecentUpdatesForm_ResizeEnd);
            ((System.ComponentModel.ISupportInitialize)(mSucceededIconPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(mFailedIconPictureBox)).EndInit();
            mMainTableLayoutPanel.ResumeLayout(false);
            mMainTableLayoutPanel.PerformLayout();
            mButtonsFlowLayoutPanel.ResumeLayout(false);
            mButtonsFlowLayoutPanel.PerformLayout();
            mSucceededUpdatesBorderPanel.ResumeLayout(false);
            mSucceededUpdatesBorderPanel.PerformLayout();
            mFailedUpdatesBorderPanel.ResumeLayout(false);
            mFailedUpdatesBorderPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(mBannerImagePictureBox)).EndInit();
            mResizeSupportPanel.ResumeLayout(false);
            mResizeSupportPanel.PerformLayout();
            ResumeLayout(false);
            PerformLayout();

        }

        private IContainer components;
        private Button mSendDiagnosticInfoButton;
        private PictureBox mBannerImagePictureBox;
        private Label mFailedUpdatesHeaderLabel;
        private FlowLayoutPanel mFailedUpdatesDetailsPanel;
        private Label mSucceededUpdatesHeaderLabel;
        private FlowLayoutPanel mSucceededUpdatesDetailsPanel;
        /// <summary>
        /// Rows 0 to 3 are the succeeded section, rows 4 to 7 the failed section and row 8 the
        /// buttons; ReconfigureMainTableLayoutPanel depends on these indices.
        /// </summary>
        private TableLayoutPanel mMainTableLayoutPanel;
        private PictureBox mSucceededIconPictureBox;
        private PictureBox mFailedIconPictureBox;
        private Panel mSucceededUpdatesBorderPanel;
        private Panel mFailedUpdatesBorderPanel;
        private Button mOkButton;
        private FlowLayoutPanel mButtonsFlowLayoutPanel;
        private Button mChangeUpdateSettingsButton;
        /// <summary>
        /// Fills the space under the banner and pads the main table by 20 pixels on the left, top
        /// and right and 15 on the bottom.
        /// </summary>
        private Panel mResizeSupportPanel;
        #endregion

        
    }

    #endregion
}
