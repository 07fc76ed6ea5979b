using System;
using System.Text;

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
    class SpcfStringReader : SpcfReader
    {
        /// <summary>
        /// Constructs and instance of a SpcfStringReader
        /// </summary>
        /// <param name="s"></param>
        public SpcfStringReader(String s)
        {
            SpcfParamValidator.CheckIsNotNull(s, "Input String");
            // The factory builds a builder from s, and reads go through that builder.
            mStringBuilder = SpcfFactory.Instance.CreateStringBuilder(s);
        }

        /// <summary>
        /// Constructs and instance of a SpcfStringReader
        /// </summary>
        /// <param name="stringBuilder"></param>
        public SpcfStringReader(SpcfStringBuilder stringBuilder)
        {
            SpcfParamValidator.CheckIsNotNull(stringBuilder, "Input String Builder");
            // The builder is shared, not copied, so later appends by its owner become readable and
            // Length is read anew on every call.
            mStringBuilder = stringBuilder;
        }

        /// <summary>
        /// Returns a new instance of a SpcfStringReader
        /// </summary>
        /// <param name="s"></param>
        public static SpcfStringReader CreateInstance(string s)
        {
            return new SpcfStringReader(s);
        }

        /// <summary>
        /// Returns a new instance of a SpcfStringReader
        /// </summary>
        /// <param name="stringBuilder"></param>
        public static SpcfStringReader CreateInstance(SpcfStringBuilder stringBuilder)
        {
            return new SpcfStringReader(stringBuilder);
        }

        /// <summary>
        /// Returns the input string
        /// </summary>
        public virtual SpcfStringBuilder StringBuilder
        {
            get
            {
                return mStringBuilder;
            }
        }

        /// <summary>
        /// Returns the character encoding of this reader
        /// </summary>
        public override Text.SpcfEncoding TextEncoding
        {
            get
            {
                // Reports UTF-8 though characters are taken directly from the builder without
                // decoding.
                return Text.SpcfEncoding.Utf8;
            }
        }

        /// <summary>
        /// Read character into char[] at same index as offset from this.Position.
        /// When EOF is reached, this will return -1
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="offset"></param>
        /// <param name="count"></param>
        public override int Read(char[] buffer, int offset, int count)
        {
            // 
            // check that the reader is not closed.
            if(mStringBuilder == null)
            {
                throw new SpcfIOException();
            }

            // check to see that the arguments are consistent with passed array.
            SpcfParamValidator.CheckArrayParams(buffer, offset, count);

            // here we break on the condition where the user passed length zero array
            if(count == 0)
            {
                // just return zero chars, because no character passed
                // we have simply been asked to check input parameters.
                return 0;
            }

            // here we get back to actual base case.
            int actualLength = mStringBuilder.Length;
            if(mCurrentPosition >= actualLength)
            {
                // return -1 at EOF
                return -1;
            }

            // clamp down to no more than the actual length, as we don't have more
            int remainingLength = actualLength - mCurrentPosition;
            // Example: a length of 10, position 8 and count 5 copy two chars and return 2.
            int clampedLength = (count < remainingLength) ? count : remainingLength;

            // copy characters
            SpcfStringUtil.GetChars(mStringBuilder.ToString(), mCurrentPosition, mCurrentPosition+clampedLength, buffer, offset);
            mCurrentPosition += clampedLength;
            return clampedLength;
        }

        public override char ReadChar()
        {
            // 
            // check that the reader is not closed.
            if(mStringBuilder == null)
            {
                throw new SpcfIOException();
            }

            int remainingLength = mStringBuilder.Length - mCurrentPosition;

            // here we check that there are still bytes to be read
            if(remainingLength <= 0)
            {
                throw new SpcfEofException();
            }

            char c = mStringBuilder.CharAt(mCurrentPosition);
            mCurrentPosition++;

            return c;
        }

        /// <summary>
        /// Release the underlying string builder
        /// </summary>
        public override void Close()
        {
            // Close works by nulling the builder, and every later call throws SpcfIOException.
            mStringBuilder = null;
        }

        /// <returns>
        /// The string read from the beginning of this string to the first
        /// included line feed or carriage return.
        /// </returns>
        public override String ReadLine()
        {
            // 
            // check that the reader is not closed.
            if(mStringBuilder == null)
            {
                throw new SpcfIOException();
            }

            int actualLength = mStringBuilder.Length;

            // Null, not an empty string, marks end of input; an empty line before the end returns
            // "".
            if(mCurrentPosition >= actualLength)
            {
                return null;
            }
            
            SpcfStringBuilder cbuf = SpcfStringBuilder.CreateInstance();
            bool eol = false;
            
            // Stops at CR, LF or CR LF; the terminator is consumed but left out of the result.
            while(!eol && mCurrentPosition < actualLength)
            {
                char c = mStringBuilder.CharAt(mCurrentPosition);
                mCurrentPosition++;

                if(c == '\r')
                {
                    eol = true;

                    // A lone CR at the very end is a full line end; there is no next char to peek.
                    if(mCurrentPosition < actualLength)
                    {
                        char d = mStringBuilder.CharAt(mCurrentPosition);

                        // check to see if we're maybe at an /r/n sequence
                        // if so, swallow the extra /n
                        if(d == '\n')
                        {
                            // Skipping the LF keeps CR LF from yielding an extra empty line on the
                            // next call.
                            mCurrentPosition++;
                        }
                    }
                }
                else if(c == '\n')
                {
                    eol = true;
                }
                else
                {
                    cbuf.Append(c);
                }
            }

            return cbuf.ToString();
        }

        protected SpcfStringBuilder mStringBuilder = null;

        /// <summary>
        /// Index of the next char to read in mStringBuilder.
        /// </summary>
        protected int mCurrentPosition = 0;
    }
}
