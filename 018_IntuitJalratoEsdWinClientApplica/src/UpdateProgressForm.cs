/*
 * Runs one check-and-download pass of the update retriever and shows it on screen while recording
 * it in the model. Showing the form starts the check. The check-completed handler records a
 * CheckForUpdatesActivity and either closes, or builds a panel and a time tracker for each package
 * and starts the download. The progress handler spreads one overall percentage across the package
 * panels in list order, and the download-completed handler records a DownloadUpdateActivity for
 * each package and closes with OK. mPackages, mUpdatePanels and mTrackers share indexes, so they
 * must stay the same length and order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.WinClient.Api.Internal.UX;
using Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced;
using Install = Intuit.Jalrato.Esd.WinClient.Api.Install;

namespace Intuit.Jalrato.Esd.WinClient.Application.UX
{
    /// <summary>
    /// Checks for updates and downloads those available, one install-update panel per package
    /// with its progress and the time left, and records each step in the model. Closes with No
    /// when there are no updates, OK when the downloads are over (failed ones are recorded as such), Abort when the check failed.
    /// </summary>
    internal class UpdateProgressForm : BaseForm
    {
        private readonly Install.UpdateRetriever mRetriever;
        private readonly Label mHeaderLabel = new Label { AutoSize = true, Margin = new Padding(10) };
        private readonly Label mTimeLeftLabel = new Label { AutoSize = true, Margin = new Padding(10, 0, 10, 10) };
        private readonly FlowLayoutPanel mPanels = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
        private readonly List<InstallUpdatePanel> mUpdatePanels = new List<InstallUpdatePanel>();
        private readonly List<TimeLeftTracker> mTrackers = new List<TimeLeftTracker>();
        private List<UpdatePackage> mPackages = new List<UpdatePackage>();
        /// <summary>
        /// All the DownloadUpdateActivity records of this pass use this one start time.
        /// </summary>
        private DateTime mDownloadStart;

        public UpdateProgressForm(Install.UpdateRetriever retriever)
        {
            mRetriever = retriever;
            ClientSize = new System.Drawing.Size(560, 300);
            FlowLayoutPanel top = new FlowLayoutPanel { Dock = DockStyle.Top, FlowDirection = FlowDirection.TopDown, AutoSize = true };
            top.Controls.Add(mHeaderLabel);
            top.Controls.Add(mTimeLeftLabel);
            Controls.Add(mPanels);
            Controls.Add(top);
            // The handlers use Model, so Model must be set, through CopySkin or directly, before
            // the form is shown.
            mRetriever.CheckForUpdatesCompleted += Retriever_CheckForUpdatesCompleted;
            mRetriever.DownloadUpdatesProgressChanged += Retriever_DownloadUpdatesProgressChanged;
            mRetriever.DownloadUpdatesCompleted += Retriever_DownloadUpdatesCompleted;
        }

        /// <summary>
        /// The packages found by the check, as the dialogs show them.
        /// </summary>
        public IList<UpdatePackage> Packages
        {
            get { return mPackages; }
        }

        public override void ApplySkin(UXDialogData dialogData)
        {
            base.ApplySkin(dialogData);
            mHeaderLabel.Font = LargerFont;
            mHeaderLabel.Text = UXResourceManager.GetString("CheckForUpdatesHeaderLabelText", new CultureInfo(ProductLocale));
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Starting here rather than in the constructor means the check begins only once the
            // form is on screen.
            mRetriever.CheckForUpdatesAsync();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Cancels a check or download still running, so it does not go on after the dialog
            // closes.
            if (mRetriever.IsBusy)
            {
                mRetriever.CancelAsync();
            }
            base.OnFormClosing(e);
        }

        private void Retriever_CheckForUpdatesCompleted(object sender, Install.CheckForUpdatesCompletedEventArgs e)
        {
            DateTime now = DateTime.Now;
            // Start and end share one timestamp. A cancelled check is recorded as unsuccessful
            // with no error message.
            Model.AddActivity(new CheckForUpdatesActivity
            {
                StartDateTime = now,
                EndDateTime = now,
                IsSuccessful = e.Error == null && !e.Cancelled,
                ErrorMessage = e.Error == null ? null : e.Error.Message
            });
            if (e.Error != null || e.Cancelled)
            {
                Close(DialogResult.Abort);
                return;
            }
            if (!e.UpdatesAvailable)
            {
                Close(DialogResult.No);
                return;
            }
            // count must be at least one at this point, as UpdatesAvailable implies, since the
            // totals are divided by it and mUpdatePanels[0] is started below.
            int count = e.UpdatePackages.Count;
            foreach (Install.UpdatePackage update in e.UpdatePackages)
            {
                // Each package's size and time are even shares of the totals, found by integer
                // division. For example, 1,000,001 bytes over 2 packages gives 500,000 each, and
                // the remainder is dropped.
                UpdatePackage package = new UpdatePackage
                {
                    UniqueId = update.UniqueId,
                    VersionIndependentId = update.VersionIndependentId,
                    DisplayTitle = update.DisplayTitle,
                    IsCritical = update.Importance == Install.UpdateImportance.Critical,
                    ContentSizeInBytes = e.UpdatePackageCollectionSizeInBytes / count,
                    EstimatedDownloadTime = TimeSpan.FromTicks(e.ExpectedDownloadDuration.Ticks / count)
                };
                mPackages.Add(package);
                InstallUpdatePanel panel = new InstallUpdatePanel(package.DisplayTitle, package.IsCritical, null, false);
                panel.Width = mPanels.ClientSize.Width - 25;
                mUpdatePanels.Add(panel);
                mTrackers.Add(new TimeLeftTracker(package));
                mPanels.Controls.Add(panel);
                panel.SetInitialDownloadProgress(0);
            }
            mHeaderLabel.Text = UXResourceManager.GetString("GettingUpdatesHeaderLabelText", new CultureInfo(ProductLocale));
            mDownloadStart = DateTime.Now;
            // The first panel is marked as downloading at once; the later ones are started by the
            // progress handler.
            mUpdatePanels[0].StartDownload();
            mRetriever.DownloadUpdatesAsync(new List<Install.UpdatePackage>(e.UpdatePackages));
        }

        /// <summary>
        /// The packages download one after the other, so package i of n fills while the overall
        /// progress runs from i/n to (i+1)/n.
        /// </summary>
        private void Retriever_DownloadUpdatesProgressChanged(object sender, Install.DownloadUpdatesProgressChangedEventArgs e)
        {
            int count = mUpdatePanels.Count;
            for (int i = 0; i < count; i++)
            {
                // With 3 packages at 50% overall, the scaled value is 150. That gives 100 for
                // package 0, 50 for package 1, and -50 clamped to 0 for package 2.
                int progress = Math.Max(0, Math.Min(100, e.ProgressPercentage * count - i * 100));
                // The first nonzero progress of package i, for i above 0, marks the hand-over: the
                // previous panel ends its download and this one starts.
                if (progress > 0 && mTrackers[i].DownloadProgress == 0 && i > 0)
                {
                    mUpdatePanels[i - 1].EndDownload();
                    mUpdatePanels[i].StartDownload();
                }
                mUpdatePanels[i].SetDownloadProgress(progress);
                mTrackers[i].DownloadProgress = progress;
                mTrackers[i].IsDone = progress == 100;
            }
            // Uses the retriever's estimate when there is one, and otherwise adds up the trackers'
            // TimeLeft values.
            double timeLeft = e.EstimatedTimeRemaining.HasValue ? e.EstimatedTimeRemaining.Value.TotalSeconds : mTrackers.Sum(t => t.TimeLeft);
            // Rounds up to whole seconds and prints them in the invariant "c" format, so 75.2
            // seconds becomes 00:01:16.
            mTimeLeftLabel.Text = UXResourceManager.GetString("TimeLeftLabelText", new CultureInfo(ProductLocale)) + ": "
                + TimeSpan.FromSeconds(Math.Ceiling(timeLeft)).ToString("c", CultureInfo.InvariantCulture);
        }

        private void Retriever_DownloadUpdatesCompleted(object sender, Install.DownloadUpdatesCompletedEventArgs e)
        {
            bool ok = e.Error == null && !e.Cancelled;
            // The retriever reports one result for the whole batch, so every package gets the same
            // outcome, start time and message.
            for (int i = 0; i < mPackages.Count; i++)
            {
                Model.AddActivity(new DownloadUpdateActivity
                {
                    StartDateTime = mDownloadStart,
                    EndDateTime = DateTime.Now,
                    IsSuccessful = ok,
                    ErrorMessage = ok ? null : (e.Error == null ? "Cancelled" : e.Error.Message),
                    UpdatePackage = mPackages[i]
                });
                if (ok)
                {
                    mUpdatePanels[i].SetDownloadProgress(100);
                    mUpdatePanels[i].EndDownload();
                }
                else
                {
                    // A cancel with no error shows "Cancelled", the same message that was
                    // recorded.
                    mUpdatePanels[i].SetError(e.Error == null ? "Cancelled" : e.Error.Message);
                }
            }
            mTimeLeftLabel.Text = "";
            Close(DialogResult.OK);
        }

        private void Close(DialogResult result)
        {
            // Sets the result before closing, so ShowDialog returns this value to the caller.
            DialogResult = result;
            Close();
        }
    }
}
