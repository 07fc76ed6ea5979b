namespace Intuit.Dalvevik.Map.UI.Wpf
{
		/// <summary>
		/// Chooses whether searching follows every text change or waits until typing stops.
		/// </summary>
		public enum SearchMode
		{
				/// <summary>
				/// The search is based upon the text in the SearchTextBox updating.
				/// </summary>
				Instant,

				/// <summary>
				/// A delayed search is performed after x milliseconds elapsed after users have interacted with the SearchTextBox.
				/// </summary>
				Delayed
		}
}
