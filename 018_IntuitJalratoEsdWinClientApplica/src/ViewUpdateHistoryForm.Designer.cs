using Intuit.Jalrato.Esd.Client.Common.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
namespace Intuit.Jalrato.Esd.WinClient.Application.UX
{
	public partial class ViewUpdateHistoryForm : BaseForm
	{
		// *** This class is intentionally split across two source files.  To understand the
		// InitializeComponent for this form, first look at the ViewUpdateHistoryForm.cs
		// file which contains the class declaration and constructor, and then look at this
		// file to see the UI initialization. ***
		
		private System.ComponentModel.IContainer components;
		
		private Label mMostRecentCheckDescriptionLabel;
		private TabControl mViewUpdateHistoryTabControl;
		private TabPage mUpdatesCurrentlyInstalledTab;
		private TabPage mDetailedUpdateHistoryTab;
		private TableLayoutPanel mDetailedUpdateHistory;
		private Label mSendDiagnosticInformationDetailsLabel;
		private Button mSendDiagnosticInformationButton;
		private ListView mDetailsView;
		private ColumnHeader mDateTimeColumn;
		private ColumnHeader mEventColumn;
		private ColumnHeader mDetailsColumn;
		private CustomLinkLabel mHowToLabel;
		private FlowLayoutPanel mInstalledUpdatesPanel;
		private Panel mInstalledUpdatesBorderPanel;
		private System.Windows.Forms.TableLayoutPanel mMainTableLayoutPanel;
		private System.Windows.Forms.TableLayoutPanel mCurrentUpdatesTableLayoutPanel;
		private System.Windows.Forms.Panel mResizeSupportPanel;
		private System.Windows.Forms.Button mCloseButton;
		private System.Windows.Forms.PictureBox mBannerImagePictureBox;
		
		#region Windows Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mMostRecentCheckDescriptionLabel = new System.Windows.Forms.Label();
			this.mViewUpdateHistoryTabControl = new System.Windows.Forms.TabControl();
			this.mUpdatesCurrentlyInstalledTab = new System.Windows.Forms.TabPage();
			this.mCurrentUpdatesTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.mHowToLabel = new Intuit.Jalrato.Esd.WinClient.Application.UX.CustomLinkLabel();
			this.mInstalledUpdatesBorderPanel = new System.Windows.Forms.Panel();
			this.mInstalledUpdatesPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.mDetailedUpdateHistoryTab = new System.Windows.Forms.TabPage();
			this.mDetailedUpdateHistory = new System.Windows.Forms.TableLayoutPanel();
			this.mDetailsView = new System.Windows.Forms.ListView();
			this.mDateTimeColumn = new System.Windows.Forms.ColumnHeader();
			this.mEventColumn = new System.Windows.Forms.ColumnHeader();
			this.mDetailsColumn = new System.Windows.Forms.ColumnHeader();
			this.mSendDiagnosticInformationButton = new System.Windows.Forms.Button();
			this.mSendDiagnosticInformationDetailsLabel = new System.Windows.Forms.Label();
			this.mMainTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.mCloseButton = new System.Windows.Forms.Button();
			this.mResizeSupportPanel = new System.Windows.Forms.Panel();
			this.mBannerImagePictureBox = new System.Windows.Forms.PictureBox();
			this.mViewUpdateHistoryTabControl.SuspendLayout();
			this.mUpdatesCurrentlyInstalledTab.SuspendLayout();
			this.mCurrentUpdatesTableLayoutPanel.SuspendLayout();
			this.mInstalledUpdatesBorderPanel.SuspendLayout();
			this.mDetailedUpdateHistoryTab.SuspendLayout();
			this.mDetailedUpdateHistory.SuspendLayout();
			this.mMainTableLayoutPanel.SuspendLayout();
			this.mResizeSupportPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.mBannerImagePictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// mMostRecentCheckDescriptionLabel
			// 
			this.mMostRecentCheckDescriptionLabel.AutoSize = true;
			this.mMostRecentCheckDescriptionLabel.Location = new System.Drawing.Point(0, 0);
			this.mMostRecentCheckDescriptionLabel.Margin = new System.Windows.Forms.Padding(0);
			this.mMostRecentCheckDescriptionLabel.Name = "mMostRecentCheckDescriptionLabel";
			this.mMostRecentCheckDescriptionLabel.Size = new System.Drawing.Size(155, 13);
			this.mMostRecentCheckDescriptionLabel.TabIndex = 0;
			this.mMostRecentCheckDescriptionLabel.Text = "Most recent check for updates:";
			// 
			// mViewUpdateHistoryTabControl
			// 
			this.mViewUpdateHistoryTabControl.Controls.Add(this.mUpdatesCurrentlyInstalledTab);
			this.mViewUpdateHistoryTabControl.Controls.Add(this.mDetailedUpdateHistoryTab);
			this.mViewUpdateHistoryTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mViewUpdateHistoryTabControl.HotTrack = true;
			this.mViewUpdateHistoryTabControl.Location = new System.Drawing.Point(0, 23);
			this.mViewUpdateHistoryTabControl.Margin = new System.Windows.Forms.Padding(0);
			this.mViewUpdateHistoryTabControl.Name = "mViewUpdateHistoryTabControl";
			this.mViewUpdateHistoryTabControl.Padding = new System.Drawing.Point(0, 0);
			this.mViewUpdateHistoryTabControl.SelectedIndex = 0;
			this.mViewUpdateHistoryTabControl.Size = new System.Drawing.Size(562, 238);
			this.mViewUpdateHistoryTabControl.TabIndex = 1;
			this.mViewUpdateHistoryTabControl.SelectedIndexChanged += new System.EventHandler(this.mViewUpdateHistoryTabControl_SelectedIndexChanged);
			// 
			// mUpdatesCurrentlyInstalledTab
			// 
			this.mUpdatesCurrentlyInstalledTab.Controls.Add(this.mCurrentUpdatesTableLayoutPanel);
			this.mUpdatesCurrentlyInstalledTab.Location = new System.Drawing.Point(4, 22);
			this.mUpdatesCurrentlyInstalledTab.Name = "mUpdatesCurrentlyInstalledTab";
			this.mUpdatesCurrentlyInstalledTab.Padding = new System.Windows.Forms.Padding(5);
			this.mUpdatesCurrentlyInstalledTab.Size = new System.Drawing.Size(554, 212);
			this.mUpdatesCurrentlyInstalledTab.TabIndex = 0;
			this.mUpdatesCurrentlyInstalledTab.Text = "Updates Currently Installed";
			this.mUpdatesCurrentlyInstalledTab.UseVisualStyleBackColor = true;
			// 
			// mCurrentUpdatesTableLayoutPanel
			// 
			this.mCurrentUpdatesTableLayoutPanel.AutoSize = true;
			this.mCurrentUpdatesTableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.mCurrentUpdatesTableLayoutPanel.ColumnCount = 1;
			this.mCurrentUpdatesTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.mCurrentUpdatesTableLayoutPanel.Controls.Add(this.mHowToLabel, 0, 1);
			this.mCurrentUpdatesTableLayoutPanel.Controls.Add(this.mInstalledUpdatesBorderPanel, 0, 0);
			this.mCurrentUpdatesTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mCurrentUpdatesTableLayoutPanel.Location = new System.Drawing.Point(5, 5);
			this.mCurrentUpdatesTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
			this.mCurrentUpdatesTableLayoutPanel.Name = "mCurrentUpdatesTableLayoutPanel";
			this.mCurrentUpdatesTableLayoutPanel.RowCount = 2;
			this.mCurrentUpdatesTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.mCurrentUpdatesTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.mCurrentUpdatesTableLayoutPanel.Size = new System.Drawing.Size(544, 202);
			this.mCurrentUpdatesTableLayoutPanel.TabIndex = 0;
			// 
			// mHowToLabel
			// 
			this.mHowToLabel.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 0, 255);
			this.mHowToLabel.AutoSize = true;
			this.mHowToLabel.Location = new System.Drawing.Point(0, 189);
			this.mHowToLabel.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
			this.mHowToLabel.Name = "mHowToLabel";
			this.mHowToLabel.Size = new System.Drawing.Size(123, 13);
			this.mHowToLabel.TabIndex = 1;
			this.mHowToLabel.TabStop = true;
			this.mHowToLabel.Text = "How to uninstall updates";
			this.mHowToLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.mHowToLabel_LinkClicked);
			// 
			// mInstalledUpdatesBorderPanel
			// 
			this.mInstalledUpdatesBorderPanel.AutoSize = true;
			this.mInstalledUpdatesBorderPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.mInstalledUpdatesBorderPanel.BackColor = System.Drawing.SystemColors.ControlDark;
			this.mInstalledUpdatesBorderPanel.Controls.Add(this.mInstalledUpdatesPanel);
			this.mInstalledUpdatesBorderPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mInstalledUpdatesBorderPanel.Location = new System.Drawing.Point(0, 0);
			this.mInstalledUpdatesBorderPanel.Margin = new System.Windows.Forms.Padding(0);
			this.mInstalledUpdatesBorderPanel.Name = "mInstalledUpdatesBorderPanel";
			this.mInstalledUpdatesBorderPanel.Padding = new System.Windows.Forms.Padding(1);
			this.mInstalledUpdatesBorderPanel.Size = new System.Drawing.Size(544, 184);
			this.mInstalledUpdatesBorderPanel.TabIndex = 0;
			// 
			// mInstalledUpdatesPanel
			// 
			this.mInstalledUpdatesPanel.AutoScroll = true;
			this.mInstalledUpdatesPanel.AutoSize = true;
			this.mInstalledUpdatesPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.mInstalledUpdatesPanel.BackColor = System.Drawing.Color.White;
			this.mInstalledUpdatesPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mInstalledUpdatesPanel.Location = new System.Drawing.Point(1, 1);
			this.mInstalledUpdatesPanel.Margin = new System.Windows.Forms.Padding(0);
			this.mInstalledUpdatesPanel.Name = "mInstalledUpdatesPanel";
			this.mInstalledUpdatesPanel.Size = new System.Drawing.Size(542, 182);
			this.mInstalledUpdatesPanel.TabIndex = 0;
			// 
			// mDetailedUpdateHistoryTab
			// 
			this.mDetailedUpdateHistoryTab.Controls.Add(this.mDetailedUpdateHistory);
			this.mDetailedUpdateHistoryTab.Location = new System.Drawing.Point(4, 22);
			this.mDetailedUpdateHistoryTab.Name = "mDetailedUpdateHistoryTab";
			this.mDetailedUpdateHistoryTab.Padding = new System.Windows.Forms.Padding(5);
			this.mDetailedUpdateHistoryTab.Size = new System.Drawing.Size(554, 212);
			this.mDetailedUpdateHistoryTab.TabIndex = 1;
			this.mDetailedUpdateHistoryTab.Text = "Detailed Update History";
			this.mDetailedUpdateHistoryTab.UseVisualStyleBackColor = true;
			// 
			// mDetailedUpdateHistory
			// 
			this.mDetailedUpdateHistory.AutoSize = true;
			this.mDetailedUpdateHistory.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.mDetailedUpdateHistory.ColumnCount = 2;
			this.mDetailedUpdateHistory.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.mDetailedUpdateHistory.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.mDetailedUpdateHistory.Controls.Add(this.mDetailsView, 0, 0);
			this.mDetailedUpdateHistory.Controls.Add(this.mSendDiagnosticInformationButton, 0, 2);
			this.mDetailedUpdateHistory.Controls.Add(this.mSendDiagnosticInformationDetailsLabel, 1, 2);
			this.mDetailedUpdateHistory.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mDetailedUpdateHistory.Location = new System.Drawing.Point(5, 5);
			this.mDetailedUpdateHistory.Name = "mDetailedUpdateHistory";
			this.mDetailedUpdateHistory.RowCount = 3;
			this.mDetailedUpdateHistory.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.mDetailedUpdateHistory.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
			this.mDetailedUpdateHistory.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.mDetailedUpdateHistory.Size = new System.Drawing.Size(544, 202);
			this.mDetailedUpdateHistory.TabIndex = 0;
			// 
			// mDetailsView
			// 
			this.mDetailsView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.mDetailsView.CausesValidation = false;
			this.mDetailsView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
									this.mDateTimeColumn,
									this.mEventColumn,
									this.mDetailsColumn});
			this.mDetailedUpdateHistory.SetColumnSpan(this.mDetailsView, 2);
			this.mDetailsView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mDetailsView.FullRowSelect = true;
			this.mDetailsView.HideSelection = false;
			this.mDetailsView.Location = new System.Drawing.Point(0, 0);
			this.mDetailsView.Margin = new System.Windows.Forms.Padding(0);
			this.mDetailsView.MultiSelect = false;
			this.mDetailsView.Name = "mDetailsView";
			this.mDetailsView.Size = new System.Drawing.Size(544, 171);
			this.mDetailsView.Sorting = System.Windows.Forms.SortOrder.Descending;
			this.mDetailsView.TabIndex = 0;
			this.mDetailsView.UseCompatibleStateImageBehavior = false;
			this.mDetailsView.View = System.Windows.Forms.View.Details;
			this.mDetailsView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.mDetailsView_ColumnClick);
			this.mDetailsView.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.mDetailsView_PreviewKeyDown);
			// 
			// mDateTimeColumn
			// 
			this.mDateTimeColumn.Text = "Date/Time";
			this.mDateTimeColumn.Width = 12;
			// 
			// mEventColumn
			// 
			this.mEventColumn.Text = "Event";
			this.mEventColumn.Width = 20;
			// 
			// mDetailsColumn
			// 
			this.mDetailsColumn.Text = "Details";
			this.mDetailsColumn.Width = 20;
			// 
			// mSendDiagnosticInformationButton
			// 
			this.mSendDiagnosticInformationButton.AutoSize = true;
			this.mSendDiagnosticInformationButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.mSendDiagnosticInformationButton.Location = new System.Drawing.Point(0, 176);
			this.mSendDiagnosticInformationButton.Margin = new System.Windows.Forms.Padding(0);
			this.mSendDiagnosticInformationButton.MinimumSize = new System.Drawing.Size(75, 23);
			this.mSendDiagnosticInformationButton.Name = "mSendDiagnosticInformationButton";
			this.mSendDiagnosticInformationButton.Padding = new System.Windows.Forms.Padding(5, 0, 5, 0);
			this.mSendDiagnosticInformationButton.Size = new System.Drawing.Size(169, 23);
			this.mSendDiagnosticInformationButton.TabIndex = 1;
			this.mSendDiagnosticInformationButton.Text = "Send &Diagnostic Information...";
			this.mSendDiagnosticInformationButton.UseVisualStyleBackColor = true;
			this.mSendDiagnosticInformationButton.Click += new System.EventHandler(this.mSendDiagnosticInformationButton_Click);
			// 
			// mSendDiagnosticInformationDetailsLabel
			// 
			this.mSendDiagnosticInformationDetailsLabel.AutoSize = true;
			this.mSendDiagnosticInformationDetailsLabel.Location = new System.Drawing.Point(174, 176);
			this.mSendDiagnosticInformationDetailsLabel.Margin = new System.Windows.Forms.Padding(5, 0, 0, 0);
			this.mSendDiagnosticInformationDetailsLabel.Name = "mSendDiagnosticInformationDetailsLabel";
			this.mSendDiagnosticInformationDetailsLabel.Size = new System.Drawing.Size(362, 26);
			this.mSendDiagnosticInformationDetailsLabel.TabIndex = 2;
			this.mSendDiagnosticInformationDetailsLabel.Text = "If you reported a problem, Customer Support may ask you to send them this trouble" +
			"shooting data.";
			// 
			// mMainTableLayoutPanel
			// 
			this.mMainTableLayoutPanel.AutoSize = true;
			this.mMainTableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.mMainTableLayoutPanel.ColumnCount = 1;
			this.mMainTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.mMainTableLayoutPanel.Controls.Add(this.mCloseButton, 0, 4);
			this.mMainTableLayoutPanel.Controls.Add(this.mViewUpdateHistoryTabControl, 0, 2);
			this.mMainTableLayoutPanel.Controls.Add(this.mMostRecentCheckDescriptionLabel, 0, 0);
			this.mMainTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mMainTableLayoutPanel.Location = new System.Drawing.Point(10, 10);
			this.mMainTableLayoutPanel.Name = "mMainTableLayoutPanel";
			this.mMainTableLayoutPanel.RowCount = 5;
			this.mMainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.mMainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
			this.mMainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.mMainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
			this.mMainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.mMainTableLayoutPanel.Size = new System.Drawing.Size(562, 294);
			this.mMainTableLayoutPanel.TabIndex = 0;
			// 
			// mCloseButton
			// 
			this.mCloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.mCloseButton.AutoSize = true;
			this.mCloseButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.mCloseButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.mCloseButton.Location = new System.Drawing.Point(487, 271);
			this.mCloseButton.Margin = new System.Windows.Forms.Padding(0);
			this.mCloseButton.MinimumSize = new System.Drawing.Size(75, 23);
			this.mCloseButton.Name = "mCloseButton";
			this.mCloseButton.Padding = new System.Windows.Forms.Padding(5, 0, 5, 0);
			this.mCloseButton.Size = new System.Drawing.Size(75, 23);
			this.mCloseButton.TabIndex = 2;
			this.mCloseButton.Text = "&Close";
			this.mCloseButton.UseVisualStyleBackColor = true;
			this.mCloseButton.Click += new System.EventHandler(this.mCloseButton_Click);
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
			this.mResizeSupportPanel.Padding = new System.Windows.Forms.Padding(10);
			this.mResizeSupportPanel.Size = new System.Drawing.Size(582, 314);
			this.mResizeSupportPanel.TabIndex = 0;
			// 
			// mBannerImagePictureBox
			// 
			this.mBannerImagePictureBox.Dock = System.Windows.Forms.DockStyle.Top;
			this.mBannerImagePictureBox.Location = new System.Drawing.Point(0, 0);
			this.mBannerImagePictureBox.Margin = new System.Windows.Forms.Padding(0);
			this.mBannerImagePictureBox.Name = "mBannerImagePictureBox";
			this.mBannerImagePictureBox.Size = new System.Drawing.Size(582, 50);
			this.mBannerImagePictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.mBannerImagePictureBox.TabIndex = 3;
			this.mBannerImagePictureBox.TabStop = false;
			// 
			// ViewUpdateHistoryForm
			// 
			this.AcceptButton = this.mCloseButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.CancelButton = this.mCloseButton;
			this.ClientSize = new System.Drawing.Size(582, 364);
			this.Controls.Add(this.mResizeSupportPanel);
			this.Controls.Add(this.mBannerImagePictureBox);
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(598, 2043);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(598, 395);
			this.Name = "ViewUpdateHistoryForm";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "ViewUpdateHistoryForm";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ViewUpdateHistoryForm_FormClosing);
			this.Load += new System.EventHandler(this.ViewUpdateHistoryForm_Load);
			this.ResizeBegin += new System.EventHandler(this.ViewUpdateHistoryForm_ResizeBegin);
			this.ResizeEnd += new System.EventHandler(this.ViewUpdateHistoryForm_ResizeEnd);
			this.mViewUpdateHistoryTabControl.ResumeLayout(false);
			this.mUpdatesCurrentlyInstalledTab.ResumeLayout(false);
			this.mUpdatesCurrentlyInstalledTab.PerformLayout();
			this.mCurrentUpdatesTableLayoutPanel.ResumeLayout(false);
			this.mCurrentUpdatesTableLayoutPanel.PerformLayout();
			this.mInstalledUpdatesBorderPanel.ResumeLayout(false);
			this.mInstalledUpdatesBorderPanel.PerformLayout();
			this.mDetailedUpdateHistoryTab.ResumeLayout(false);
			this.mDetailedUpdateHistoryTab.PerformLayout();
			this.mDetailedUpdateHistory.ResumeLayout(false);
			this.mDetailedUpdateHistory.PerformLayout();
			this.mMainTableLayoutPanel.ResumeLayout(false);
			this.mMainTableLayoutPanel.PerformLayout();
			this.mResizeSupportPanel.ResumeLayout(false);
			this.mResizeSupportPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.mBannerImagePictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
		
		public class DetailsViewSorter : IComparer
		{
			// *** Private Fields ***	
			private bool mAscending;
			private int mColumn;
			
			public bool Ascending
			{
				get { return mAscending; }
				set { mAscending = value; }
			}
			
			public int Column
			{
				get { return mColumn; }
				set { mColumn = value; }
			}
			
			public int Compare(object x, object y)
			{
				Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced.UpdateActivity activity1 = (Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced.UpdateActivity) ((ListViewItem)x).Tag;
				Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced.UpdateActivity activity2 = (Intuit.Jalrato.Esd.WinClient.Api.Updates.Advanced.UpdateActivity) ((ListViewItem)y).Tag;
				
				int c;
				
				if (this.Column == 0)
				{
					c = activity1.EndDateTime.CompareTo(activity2.EndDateTime);
				}
				else
				{
					string string1 = ((ListViewItem)x).SubItems[this.Column].Text;
					string string2 = ((ListViewItem)y).SubItems[this.Column].Text;
					c = string1.CompareTo(string2);
				}
				
				if (!this.Ascending)
				{
					c *= -1;
				}
				
				return c;
			}
		}
	}
}
