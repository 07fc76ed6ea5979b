/*
 * A progress page that sends the report on a worker thread and tracks the outcome through
 * SetState. Activation subscribes to the wizard's status events and arms a 500 ms bootstrap timer
 * whose handler calls StartThread. StartThread enables a 1500 ms timer that creeps the bar toward
 * 90 and runs Start on a new thread, which calls Wizard.Send. Status events are marshalled to the
 * UI thread by OnStatusUpdate, and reaching 100 means the send finished. If Send throws,
 * HandleError offers a retry, a save to file, or cancel, and cancel enables a Try Again button
 * that restarts the thread through OnWizardNext.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Threading;
using Timer = System.Timers.Timer;

namespace Intuit.SharedServices.SupportAssistant.Derived
{
	/// <summary>
	/// Send Progress page.
	/// </summary>
	public class SendPage : InteriorPage
	{
		public delegate void SendPageHandler();
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.SaveFileDialog saveFileDialog1;
		private System.Windows.Forms.Label mStatusLabel;

		private Timer mProgressTimer;
		private Timer mBootStrapTimer;

		private string mFullFileName = "";

		private enum WizardState
		{
			Send,
			Error,
			FileSaved,
			SendFinished,
			Cancel
		};

		private System.ComponentModel.IContainer components = null;


		public SendPage()
		{
			InitializeComponent();
		}

		public SendPage(XmlElement element):base(element)
		{
			InitializeComponent();
		}

		/// <summary>
		/// Used only in the FileSaved message, which tells the user where to email the saved file.
		/// </summary>
		private string Email
		{
			get { return Wizard.ReportSender.Email; }
		}

		private void SetState (WizardState state)
		{
			if (state == WizardState.SendFinished)
			{
				// Forces the bar to full wherever the creeping timer had left it.
				progressBar1.Value = 100; 

				Wizard.GoodByeText = "&Close";

				mStatusLabel.Text = "Thank you, the report was successfully sent.\n\nClick Close to exit this dialog.";
			}
			else if (state == WizardState.FileSaved)
			{
				progressBar1.Value = 100;

				Wizard.GoodByeText = "&Close";

				mStatusLabel.Text = string.Format("Thank you.\n\nPlease send {0} through email to {1}." +
					"\n\nClick Close to exit this dialog.", mFullFileName, Email);
			}
			else if (state == WizardState.Send)
			{
				Wizard.GoodByeText = "&Cancel";

			}
			else if (state == WizardState.Error)
			{
				Wizard.GoodByeText = "&Cancel";

				mStatusLabel.Text = "Error sending file.\n\nClick Cancel to exit this dialog.";
			}
			else if (state == WizardState.Cancel)
			{
				Wizard.GoodByeText = "&Cancel";

				// BeginInvoke queues MakeVisible on the UI thread instead of running it inside the
				// current call.
				BeginInvoke (new SendPageHandler (MakeVisible));
			}
		}

		public void MakeVisible()
		{
			// Make this page the visible page
			mEnabledButtons |= WizardButton.Next;
			Wizard.NextText = "&Try Again";
			Wizard.SetWizardButtons ( mEnabledButtons );
		}

		public void HandleError()
		{
			// Stops the creeping bar so it holds still while the modal error dialog is open.
			mProgressTimer.Enabled = false;

			SetState (WizardState.Error);

			ErrorDialog dialog = new ErrorDialog ();
			DialogResult result = dialog.ShowDialog ();
			// Retry restarts the send, Yes saves the report to a file, and any other result, such
			// as closing the dialog, falls through to Cancel.
			if ( result== DialogResult.Retry)
			{
				// He wants us to retry
				StartThread();
			}
			else if (result == DialogResult.Yes)
			{
				// alternate 
				SaveFile ();
			}
			else
			{
				// bail
				SetState (WizardState.Cancel);
			}


		}

		protected internal override bool OnSetActive()
		{
			mBootStrapTimer.Enabled = true;
			Wizard.OnStatusUpdateEvent += new WizardForm.StatusUpdateEventHandler(OnStatusUpdate);

			// The base result is ignored, so the page always reports itself as activated.
			base.OnSetActive ();

			return true;
		}

		public void OnStatusUpdate(StatusEventArgs args)
		{
			// The send thread raises the updates; the page's controls change on the UI thread.
			if (InvokeRequired)
			{
				Invoke(new WizardForm.StatusUpdateEventHandler (OnStatusUpdate), args);
				return;
			}

			mStatusLabel.Text = args.StatusMessage;

			// Never go down
			if (progressBar1.Value < args.PercentComplete)
			{
				progressBar1.Value = args.PercentComplete;
			}

			// check for the done state
			if (progressBar1.Value == 100)
			{
				SetState (WizardState.SendFinished);
			}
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
			this.mBootStrapTimer = new System.Timers.Timer();
			this.mStatusLabel = new System.Windows.Forms.Label();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.mProgressTimer = new System.Timers.Timer();
			((System.ComponentModel.ISupportInitialize)(this.mBootStrapTimer)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.mProgressTimer)).BeginInit();
			this.SuspendLayout();
			// 
			// m_headerPicture
			// 
			this.m_headerPicture.Name = "m_headerPicture";
			// 
			// mSubtitle
			// 
			this.mSubtitle.Name = "mSubtitle";
			this.mSubtitle.Text = "";
			// 
			// mTitle
			// 
			this.mTitle.Name = "mTitle";
			this.mTitle.Text = "Send Report";
			// 
			// separator
			// 
			this.separator.Name = "separator";
			// 
			// mBootStrapTimer
			// 
			this.mBootStrapTimer.Interval = 500;
			this.mBootStrapTimer.SynchronizingObject = this;
			this.mBootStrapTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.bootStrapTimer_Elapsed);
			// 
			// mStatusLabel
			// 
			this.mStatusLabel.Location = new System.Drawing.Point(16, 120);
			this.mStatusLabel.Name = "mStatusLabel";
			this.mStatusLabel.Size = new System.Drawing.Size(448, 96);
			this.mStatusLabel.TabIndex = 10;
			this.mStatusLabel.Text = "Processing..";
			// 
			// progressBar1
			// 
			this.progressBar1.Location = new System.Drawing.Point(8, 88);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(472, 23);
			this.progressBar1.TabIndex = 11;
			// 
			// mProgressTimer
			// 
			this.mProgressTimer.Enabled = true;
			this.mProgressTimer.Interval = 1500;
			this.mProgressTimer.SynchronizingObject = this;
			this.mProgressTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.progressTimer_Tick);
			// 
			// SendPage
			// 
			this.Controls.Add(this.progressBar1);
			this.Controls.Add(this.mStatusLabel);
			this.Name = "SendPage";
			this.Controls.SetChildIndex(this.mStatusLabel, 0);
			this.Controls.SetChildIndex(this.progressBar1, 0);
			this.Controls.SetChildIndex(this.separator, 0);
			((System.ComponentModel.ISupportInitialize)(this.mBootStrapTimer)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.mProgressTimer)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void bootStrapTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			// Disabling the timer first makes it fire once per activation.
			mBootStrapTimer.Enabled = false;

			StartThread();
		}

		private void progressTimer_Tick(object sender, System.Timers.ElapsedEventArgs e)
		{
			// Starting from 0 in steps of 3, the bar reaches 87, then 90, and stops there.
			if (progressBar1.Value < 90)
			{
				progressBar1.Value += 3;
			}
		}

		private void StartThread()
		{
			SetState (WizardState.Send);

			mProgressTimer.Enabled = true;

			// Can't use async here because we want to process the dialog events!  DOH!
			ThreadStart threadStart = new ThreadStart (Start);
			Thread thread = new Thread(threadStart);
			thread.Start ();
		}

		private void Start ()
		{
			
			try
			{
				// Invoke is synchronous, so the bar is back at 0 before Send begins.
				Invoke(new SendPageHandler (ResetProgress));
				Wizard.Send ();
			}
			catch (Exception)
			{
				// BeginInvoke lets the worker thread finish without waiting on the modal error
				// dialog.
				BeginInvoke(new SendPageHandler (HandleError));
			}
		}

		private void ResetProgress()
		{
			progressBar1.Value = 0;
		}

		private void SaveFile()
		{
			// The loop reopens the save dialog after any exception from choosing or writing the
			// file. It exits once a save succeeds or the user cancels the dialog.
			while (true)
			{
				try
				{
					saveFileDialog1.FileName = "Report.zip";
					saveFileDialog1.CreatePrompt = false;
					saveFileDialog1.OverwritePrompt = false;

					DialogResult dialogResult = saveFileDialog1.ShowDialog();

					if (dialogResult == DialogResult.OK)
					{
						mFullFileName = saveFileDialog1.FileName;

						Wizard.SaveReport (mFullFileName);

						SetState (WizardState.FileSaved);
					}
					else
					{
						SetState (WizardState.Cancel);
					}
				}
				catch (Exception)
				{
					mStatusLabel.Text = "Sorry, I was unable to save the file to the given location.\n\nTry another location or click cancel to exit this dialog.";
					continue;
				}

				break; // success
			}
		}

		protected internal override string OnWizardNext()
		{
			// Can't use async here because we want to process the dialog events!  DOH!
			ThreadStart threadStart = new ThreadStart (Start);
			Thread thread = new Thread(threadStart);
			thread.Start ();

			// Returning this page's own name keeps the wizard on the progress page while the new
			// thread runs.
			return "SendPage";
		}
	}
}
