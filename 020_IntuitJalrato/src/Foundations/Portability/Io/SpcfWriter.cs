using System;

using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Portability.Text;
using Intuit.Jalrato.Foundations.Portability.Util;

namespace Intuit.Jalrato.Foundations.Portability.Io
{
    /// <summary>
    /// External interface which abstracts writing 
    /// to character-oriented streams.  Bridges those streams with 
    /// external byte-oriented streams. 
    /// 
    /// Subclasses having concrete character-oriented
    /// streams should provide an implementation of all of the methods
    /// used to write chars to the output stream, including
    /// character encoding (in those cases where the specific
    /// encoding is not UCS-2)
    /// </summary>
    /// <seealso cref="SpcfStringWriter"/>
    /// <seealso cref="SpcfStream"/>
    /// <seealso cref="SpcfIOException"/>
    /// <seealso cref="SpcfOutOfMemoryException"/>
    /// <seealso cref="SpcfFileOutputStream"/>
    /// <seealso cref="SpcfMemoryStream"/>
    abstract class SpcfWriter
    {
        /// <summary>
        /// Constructs and instance of a SpcfWriter
        /// </summary>
        /// <param name="binaryStream"></param>
        /// <param name="encoding"></param>
        public static SpcfWriter CreateInstance(SpcfStream binaryStream, Text.SpcfEncoding encoding)
        {
            // The concrete writer comes from the shared factory, so the type returned depends on
            // that factory.
            return SpcfFactory.Instance.CreateWriter(binaryStream, encoding);
        }

        /// <summary>
        /// Constructs and instance of a SpcfWriter
        /// </summary>
        /// <param name="binaryStream"></param>
        public static SpcfWriter CreateInstance(SpcfStream binaryStream)
        {
            // With no encoding given, UTF-8 is used.
            return SpcfFactory.Instance.CreateWriter(binaryStream, Text.SpcfEncoding.Utf8);
        }

        /// <summary>
        /// Returns the output stream character encoding
        /// </summary>
        public abstract Text.SpcfEncoding TextEncoding
        {
            get;
        }

        
        /// <summary>
        /// Write all characters of the given buffer.
        /// </summary>
        /// <param name="buffer"></param>
        public virtual void Write(char[] buffer)
        {
            // A null buffer is passed on with a count of zero; how it is handled is up to the
            // subclass.
            Write(buffer, 0, (buffer != null ? buffer.Length : 0));
        }


        /// <summary>
        /// Write a sequence of characters starting at given offset.
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="offset"></param>
        /// <param name="count"></param>
        public abstract void Write(char[] buffer, int offset, int count);

        /// <summary>
        /// Write a line separator to the stream.
        /// </summary>
        public virtual void WriteLine()
        {
            // The separator comes from SpcfSystem.NewLine, so output follows the platform and may
            // differ from the CR, LF and CR LF handling in ReadLine.
            Write(SpcfSystem.NewLine);
        }

        /// <summary>
        /// Write a string and a line separator to the stream.
        /// </summary>
        /// <param name="s"></param>
        public virtual void WriteLine(String s)
        {
            // Two separate writes; a failure between them leaves the text without its separator.
            Write(s);
            Write(SpcfSystem.NewLine);
        }

        /// <summary>
        /// Write out the specified character, as is.
        /// </summary>
        /// <param name="c"></param>
        public abstract void Write(char c);

        /// <summary>
        /// Write the specified string, as-is
        /// </summary>
        /// <param name="s"></param>
        public abstract void Write(String s);

        /// <summary>
        /// Flush the underlying steam
        /// </summary>
        public abstract void Flush();

        /// <summary>
        /// Release the underlying stream
        /// </summary>
        public abstract void Close();
    }
}
