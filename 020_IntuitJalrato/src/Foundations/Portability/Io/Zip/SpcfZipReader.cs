using System;

namespace Intuit.Jalrato.Foundations.Portability.Io.Zip
{
    /// <summary>
    /// Wraps an underlying stream that is used for reading zip format files.
    /// </summary>
    /// <remarks>
    /// An entry contains a header and a trailer and accessors for traversing
    /// zip entries from the stream.
    /// </remarks>
    abstract class SpcfZipReader : SpcfStream
    {
        /// <summary>
        /// Returns a new instantiation of an SpcfZipReader
        /// </summary>
        /// <param name="zipIn"></param>
        public static SpcfZipReader CreateInstance(SpcfStream zipIn)
        {
            return SpcfFactory.Instance.CreateZipReader(zipIn);
        }

        /// <summary>
        /// Returns the next byte in the stream
        /// </summary>
        public virtual int Read()
        {
            // A new one-byte array is made on each call, so reading a large entry byte by byte
            // allocates heavily.
            byte[] buffer = new byte[1];

            // The mask gives 0 to 255 for a byte, so -1 stays free to mean end of entry.
            return (Read(buffer,0, 1) > 0) ? (buffer[0] & 0xff) : -1;
        }
        
        /// <summary>
        /// Read bytes from the entry into the given buffer
        /// </summary>
        /// <param name="buf">
        /// Buffer bytes from the entry are read into.
        /// </param>
        /// <param name="offset">
        /// The offset of the first entry byte read
        /// </param>
        /// <param name="length">
        /// The maximum number of bytes that are read.
        /// </param>
        public abstract override int Read(byte[] buf, int offset, int length);

        /// <summary>
        /// Returns the number of bytes that are available
        /// </summary>
        /// <returns>
        /// The minimum of the number of bytes available or the entry length.
        /// </returns>
        public abstract int Available();

        /// <summary>
        /// Skips over and discards "n' bytes of data from the input stream
        /// n may be negative, in which case no skipping is performed.
        /// </summary>
        /// <param name="n"></param>
        public abstract long Skip(long n);

        /// <summary>
        /// Closes the current zip entry 
        /// </summary>
        /// <remarks>
        /// After this method is called methods for reading entries
        /// other than the first entry will throw an SpcfIOException
        /// </remarks>
        public abstract void CloseEntry();

        /// <returns>The next entry or null when exhausted</returns>
        public abstract SpcfZipEntry NextEntry { get; }
    }
}
