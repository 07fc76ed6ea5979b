/*
 * Modal error prompt for a failed upload, offering to retry or to save the report for e-mailing.
 * Each button only sets DialogResult, which closes a dialog shown with ShowDialog and returns the
 * choice to the caller: Retry for the Retry button, Yes for the Email button.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Intuit.SharedServices.SupportAssistant
{
	/// <summary>
	/// Summary description for ErrorDialog.
	/// </summary>
	public class ErrorDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button mRetry;
		private System.Windows.Forms.Button mSave;
		private System.Windows.Forms.Label mLabel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ErrorDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// The message is set here rather than in the designer code; the \n breaks split it
			// into three paragraphs within the fixed-size label.
			mLabel.Text = "We're sorry, there was a problem sending the file over the Internet.\n\nClick retry to attempt again.\nClick Email to save the report to a file so that you can send it by email.";		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mRetry = new System.Windows.Forms.Button();
			this.mSave = new System.Windows.Forms.Button();
			this.mLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// mRetry
			// 
			this.mRetry.Location = new System.Drawing.Point(224, 72);
			this.mRetry.Name = "mRetry";
			this.mRetry.TabIndex = 0;
			this.mRetry.Text = "Retry";
			this.mRetry.Click += new System.EventHandler(this.mRetry_Click);
			// 
			// mSave
			// 
			this.mSave.Location = new System.Drawing.Point(136, 72);
			this.mSave.Name = "mSave";
			this.mSave.TabIndex = 2;
			this.mSave.Text = "Email";
			this.mSave.Click += new System.EventHandler(this.mSave_Click);
			// 
			// mLabel
			// 
			this.mLabel.Location = new System.Drawing.Point(16, 8);
			this.mLabel.Name = "mLabel";
			this.mLabel.Size = new System.Drawing.Size(408, 56);
			this.mLabel.TabIndex = 3;
			// 
			// ErrorDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(424, 102);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.mLabel,
																		  this.mSave,
																		  this.mRetry});
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ErrorDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Error";
			this.ResumeLayout(false);
		}
		#endregion

		private void mRetry_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Retry;
		}

		private void mCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		private void mSave_Click(object sender, System.EventArgs e)
		{
			// The Email button reports Yes, so callers test for Yes to take the save-to-file path.
			this.DialogResult = DialogResult.Yes;
		}
	}
}
