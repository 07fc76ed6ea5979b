/*
 * Adapts an SpcfStream to the .NET Stream contract so StreamReader and StreamWriter can read and
 * write through it. Capability queries, reads, writes, seeks and flushes are forwarded to the
 * wrapped stream. The only conversions are the end-of-data value in Read and the SeekOrigin
 * mapping in Seek. The adapter owns the stream it is given: disposing it closes the SpcfStream,
 * including when a StreamReader or StreamWriter built on it closes its base stream.
 */
using System.IO;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Io;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Io
{
    /// <summary>
    /// This class is an adapter between the specific platform FileStream and SpcfStream.
    /// It provides the specific platform calls.
    /// </summary>
    internal class SpcfNativeStream : Stream
    {
        /// <summary>
        /// Wrapped stream; set once by the constructor and used by every member.
        /// </summary>
        protected SpcfStream mBinaryStream;

        public SpcfNativeStream(SpcfStream binaryStream)
        {
            mBinaryStream = binaryStream;
        }

        public override bool CanRead
        {
            get
            {
                return mBinaryStream.CanRead();
            }
        }

        public override bool CanSeek
        {
            get
            {
                return mBinaryStream.CanSeek();
            }
        }

        public override bool CanWrite
        {
            get
            {
                return mBinaryStream.CanWrite();
            }
        }

        /// <summary>
        /// Disposing the adapter also closes the wrapped SpcfStream, so that stream cannot be used
        /// afterwards.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            
            mBinaryStream.Close();
        }

        public override void Flush()
        {
            mBinaryStream.Flush();
        }

        public override long Length
        {
            get
            {
                return mBinaryStream.Length;
            }
        }

        public override long Position
        {
            get
            {
                return mBinaryStream.Position;
            }

            // Setting Position is an absolute seek; for example Position = 10 becomes Seek(10,
            // FromBeginning).
            set
            {
                mBinaryStream.Seek(value, SpcfSeekOriginEnum.FromBeginning);
            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            // SpcfStream reports end of data with a negative count, and a value such as -1 is
            // turned into the 0 that StreamReader stops on.
            int result = mBinaryStream.Read(buffer, offset, count);

            // Must return 0 if end of file is encountered
            return (result < 0) ? 0 : result;
        }

        public override int ReadByte()
        {
            return mBinaryStream.ReadByte();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            // SeekOrigin.Begin, and any value other than Current or End, maps to FromBeginning.
            SpcfSeekOriginEnum platformSpecificSpcfSeekOrigin = SpcfSeekOriginEnum.FromBeginning;

            if (origin == SeekOrigin.Current)
            {
                platformSpecificSpcfSeekOrigin = SpcfSeekOriginEnum.FromCurrentPosition;
            }
            else if (origin == SeekOrigin.End)
            {
                platformSpecificSpcfSeekOrigin = SpcfSeekOriginEnum.FromEnd;
            }

            return mBinaryStream.Seek(offset, platformSpecificSpcfSeekOrigin);
        }

        public override void SetLength(long value)
        {
            // Truncating or extending the stream is not offered, and callers get
            // SpcfUnsupportedOperationException rather than NotSupportedException.
            throw new SpcfUnsupportedOperationException("Stream.SetLength is not implemented.");
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            mBinaryStream.Write(buffer, offset, count);
        }

        public override void WriteByte(byte value)
        {
            mBinaryStream.Write(value);
        }
    }
}
