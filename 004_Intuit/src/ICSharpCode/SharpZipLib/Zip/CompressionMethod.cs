namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// Defines the contents of the method field
	/// </summary>
	public enum CompressionMethod {
		/// <summary>
		/// The file is stored (no compression)
		/// </summary>
		Stored = 0,
		/// <summary>
		/// The file is deflated
		/// </summary>
		Deflated = 8,
	}
}
