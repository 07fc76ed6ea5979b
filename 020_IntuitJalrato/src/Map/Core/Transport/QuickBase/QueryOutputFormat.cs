namespace Intuit.Jalrato.Map.Core.Transport.QuickBase
{
	/// <summary>
	/// Specifies the output format for QuickBase query method.
	/// </summary>
	internal enum QueryOutputFormat
	{
		/// <summary>
		/// Use flat structure to describe database schema.
		/// </summary>
		Flat,
		/// <summary>
		/// Use structured format even for flat databases.
		/// </summary>
		Structured
	}
}
