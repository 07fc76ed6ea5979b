/*
 * Builds the support wizard dialog and shows it modally. It uses either its seven built-in pages
 * in a fixed order or pages, title and sender that the base form reads from an XML description.
 * Each static launcher creates the wizard, may hand it a Report (the base setter precompiles it),
 * and blocks in ShowDialog until the user closes it. Without a report, the base form creates one
 * the first time Report is read.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Intuit.SharedServices.SupportAssistant.Derived
{
	internal class SupportAssistantWizard : WizardForm
	{
		internal static void LaunchWizard(System.Windows.Forms.IWin32Window owner, Report report, string xml)
		{
			SupportAssistantWizard wizard;
			// Only the XML launcher shows a wait cursor. It covers XML parsing, page creation in
			// the base constructor and the report precompile, and is restored before the dialog
			// opens.
			using (new WaitCursor())
			{
				wizard = new SupportAssistantWizard(xml);
				wizard.Report = report;
			}
			wizard.ShowDialog(owner);
		}

		internal static void LaunchWizard(System.Windows.Forms.IWin32Window owner, Report report)
		{
			SupportAssistantWizard wizard = new SupportAssistantWizard();
			wizard.Report = report;
			wizard.ShowDialog(owner);
		}

		internal static void LaunchWizard(System.Windows.Forms.IWin32Window owner)
		{
			SupportAssistantWizard wizard = new SupportAssistantWizard();
			wizard.ShowDialog(owner);
		}


		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Member Variables
		private SupportStartPage mStartPage = new SupportStartPage();
		private SelectTaskPage mSelectTaskPage = new SelectTaskPage();
		private DetailsPage mDetailsPage = new DetailsPage();
		private SystemInfoPage mSystemInfoPage = new SystemInfoPage();
		private EmailPage mEmailPage = new EmailPage();
		private SummaryPage mSummaryPage = new SummaryPage();
		private SendPage mSendPage = new SendPage();
		#endregion Member Variables

		#region Construction
		/// <param name="xml"></param>
		public SupportAssistantWizard(String xml) : base(xml)
		{
			// The base constructor has already run its own InitializeComponent, so the inherited
			// separator exists when this one resizes it. No built-in pages are added here; the
			// pages come from the XML.
			this.InitializeComponent();
		}

		public SupportAssistantWizard()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Assigning Pages adds the pages to the form's controls, where the base hides and
			// sizes each one. This array order is the order Next and Back step through.
			this.Pages = new WizardPage[] { this.mStartPage,
											  this.mSelectTaskPage,
											  this.mDetailsPage,
											  this.mSystemInfoPage,
											  this.mEmailPage,
											  this.mSummaryPage,
											  this.mSendPage
										  };
		}
		#endregion Construction
		#region Destruction
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if (this.components != null) 
				{
					this.components.Dispose();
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
		void InitializeComponent()
		{
			// 
			// separator
			// 
			this.separator.Name = "separator";
			this.separator.Size = new System.Drawing.Size(529, 3);
			// 
			// SupportAssistantWizard
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(528, 358);
			this.Name = "SupportAssistantWizard";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;

		}
		#endregion Component Designer generated code

	
	}
}
