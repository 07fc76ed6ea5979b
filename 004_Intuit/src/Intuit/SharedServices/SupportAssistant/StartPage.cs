/*
 * Welcome page of the wizard: a picture strip on the left, a welcome heading, and a bulleted list
 * of what the wizard does. The XML constructor fills the list from Contents/BulletItems/BulletItem
 * elements. The heading is rebuilt from the wizard's title each time the page becomes active.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Intuit.SharedServices.SupportAssistant
{
	/// <summary>
	/// Summary description for StartPage.
	/// </summary>
	public class StartPage : WizardPage
	{
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.RichTextBox mBulletList;
		protected System.Windows.Forms.Label mInstruction;
		protected System.Windows.Forms.Label mDescription;
		protected System.Windows.Forms.Label mWelcome;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public StartPage()
		{
		
				// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
			// Marks only the Next button as enabled for this page.
			mEnabledButtons = WizardButton.Next;
		}
		
		public StartPage(XmlElement element):base(element)
		{

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			XmlNodeList bullets = element.SelectNodes("Contents/BulletItems/BulletItem");
			// With no bullet items the list box is hidden, leaving just the description label
			// above it.
			if(bullets == null || bullets.Count == 0)
			{
				mBulletList.Visible = false;
			}
			else
			{
				foreach (XmlNode bullet in bullets) 
				{
					string[] items =  {bullet.InnerText};
					AddBulletItems(items);
				}
			}
		}

		/// <summary>
		/// Update the Welcome label based on the wizard's title text
		/// </summary>
		internal protected override bool OnSetActive()
		{
			if (!base.OnSetActive()) 
			{
				return false;
			}
			// For example, a title of "Support Wizard" gives "Welcome to the Support Wizard";
			// doing this on activation tracks the title at display time.
			mWelcome.Text = "Welcome to the " + this.Wizard.Title;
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
		protected void AddBulletItems(params string[] items)
		{
			// Assigning SelectedText inserts at the caret and moves the caret past the new text,
			// so items appear one per line in call order. Bullets are switched off afterwards so
			// later inserted text is not bulleted.
			mBulletList.SelectionBullet = true;
			foreach (string s in items)
			{
				mBulletList.SelectedText = s + "\r\n";
			}
			mBulletList.SelectionBullet = false;
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(StartPage));
			this.mInstruction = new System.Windows.Forms.Label();
			this.mWelcome = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.mDescription = new System.Windows.Forms.Label();
			this.mBulletList = new System.Windows.Forms.RichTextBox();
			this.SuspendLayout();
			// 
			// mInstruction
			// 
			this.mInstruction.BackColor = System.Drawing.Color.White;
			this.mInstruction.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.mInstruction.Location = new System.Drawing.Point(176, 280);
			this.mInstruction.Name = "mInstruction";
			this.mInstruction.Size = new System.Drawing.Size(304, 16);
			this.mInstruction.TabIndex = 3; this.mInstruction.Text = "To continue, click Next.";
			// 
			// mWelcome
			// 
			this.mWelcome.BackColor = System.Drawing.Color.White;
			this.mWelcome.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.mWelcome.Location = new System.Drawing.Point(176, 8);
			this.mWelcome.Name = "mWelcome";
			this.mWelcome.Size = new System.Drawing.Size(292, 39);
			this.mWelcome.TabIndex = 2; this.mWelcome.Text = "Welcome to the Intuit Support Wizard";
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackColor = System.Drawing.Color.White;
			this.pictureBox1.Image = (System.Drawing.Image)(resources.GetObject("pictureBox1.Image")); this.pictureBox1.Location = new System.Drawing.Point(0, 0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(168, 312);
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			// 
			// mDescription
			// 
			this.mDescription.BackColor = System.Drawing.Color.White;
			this.mDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.mDescription.Location = new System.Drawing.Point(176, 72);
			this.mDescription.Name = "mDescription";
			this.mDescription.Size = new System.Drawing.Size(304, 16);
			this.mDescription.TabIndex = 4; this.mDescription.Text = "This wizard helps you:";
			// 
			// mBulletList
			// 
			this.mBulletList.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.mBulletList.Location = new System.Drawing.Point(192, 96);
			this.mBulletList.Name = "mBulletList";
			this.mBulletList.ReadOnly = true;
			this.mBulletList.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
			this.mBulletList.Size = new System.Drawing.Size(288, 128);
			this.mBulletList.TabIndex = 5;
			this.mBulletList.Text = "";
			// 
			// StartPage
			// 
			this.BackColor = System.Drawing.Color.White;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.mBulletList,
																		  this.mDescription,
																		  this.mInstruction,
																		  this.mWelcome,
																		  this.pictureBox1});
			this.Name = "StartPage";
			this.Size = new System.Drawing.Size(488, 312);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
