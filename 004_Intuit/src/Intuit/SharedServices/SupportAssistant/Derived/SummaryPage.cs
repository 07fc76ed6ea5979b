/*
 * A review page that shows, in tabs, explanatory notes, the user's details, the collected files
 * and system information before the report is sent. The first activation fills the notes and the
 * file list once, guarded by mFirstTime. Each activation then refreshes the details from
 * Wizard.Report and shows the "Your Information" tab only when they are non-empty. System
 * information is loaded each time its tab is selected.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

namespace Intuit.SharedServices.SupportAssistant.Derived
{
	/// <summary>
	/// Summary description for SummaryPage.
	/// </summary>
	public class SummaryPage : InteriorPage
	{
		private System.Windows.Forms.TabPage mNotesTabPage;
		private System.Windows.Forms.TabPage mDetailsTabPage;
		private System.Windows.Forms.TabPage mSystemInfoTabPage;
		private System.Windows.Forms.RichTextBox mNotes;
		private System.Windows.Forms.RichTextBox mSystemInfo;
		private System.Windows.Forms.RichTextBox mDetails;
		private System.Windows.Forms.TabPage mFilesTabPage;
		private System.Windows.Forms.RichTextBox mFiles;

		private System.Windows.Forms.TabControl mNotesTab;
		private System.Windows.Forms.Label label1;
		private FileCheckedListBox mApplicationFiles;

		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Cleared on the first OnSetActive, so going back and returning to this page does not add
		/// the files or notes a second time.
		/// </summary>
		private bool mFirstTime = true;

		/// <summary>
		/// Only this constructor overrides the back page; the XML constructor leaves whatever the
		/// base class set.
		/// </summary>
		public SummaryPage()
		{
			InitializeComponent();
			// this page has a non-standard back page
			DefaultBackPage = "EmailPage";
		}

		public SummaryPage(XmlElement element):base(element)
		{
			InitializeComponent();
		}

		protected internal override bool OnSetActive()
		{
			// add the heavier stuff the first time
			if (mFirstTime)
			{
				mFirstTime = false;
				AddApplicationFiles();
				AddNotes();
			}

			// If the base class refuses activation, the details are not refreshed, although the
			// one-time loading above has already run.
			if (!base.OnSetActive())
			{
				return false;
			}

			AddUserDetails();

			// add/remove the Details tab
			if (mDetails.Text == "" && mNotesTab.TabPages.IndexOf(mDetailsTabPage) != -1)
			{
				mNotesTab.TabPages.Remove(mDetailsTabPage);
				mNotesTab.SelectedIndex = 0;
			}
			else if ( mDetails.Text != "" && mNotesTab.TabPages.IndexOf(mDetailsTabPage) == -1)
			{
				mNotesTab.TabPages.Add(mDetailsTabPage);
				mNotesTab.SelectedIndex = 0;
			}

			return true;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void AddNotes()
		{
			mNotes.Clear();
			AddNote ("Click Next to send the report to Intuit over the Internet.\r\n");
			AddNote ("In addition to the details you provided, additional files and information about your system will be collected.  Click the remaining tabs to review this information.\r\n");
			AddNote ("Privacy Disclosure: All of the information you have provided will only be used for the purposes of technical support for the specific problem you are troubleshooting. The information will not be used for any other purposes.\r\n");
		}

		/// <summary>
		/// Each note is followed by an extra line break, which leaves a blank line between notes.
		/// </summary>
		private void AddNote (string note)
		{
			mNotes.AppendText(note);
			mNotes.AppendText ("\r\n");
		}

		private void AddUserDetails()
		{
			mDetails.Text = Wizard.Report.UserInfo.UserDetails;
		}

		private void AddApplicationFiles ()
		{
			ArrayList arrayList = Wizard.Report.FileContents.FilesToSend;

			// The list comes directly from the report's FilesToSend collection.
			mApplicationFiles.AddFiles (arrayList);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mNotesTab = new System.Windows.Forms.TabControl();
			this.mNotesTabPage = new System.Windows.Forms.TabPage();
			this.mNotes = new System.Windows.Forms.RichTextBox();
			this.mDetailsTabPage = new System.Windows.Forms.TabPage();
			this.mDetails = new System.Windows.Forms.RichTextBox();
			this.mFilesTabPage = new System.Windows.Forms.TabPage();
			this.mApplicationFiles = new FileCheckedListBox();
			this.label1 = new System.Windows.Forms.Label();
			this.mSystemInfoTabPage = new System.Windows.Forms.TabPage();
			this.mSystemInfo = new System.Windows.Forms.RichTextBox();
			this.mFiles = new System.Windows.Forms.RichTextBox();
			this.mNotesTab.SuspendLayout();
			this.mNotesTabPage.SuspendLayout();
			this.mDetailsTabPage.SuspendLayout();
			this.mFilesTabPage.SuspendLayout();
			this.mSystemInfoTabPage.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_headerPicture
			// 
			this.m_headerPicture.Name = "m_headerPicture";
			// 
			// mSubtitle
			// 
			this.mSubtitle.Name = "mSubtitle";
			this.mSubtitle.Text = "The following information will be sent to Intuit when you click Send.";
			// 
			// mTitle
			// 
			this.mTitle.Name = "mTitle";
			this.mTitle.Text = "Summary";
			// 
			// separator
			// 
			this.separator.Name = "separator";
			// 
			// mNotesTab
			// 
			this.mNotesTab.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right) 
				| System.Windows.Forms.AnchorStyles.Top)));
			this.mNotesTab.Controls.Add(this.mNotesTabPage);
			this.mNotesTab.Controls.Add(this.mDetailsTabPage);
			this.mNotesTab.Controls.Add(this.mFilesTabPage);
			this.mNotesTab.Controls.Add(this.mSystemInfoTabPage);
			this.mNotesTab.Location = new System.Drawing.Point(0, 72);
			this.mNotesTab.Name = "mNotesTab";
			this.mNotesTab.SelectedIndex = 0;
			this.mNotesTab.Size = new System.Drawing.Size(496, 240);
			this.mNotesTab.TabIndex = 10;
			this.mNotesTab.SelectedIndexChanged += new System.EventHandler(this.mNotesTab_SelectedIndexChanged);
			// 
			// mNotesTabPage
			// 
			this.mNotesTabPage.Controls.Add(this.mNotes);
			this.mNotesTabPage.Location = new System.Drawing.Point(4, 22);
			this.mNotesTabPage.Name = "mNotesTabPage";
			this.mNotesTabPage.Size = new System.Drawing.Size(488, 214);
			this.mNotesTabPage.TabIndex = 0;
			this.mNotesTabPage.Text = "Notes";
			// 
			// mNotes
			// 
			this.mNotes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right) 
				| System.Windows.Forms.AnchorStyles.Top)));
			this.mNotes.Location = new System.Drawing.Point(8, 8);
			this.mNotes.Name = "mNotes";
			this.mNotes.Size = new System.Drawing.Size(472, 200);
			this.mNotes.TabIndex = 0;
			this.mNotes.Text = "";
			// 
			// mDetailsTabPage
			// 
			this.mDetailsTabPage.Controls.Add(this.mDetails);
			this.mDetailsTabPage.Location = new System.Drawing.Point(4, 22);
			this.mDetailsTabPage.Name = "mDetailsTabPage";
			this.mDetailsTabPage.Size = new System.Drawing.Size(488, 214);
			this.mDetailsTabPage.TabIndex = 1;
			this.mDetailsTabPage.Text = "Your Information";
			// 
			// mDetails
			// 
			this.mDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right) 
				| System.Windows.Forms.AnchorStyles.Top)));
			this.mDetails.Location = new System.Drawing.Point(8, 7);
			this.mDetails.Name = "mDetails";
			this.mDetails.Size = new System.Drawing.Size(472, 200);
			this.mDetails.TabIndex = 3;
			this.mDetails.Text = "";
			// 
			// mFilesTabPage
			// 
			this.mFilesTabPage.Controls.Add(this.mApplicationFiles);
			this.mFilesTabPage.Controls.Add(this.label1);
			this.mFilesTabPage.Location = new System.Drawing.Point(4, 22);
			this.mFilesTabPage.Name = "mFilesTabPage";
			this.mFilesTabPage.Size = new System.Drawing.Size(488, 214);
			this.mFilesTabPage.TabIndex = 3;
			this.mFilesTabPage.Text = "Collected Files";
			// 
			// mApplicationFiles
			// 
			this.mApplicationFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right) 
				| System.Windows.Forms.AnchorStyles.Top)));
			this.mApplicationFiles.Location = new System.Drawing.Point(8, 40);
			this.mApplicationFiles.Name = "mApplicationFiles";
			this.mApplicationFiles.Size = new System.Drawing.Size(472, 184);
			this.mApplicationFiles.TabIndex = 15;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(456, 32);
			this.label1.TabIndex = 13;
			this.label1.Text = "The following files will be sent to Intuit. Click on a file name to review the as" +
				"sociated file contents. Uncheck a box if you do not wish to send that file to Int" +
				"uit.";
			// 
			// mSystemInfoTabPage
			// 
			this.mSystemInfoTabPage.Controls.Add(this.mSystemInfo);
			this.mSystemInfoTabPage.Location = new System.Drawing.Point(4, 22);
			this.mSystemInfoTabPage.Name = "mSystemInfoTabPage";
			this.mSystemInfoTabPage.Size = new System.Drawing.Size(488, 214);
			this.mSystemInfoTabPage.TabIndex = 2;
			this.mSystemInfoTabPage.Text = "System Information";
			// 
			// mSystemInfo
			// 
			this.mSystemInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right) 
				| System.Windows.Forms.AnchorStyles.Top)));
			this.mSystemInfo.Location = new System.Drawing.Point(8, 7);
			this.mSystemInfo.Name = "mSystemInfo";
			this.mSystemInfo.Size = new System.Drawing.Size(472, 200);
			this.mSystemInfo.TabIndex = 1;
			this.mSystemInfo.Text = "";
			// 
			// mFiles
			// 
			this.mFiles.Location = new System.Drawing.Point(0, 0);
			this.mFiles.Name = "mFiles";
			this.mFiles.TabIndex = 0;
			this.mFiles.Text = "";
			// 
			// SummaryPage
			// 
			this.Controls.Add(this.mNotesTab);
			this.Name = "SummaryPage";
			this.Controls.SetChildIndex(this.mNotesTab, 0);
			this.Controls.SetChildIndex(this.separator, 0);
			this.mNotesTab.ResumeLayout(false);
			this.mNotesTabPage.ResumeLayout(false);
			this.mDetailsTabPage.ResumeLayout(false);
			this.mFilesTabPage.ResumeLayout(false);
			this.mSystemInfoTabPage.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void mNotesTab_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The text is read again on every selection of this tab, so it reflects the report's
			// details at that moment.
			if (mNotesTab.SelectedTab == mSystemInfoTabPage)
			{
				mSystemInfo.Text = Wizard.Report.Details;
			}
		}
	}
}
