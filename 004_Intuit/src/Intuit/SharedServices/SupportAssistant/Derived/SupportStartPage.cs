using System;
using System.Xml;

namespace Intuit.SharedServices.SupportAssistant.Derived
{
	/// <summary>
	/// This is the first wizard page. It lists the two tasks the assistant offers.
	/// </summary>
	public class SupportStartPage : StartPage
	{

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Construction
		public SupportStartPage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// These bullets are fixed text on the parameterless path only. The XML constructor
			// leaves bullets to the base class.
			String[] items = {"Send troubleshooting information to Intuit",
								 "View system information"};
			
			this.AddBulletItems(items);
		}


		/// <param name="element"></param>
		public SupportStartPage(XmlElement element) : base(element)
		{
			InitializeComponent();
		}
		#endregion Construction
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
			// 
			// mInstruction
			// 
			this.mInstruction.Location = new System.Drawing.Point(176, 264);
			this.mInstruction.Name = "mInstruction";
			this.mInstruction.Size = new System.Drawing.Size(304, 48);
			this.mDescription.Name = "mDescription";
			this.mWelcome.Name = "mWelcome";
			// 
			// SupportStartPage
			// 
			this.Name = "SupportStartPage";
		}
		#endregion Component Designer generated code
	}
}
