/*
 * Abstract byte stream that leaves the raw operations (reading, writing, seeking, closing, length
 * and position) to subclasses and builds typed reads and writes on top of them. Each typed read
 * asks ReadBytes for a fixed width, throws SpcfEofException when fewer bytes come back, and
 * decodes them with the instance's bit converter. Each typed write encodes through the same
 * converter and sends the bytes to Write(byte[], int, int). The converter starts as big-endian and
 * is swapped through ByteOrder, so a value reads back correctly only when writer and reader use
 * the same byte order.
 */
using Intuit.Jalrato.Foundations.Portability.Collections;

namespace Intuit.Jalrato.Foundations.Portability.Io
{
    abstract class SpcfStream
    {
        public abstract bool CanRead();

        public abstract bool CanWrite();

        public abstract bool CanSeek();

        public abstract void Close();

        public abstract void Flush();

        public abstract long Length { get; }

        public abstract long Position { get; }

        public abstract byte PeekByte();

        public abstract int Read(byte[] buffer, int offset, int count);


        public abstract byte ReadByte();

        public virtual bool ReadBoolean()
        {
            byte[] bytes = ReadBytes(1);
            if(bytes.Length < 1)
            {
                throw new SpcfEofException();
            }
            return mBitConverter.ToBoolean(bytes);
        }


        /// <summary>
        /// Makes a single Read call and does not retry, so a short read yields a shorter array, and
        /// both EOF (-1) and zero bytes yield an empty one.
        /// </summary>
        public virtual byte[] ReadBytes(int count)
        {
            SpcfParamValidator.CheckIsPositive(count, "Count");

            byte[] buffer = new byte[count];

            int actualCount = Read(buffer, 0, count);

            if(actualCount <= 0)
            {
                // Empty array indicates EOF
                return new byte[0];
            }

            // Example: asking for 4 bytes with 3 left, Read returns 3 and the array is cut down to
            // length 3.
            if(actualCount < count)
            {
                return SpcfArraysUtil.Resize(buffer, actualCount);

            }
            else
            {
                return buffer;
            }
        }

        public virtual char ReadChar()
        {
            byte[] bytes = ReadBytes(2);
            if(bytes.Length < 2)
            {
                throw new SpcfEofException();
            }
            return mBitConverter.ToChar(bytes);
        }

        public virtual double ReadDouble()
        {
            byte[] bytes = ReadBytes(8);
            if(bytes.Length < 8)
            {
                throw new SpcfEofException();
            }
            return mBitConverter.ToDouble(bytes);
        }

        public virtual float ReadFloat()
        {
            byte[] bytes = ReadBytes(4);
            if(bytes.Length < 4)
            {
                throw new SpcfEofException();
            }
            return mBitConverter.ToFloat(bytes);
        }

        /// <summary>
        /// With only 3 bytes left, ReadBytes returns 3 and this throws; on SpcfMemoryStream those 3
        /// bytes have already been consumed, so the position is not restored.
        /// </summary>
        public virtual int ReadInt()
        {
            byte[] bytes = ReadBytes(4);
            if(bytes.Length < 4)
            {
                throw new SpcfEofException();
            }
            return mBitConverter.ToInt(bytes);
        }

        public virtual long ReadLong()
        {
            byte[] bytes = ReadBytes(8);
            if(bytes.Length < 8)
            {
                throw new SpcfEofException();
            }
            return mBitConverter.ToLong(bytes);
        }

        public virtual short ReadShort()
        {
            byte[] bytes = ReadBytes(2);
            if(bytes.Length < 2)
            {
                throw new SpcfEofException();
            }
            return mBitConverter.ToShort(bytes);
        }


        public abstract long Seek(long position, SpcfSeekOriginEnum origin);


        public abstract void Write(byte b);


        public abstract void Write(byte[] buffer, int offset, int count);

        public virtual void Write(byte[] buffer)
        {
            Write(buffer, 0, (buffer != null ? buffer.Length : 0));
        }

        /// <summary>
        /// Writes 2 bytes, the width ReadChar reads back; each typed write here uses the same width
        /// as its matching read, from 1 for bool to 8 for long and double.
        /// </summary>
        public virtual void Write(char c)
        {
            Write(mBitConverter.FromChar(c), 0, 2);
        }

        public virtual void Write(int i)
        {
            Write(mBitConverter.FromInt(i), 0, 4);
        }

        public virtual void Write(double d)
        {
            Write(mBitConverter.FromDouble(d), 0, 8);
        }

        public virtual void Write(float f)
        {
            Write(mBitConverter.FromFloat(f), 0, 4);
        }

        public virtual void Write(long l)
        {
            Write(mBitConverter.FromLong(l), 0, 8);
        }

        public virtual void Write(short s)
        {
            Write(mBitConverter.FromShort(s), 0, 2);
        }

        public virtual void Write(bool b)
        {
            Write(mBitConverter.FromBoolean(b), 0, 1);
        }        

        public virtual SpcfByteOrderEnum ByteOrder
        {
            get
            {
                return mBitConverter.ByteOrder;
            }
            set
            {
                // Any value other than LittleEndian selects the big-endian converter.
                if(value == SpcfByteOrderEnum.LittleEndian)
                {
                    mBitConverter = SpcfBitConverter.LittleEndianBitConverter;
                }
                else
                {
                    mBitConverter = SpcfBitConverter.BigEndianBitConverter;
                }
            }
        }

        /// <summary>
        /// Shared by every typed read and write of this instance; changing ByteOrder partway
        /// through a stream changes how all later values are encoded and decoded.
        /// </summary>
        protected SpcfBitConverter mBitConverter = SpcfBitConverter.BigEndianBitConverter;
    }
}
