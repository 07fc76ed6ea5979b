/*
 * Shows a message page in an embedded web browser with OK, Cancel and Print buttons, and hands
 * links the user follows to subscribers instead of browsing to them. ApplySkin styles and
 * localizes the buttons, then loads CustomMessageUri; once that page has loaded, every later
 * navigation is cancelled and its address raised through CustomMessageNavigated on a new thread.
 * Layout is suspended while skinning and while the user resizes.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

using Intuit.Jalrato.Esd.WinClient.Api.Internal.UX;

namespace Intuit.Jalrato.Esd.WinClient.Application.UX
{
	public partial class CustomMessageForm : BaseForm
	{
		#region Public methods
		public CustomMessageForm()
		{
			InitializeComponent();
		}

		public override void ApplySkin(UXDialogData dialogData)
		{
			mMainTableLayoutPanel.SuspendLayout();
			base.ApplySkin(dialogData);

			mBannerImagePictureBox.Image = BannerImage;

			// Only the Standard theme gets themed primary and secondary button styles; any other
			// theme gives all three buttons the base flat style.
			if (dialogData.UXSettings.ApplicableUXSettings.Theme == Api.UXSettingsDescriptor.UXTheme.Standard)
			{
				ThemeUtilities.StylePrimaryButtonForTheme(dialogData.UXSettings.ApplicableUXSettings.Theme, mOkButton);
				ThemeUtilities.StylePrimaryButtonForTheme(dialogData.UXSettings.ApplicableUXSettings.Theme, mPrintButton);
				ThemeUtilities.StyleSecondaryButtonForTheme(dialogData.UXSettings.ApplicableUXSettings.Theme, mCancelButton);
			}
			else
			{
				mOkButton.FlatStyle = BaseFlatStyle;
				mCancelButton.FlatStyle = BaseFlatStyle;
				mPrintButton.FlatStyle = BaseFlatStyle;
			}

			mPrintButton.Text = UXResourceManager.GetString("PrintButtonText", new CultureInfo(ProductLocale));
			mOkButton.Font = BoldFont;
			mOkButton.Text = UXResourceManager.GetString("OkButtonText", new CultureInfo(ProductLocale));
			mOkButton.Select();
			mCancelButton.Text = UXResourceManager.GetString("CancelButtonText", new CultureInfo(ProductLocale));

			// Attached before Url is set so this first load is observed; Navigating is not hooked
			// yet, so this load is not cancelled.
			mCustomMessageWebBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(mCustomMessageWebBrowser_DocumentCompleted);
			mCustomMessageWebBrowser.Url = mCustomMessageUri;
			mMainTableLayoutPanel.ResumeLayout();
		}
		#endregion

		#region Private methods
		private void MessageForm_Load(object sender, EventArgs e)
		{
			sLogger.Debug("Form loading");
		}

		private void mCustomMessageWebBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			// Completions for any other URL, such as frames, are ignored and leave this handler
			// attached.
			if (e.Url.Equals(mCustomMessageUri))
			{
				mCustomMessageWebBrowser.DocumentCompleted -= new WebBrowserDocumentCompletedEventHandler(mCustomMessageWebBrowser_DocumentCompleted);
				mCustomMessageWebBrowser.Navigating += new WebBrowserNavigatingEventHandler(mCustomMessageWebBrowser_Navigating);
			}
		}

		private void mPrintButton_Click(object sender, EventArgs e)
		{
			// Disabled while the modal print dialog is open so it cannot be clicked again.
			mPrintButton.Enabled = false;
			mCustomMessageWebBrowser.ShowPrintDialog();
			mPrintButton.Enabled = true;
		}

		private void mOkButton_Click(object sender, EventArgs e)
		{
			// Disabling blocks a second click while closing; the dialog result comes from the
			// button's DialogResult.
			mOkButton.Enabled = false;
			Close();
		}

		private void mCancelButton_Click(object sender, EventArgs e)
		{
			mCancelButton.Enabled = false;
			Close();
		}

		private void mCustomMessageWebBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
		{
			sLogger.Debug("Navigating to URL '" + e.Url.ToString() + "'");
			// Cancelling keeps the browser on the message page.
			e.Cancel = true;
			Thread thread = new Thread(OnCustomMessageNavigated);
			thread.Start(e.Url);
		}

		private void OnCustomMessageNavigated(object data)
		{
			try
			{
				// Runs on a background thread, so subscribers are called off the UI thread; any
				// exception they throw is logged, not propagated.
				WebBrowserNavigatedEventArgs e = new WebBrowserNavigatedEventArgs((Uri)data);
				EventHandler<WebBrowserNavigatedEventArgs> handler = CustomMessageNavigated;
				if (handler != null)
					handler(this, e);
			}
			catch (Exception e)
			{
				sLogger.Error("Failed to raise CustomMessageNavigated event.", e);
			}
		}

		private void CustomMessageForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			sLogger.Debug(
				string.Format("Form closing with DialogResult: '{0}', CloseReason: '{1}'",
					DialogResult, e.CloseReason));
		}

		private void CustomMessageForm_ResizeBegin(object sender, EventArgs e)
		{
			SuspendLayout();
		}

		private void CustomMessageForm_ResizeEnd(object sender, EventArgs e)
		{
			ResumeLayout();
		}
		#endregion

		#region Protected methods
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Alt+P arrives as a system key message and acts as the Print shortcut; returning true
			// stops further processing.
			if (msg.Msg == WM_SYSKEYDOWN && keyData == (Keys.P | Keys.Alt))
			{
				mPrintButton.PerformClick();
				return true;
			}

			return base.ProcessCmdKey(ref msg, keyData);
		}
		#endregion

		#region Public properties
		/// <summary>
		/// Set this before ApplySkin, which navigates to it and compares against it to detect the
		/// page load.
		/// </summary>
		public Uri CustomMessageUri
		{
			get { return mCustomMessageUri; }
			set { mCustomMessageUri = value; }
		}
		#endregion

		#region Private fields
		private Uri mCustomMessageUri;
		private const Int32 WM_SYSKEYDOWN = 0x0104;
		#endregion

		#region Events
		public event EventHandler<WebBrowserNavigatedEventArgs> CustomMessageNavigated;
		#endregion
	}
}
