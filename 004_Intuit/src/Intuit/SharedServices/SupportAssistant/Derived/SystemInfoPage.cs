/*
 * Wizard page that shows the report's system information and file details on two tabs. Each time
 * the wizard activates it, it refills both text boxes from the wizard's current Report and
 * relabels the cancel button so the dialog closes with OK.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

namespace Intuit.SharedServices.SupportAssistant.Derived
{
	/// <summary>
	/// Summary description for SystemInfoPage.
	/// </summary>
	public class SystemInfoPage : InteriorPage
	{
		private System.Windows.Forms.RichTextBox mComputerDetailsTextBox;
		private System.Windows.Forms.TabControl mSystemInfo;
		private System.Windows.Forms.TabPage mComputerDetails;
		private System.Windows.Forms.TabPage mFileDetails;
		private System.Windows.Forms.RichTextBox mFileDetailsTextBox;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Construction
		public SystemInfoPage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Only this constructor sets the back target; the XML constructor does not.
			this.DefaultBackPage = "SelectTaskPage";
		}


		/// <param name="element"></param>
		public SystemInfoPage(XmlElement element) : base(element)
		{
			InitializeComponent();
		}
		#endregion Construction
		#region Methods
		/// <returns></returns>
		protected internal override bool OnSetActive()
		{
			// Returning false makes WizardForm.ActivatePage abort, and the previous page stays
			// shown.
			if (!base.OnSetActive())
				return false;

			// Reading Wizard.Report creates and precompiles a report if none was assigned.
			this.mComputerDetailsTextBox.Text = this.Wizard.Report.SystemInfoSection;
			this.mFileDetailsTextBox.Text = this.Wizard.Report.FileDetailsSection;
		
			// WizardForm.mCancel_Click compares the button text with exactly this string to choose
			// OK over cancelling the report, so both strings must stay identical. The text stays
			// until something else sets it.
			this.Wizard.GoodByeText = "&Close";

			return true;
		}
		#endregion Methods
		#region Destruction
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion Destruction
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mComputerDetailsTextBox = new System.Windows.Forms.RichTextBox();
			this.mSystemInfo = new System.Windows.Forms.TabControl();
			this.mComputerDetails = new System.Windows.Forms.TabPage();
			this.mFileDetails = new System.Windows.Forms.TabPage();
			this.mFileDetailsTextBox = new System.Windows.Forms.RichTextBox();
			this.mSystemInfo.SuspendLayout();
			this.mComputerDetails.SuspendLayout();
			this.mFileDetails.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_headerPicture
			// 
			this.m_headerPicture.Name = "m_headerPicture";
			// 
			// mSubtitle
			// 
			this.mSubtitle.Name = "mSubtitle";
			this.mSubtitle.Text = "This screen contains information about your computer, operating system, and releva" +
				"nt files.";
			// 
			// mTitle
			// 
			this.mTitle.Name = "mTitle";
			this.mTitle.Text = "Review your system information";
			// 
			// separator
			// 
			this.separator.Name = "separator";
			// 
			// mComputerDetailsTextBox
			// 
			this.mComputerDetailsTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mComputerDetailsTextBox.Location = new System.Drawing.Point(0, 0);
			this.mComputerDetailsTextBox.Name = "mComputerDetailsTextBox";
			this.mComputerDetailsTextBox.Size = new System.Drawing.Size(480, 206);
			this.mComputerDetailsTextBox.TabIndex = 1;
			this.mComputerDetailsTextBox.Text = "";
			// 
			// mSystemInfo
			// 
			this.mSystemInfo.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.mSystemInfo.Controls.Add(this.mComputerDetails);
			this.mSystemInfo.Controls.Add(this.mFileDetails);
			this.mSystemInfo.Location = new System.Drawing.Point(8, 72);
			this.mSystemInfo.Name = "mSystemInfo";
			this.mSystemInfo.SelectedIndex = 0;
			this.mSystemInfo.Size = new System.Drawing.Size(488, 232);
			this.mSystemInfo.TabIndex = 10;
			// 
			// mComputerDetails
			// 
			this.mComputerDetails.Controls.Add(this.mComputerDetailsTextBox);
			this.mComputerDetails.Location = new System.Drawing.Point(4, 22);
			this.mComputerDetails.Name = "mComputerDetails";
			this.mComputerDetails.Size = new System.Drawing.Size(480, 206);
			this.mComputerDetails.TabIndex = 0;
			this.mComputerDetails.Text = "Computer Details";
			// 
			// mFileDetails
			// 
			this.mFileDetails.Controls.Add(this.mFileDetailsTextBox);
			this.mFileDetails.Location = new System.Drawing.Point(4, 22);
			this.mFileDetails.Name = "mFileDetails";
			this.mFileDetails.Size = new System.Drawing.Size(480, 206);
			this.mFileDetails.TabIndex = 1;
			this.mFileDetails.Text = "File Details";
			// 
			// mFileDetailsTextBox
			// 
			this.mFileDetailsTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mFileDetailsTextBox.Location = new System.Drawing.Point(0, 0);
			this.mFileDetailsTextBox.Name = "mFileDetailsTextBox";
			this.mFileDetailsTextBox.Size = new System.Drawing.Size(480, 206);
			this.mFileDetailsTextBox.TabIndex = 2;
			this.mFileDetailsTextBox.Text = "";
			// 
			// SystemInfoPage
			// 
			this.Controls.Add(this.mSystemInfo);
			this.Name = "SystemInfoPage";
			this.Controls.SetChildIndex(this.separator, 0);
			this.Controls.SetChildIndex(this.mSystemInfo, 0);
			this.mSystemInfo.ResumeLayout(false);
			this.mComputerDetails.ResumeLayout(false);
			this.mFileDetails.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion Component Designer generated code


	}
}
