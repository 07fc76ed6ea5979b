namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Io.Zip.ThirdParty.Zip
{
    /// <summary>
    /// Defines the compression method used for an entry.
    /// </summary>
    enum CompressionMethod
    {
        /// <summary>
        /// The entry is stored (no compression)
        /// </summary>
        Stored = 0,

        /// <summary>
        /// The entry is Deflated
        /// </summary>
        Deflated = 8,

        /// <summary>
        /// The entry is Deflate64
        /// </summary>
        Deflate64 = 9,

        /// <summary>
        /// The entry is bzip2ed
        /// </summary>
        BZip2 = 11,

        /// <summary>
        /// Indicates a WinZip AES encryption block.
        /// </summary>
        WinZipAES = 99,
    }
}
