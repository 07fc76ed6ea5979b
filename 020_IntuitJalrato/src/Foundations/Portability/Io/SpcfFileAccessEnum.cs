namespace Intuit.Jalrato.Foundations.Portability.Io
{
	/// <summary>
	/// This enumeration can be used to represent File Access type for use with
	/// SpcfRandomAccessFile.
	/// </summary>
	internal enum SpcfFileAccessEnum
	{
		/// <summary>
		/// Append File Access
		/// </summary>
		Append,

		/// <summary>
		/// Random Access File Access
		/// </summary>
		RandomAccess,

		/// <summary>
		/// Read File Access
		/// </summary>
		Read,

		/// <summary>
		/// Write File Access
		/// </summary>
		Write
	}
}
