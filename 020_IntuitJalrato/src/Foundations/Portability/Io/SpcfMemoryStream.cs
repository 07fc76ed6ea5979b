using System;

using Intuit.Jalrato.Foundations.Portability.Collections;


namespace Intuit.Jalrato.Foundations.Portability.Io
{
    /// <include file='doc/binaryStream.xml' path='doc/binaryStreamClass/binaryStream'/>
    class SpcfMemoryStream : SpcfStream
    {
        /// <summary>
        /// Used when no size, or a size of zero or less, is given.
        /// </summary>
        private const int DefaultBufferSize = 32;

        /// <summary>
        /// Equals int.MaxValue; Resize and Seek reject sizes and positions from this limit on, so
        /// the cast to int cannot overflow.
        /// </summary>
        private const int MaximumBufferSize = 0x7fffffff; // maximum signed int 32bit

        public SpcfMemoryStream() : this(DefaultBufferSize)
        {
        }

        /// <param name="size">
        /// Initial buffer size.
        /// </param>
        public SpcfMemoryStream(int size)
        {
            // A size of zero or less falls back to 32 bytes instead of failing.
            int bufferSize = (size > 0) ? size : DefaultBufferSize;

            mBuffer = new byte[bufferSize];
            mCount = 0;
            mIsOpen = true;
            mCurrentPosition = 0;
        }

        /// <param name="buffer">
        /// Buffer contents to be copied into this memory stream.
        /// </param>
        public SpcfMemoryStream(byte[] buffer) : this(buffer, 0, (buffer != null ? buffer.Length : 0))
        {
            mCount = ((buffer != null) ? buffer.Length : 0);
        }

        /// <param name="buffer">
        /// Buffer contents to be copied into this memory stream.
        /// </param>
        /// <param name="offset">
        /// Offset into the buffer from which to copy.
        /// </param>
        /// <param name="count">
        /// Number of bytes from the buffer to copy into this memory stream.
        /// </param>
        public SpcfMemoryStream(byte[] buffer, int offset, int count) : this(count)
        {
            // The buffer was sized to count by this(count), so a zero or negative count still gets
            // a 32-byte buffer here.
            SpcfParamValidator.CheckArrayParams(buffer, offset, count);

            SpcfArraysUtil.Copy(buffer, offset, mBuffer, 0, count);

            // Position stays at zero, so reads start at the beginning of the copied bytes.
            mCount = count;
        }

        public static SpcfMemoryStream CreateInstance()
        {
            return new SpcfMemoryStream();
        }

        /// <param name="size">
        /// Initial buffer size.
        /// </param>
        public static SpcfMemoryStream CreateInstance(int size)
        {
            return new SpcfMemoryStream(size);
        }

        /// <param name="buffer">
        /// Buffer contents to be copied into this memory stream.
        /// </param>
        public static SpcfMemoryStream CreateInstance(byte[] buffer)
        {
            return new SpcfMemoryStream(buffer);
        }

        /// <param name="buffer">
        /// Buffer contents to be copied into this memory stream.
        /// </param>
        /// <param name="offset">
        /// Offset into the buffer from which to copy.
        /// </param>
        /// <param name="count">
        /// Number of bytes from the buffer to copy into this memory
        /// stream.
        /// </param>
        public static SpcfMemoryStream CreateInstance(byte[] buffer, int offset, int count)
        {
            return new SpcfMemoryStream(buffer, offset, count);
        }

        /// <summary>
        /// Copies only the mCount bytes written, not the spare capacity of mBuffer.
        /// </summary>
        public virtual byte[] ToArray()
        {
            if(!mIsOpen)
            {
                throw new SpcfIOException();
            }

            byte[] retBytes = new byte[mCount];

            SpcfArraysUtil.Copy(mBuffer, 0, retBytes, 0, mCount);

            return retBytes;
        }

        /// <param name="binaryStream">
        /// Binary stream to write contents of memory stream to.
        /// </param>
        public virtual void WriteTo(SpcfStream binaryStream)
        {
            if(!mIsOpen)
            {
                throw new SpcfIOException();
            }

            SpcfParamValidator.CheckIsNotNull(binaryStream, "Binary Stream");

            // Writes only the bytes written so far, not the spare capacity, from the start
            // regardless of position.
            binaryStream.Write(mBuffer, 0, mCount);
        }

        /// <returns>
        /// True if able to read from this stream.
        /// </returns>
        public override bool CanRead()
        {
            return mIsOpen;
        }

        /// <returns>
        /// True if able to seek on this stream.
        /// </returns>
        public override bool CanSeek()
        {
            return mIsOpen;
        }

        /// <returns>
        /// True if able to modify this stream.
        /// </returns>
        public override bool CanWrite()
        {
            return mIsOpen;
        }

        /// <summary>
        /// Drops the buffer; every other member then throws SpcfIOException, and Close may be
        /// called more than once.
        /// </summary>
        public override void Close()
        {
            mBuffer        = null;
            mIsOpen        = false;
            mCurrentPosition = 0;
            mCount         = 0;
        }

        public override void Flush()
        {
            // no op
            // buffer flushing no applicable for memory streams
            if(!mIsOpen)
            {
                throw new SpcfIOException();
            }
        }

        public override long Position
        {
            get
            {
                if(!mIsOpen)
                {
                    throw new SpcfIOException();
                }
                return mCurrentPosition;
            }
        }

        public override byte PeekByte()
        {
            if(!mIsOpen)
            {
                throw new SpcfIOException();
            }

            // The buffer is larger than the data, so the bound is mCount and not mBuffer.Length.
            if(((mCurrentPosition >= mCount) || (mCurrentPosition < 0)))
            {
                throw new SpcfEofException();
            }

            return mBuffer[mCurrentPosition];
        }

        /// <returns>
        /// Number bytes read into buffer, -1 at EOF.
        /// </returns>
        public override int Read(byte[] buffer, int offset, int count)
        {
            if(!mIsOpen)
            {
                throw new SpcfIOException();
            }

            SpcfParamValidator.CheckArrayParams(buffer, offset, count);

            // A zero count returns 0 even at end of stream, so it is told apart from -1.
            if(count == 0)
            {
                return 0;
            }

            // Position may lie past mCount after Seek, so this also covers seeks beyond the data.
            if(mCurrentPosition >= mCount)
            {
                return -1;
            }

            //
            // number of bytes to read is the smaller of either
            //  1) those requested by count param, or
            //  2) those remaining in the memory stream from the current position
            //     to the EOF
            int remainingCount = mCount - mCurrentPosition;
            int bytesRemaining = (count < remainingCount) ? count : remainingCount;

            if(bytesRemaining <= 0)
            {
                return 0;
            }

            for(int i = 0; i < bytesRemaining; i++)
            {
                buffer[offset + i] = mBuffer[mCurrentPosition + i];
            }

            mCurrentPosition += bytesRemaining;

            return bytesRemaining;
        }


        /// <returns>
        /// The byte from the current position.
        /// </returns>
        /// <exception cref="SpcfEofException">
        /// If trying to read from empty stream or from EOF.
        /// </exception>
        public override byte ReadByte()
        {
            if(!mIsOpen)
            {
                throw new SpcfIOException();
            }

            // Unlike Read, which returns -1, reading one byte past the end throws.
            if(mCurrentPosition >= mCount)
            {
                throw new SpcfEofException();
            }

            byte value = mBuffer[mCurrentPosition];
            ++mCurrentPosition;
            return value;
        }

        /// <param name="additional">
        /// The number of additional spaces to resize this memory stream by.
        /// </param>
        /// <exception cref="SpcfIOException">
        /// If the maximum allocated memory is exceeded.
        /// </exception>
        protected virtual void Resize(int additional)
        {
            // we have to check for bufferSize, otherwise we could overflow
            // the int capacity considering that this size can be up to
            // the size of the int capacity. Resize by exponential growth.
            long requiredSize = mCount + additional;
            // Sums are held in long so that they cannot overflow int before the limit check.
            long outputSize   = mBuffer.Length;

            if(requiredSize > outputSize)
            {
                // Example: capacity 32 and 40 bytes needed gives 64; 100 bytes needed is more than
                // double, so 100 is used.
                long doubleSize = outputSize * 2;

                if(doubleSize < requiredSize)
                {
                    //
                    // let the buffer grow up until a certain size. if this still does
                    // not provide enough space, just expand the required size.
                    doubleSize = requiredSize;
                }

                // The limit is checked on the grown size, so a request under the limit can still
                // fail when doubling exceeds it.
                if(doubleSize >= MaximumBufferSize)
                {
                    // We don't know how much the 'additional' parameter could be
                    // that's why we mention that the max. buffer limit has been
                    // exceeded.
                    throw new SpcfIOException("Memory stream exceeds maximum size allowed.");
                }

                mBuffer = SpcfArraysUtil.Resize(mBuffer, (int)doubleSize);
            }
        }

        public override long Seek(long position, SpcfSeekOriginEnum origin)
        {
            long offset = 0;

            if(!mIsOpen)
            {
                throw new SpcfIOException();
            }

            // An unknown origin leaves offset at zero and moves to the start of the stream.
            if(origin == SpcfSeekOriginEnum.FromBeginning)
            {
                offset = position;
            }
            else if(origin == SpcfSeekOriginEnum.FromCurrentPosition)
            {
                offset = mCurrentPosition + position;
            }
            else if(origin == SpcfSeekOriginEnum.FromEnd)
            {
                offset = mCount + position;
            }

            // Position may go past mCount; a later read returns end of stream and a later write
            // fills the gap.
            if(offset > MaximumBufferSize)
            {
                throw new SpcfIOException("Cannot seek past the MaximumBufferSize of the memory stream buffer.");
            }

            if(offset < 0)
            {
                throw new SpcfIOException("Cannot seek past the beginning of an input stream.");
            }

            // now it is safe to make the cast
            mCurrentPosition = (int)offset;

            return mCurrentPosition;
        }

        public override void Write(byte b)
        {
            if(!mIsOpen)
            {
                throw new SpcfIOException();
            }

            // check validity & resize this memory stream if required
            Resize(mCurrentPosition - mCount + 1);

            mBuffer[mCurrentPosition] = b;
            ++mCurrentPosition;

            if(mCurrentPosition > mCount)
            {
                // adjust the current length of data
                mCount = mCurrentPosition;
            }
        }


        public override void Write(byte[] buffer, int offset, int count)
        {
            if(!mIsOpen)
            {
                throw new SpcfIOException();
            }

            SpcfParamValidator.CheckArrayParams(buffer, offset, count);

            // check validity & resize this memory stream if required
            Resize(mCurrentPosition - mCount + count);

            for(int i = 0; i < count; i++)
            {
                mBuffer[mCurrentPosition + i] = buffer[offset + i];
            }

            mCurrentPosition += count;
            // Writes over existing data do not shrink the length; mCount only grows.
            if(mCurrentPosition > mCount)
            {
                // adjust the current length of data
                mCount = mCurrentPosition;
            }
        }

        /// <returns>
        /// The buffer contained within this memory stream.
        /// </returns>
        public virtual byte[] Buffer
        {
            get
            {
                if(!mIsOpen)
                {
                    throw new SpcfIOException();
                }
                return mBuffer;
            }
        }

        /// <returns>
        /// The number of bytes written to this memory stream.
        /// </returns>
        public override long Length
        {
            get
            {
                if(!mIsOpen)
                {
                    throw new SpcfIOException();
                }
                return mCount;
            }
        }

        protected byte[] mBuffer = null;

        protected int mCurrentPosition = 0;

        /// <summary>
        /// Number of valid bytes, always no more than mBuffer.Length; the rest of the buffer is
        /// spare capacity.
        /// </summary>
        protected int mCount = 0;

        protected bool mIsOpen = false;
    }
}
