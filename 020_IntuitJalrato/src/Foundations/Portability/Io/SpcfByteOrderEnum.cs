namespace Intuit.Jalrato.Foundations.Portability.Io
{
    /// <summary>
    /// This enumeration can be used to represent byte ordering in different platforms.
    /// </summary>
    internal enum SpcfByteOrderEnum
    {
        /// <summary>
        /// Big-endian byte ordering
        /// </summary>
        BigEndian,

        /// <summary>
        /// Little-endian byte ordering
        /// </summary>
        LittleEndian
    }
}
