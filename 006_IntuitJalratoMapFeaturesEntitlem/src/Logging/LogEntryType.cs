namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging
{
	/// <summary>
    /// The level corresponding to a log entry.
	/// </summary>
	public enum LogEntryType
	{
        /// <summary>
        /// Declaration order gives Debug 0 through Fatal 5, with Report at 2, between Info and
        /// Warning.
        /// </summary>
        Debug,      // Applications need not log this entry
		Info,       // Used to log informational items
        Report,     // This should be a rarely used, higher level information. (e.g. executing export, import)
		Warning,    // Used to log warnings
		Error,      // Used to log non fatal errors
		Fatal       // Used to log fatal errors
	}
}
