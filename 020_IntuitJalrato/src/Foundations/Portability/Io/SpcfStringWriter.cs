using System;
using System.Text;

using Intuit.Jalrato.Foundations.Portability.Text;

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
    class SpcfStringWriter : SpcfWriter
    {
        /// <summary>
        /// Constructs and instance of a SpcfStringWriter
        /// </summary>
        public SpcfStringWriter()
        {
            mStringBuilder = SpcfFactory.Instance.CreateStringBuilder();
        }


        /// <summary>
        /// Constructs and instance of a SpcfStringWriter
        /// </summary>
        /// <param name="stringBuilder"></param>
        public SpcfStringWriter(SpcfStringBuilder stringBuilder)
        {
            SpcfParamValidator.CheckIsNotNull(stringBuilder, "String Builder");
            // The builder is shared, not copied, so the caller sees writes as they happen.
            mStringBuilder = stringBuilder;
        }

        /// <summary>
        /// Returns an instance of a SpcfStringWriter
        /// </summary>
        public static SpcfStringWriter CreateInstance()
        {
            return new SpcfStringWriter();
        }

        /// <summary>
        /// Returns an instance of a SpcfStringWriter
        /// </summary>
        /// <param name="stringBuilder"></param>
        public static SpcfStringWriter CreateInstance(SpcfStringBuilder stringBuilder)
        {
            return new SpcfStringWriter(stringBuilder);
        }

        /// <summary>
        /// Returns the StringBuilder attached to this writer.
        /// </summary>
        public virtual SpcfStringBuilder StringBuilder
        {
            get
            {
                // Returns null after Close.
                return mStringBuilder;
            }
        }

        /// <returns>
        /// Always returns Utf8.
        /// </returns>
        public override Text.SpcfEncoding TextEncoding
        {
            get
            {
                return Text.SpcfEncoding.Utf8;
            }
        }

        /// <summary>
        /// Write a single character.
        /// </summary>
        /// <param name="c"></param>
        public override void Write(char c)
        {
            // 
            // check that the writer is not closed.
            if(mStringBuilder == null)
            {
                throw new SpcfIOException();
            }

            // Appended at the end; no position is kept, so writes are always appended.
            mStringBuilder.Append(c);
        }


        /// <summary>
        /// Write an array of characters
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="offset"></param>
        /// <param name="count"></param>
        public override void Write(char[] buffer, int offset, int count)
        {
            // 
            // check that the writer is not closed.
            if(mStringBuilder == null)
            {
                throw new SpcfIOException();
            }

            // Arguments are passed on to the builder without checking here.
            mStringBuilder.Append(buffer, offset, count);
        }

        /// <summary>
        /// Write a string
        /// </summary>
        /// <param name="s"></param>
        public override void Write(String s)
        {
            // 
            // check that the writer is not closed.
            if(mStringBuilder == null)
            {
                throw new SpcfIOException();
            }

            // Unlike Write(char[]), a null string is rejected rather than passed on.
            SpcfParamValidator.CheckIsNotNull(s, "s");

            mStringBuilder.Append(s);        
        }

        /// <summary>
        /// Nothing to flush in case of a string writer, a no-op
        /// </summary>
        public override void Flush()
        {
        }

        /// <summary>
        /// Release the string contained within this string
        /// </summary>
        public override void Close()
        {
            // Drops the builder; a caller holding the builder keeps the text written.
            mStringBuilder = null;
        }

        /// <summary>
        /// Writes the contents of this string to the provided character-oriented stream
        /// </summary>
        /// <param name="writer"></param>
        public virtual void WriteTo(SpcfWriter writer)
        {
            // 
            // check that the writer is not closed.
            if(mStringBuilder == null)
            {
                throw new SpcfIOException();
            }

            SpcfParamValidator.CheckIsNotNull(writer, "writer");

            // The whole text so far goes through a single Write(string), and this writer's content
            // is left as it was.
            writer.Write(mStringBuilder.ToString());
        }


        protected SpcfStringBuilder mStringBuilder = null;
    }
}
