/*
 * A task chooser page with two radio buttons: send an incident report, which is checked by
 * default, or do an alternate task. OnWizardNext picks the next page from whichever button is
 * checked. The XML constructor reads the alternate page name and the alternate button caption from
 * "Contents/AlternateNextPage" and "Contents/AlternateText". The parameterless constructor keeps
 * the built-in page name and the designer caption.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

namespace Intuit.SharedServices.SupportAssistant.Derived
{
	/// <summary>
	/// Summary description for SelectTaskPage.
	/// </summary>
	public class SelectTaskPage : InteriorPage
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.RadioButton mSendTask;
		private System.Windows.Forms.RadioButton mAlternateTask;
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// This default stays in effect only when the page is built without XML, because the XML
		/// constructor overwrites it.
		/// </summary>
		private string mAlternateNextPage = "SystemInfoPage";

		public SelectTaskPage()
		{
			InitializeComponent();
		}

		public SelectTaskPage(XmlElement element):base(element)
		{
			InitializeComponent();

			// Both elements are read without a check, so the XML supplies both values.
			XmlNode node = element.SelectSingleNode("Contents/AlternateNextPage");
			mAlternateNextPage = node.InnerText;

			node = element.SelectSingleNode("Contents/AlternateText");
			mAlternateTask.Text = node.InnerText;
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

		protected internal override string OnWizardNext()
		{
			// The two radio buttons share this page's control collection, so they are mutually
			// exclusive. For example, picking the alternate button makes this return
			// mAlternateNextPage.
			if (mSendTask.Checked)
			{
				return DefaultNextPage;
			}

			return mAlternateNextPage;
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mSendTask = new System.Windows.Forms.RadioButton();
			this.mAlternateTask = new System.Windows.Forms.RadioButton();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// m_headerPicture
			// 
			this.m_headerPicture.Name = "m_headerPicture";
			// 
			// mSubtitle
			// 
			this.mSubtitle.Name = "mSubtitle";
			this.mSubtitle.Text = "What would you like to do?";
			// 
			// mTitle
			// 
			this.mTitle.Name = "mTitle";
			this.mTitle.Text = "Please select a task";
			// 
			// separator
			// 
			this.separator.Name = "separator";
			// 
			// mSendTask
			// 
			this.mSendTask.Checked = true;
			this.mSendTask.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.mSendTask.Location = new System.Drawing.Point(16, 80);
			this.mSendTask.Name = "mSendTask";
			this.mSendTask.Size = new System.Drawing.Size(272, 24);
			this.mSendTask.TabIndex = 0;
			this.mSendTask.TabStop = true;
			this.mSendTask.Text = "Send an incident report to Intuit";
			// 
			// mAlternateTask
			// 
			this.mAlternateTask.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.mAlternateTask.Location = new System.Drawing.Point(16, 136);
			this.mAlternateTask.Name = "mAlternateTask";
			this.mAlternateTask.Size = new System.Drawing.Size(280, 24);
			this.mAlternateTask.TabIndex = 1;
			this.mAlternateTask.Text = "Review my computer\'s system information";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(48, 104);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(424, 32);
			this.label1.TabIndex = 3;
			this.label1.Text = "Please contact Technical Support before sending an incident report. Sending a rep" +
				"ort will not automatically open a support call.";
			// 
			// SelectTaskPage
			// 
			this.Controls.Add(this.label1);
			this.Controls.Add(this.mAlternateTask);
			this.Controls.Add(this.mSendTask);
			this.Name = "SelectTaskPage";
			this.Controls.SetChildIndex(this.separator, 0);
			this.Controls.SetChildIndex(this.mSendTask, 0);
			this.Controls.SetChildIndex(this.mAlternateTask, 0);
			this.Controls.SetChildIndex(this.label1, 0);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
