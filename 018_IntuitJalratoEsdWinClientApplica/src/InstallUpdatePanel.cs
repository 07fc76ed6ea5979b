/*
 * Shows one update as a single table row with an optional package icon, a title, a status icon and
 * separate download and install progress bars. The parent control drives it by calling
 * StartDownload, SetDownloadProgress and EndDownload, then StartInstall, SetInstallProgress and
 * EndInstall, with Pause, Resume and SetError possible in between. The mWorking flag and the
 * status icon image act together as shared state: progress values are dropped while mWorking is
 * false, and Resume reads the image to decide whether to restart. SetError removes both progress
 * bars and puts a red error label in their columns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using Intuit.Jalrato.Esd.WinClient.Application.UX.Properties;
using System.Globalization;
using System.ComponentModel;
using Intuit.Jalrato.Esd.Core.Util;

namespace Intuit.Jalrato.Esd.WinClient.Application.UX
{
    /// <summary>
    /// Builds its child controls once in the constructor, so the package icon column exists only if
    /// displayPackageIcons was true at construction.
    /// </summary>
    internal class InstallUpdatePanel : TableLayoutPanel
    {
        #region Private Members

        private String mDisplayTitle;
        private Boolean mCritical;
        private Icon mIcon;
        private Boolean mDisplayPackageIcons;
        /// <summary>
        /// True from a Start call until the matching End call, Pause or SetError; while it is
        /// false, SetDownloadProgress and SetInstallProgress ignore their values.
        /// </summary>
        private Boolean mWorking;
        private SmoothProgressBar mDownloadProgressBar = new SmoothProgressBar();
        private SmoothProgressBar mInstallProgressBar = new SmoothProgressBar();
        private PictureBox mStatusIconPictureBox = new PictureBox();
        private PictureBox mPackageIconPictureBox = new PictureBox();
        private ResourceManager uxresource = Resources.ResourceManager;

        #endregion

        #region Constructors

        // Constructors
        internal InstallUpdatePanel(String displayTitle, Boolean critical, Icon icon, Boolean displayPackageIcons)
        {
            mDisplayTitle = displayTitle;
            mCritical = critical;
            mIcon = icon;
            mDisplayPackageIcons = displayPackageIcons;
            InitializeComponent();
        }

        #endregion

        #region Internal Methods

        // API for the parent control to indicate download and install progress
        internal void SetInitialDownloadProgress(Int32 value)
        {
            // Skips the mWorking check, so the download bar can show a starting value before
            // StartDownload is called.
            using (new FlickerBeGoneHelper(mDownloadProgressBar))
            {
                mDownloadProgressBar.Value = value;
            }
        }

        internal void StartDownload()
        {
            using (new FlickerBeGoneHelper(mDownloadProgressBar))
            {
                mDownloadProgressBar.Text = uxresource.GetString("Downloading", new CultureInfo(LocalisationUtilities.ProductLocale));
            }
            mStatusIconPictureBox.Image = Resources.Spinner16x16;
            mWorking = true;
        }

        internal void SetDownloadProgress(Int32 value)
        {
            if (mWorking)
            {
                using (new FlickerBeGoneHelper(mDownloadProgressBar))
                {
                    mDownloadProgressBar.Value = value;
                }
            }
        }

        internal void EndDownload()
        {
            mWorking = false;
            // Clearing the image rather than showing a success icon means a later Resume call
            // would show the spinner again.
            mStatusIconPictureBox.Image = null;
            using (new FlickerBeGoneHelper(mDownloadProgressBar))
            {
                mDownloadProgressBar.Text = uxresource.GetString("Downloaded", new CultureInfo(LocalisationUtilities.ProductLocale));
                mDownloadProgressBar.Value = 100;
            }
        }

        internal void StartInstall()
        {
            using (new FlickerBeGoneHelper(mInstallProgressBar))
            {
                mInstallProgressBar.Text = uxresource.GetString("Installing", new CultureInfo(LocalisationUtilities.ProductLocale));
            }
            mStatusIconPictureBox.Image = Resources.Spinner16x16;
            mWorking = true;
        }

        internal void SetInstallProgress(Int32 value)
        {
            if (mWorking)
            {
                using (new FlickerBeGoneHelper(mInstallProgressBar))
                {
                    mInstallProgressBar.Value = value;
                }
            }
        }

        internal void EndInstall()
        {
            mWorking = false;
            mStatusIconPictureBox.Image = Resources.Success16x16;
            using (new FlickerBeGoneHelper(mInstallProgressBar))
            {
                mInstallProgressBar.Text = uxresource.GetString("Installed", new CultureInfo(LocalisationUtilities.ProductLocale));
                mInstallProgressBar.Value = 100;
            }
        }

        internal void Pause()
        {
            if (mWorking)
            {
                // Clearing the image is what lets Resume's null check pass later.
                mWorking = false;
                mStatusIconPictureBox.Image = null;
            }
        }

        internal void Resume()
        {
            // Acts only when the row is idle with no status icon, as after Pause or EndDownload.
            // After EndInstall the success icon is set, and after SetError the error icon is set,
            // so Resume leaves a finished or failed row alone.
            if (!mWorking && (mStatusIconPictureBox.Image == null))
            {
                mWorking = true;
                mStatusIconPictureBox.Image = Resources.Spinner16x16;
            }
        }

        internal void SetError(String message)
        {
            mWorking = false;
            mStatusIconPictureBox.Image = Resources.Error16x16;

            // Uses a larger vertical margin when the 32-pixel package icon column is present, so
            // the label sits in a taller row.
            Int32 iconMargin = mDisplayPackageIcons ? 7 : 3;
            // Holds the column index of the download bar: 2 without package icons and 3 with them.
            // The label spans that column and the install column.
            Int32 columnSpan = 2 + (mDisplayPackageIcons ? 1 : 0);

            Label errorLabel = new Label();
            errorLabel.AutoSize = true;
            errorLabel.ForeColor = Color.Red;
            errorLabel.Margin = new Padding(0, iconMargin, 0, iconMargin);
            errorLabel.Text = ViewerUtilities.LocaliseErrorMessage(message);
            // Suspending layout lets the removal of both bars and the addition of the label be
            // laid out in a single pass.
            SuspendLayout();
            Controls.Remove(mDownloadProgressBar);
            Controls.Remove(mInstallProgressBar);
            Controls.Add(errorLabel, columnSpan, 0);
            SetColumnSpan(errorLabel, 2);
            ResumeLayout(true);
        }

        #endregion

        #region Private Methods

        // Set up the panel
        private void InitializeComponent()
        {
            Label headerLabel = new Label();

            SuspendLayout();

            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            BackColor = Color.Transparent;
            ColumnCount = 4 + (mDisplayPackageIcons ? 1 : 0);

            Int32 columnMargin = mDisplayPackageIcons ? 4 : 0;

            Int32 packageIconColumn = 0;
            Int32 headerColumn = mDisplayPackageIcons ? 1 : 0;
            Int32 statusIconColumn = 1 + (mDisplayPackageIcons ? 1 : 0);
            Int32 progressColumn = 2 + (mDisplayPackageIcons ? 1 : 0);
            Int32 packageColumn = 3 + (mDisplayPackageIcons ? 1 : 0);

            // The control is 1 row high. An optional package icon column comes first, then the header label
            // which takes up whatever is left over, then a status icon and the download and install progress bars.
            if (mDisplayPackageIcons)
            {
                ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 32));
                Controls.Add(mPackageIconPictureBox, packageIconColumn, 0);
                mPackageIconPictureBox.Margin = new Padding(0);
                mPackageIconPictureBox.Size = new Size(32, 32);
                mPackageIconPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
                mPackageIconPictureBox.Image = GetBitmap(mIcon);
            }
            ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 23));
            ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 106));
            ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 106));
            Controls.Add(headerLabel, headerColumn, 0);
            Controls.Add(mStatusIconPictureBox, statusIconColumn, 0);
            Controls.Add(mDownloadProgressBar, progressColumn, 0);
            Controls.Add(mInstallProgressBar, packageColumn, 0);
            Margin = new Padding(0, 5, 0, 0);
            RowCount = 1;
            RowStyles.Add(new RowStyle());

            // Assign control properties
            headerLabel.AutoSize = true;
            headerLabel.Margin = new Padding(3 + columnMargin);
            headerLabel.Text = GetHeader();
            mStatusIconPictureBox.Margin = new Padding(columnMargin);
            mStatusIconPictureBox.Size = new Size(23, 23);
            mStatusIconPictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
            mDownloadProgressBar.Margin = new Padding(3, columnMargin, 3, columnMargin);
            mDownloadProgressBar.Size = new Size(100, 23);
            mInstallProgressBar.Margin = new Padding(3, columnMargin, 3, columnMargin);
            mInstallProgressBar.Size = new Size(100, 23);

            ResumeLayout(true);
        }

        // Convert an icon to a bitmap object we can use for the image property
        private Bitmap GetBitmap(Icon icon)
        {
            if (icon == null)
            {
                return null;
            }
            else
            {
                // A null icon never reaches the converter, so the package picture box simply stays
                // empty.
                TypeConverter converter = TypeDescriptor.GetConverter(typeof(Bitmap));
                return (Bitmap)converter.ConvertFrom(icon);
            }
        }

        private String GetHeader()
        {
            var displayedTitle = mDisplayTitle;
            var hidePatchImportance = false;
            // TryParse leaves the flag false when the setting is missing or not a boolean, so the
            // critical suffix is shown by default.
            bool.TryParse(System.Configuration.ConfigurationManager.AppSettings["Esd.HidePatchImportance"], out hidePatchImportance);

            if ( mCritical && !hidePatchImportance)
            {
                // For example, a critical update titled "Update 5" becomes "Update 5 (Critical)",
                // with the word taken from the product-locale resources.
                displayedTitle += " (" + uxresource.GetString("Critical", new CultureInfo(LocalisationUtilities.ProductLocale)) + ")";
            }
            return displayedTitle;
        }

        #endregion
    }
}
