using System;

using Intuit.Jalrato.Foundations.Portability.Util;

namespace Intuit.Jalrato.Foundations.Portability.Io.Zip
{
    /// <summary>
    /// Abstracts writing compressed data to a binary stream in zip
    /// file format. 
    /// </summary>
    /// <include file='doc/zipWriter.xml' path='doc/zipWriterClass/textWriter'/>
    abstract class SpcfZipWriter : SpcfStream
    {
        /// <summary>
        /// Method for creating new SpcfZipWriter instances.
        /// </summary>
        /// <param name="zipOut">Stream to add contents to.</param>
        /// <exception cref="SpcfEmbedException">
        /// In case of any error.
        /// </exception>
        public static SpcfZipWriter CreateInstance(SpcfStream zipOut)
        {
            // The concrete writer comes from the shared factory.
            return SpcfFactory.Instance.CreateZipWriter(zipOut);
        }

        /// <summary>
        /// Begins the process of writing a new zip entry.
        /// </summary>
        /// <param name="zipEntry">Zip entry to be added to zip file stream.</param>
        /// <exception cref="SpcfIOException">
        /// In case of a IO related error.
        /// </exception>
        public abstract void PutNextEntry(SpcfZipEntry zipEntry);

        /// <summary>
        /// Closes a zip entry from the zip file.
        /// </summary>
        /// <exception cref="SpcfZipException">
        /// If the zip entry is un-defined.
        /// </exception>
        /// <exception cref="SpcfIOException">
        /// If any IO related error occurs.
        /// </exception>
        /// <remarks>
        /// When a zip entry is closed any subsequent attempts to write
        /// to the zip entry will result in an SpcfIOException.
        /// </remarks>
        public abstract void CloseEntry();

        /// <summary>
        /// Writes the content of the byte array in a zip entry.
        /// </summary>
        /// <param name="buf">An array of bytes.</param>
        /// <param name="offset">Offset in the buffer from which to start writing.</param>
        /// <param name="length">Number of bytes to write to the zip.</param>
        /// <exception cref="SpcfIOException">
        /// If there are any IO related write errors.
        /// </exception>
        public abstract override void Write(byte[] buf, int offset, int length);

        /// <summary>
        /// Seals the current zip file and writes out all the entries for this zip
        /// file.
        /// </summary>
        /// <exception cref="SpcfIOException">
        /// If any IO related error occurs.
        /// </exception>
        public abstract void Finish();

        /// <summary>
        /// Closes an instance of SpcfZipWriter.
        /// </summary>
        /// <exception cref="SpcfIOException">
        /// If an open zip entry exists.
        /// </exception>
        /// <exception cref="SpcfIOException">
        /// If any IO related errors occur.
        /// </exception>
        public abstract override void Close();

        /// <exception cref="SpcfIOException">
        /// If any IO related error occurs.
        /// </exception>
        /// <remarks>
        /// Specifies the comment to be added to the ZIP file.
        /// </remarks>
        public abstract String Comment {set;}

        /// <exception cref="SpcfIOException">
        /// If any IO related error occurs.
        /// </exception>
        /// <remarks>
        /// Sets the default compression method.
        /// </remarks>
        public abstract SpcfCompressionMethod DefaultCompressionMethod {set;}

        /// <exception cref="SpcfIOException">
        /// If any IO related error occurs.
        /// </exception>
        /// <remarks>
        /// Sets the default compression level (if using the compress method of
        /// compression).
        /// </remarks>
        public abstract int DefaultCompressionLevel {set;}
    }
}
