using System;

namespace Intuit.Jalrato.Foundations.Portability.Io.Zip
{
    /// <summary>
    /// Interface for CRC32 implementation.
    /// </summary>
    /// <include file='doc/import.xml' path='doc/ocBinaryChecksumOut/binaryChecksumOut'/>
    abstract class SpcfCRC32 : ISpcfChecksum
    {
        /// <summary>
        /// Factory method for creating SpcfCRC32 instances.
        /// </summary>
        public static SpcfCRC32 CreateInstance()
        {
            // The concrete implementation comes from the shared factory.
            return SpcfFactory.Instance.CreateCRC32();
        }

        /// <summary>
        /// Updates the checksum with the bytes taken from the array.
        /// </summary>
        /// <param name="bytes">
        /// Buffer an array of bytes
        /// </param>
        public abstract void Update(byte[] bytes);

        /// <summary>
        /// Updates the checksum with the byte b.
        /// </summary>
        /// <param name="b">The byte is taken as the lower 8 bits of b</param>
        public abstract void Update(int b);

        /// <summary>
        /// Adds the byte array to the data checksum.
        /// </summary>
        /// <param name="bytes">the buffer which contains the data</param>
        /// <param name="offset">the offset in the buffer where the data starts</param>
        /// <param name="count">the length of the data</param>
        public abstract void Update(byte[] bytes, int offset, int count);

        /// <summary>
        /// Returns the current checksum value.
        /// </summary>
        /// <returns>The current checksum</returns>
        public abstract long Value {get;}

        /// <summary>
        /// Resets the checksum to initial value.
        /// </summary>
        public abstract void Reset();
    }
}
