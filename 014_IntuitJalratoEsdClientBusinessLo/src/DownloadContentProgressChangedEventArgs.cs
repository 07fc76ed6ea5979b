using System;
using System.ComponentModel;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific
{
	/// <summary>
	/// EventArgs for the DownloadContent.ProgressChanged event
	/// </summary>
	public class DownloadContentProgressChangedEventArgs : ProgressChangedEventArgs
	{
		private TimeSpan? mEstimatedTimeRemaining;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="percentage"> Percentage downloaded </param>
		/// <param name="estimatedTimeRemaining"> Estimated time remaining to complete download </param>
		public DownloadContentProgressChangedEventArgs(int percentage, TimeSpan? estimatedTimeRemaining)
			: base(percentage, null)
		{
			mEstimatedTimeRemaining = estimatedTimeRemaining;
		}

		/// <summary>
		/// Estimated time remaining to complete the download
		/// </summary>
		public TimeSpan? EstimatedTimeRemaining
		{
			get
			{
				return mEstimatedTimeRemaining;
			}
		}

		/// <summary>
		/// Description of the current phase of the download
		/// </summary>
		/// <remarks> 
		/// This may be displayed in UI. 
		/// </remarks>
		public string Description
		{
			get
			{
				// Always the same fixed text, whatever the progress.
				return "Downloading";
			}
		}
	}
}
