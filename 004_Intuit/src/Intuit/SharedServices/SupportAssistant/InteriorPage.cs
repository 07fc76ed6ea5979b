/*
 * Base layout for the wizard's inner pages: a white header panel with a title, subtitle and
 * picture, and a two-pixel-high group box below it that acts as a divider line. The header
 * controls are protected, so derived pages can set their text in their own InitializeComponent.
 * That method runs after this one in the constructor chain and overwrites the placeholder text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace Intuit.SharedServices.SupportAssistant
{
	/// <summary>
	/// Summary description for InteriorPage.
	/// </summary>
	public class InteriorPage : WizardPage
	{
		private System.Windows.Forms.Panel panel1;
		protected System.Windows.Forms.PictureBox m_headerPicture;
		protected System.Windows.Forms.Label mSubtitle;
		protected System.Windows.Forms.Label mTitle;
		protected System.Windows.Forms.GroupBox separator;
		private System.Windows.Forms.GroupBox groupBox1;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public InteriorPage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		/// <summary>
		/// Builds the same header layout as the parameterless constructor, so derived XML
		/// constructors can rely on the header controls existing.
		/// </summary>
		public InteriorPage(XmlElement element):base(element)
		{
						// This call is required by the Windows.Forms Designer.
			InitializeComponent();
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(InteriorPage));
			this.panel1 = new System.Windows.Forms.Panel();
			this.m_headerPicture = new System.Windows.Forms.PictureBox();
			this.mSubtitle = new System.Windows.Forms.Label();
			this.mTitle = new System.Windows.Forms.Label();
			this.separator = new System.Windows.Forms.GroupBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.panel1.SuspendLayout();
			this.separator.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.panel1.BackColor = System.Drawing.Color.White;
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.m_headerPicture,
																				 this.mSubtitle,
																				 this.mTitle});
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(496, 64);
			this.panel1.TabIndex = 0;
			// 
			// m_headerPicture
			// 
			this.m_headerPicture.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right))); this.m_headerPicture.BackColor = System.Drawing.Color.White; this.m_headerPicture.Image = (System.Drawing.Image)(resources.GetObject("m_headerPicture.Image"));
			this.m_headerPicture.Location = new System.Drawing.Point(432, 8);
			this.m_headerPicture.Name = "m_headerPicture";
			this.m_headerPicture.Size = new System.Drawing.Size(56, 56);
			this.m_headerPicture.TabIndex = 5;
			this.m_headerPicture.TabStop = false;
			// 
			// mSubtitle
			// 
			this.mSubtitle.BackColor = System.Drawing.Color.White;
			this.mSubtitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.mSubtitle.Location = new System.Drawing.Point(40, 32);
			this.mSubtitle.Name = "mSubtitle";
			this.mSubtitle.Size = new System.Drawing.Size(384, 32);
			this.mSubtitle.TabIndex = 4; this.mSubtitle.Text = "clarification text";
			// 
			// mTitle
			// 
			this.mTitle.BackColor = System.Drawing.Color.White;
			this.mTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.mTitle.Location = new System.Drawing.Point(16, 8);
			this.mTitle.Name = "mTitle";
			this.mTitle.Size = new System.Drawing.Size(292, 24);
			this.mTitle.TabIndex = 3;
			this.mTitle.Text = "Header Title";
			// 
			// separator
			// 
			this.separator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right))); this.separator.Controls.AddRange(new System.Windows.Forms.Control[] {
																								   this.groupBox1});
			this.separator.Location = new System.Drawing.Point(0, 64);
			this.separator.Name = "separator";
			this.separator.Size = new System.Drawing.Size(499, 2);
			this.separator.TabIndex = 9;
			this.separator.TabStop = false;
			// 
			// groupBox1
			// 
			this.groupBox1.Location = new System.Drawing.Point(3, 16);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "groupBox1";
			// 
			// InteriorPage
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.separator,
																		  this.panel1});
			this.Name = "InteriorPage";
			this.Size = new System.Drawing.Size(496, 312);
			this.panel1.ResumeLayout(false);
			this.separator.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
