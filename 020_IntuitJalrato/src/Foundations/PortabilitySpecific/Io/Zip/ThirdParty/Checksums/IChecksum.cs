//
// An interface for checksum algorithms.
//
namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Io.Zip.ThirdParty.Checksums
{
    /// <summary>
    /// Interface to compute a data checksum used by checked input/output streams.
    /// A data checksum can be updated by one byte or with a byte array. After each
    /// update the value of the current checksum can be returned by reading
    /// <code>Value</code>. The complete checksum object can also be reset
    /// so it can be used again with new data.
    /// </summary>
    interface IChecksum
    {
        /// <summary>
        /// Returns the data checksum computed so far.
        /// </summary>
        long Value
        {
            // Only the bytes given to Update since the last Reset count; after Reset the value is
            // the algorithm's starting value.
            get;
        }

        /// <summary>
        /// Resets the data checksum as if no update was ever called. 
        /// </summary>
        void Reset();

        /// <summary>
        /// Updates the current checksum with the specified byte.
        /// </summary>
        void Update(int bval);

        /// <summary>
        /// Updates the current checksum with the specified array of bytes.
        /// </summary>
        void Update(byte[] buffer);

        /// <summary>
        /// Updates the current checksum with the specified array of bytes.  Parameter off
        /// is the index of the first byte to add, and len specifies the number
        /// of bytes to update with.
        /// </summary>
        void Update(byte[] buf, int off, int len);

    } //EOF interface IChecksum
}
