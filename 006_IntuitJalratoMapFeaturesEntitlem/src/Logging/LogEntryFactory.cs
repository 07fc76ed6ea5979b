namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging
{
	/// <summary>
	/// Factory to create LogEntry instances.
	/// </summary>
  internal sealed class LogEntryFactory
  {
    /// <summary>
    /// Construct from a type.
    /// </summary>
    /// <param name="entryType">The type to construct new LogEntry instance from.</param>
    /// <returns>A new LogEntry instance with a potentially populated data object.</returns>
    public static LogEntry CreateLogEntry (LogEntryType entryType)
    {
      // The type is the only input; Source, Message and Exception are set afterwards by the
      // caller.
      return new LogEntry(entryType);
    }
  }
}
