/*
 * Event data reporting progress as a percentage and a status message, both set once by the
 * constructor and exposed as read-only properties.
 */
using System;

namespace Intuit.SharedServices.SupportAssistant
{
	/// <summary>
	/// Summary description for StatusEventArgs.
	/// </summary>
	public class StatusEventArgs : EventArgs
	{
		private int mPercentComplete;
		public int PercentComplete {
			get { return mPercentComplete; }
		}

		private string mStatusMessage;
		public string StatusMessage {
			get { return mStatusMessage; }
		}

		public StatusEventArgs(int percentComplete, string statusMessage)
		{
			mPercentComplete = percentComplete;
			mStatusMessage = statusMessage;
		}
	}
}
