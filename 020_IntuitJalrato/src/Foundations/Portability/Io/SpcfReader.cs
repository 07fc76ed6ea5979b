using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Portability.Text;

namespace Intuit.Jalrato.Foundations.Portability.Io
{
    /// <summary>
    /// External interface which abstracts reading 
    /// from character-oriented streams.  Bridges those streams with 
    /// external byte-oriented streams. 
    /// 
    /// Subclasses having concrete character-oriented
    /// streams should provide an implementation of all of the methods
    /// used to read chars from the input stream, including
    /// character encoding (in those cases where the specific
    /// encoding is not UCS-2)
    /// </summary>
    abstract class SpcfReader
    {
        /// <summary>
        /// Constructs and instance of a SpcfReader
        /// </summary>
        /// <param name="binaryStream"></param>
        /// <param name="encoding"></param>
        public static SpcfReader CreateInstance(SpcfStream binaryStream, Text.SpcfEncoding encoding)
        {
            return SpcfFactory.Instance.CreateReader(binaryStream, encoding);
        }

        /// <summary>
        /// Constructs and instance of a SpcfReader
        /// </summary>
        /// <param name="binaryStream"></param>
        public static SpcfReader CreateInstance(SpcfStream binaryStream)
        {
            // With no encoding given, UTF-8 is used.
            return SpcfFactory.Instance.CreateReader(binaryStream, Text.SpcfEncoding.Utf8);
        }

        /// <summary>
        /// Returns the inputstream character encoding
        /// </summary>
        public abstract Text.SpcfEncoding TextEncoding
        {
            get;
        }

        /// <summary>
        /// Read count characters from stream into buffer, starting at offset.
        /// Return value can be less than count, caller has to manage
        /// read repetition cases.
        /// Returns -1 at EOF
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="offset"></param>
        /// <param name="count"></param>
        public abstract int Read(char[] buffer, int offset, int count);

        /// <summary>
        /// Returns single character from the InputStream
        /// Throws exception if EOF is reached.
        /// </summary>
        /// <exception cref="SpcfEofException"></exception>
        public abstract char ReadChar();

        /// <summary>
        /// Reads the specified number of chars from the stream.  Caller must check to see
        /// if the number of chars returned is same as the count requested.  This can happen
        /// when the EOF occurs before the desired number chars got read.  
        /// </summary>
        /// <param name="count"></param>
        public virtual char[] ReadChars(int count)
        {
            // A count of zero or less is rejected before allocating.
            SpcfParamValidator.CheckIsPositive(count, "Count");

            char[] buffer = new char[count];

            int actualCount = Read(buffer, 0, count);

            // Read returns -1 at end of stream, so negative and zero both yield the empty array.
            if(actualCount <= 0)
            {
                // Empty array indicates EOF
                return new char[0];
            }

            if(actualCount < count)
            {
                // A short read is trimmed so the array length equals the chars actually read.
                return SpcfArraysUtil.Resize(buffer, actualCount);
            }
            return buffer;
        }


        /// <summary>
        /// Read one line of text (characters between LF and/or CR characters)
        /// </summary>
        public abstract string ReadLine();

        /// <summary>
        /// Release underlying stream.
        /// </summary>
        public abstract void Close();
    }
}
