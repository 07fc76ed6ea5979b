/*
 * Collects a problem description and the answers to up to two multiple-choice questions for the
 * support report. The XML constructor replaces the designer's default question texts and answer
 * lists with those under Contents/Questions/Question, and hides any question slot the XML leaves
 * unfilled. OnWizardNext copies the description and both combo box texts into
 * Wizard.Report.UserInfo, then defers to the base page.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Intuit.SharedServices.SupportAssistant.Derived
{
	/// <summary>
	/// Summary description for DetailsPage.
	/// </summary>
	public class DetailsPage : InteriorPage
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox mDescription;

		private System.Windows.Forms.Label mQuestion1;
		private System.Windows.Forms.ComboBox mQuestion1Answers;
		private System.Windows.Forms.ComboBox mQuestion2Answers;
		private System.Windows.Forms.Label mQuestion2;

		private System.ComponentModel.IContainer components = null;

		public DetailsPage()
		{
			InitializeComponent();

			// Navigation for the parameterless constructor: forward to EmailPage, back to
			// SelectTaskPage.
			this.DefaultNextPage = "EmailPage";
			this.DefaultBackPage = "SelectTaskPage";			
		}
		public DetailsPage(XmlElement element):base(element)
		{			
			InitializeComponent();

			XmlNodeList questions = element.SelectNodes("Contents/Questions/Question");

			// Only the first two Question elements are used and any others are ignored; each one
			// used is expected to have a Text child.
			if (questions.Count >= 1)
			{
				XmlNode question1 = questions[0].SelectSingleNode("Text");
				this.mQuestion1.Text = question1.InnerText;

				XmlNodeList answers = questions[0].SelectNodes("Answers/Answer");
				// Clearing drops the designer's default answers, so a Question with no Answer
				// elements leaves an empty list.
				this.mQuestion1Answers.Items.Clear();
				foreach (XmlNode answer in answers) 
				{
					this.mQuestion1Answers.Items.Add(answer.InnerText);
				}
			}
			else
			{
				this.mQuestion1.Visible=false;
				this.mQuestion1Answers.Visible=false;
			}

			if (questions.Count >= 2)
			{
				XmlNode question2 = questions[1].SelectSingleNode("Text");
				this.mQuestion2.Text = question2.InnerText;

				XmlNodeList answers = questions[1].SelectNodes("Answers/Answer");
				this.mQuestion2Answers.Items.Clear();
				foreach (XmlNode answer in answers) 
				{
					this.mQuestion2Answers.Items.Add(answer.InnerText);
				}
			}
			else
			{
				this.mQuestion2.Visible=false;
				this.mQuestion2Answers.Visible=false;
			}

		}

		internal protected override string OnWizardNext()
		{
			// Text is whatever the combo box shows. With the default drop-down style that may be
			// typed rather than picked, and it is empty when nothing was chosen.
			this.Wizard.Report.UserInfo.Question1Answer = this.mQuestion1Answers.Text;
			this.Wizard.Report.UserInfo.Question2Answer = this.mQuestion2Answers.Text;
			this.Wizard.Report.UserInfo.Description = this.mDescription.Text;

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
			this.label1 = new System.Windows.Forms.Label();
			this.mDescription = new System.Windows.Forms.TextBox();
			this.mQuestion1Answers = new System.Windows.Forms.ComboBox();
			this.mQuestion1 = new System.Windows.Forms.Label();
			this.mQuestion2Answers = new System.Windows.Forms.ComboBox();
			this.mQuestion2 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// m_headerPicture
			// 
			this.m_headerPicture.Name = "m_headerPicture";
			// 
			// mSubtitle
			// 
			this.mSubtitle.Name = "mSubtitle";
			this.mSubtitle.Text = "The following information will help us diagnose the problem.";
			// 
			// mTitle
			// 
			this.mTitle.Name = "mTitle";
			this.mTitle.Text = "Describe the Problem";
			// 
			// separator
			// 
			this.separator.Name = "separator";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 72);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(208, 23);
			this.label1.TabIndex = 17;
			this.label1.Text = "Enter a short description of the problem:";
			// 
			// mDescription
			// 
			this.mDescription.Location = new System.Drawing.Point(24, 96);
			this.mDescription.Multiline = true;
			this.mDescription.Name = "mDescription";
			this.mDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.mDescription.Size = new System.Drawing.Size(456, 64);
			this.mDescription.TabIndex = 0;
			this.mDescription.Text = "";
			// 
			// mQuestion1Answers
			// 
			this.mQuestion1Answers.ItemHeight = 13;
			this.mQuestion1Answers.Items.AddRange(new object[] {
																   "Installation or uninstallation",
																   "Product registration",
																   "Product enablement",
																   "General use"});
			this.mQuestion1Answers.Location = new System.Drawing.Point(24, 200);
			this.mQuestion1Answers.Name = "mQuestion1Answers";
			this.mQuestion1Answers.Size = new System.Drawing.Size(456, 21);
			this.mQuestion1Answers.TabIndex = 1;
			// 
			// mQuestion1
			// 
			this.mQuestion1.Location = new System.Drawing.Point(16, 176);
			this.mQuestion1.Name = "mQuestion1";
			this.mQuestion1.Size = new System.Drawing.Size(200, 23);
			this.mQuestion1.TabIndex = 22;
			this.mQuestion1.Text = "When does the problem occur?";
			// 
			// mQuestion2Answers
			// 
			this.mQuestion2Answers.Items.AddRange(new object[] {
																   "Every time",
																   "Sometimes"});
			this.mQuestion2Answers.Location = new System.Drawing.Point(24, 264);
			this.mQuestion2Answers.Name = "mQuestion2Answers";
			this.mQuestion2Answers.Size = new System.Drawing.Size(456, 21);
			this.mQuestion2Answers.TabIndex = 2;
			// 
			// mQuestion2
			// 
			this.mQuestion2.Location = new System.Drawing.Point(16, 240);
			this.mQuestion2.Name = "mQuestion2";
			this.mQuestion2.Size = new System.Drawing.Size(272, 23);
			this.mQuestion2.TabIndex = 24;
			this.mQuestion2.Text = "How often does the problem occur?";
			// 
			// DetailsPage
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.mQuestion2Answers,
																		  this.mQuestion2,
																		  this.mQuestion1Answers,
																		  this.mQuestion1,
																		  this.label1,
																		  this.mDescription});
			this.Name = "DetailsPage";
			this.Controls.SetChildIndex(this.mDescription, 0);
			this.Controls.SetChildIndex(this.label1, 0);
			this.Controls.SetChildIndex(this.separator, 0);
			this.Controls.SetChildIndex(this.mQuestion1, 0);
			this.Controls.SetChildIndex(this.mQuestion1Answers, 0);
			this.Controls.SetChildIndex(this.mQuestion2, 0);
			this.Controls.SetChildIndex(this.mQuestion2Answers, 0);
			this.ResumeLayout(false);

		}

		#endregion
	}
}
