/*
 * Asks whether support may e-mail the user and records the answer as the report's e-mail address.
 * Yes starts checked, the No button's change handler enables the address box only while Yes is
 * checked, and OnWizardNext stores the typed address or an empty string.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Intuit.SharedServices.SupportAssistant.Derived
{
	/// <summary>
	/// Summary description for EmailPage.
	/// </summary>
	public class EmailPage : InteriorPage
	{
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.RadioButton mNo;
		private System.Windows.Forms.RadioButton mYes;
		private System.Windows.Forms.TextBox mEmail;
		private System.ComponentModel.IContainer components = null;

		public EmailPage()
		{
			InitializeComponent();

			this.DefaultNextPage = "SummaryPage";
			this.DefaultBackPage = "DetailsPage";			
		}

		public EmailPage(XmlElement element):base(element)
		{
			InitializeComponent();
		}

		internal protected override string OnWizardNext()
		{
			// Choosing No stores an empty address even if one was typed earlier.
			if (this.mYes.Checked)
			{
				this.Wizard.Report.UserInfo.Email = this.mEmail.Text;
			}
			else
			{
				this.Wizard.Report.UserInfo.Email = "";
			}

			return base.OnWizardNext ();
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


		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mEmail = new System.Windows.Forms.TextBox();
			this.mNo = new System.Windows.Forms.RadioButton();
			this.mYes = new System.Windows.Forms.RadioButton();
			this.label3 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// m_headerPicture
			// 
			this.m_headerPicture.Name = "m_headerPicture";
			// 
			// mSubtitle
			// 
			this.mSubtitle.Name = "mSubtitle";
			this.mSubtitle.Text = "May we e-mail you if we need more information about this problem? ";
			// 
			// mTitle
			// 
			this.mTitle.Name = "mTitle";
			this.mTitle.Text = "Contact Information";
			// 
			// separator
			// 
			this.separator.Name = "separator";
			// 
			// mEmail
			// 
			this.mEmail.Location = new System.Drawing.Point(232, 82);
			this.mEmail.Name = "mEmail";
			this.mEmail.Size = new System.Drawing.Size(224, 20);
			this.mEmail.TabIndex = 1;
			this.mEmail.Text = "";
			// 
			// mNo
			// 
			this.mNo.Location = new System.Drawing.Point(24, 104);
			this.mNo.Name = "mNo";
			this.mNo.Size = new System.Drawing.Size(56, 24);
			this.mNo.TabIndex = 2;
			this.mNo.Text = "No";
			this.mNo.CheckedChanged += new System.EventHandler(this.mNo_CheckedChanged);
			// 
			// mYes
			// 
			this.mYes.Checked = true;
			this.mYes.Location = new System.Drawing.Point(24, 80);
			this.mYes.Name = "mYes";
			this.mYes.Size = new System.Drawing.Size(224, 24);
			this.mYes.TabIndex = 0;
			this.mYes.TabStop = true;
			this.mYes.Text = "Yes, you can email me at this address:";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 144);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(432, 32);
			this.label3.TabIndex = 15;
			this.label3.Text = "Note: Your e-mail address will only be used by technical support to contact you. I" +
				"t will not be used for any other purposes.";
			// 
			// EmailPage
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.label3,
																		  this.mEmail,
																		  this.mNo,
																		  this.mYes});
			this.Name = "EmailPage";
			this.Controls.SetChildIndex(this.separator, 0);
			this.Controls.SetChildIndex(this.mYes, 0);
			this.Controls.SetChildIndex(this.mNo, 0);
			this.Controls.SetChildIndex(this.mEmail, 0);
			this.Controls.SetChildIndex(this.label3, 0);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The two radio buttons share a container and are exclusive, so this fires whenever either
		/// choice flips, and reading mYes covers both directions.
		/// </summary>
		private void mNo_CheckedChanged(object sender, System.EventArgs e)
		{
			this.mEmail.Enabled = this.mYes.Checked;
		}
	}
}
