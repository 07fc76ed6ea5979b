/*
 * Hosts a set of WizardPage controls in one form and shows one at a time, with Back, Next and a
 * cancel/close button below a separator. Pages come from a derived class through Pages or from an
 * XML description. Each page is added hidden and sized to sit above the separator, and the first
 * page is activated on load. Back and Next ask the current page for a target page name, where an
 * empty string means the adjacent page. The form also holds the Report, which it zips and hands to
 * its ReportSender to send or save.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

namespace Intuit.SharedServices.SupportAssistant
{
	/// <summary>
	/// Summary description for WizardForm.
	/// </summary>
	internal class WizardForm : System.Windows.Forms.Form
	{
		protected System.Windows.Forms.GroupBox separator;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button mBack;
		private System.Windows.Forms.Button mNext;
		private System.Windows.Forms.Button mGoodBye;

		/// <summary>
		/// Status update event.
		/// </summary>
		public delegate void StatusUpdateEventHandler(StatusEventArgs args);

		private System.ComponentModel.Container components = null;
		private Report mReport = null;
		private ReportSender mReportSender = null;

		/// <summary>
		/// event OnStatusUpdateEvent - delegate invoked when status udpate message is triggered.
		/// </summary>
		private StatusUpdateEventHandler mStatusUpdateHandler;
		/// <summary>
		/// The accessors are synchronized on the instance, so concurrent subscribe and unsubscribe
		/// calls don't lose handlers.
		/// </summary>
		public event StatusUpdateEventHandler OnStatusUpdateEvent 
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { mStatusUpdateHandler += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { mStatusUpdateHandler -= value; }
		}

		/// <summary>
		/// Triggers an event with a status update.
		/// </summary>
		/// <param name="percentComplete">Holds the wizards current status</param>
		/// <param name="message">The message holding the description of the current status</param>
		public void FireStatusUpdateEvent (int percentComplete, String message) 
		{
			if (mStatusUpdateHandler != null) 
			{
				StatusEventArgs e = new StatusEventArgs (percentComplete, message);
				mStatusUpdateHandler (e);
			}
		}

		public string GoodByeText
		{
			set
			{
				this.mGoodBye.Text = value;
			}

			get
			{
				return this.mGoodBye.Text;
			}
		}

		public string NextText
		{
			set
			{
				this.mNext.Text = value;
			}

			get
			{
				return this.mNext.Text;
			}
		}


		internal ReportSender ReportSender
		{
			get
			{
				return this.mReportSender;
			}
		}


		/// <summary>
		/// Every report returned, whether created here on first read or assigned through the
		/// setter, has had PreCompile called on it.
		/// </summary>
		internal Report Report
		{
			get 
			{
				if (this.mReport == null)
				{
					// If this is null, we have no report to send.
					this.mReport = new Report();
					this.mReport.PreCompile();
				}
				return this.mReport;
			}
				
			set 
			{
				this.mReport = value;
				this.mReport.PreCompile();
			}
		}

		private WizardPage[] mPages = new WizardPage[0];

		protected WizardPage[] Pages
		{
			set
			{
				this.mPages = value;
				this.Controls.AddRange(this.Pages);
			}
			get
			{
				return this.mPages;
			}
		}



		/// <summary>
		/// Stays -1 until the first page is added; OnControlAdded then sets it to 0 before any page
		/// has been activated.
		/// </summary>
		private int mSelectedIndex = -1;


		public WizardForm()
		{
			InitializeComponent();
			// Only this constructor raises the thread priority and creates a default ReportSender.
			System.Threading.Thread.CurrentThread.Priority = System.Threading.ThreadPriority.AboveNormal;
			this.mReportSender = new ReportSender();
		}

		public WizardForm(string xml)
		{
			InitializeComponent();

			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(xml);

			// The root must have a Title child; otherwise SelectSingleNode returns null and
			// reading InnerText throws.
			XmlNode titleNode = xmlDoc.DocumentElement.SelectSingleNode("Title");
			this.Title = titleNode.InnerText;

			titleNode = xmlDoc.DocumentElement.SelectSingleNode("ReportSender");
			this.mReportSender = new ReportSender((XmlElement) titleNode);

			// Each Pages/Page node under the root becomes one page, in document order, and that is
			// also the Next order.
			XmlNodeList pages = xmlDoc.DocumentElement.SelectNodes("Pages/Page");

			WizardPage[] wizardPages = new WizardPage[pages.Count];
			for (int i = 0; i < wizardPages.Length; i++)
			{
				XmlNode node = pages[i];
				wizardPages[i] = WizardPage.CreateWizardPage(node);
			}

			this.Pages = wizardPages;
		}


		public String Title
		{
			set
			{
				this.Text = value;
			}
			get
			{
				return this.Text;
			}
		}

		// Event handlers
		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			WizardPage page = e.Control as WizardPage;
			if (page != null)
			{
				page.Visible = false;
				page.Location = new Point(0, 0);
				page.Size = new Size(this.Width, this.separator.Location.Y);
				page.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;

				// This runs when the first page is added, so OnLoad's ActivatePage(0) finds index
				// 0 already selected. It calls OnKillActive on page 0 and then OnSetActive on the
				// same page.
				if (this.mSelectedIndex == -1)
				{
					this.mSelectedIndex = 0;
				}
			}
		}

		protected override void OnLoad (EventArgs e)
		{
			base.OnLoad (e);
			if (this.mPages.Length > 0)
			{
				this.ActivatePage(0);
			}
		}


		/// <summary>
		/// Activates every page whose Name matches. The loop does not stop at the first match, and
		/// if no page matches nothing changes.
		/// </summary>
		public void ActivatePage(String pageName)
		{
			for (int i = 0; i < this.mPages.Length; i++)
			{
				WizardPage page = this.mPages[i];
				if (page.Name == pageName)
				{
					this.ActivatePage(i);
				}
			}
		}


		private void ActivatePage(int newIndex)
		{
			// start with the assumption that we're making
			// no change in the active page
			WizardPage oldPage = null;

			// The old page may refuse to leave, then the new page may refuse to enter. Only after
			// both agree are the index and visibility updated, so a refusal leaves the current
			// page shown.
			if (this.mSelectedIndex != -1)
			{
				// Deselect the last page
				oldPage = mPages[this.mSelectedIndex];
				if (!oldPage.OnKillActive())
					// The old page won't release. Abort!
					return;
			}

			WizardPage newPage = mPages[newIndex];

			// Abort the page change if the new page won't activate
			if (!newPage.OnSetActive ())
				return;

			// Make no mistake. We're definitely about to make a change
			// to the displayed WizardPage
			
			this.mSelectedIndex = newIndex;

			if (oldPage != null) 
				oldPage.Visible = false;

			newPage.Visible = true;

			newPage.Focus();
		}


		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}


		void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(WizardForm));
			this.mBack = new System.Windows.Forms.Button();
			this.mNext = new System.Windows.Forms.Button();
			this.mGoodBye = new System.Windows.Forms.Button();
			this.separator = new System.Windows.Forms.GroupBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.separator.SuspendLayout();
			this.SuspendLayout();
			// 
			// mBack
			// 
			this.mBack.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.mBack.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.mBack.Location = new System.Drawing.Point(200, 328);
			this.mBack.Name = "mBack";
			this.mBack.Size = new System.Drawing.Size(72, 24);
			this.mBack.TabIndex = 0;
			this.mBack.Text = "< &Back";
			this.mBack.Click += new System.EventHandler(this.mBack_Click);
			// 
			// mNext
			// 
			this.mNext.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.mNext.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.mNext.Location = new System.Drawing.Point(272, 328);
			this.mNext.Name = "mNext";
			this.mNext.Size = new System.Drawing.Size(72, 24);
			this.mNext.TabIndex = 1;
			this.mNext.Text = "&Next >";
			this.mNext.Click += new System.EventHandler(this.mNext_Click);
			// 
			// mGoodBye
			// 
			this.mGoodBye.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.mGoodBye.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.mGoodBye.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.mGoodBye.Location = new System.Drawing.Point(448, 328);
			this.mGoodBye.Name = "mGoodBye";
			this.mGoodBye.Size = new System.Drawing.Size(72, 24);
			this.mGoodBye.TabIndex = 2;
			this.mGoodBye.Text = "Cancel";
			this.mGoodBye.Click += new System.EventHandler(this.mCancel_Click);
			// 
			// separator
			// 
			this.separator.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.separator.Controls.Add(this.groupBox1);
			this.separator.Location = new System.Drawing.Point(-1, 312);
			this.separator.Name = "separator";
			this.separator.Size = new System.Drawing.Size(531, 2);
			this.separator.TabIndex = 8;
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
			// WizardForm
			// 
			this.AcceptButton = this.mNext;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.mGoodBye;
			this.ClientSize = new System.Drawing.Size(528, 358);
			this.Controls.Add(this.separator);
			this.Controls.Add(this.mGoodBye);
			this.Controls.Add(this.mNext);
			this.Controls.Add(this.mBack);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(504, 392);
			this.Name = "WizardForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "Intuit Support Assistant";
			this.separator.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private void mBack_Click(object sender, System.EventArgs e)
		{
			if (this.mSelectedIndex == -1)
			{
				return;
			}

			try
			{
				// An empty id means the previous page, and on page 0 nothing happens. Any other id
				// is looked up by page name. Exceptions are caught and dropped.
				String id = this.mPages[this.mSelectedIndex].OnWizardBack();
				switch(id)
				{
					case "":
						if (this.mSelectedIndex - 1 >= 0)
						{
							this.ActivatePage(this.mSelectedIndex - 1);
						}
						break;
					default:
						this.ActivatePage(id);
						break;
				}
			} 
			catch 
			{
			}


		}

		/// <summary>
		/// Progress goes out as 10, 50 and 100 percent. If packaging or sending throws, the 100
		/// event is not raised, and the exception propagates after the wait cursor is restored.
		/// </summary>
		public void Send()
		{
			using (new WaitCursor())
			{
				this.FireStatusUpdateEvent (10, "Packaging data...");
				byte [] data = this.Report.GetZipData();
				this.FireStatusUpdateEvent (50, "Sending data...");
				this.mReportSender.Send(data, this.Report.SystemInfo.ProcessName);
				this.FireStatusUpdateEvent (100, "Successfully sent data");
			}
		}


	    public void SaveReport(String file)
	    {
		using (new WaitCursor())
		    {
			// Uses the same zip data as Send but writes it to the given file, with no status
			// events.
			byte [] data = this.Report.GetZipData();
			this.mReportSender.Save(data, file);
		    }
	    }


		private void mNext_Click(object sender, System.EventArgs e)
		{
			try
			{
	
				if (this.mSelectedIndex == -1)
				{
					return;
				}

				String id = this.mPages[this.mSelectedIndex].OnWizardNext();
				switch(id)
				{
					case "":
						if (this.mSelectedIndex +1 < this.mPages.Length)
						{
							this.ActivatePage(this.mSelectedIndex + 1);
						}
						break;
					default:
						this.ActivatePage(id);
						break;
				}
			}
			catch
			{}
		}


		private void mCancel_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The text chooses the outcome: "&Close" closes with OK, and any other text
				// cancels the report first. Setting DialogResult here overrides the Cancel that
				// the button itself assigns.
				if (this.mGoodBye.Text == "&Close")
				{
					this.DialogResult = DialogResult.OK;
				}
				else
				{
					mReport.Cancel();
					this.DialogResult = DialogResult.Cancel;
				}
			}
			catch
			{}
		}


		/// <summary>
		/// Only Back and Next follow the flags; the cancel/close button stays enabled.
		/// </summary>
		internal void SetWizardButtons(WizardButton flags)
		{
			this.mBack.Enabled = ((flags & WizardButton.Back) == WizardButton.Back);
			this.mNext.Enabled = ((flags & WizardButton.Next) == WizardButton.Next);
		}
	}
}
