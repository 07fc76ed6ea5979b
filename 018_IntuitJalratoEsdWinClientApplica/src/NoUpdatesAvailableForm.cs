/*
 * Shows a fixed-size dialog reporting that no updates, or no critical updates, are available, with
 * a single OK button. The caller should set CriticalOnly before calling ApplySkin, because
 * ApplySkin is the only place that reads the flag to pick the header text and icon. ApplySkin also
 * applies the localized button text, fonts and theme styling. Every close path ends with
 * DialogResult set to OK.
 */
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.Core.Portable.Logging;
using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.WinClient.Api.UXSettingsDescriptor;

namespace Intuit.Jalrato.Esd.WinClient.Application.UX
{
	public class NoUpdatesAvailableForm : BaseForm
	{
		/// <summary>
		/// Read only by ApplySkin, so changing it after the skin is applied leaves the header and
		/// icon as they were.
		/// </summary>
		bool mCriticalOnly = false;

		private static readonly ClientLogger sLogger = ClientLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);
		
       

		public NoUpdatesAvailableForm()
		{
			InitializeComponent();
        }

        public override void ApplySkin(Api.Internal.UX.UXDialogData dialogData)
        {
            // Layout is suspended while fonts, text and images change, so the panel resizes once
            // at ResumeLayout rather than after each change.
            mMainTableLayoutPanel.SuspendLayout();
            base.ApplySkin(dialogData);
            this.mBannerImagePictureBox.Image = this.BannerImage;

            // Each lookup builds a CultureInfo from ProductLocale, so the strings follow the
            // product's locale rather than the thread's UI culture.
            mOkButton.Text = UXResourceManager.GetString("OkButtonText", new CultureInfo(ProductLocale));
            this.mOkButton.Select();

            this.mHeaderLabel.Font = this.LargerFont;
            if (mCriticalOnly)
            {
                mHeaderLabel.Text = UXResourceManager.GetString("NoCriticalUpdatesAvailableHeaderLabelText", new CultureInfo(ProductLocale));
                mIconPictureBox.Image = Properties.Resources.Info32x32;
            }
            else
            {
                mHeaderLabel.Text = UXResourceManager.GetString("NoUpdatesAvailableHeaderLabelText", new CultureInfo(ProductLocale));
                mIconPictureBox.Image = Properties.Resources.Success32x32;
            }

            // ThemeTwo hands button styling to the shared theme helper; every other theme falls
            // back to the base flat style and bold font.
            if (dialogData.UXSettings.ApplicableUXSettings.Theme == UXTheme.ThemeTwo)
            {
                ThemeUtilities.StylePrimaryButtonForTheme(dialogData.UXSettings.ApplicableUXSettings.Theme, mOkButton);
            }
            else
            {
                this.mOkButton.FlatStyle = this.BaseFlatStyle;
                this.mOkButton.Font = this.BoldFont;
            }
            mMainTableLayoutPanel.ResumeLayout();

        }

        
		private void NoUpdatesAvailableForm_Load(object sender, EventArgs e)
		{
			sLogger.Debug("Form loading");
		}

		private void mOkButton_Click(object sender, EventArgs e)
		{
			// The button is disabled before Close, so further clicks while the form is closing
			// have no effect.
			mOkButton.Enabled = false;
            this.Close();
		}


		public bool CriticalOnly
		{
			get { return mCriticalOnly; }
			set { mCriticalOnly = value; }
		}

		private void NoUpdatesAvailableForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// OK is forced for every close reason, including the title-bar close box. Escape also
			// reaches mOkButton because it is the CancelButton, so callers never see Cancel.
			DialogResult = DialogResult.OK;
			sLogger.Debug(String.Format("Form closing with DialogResult: '{0}', CloseReason: '{1}'", DialogResult, e.CloseReason));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Designer generated code

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.mMainTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.mOkButton = new System.Windows.Forms.Button();
            this.mHeaderLabel = new System.Windows.Forms.Label();
            this.mIconPictureBox = new System.Windows.Forms.PictureBox();
            this.mBannerImagePictureBox = new System.Windows.Forms.PictureBox();
            this.mMainTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mIconPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mBannerImagePictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // mMainTableLayoutPanel
            // 
            this.mMainTableLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.mMainTableLayoutPanel.AutoSize = true;
            this.mMainTableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.mMainTableLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            this.mMainTableLayoutPanel.ColumnCount = 3;
            this.mMainTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.mMainTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 5F));
            this.mMainTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mMainTableLayoutPanel.Controls.Add(this.mOkButton, 2, 2);
            this.mMainTableLayoutPanel.Controls.Add(this.mHeaderLabel, 2, 0);
            this.mMainTableLayoutPanel.Controls.Add(this.mIconPictureBox, 0, 0);
            this.mMainTableLayoutPanel.Location = new System.Drawing.Point(20, 70);
            this.mMainTableLayoutPanel.Margin = new System.Windows.Forms.Padding(11, 11, 11, 6);
            this.mMainTableLayoutPanel.Name = "mMainTableLayoutPanel";
            this.mMainTableLayoutPanel.RowCount = 3;
            this.mMainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mMainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mMainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mMainTableLayoutPanel.Size = new System.Drawing.Size(554, 109);
            this.mMainTableLayoutPanel.TabIndex = 0;
            // 
            // mOkButton
            // 
            this.mOkButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.mOkButton.AutoSize = true;
            this.mOkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.mOkButton.Location = new System.Drawing.Point(479, 86);
            this.mOkButton.Margin = new System.Windows.Forms.Padding(0);
            this.mOkButton.MinimumSize = new System.Drawing.Size(75, 23);
            this.mOkButton.Name = "mOkButton";
            this.mOkButton.Padding = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.mOkButton.Size = new System.Drawing.Size(75, 23);
            this.mOkButton.TabIndex = 1;
            this.mOkButton.Text = "OK";
            this.mOkButton.UseVisualStyleBackColor = true;
            this.mOkButton.Click += new System.EventHandler(this.mOkButton_Click);
            // 
            // mHeaderLabel
            // 
            this.mHeaderLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.mHeaderLabel.AutoSize = true;
            this.mHeaderLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mHeaderLabel.Location = new System.Drawing.Point(37, 0);
            this.mHeaderLabel.Margin = new System.Windows.Forms.Padding(0);
            this.mHeaderLabel.Name = "mHeaderLabel";
            this.mHeaderLabel.Size = new System.Drawing.Size(209, 32);
            this.mHeaderLabel.TabIndex = 0;
            this.mHeaderLabel.Text = "Your software is up to date.";
            this.mHeaderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // mIconPictureBox
            // 
            this.mIconPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.mIconPictureBox.Image = global::Intuit.Jalrato.Esd.WinClient.Application.UX.Properties.Resources.Success32x32;
            this.mIconPictureBox.Location = new System.Drawing.Point(0, 0);
            this.mIconPictureBox.Margin = new System.Windows.Forms.Padding(0);
            this.mIconPictureBox.MinimumSize = new System.Drawing.Size(32, 32);
            this.mIconPictureBox.Name = "mIconPictureBox";
            this.mIconPictureBox.Size = new System.Drawing.Size(32, 32);
            this.mIconPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.mIconPictureBox.TabIndex = 1;
            this.mIconPictureBox.TabStop = false;
            // 
            // mBannerImagePictureBox
            // 
            this.mBannerImagePictureBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.mBannerImagePictureBox.Location = new System.Drawing.Point(0, 0);
            this.mBannerImagePictureBox.Margin = new System.Windows.Forms.Padding(3, 3, 3, 9);
            this.mBannerImagePictureBox.Name = "mBannerImagePictureBox";
            this.mBannerImagePictureBox.Size = new System.Drawing.Size(594, 50);
            this.mBannerImagePictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.mBannerImagePictureBox.TabIndex = 3;
            this.mBannerImagePictureBox.TabStop = false;
            // 
            // NoUpdatesAvailableForm
            // 
            this.AcceptButton = this.mOkButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.CancelButton = this.mOkButton;
            this.ClientSize = new System.Drawing.Size(594, 194);
            this.Controls.Add(this.mMainTableLayoutPanel);
            this.Controls.Add(this.mBannerImagePictureBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NoUpdatesAvailableForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "NoUpdatesAvailableForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.NoUpdatesAvailableForm_FormClosing);
            this.Load += new System.EventHandler(this.NoUpdatesAvailableForm_Load);
            this.mMainTableLayoutPanel.ResumeLayout(false);
            this.mMainTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mIconPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mBannerImagePictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
        private System.Windows.Forms.PictureBox mBannerImagePictureBox;

        private System.Windows.Forms.Button mOkButton;
        private System.Windows.Forms.Label mHeaderLabel;
        private System.Windows.Forms.PictureBox mIconPictureBox;
        private System.Windows.Forms.TableLayoutPanel mMainTableLayoutPanel;
    }
}
