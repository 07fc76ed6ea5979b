using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Intuit.Jalrato.Esd.WinClient.Application.UX
{
	partial class CustomMessageForm
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(Boolean disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mMainTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.mCancelButton = new System.Windows.Forms.Button();
			this.mOkButton = new System.Windows.Forms.Button();
			this.mPrintButton = new System.Windows.Forms.Button();
			this.mCustomMessageWebBrowserBorderPanel = new System.Windows.Forms.Panel();
			this.mCustomMessageWebBrowser = new System.Windows.Forms.WebBrowser();
			this.mBannerImagePictureBox = new System.Windows.Forms.PictureBox();
			this.mResizeSupportPanel = new System.Windows.Forms.Panel();
			this.mMainTableLayoutPanel.SuspendLayout();
			this.mCustomMessageWebBrowserBorderPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.mBannerImagePictureBox)).BeginInit();
			this.mResizeSupportPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// mMainTableLayoutPanel
			// 
			this.mMainTableLayoutPanel.AutoSize = true;
			this.mMainTableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.mMainTableLayoutPanel.ColumnCount = 4;
			this.mMainTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.mMainTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.mMainTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 5F));
			this.mMainTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.mMainTableLayoutPanel.Controls.Add(this.mCancelButton, 3, 2);
			this.mMainTableLayoutPanel.Controls.Add(this.mOkButton, 1, 2);
			this.mMainTableLayoutPanel.Controls.Add(this.mPrintButton, 0, 2);
			this.mMainTableLayoutPanel.Controls.Add(this.mCustomMessageWebBrowserBorderPanel, 0, 0);
			this.mMainTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mMainTableLayoutPanel.Location = new System.Drawing.Point(20, 20);
			this.mMainTableLayoutPanel.Margin = new System.Windows.Forms.Padding(11);
			this.mMainTableLayoutPanel.Name = "mMainTableLayoutPanel";
			this.mMainTableLayoutPanel.RowCount = 3;
			this.mMainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.mMainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
			this.mMainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.mMainTableLayoutPanel.Size = new System.Drawing.Size(544, 279);
			this.mMainTableLayoutPanel.TabIndex = 0;
			// 
			// mCancelButton
			// 
			this.mCancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.mCancelButton.AutoSize = true;
			this.mCancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.mCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.mCancelButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.mCancelButton.Location = new System.Drawing.Point(469, 256);
			this.mCancelButton.Margin = new System.Windows.Forms.Padding(0);
			this.mCancelButton.MinimumSize = new System.Drawing.Size(75, 23);
			this.mCancelButton.Name = "mCancelButton";
			this.mCancelButton.Padding = new System.Windows.Forms.Padding(5, 0, 5, 0);
			this.mCancelButton.Size = new System.Drawing.Size(75, 23);
			this.mCancelButton.TabIndex = 1;
			this.mCancelButton.Text = "Cancel";
			this.mCancelButton.UseVisualStyleBackColor = true;
			this.mCancelButton.Click += new System.EventHandler(this.mCancelButton_Click);
			// 
			// mOkButton
			// 
			this.mOkButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.mOkButton.AutoSize = true;
			this.mOkButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.mOkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.mOkButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.mOkButton.Location = new System.Drawing.Point(389, 256);
			this.mOkButton.Margin = new System.Windows.Forms.Padding(0);
			this.mOkButton.MinimumSize = new System.Drawing.Size(75, 23);
			this.mOkButton.Name = "mOkButton";
			this.mOkButton.Padding = new System.Windows.Forms.Padding(5, 0, 5, 0);
			this.mOkButton.Size = new System.Drawing.Size(75, 23);
			this.mOkButton.TabIndex = 0;
			this.mOkButton.Text = "OK";
			this.mOkButton.UseVisualStyleBackColor = true;
			this.mOkButton.Click += new System.EventHandler(this.mOkButton_Click);
			// 
			// mPrintButton
			// 
			this.mPrintButton.AutoSize = true;
			this.mPrintButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.mPrintButton.Location = new System.Drawing.Point(0, 256);
			this.mPrintButton.Margin = new System.Windows.Forms.Padding(0);
			this.mPrintButton.MinimumSize = new System.Drawing.Size(75, 23);
			this.mPrintButton.Name = "mPrintButton";
			this.mPrintButton.Padding = new System.Windows.Forms.Padding(5, 0, 5, 0);
			this.mPrintButton.Size = new System.Drawing.Size(75, 23);
			this.mPrintButton.TabIndex = 3;
			this.mPrintButton.Text = "&Print...";
			this.mPrintButton.UseVisualStyleBackColor = true;
			this.mPrintButton.Click += new System.EventHandler(this.mPrintButton_Click);
			// 
			// mCustomMessageWebBrowserBorderPanel
			// 
			this.mCustomMessageWebBrowserBorderPanel.AutoSize = true;
			this.mCustomMessageWebBrowserBorderPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.mCustomMessageWebBrowserBorderPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.mMainTableLayoutPanel.SetColumnSpan(this.mCustomMessageWebBrowserBorderPanel, 4);
			this.mCustomMessageWebBrowserBorderPanel.Controls.Add(this.mCustomMessageWebBrowser);
			this.mCustomMessageWebBrowserBorderPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mCustomMessageWebBrowserBorderPanel.Location = new System.Drawing.Point(0, 0);
			this.mCustomMessageWebBrowserBorderPanel.Margin = new System.Windows.Forms.Padding(0);
			this.mCustomMessageWebBrowserBorderPanel.Name = "mCustomMessageWebBrowserBorderPanel";
			this.mCustomMessageWebBrowserBorderPanel.Size = new System.Drawing.Size(544, 246);
			this.mCustomMessageWebBrowserBorderPanel.TabIndex = 2;
			// 
			// mCustomMessageWebBrowser
			// 
			this.mCustomMessageWebBrowser.AllowWebBrowserDrop = false;
			this.mCustomMessageWebBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mCustomMessageWebBrowser.IsWebBrowserContextMenuEnabled = false;
			this.mCustomMessageWebBrowser.Location = new System.Drawing.Point(0, 0);
			this.mCustomMessageWebBrowser.Margin = new System.Windows.Forms.Padding(0);
			this.mCustomMessageWebBrowser.Name = "mCustomMessageWebBrowser";
			this.mCustomMessageWebBrowser.Size = new System.Drawing.Size(540, 242);
			this.mCustomMessageWebBrowser.TabIndex = 0;
			this.mCustomMessageWebBrowser.WebBrowserShortcutsEnabled = false;
			// 
			// mBannerImagePictureBox
			// 
			this.mBannerImagePictureBox.Dock = System.Windows.Forms.DockStyle.Top;
			this.mBannerImagePictureBox.Location = new System.Drawing.Point(0, 0);
			this.mBannerImagePictureBox.Margin = new System.Windows.Forms.Padding(0, 0, 0, 9);
			this.mBannerImagePictureBox.Name = "mBannerImagePictureBox";
			this.mBannerImagePictureBox.Size = new System.Drawing.Size(584, 50);
			this.mBannerImagePictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.mBannerImagePictureBox.TabIndex = 4;
			this.mBannerImagePictureBox.TabStop = false;
			// 
			// mResizeSupportPanel
			// 
			this.mResizeSupportPanel.AutoSize = true;
			this.mResizeSupportPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.mResizeSupportPanel.BackColor = System.Drawing.Color.Transparent;
			this.mResizeSupportPanel.Controls.Add(this.mMainTableLayoutPanel);
			this.mResizeSupportPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mResizeSupportPanel.Location = new System.Drawing.Point(0, 50);
			this.mResizeSupportPanel.Name = "mResizeSupportPanel";
			this.mResizeSupportPanel.Padding = new System.Windows.Forms.Padding(20, 20, 20, 15);
			this.mResizeSupportPanel.Size = new System.Drawing.Size(584, 314);
			this.mResizeSupportPanel.TabIndex = 0;
			// 
			// CustomMessageForm
			// 
			this.AcceptButton = this.mOkButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.mCancelButton;
			this.ClientSize = new System.Drawing.Size(584, 364);
			this.Controls.Add(this.mResizeSupportPanel);
			this.Controls.Add(this.mBannerImagePictureBox);
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(600, 2048);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(600, 400);
			this.Name = "CustomMessageForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "CustomMessageForm";
			this.Load += new System.EventHandler(this.MessageForm_Load);
			this.ResizeBegin += new System.EventHandler(this.CustomMessageForm_ResizeBegin);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CustomMessageForm_FormClosing);
			this.ResizeEnd += new System.EventHandler(this.CustomMessageForm_ResizeEnd);
			this.mMainTableLayoutPanel.ResumeLayout(false);
			this.mMainTableLayoutPanel.PerformLayout();
			this.mCustomMessageWebBrowserBorderPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.mBannerImagePictureBox)).EndInit();
			this.mResizeSupportPanel.ResumeLayout(false);
			this.mResizeSupportPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
		private static readonly Intuit.Jalrato.Esd.Client.Common.Logging.ClientLogger sLogger = Intuit.Jalrato.Esd.Client.Common.Logging.ClientLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);
		private System.Windows.Forms.PictureBox mBannerImagePictureBox;
		private System.Windows.Forms.Panel mResizeSupportPanel;
		private System.Windows.Forms.Button mCancelButton;
		private System.Windows.Forms.Button mOkButton;
		private System.Windows.Forms.Button mPrintButton;
		private System.Windows.Forms.WebBrowser mCustomMessageWebBrowser;
		private System.Windows.Forms.TableLayoutPanel mMainTableLayoutPanel;
		private System.Windows.Forms.Panel mCustomMessageWebBrowserBorderPanel;
	}
}
