/*
 * A start page for an error-report wizard that offers to send a report. The parameterless
 * constructor lists, as bullet items, the kinds of data a report carries. Activating the page
 * relabels the wizard's buttons to Close and Send. The link label jumps straight to the summary
 * page so the user can review what would be sent.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

namespace Intuit.SharedServices.SupportAssistant.Derived
{
	/// <summary>
	/// Summary description for QuickSupportPage.
	/// </summary>
	public class QuickSupportPage : StartPage
	{
		private System.Windows.Forms.LinkLabel linkLabel1;
		private System.ComponentModel.IContainer components = null;

		public QuickSupportPage()
		{
			InitializeComponent();

			// These bullets go to the base class's AddBulletItems. The XML constructor adds none.
			string [] bulletItems = {
										"System information about your computer", 
										"Version details on Intuit files",
										"Version details on operating system files",
										"The contents of Intuit application log files", 
			                        };

			AddBulletItems(bulletItems);
		}

		public QuickSupportPage(XmlElement element):base(element)
		{
			InitializeComponent();
			mEnabledButtons = mEnabledButtons;
		}

		protected internal override bool OnSetActive()
		{
			// The captions are set before the base activation runs, and the base result is
			// returned unchanged.
			Wizard.GoodByeText = "&Close";
			Wizard.NextText = "&Send";

			return base.OnSetActive ();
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
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			// 
			// mInstruction
			// 
			this.mInstruction.Location = new System.Drawing.Point(176, 272);
			this.mInstruction.Name = "mInstruction";
			this.mInstruction.Size = new System.Drawing.Size(304, 40);
			this.mInstruction.Text = "Click Send to deliver the report to Intuit over the Internet.";
			// 
			// mDescription
			// 
			this.mDescription.Location = new System.Drawing.Point(176, 56);
			this.mDescription.Name = "mDescription";
			this.mDescription.Size = new System.Drawing.Size(312, 32);
			this.mDescription.Text = "We apologize for the application error you have received. Please send a report to Intuit to notify us of the problem.";
			// 
			// mWelcome
			// 
			this.mWelcome.Name = "mWelcome";
			this.mWelcome.Text = "Intuit Error Reporter";
			// 
			// linkLabel1
			// 
			this.linkLabel1.Location = new System.Drawing.Point(176, 240);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new System.Drawing.Size(176, 23);
			this.linkLabel1.TabIndex = 6;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = "What information will be sent?";
			this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			// 
			// QuickSupportPage
			// 
			this.Controls.Add(this.linkLabel1);
			this.Name = "QuickSupportPage";
			this.Controls.SetChildIndex(this.linkLabel1, 0);
			this.Controls.SetChildIndex(this.mWelcome, 0);
			this.Controls.SetChildIndex(this.mInstruction, 0);
			this.Controls.SetChildIndex(this.mDescription, 0);
			this.ResumeLayout(false);

		}
		#endregion

		private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// The wizard finds the target page by this name string, so the string has to match the
			// summary page's registered name.
			Wizard.ActivatePage ("SummaryPage");
		}
	}
}
