namespace Intuit.Jalrato.Foundations.Portability.Io.Zip
{
	/// <summary>
	/// This enumeration can be used to represent compression methods for use with SPCF Zip.
	/// </summary>
	internal enum SpcfCompressionMethod
	{
		/// <summary>
		/// Indicates that entry is not "stored" within the zip file.
		/// </summary>
		Stored,

		/// <summary>
		/// Indicates that entry is compressed using the deflation compression method.
		/// </summary>
		Deflated,

		/// <summary>
		/// Indicates that entry's compression method is Unknown.
		/// </summary>
		Unknown
	}
}
