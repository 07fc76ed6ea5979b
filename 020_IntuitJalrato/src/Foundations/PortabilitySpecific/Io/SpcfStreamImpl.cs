using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Io;
using System;
using System.IO;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Io
{
	/*************************************************************************/
	/// <summary>
	/// Provide characteristics common to both streams and random access
	/// file classes.
	/// </summary>
	internal class SpcfStreamImpl : SpcfStream
	{
		System.IO.Stream stream;

		/*-----------------------------------------------------------------------*/
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="stream"></param>
		public SpcfStreamImpl(System.IO.Stream stream)
		{
			SpcfParamValidator.CheckIsNotNull(stream, "stream");
			this.stream = stream;
		}

		/*-----------------------------------------------------------------------*/
		/// <summary>
		/// Gets a value indicating whether the current stream supports reading.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if this instance can read; otherwise, <c>false</c>.
		/// </returns>
		public override bool CanRead() { return stream.CanRead; }

		/*-----------------------------------------------------------------------*/
		/// <summary>
		/// Gets a value indicating whether the current stream supports writing.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if this instance can write; otherwise, <c>false</c>.
		/// </returns>
		public override bool CanWrite() { return stream.CanWrite; }

		/*-----------------------------------------------------------------------*/
		/// <summary>
		/// Gets a value indicating whether the current stream is seekable.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if this instance can seek; otherwise, <c>false</c>.
		/// </returns>
		public override bool CanSeek() { return stream.CanSeek; }

		/*-----------------------------------------------------------------------*/
		/// <summary>
		/// Closes the stream and frees any resources (such as sockets and file
		/// handles) in use. If any data has been written, it will first be flushed.
		/// </summary>
		public override void Close() { stream.Close(); }

		/*-----------------------------------------------------------------------*/
		/// <summary>
		/// Clears all buffers for this stream and causes any buffered data to
		/// be written.
		/// </summary>
		/// <exception cref="SpcfIOException">
		/// An I/O error such as stream disconnection, disk full, etc have occurred.
		/// </exception>
		public override void Flush()
		{
			try
			{
				stream.Flush();
			}
			catch (IOException ex)
			{
				throw new SpcfIOException(ex);
			}
		}

		/*-----------------------------------------------------------------------*/
		/// <summary>
		/// Peek at next byte.
		/// </summary>
		/// <returns>The next byte.</returns>
		/// <exception cref="SpcfIOException">
		/// An I/O error such as stream disconnection, disk full, etc have occurred.
		/// </exception>
		/// <exception cref="SpcfInvalidOperationException">
		/// Stream is not seekable or not readable.
		/// </exception>
		public override byte PeekByte()
		{
			// Peek needs seeking to step back after reading, so both abilities are checked before
			// anything is read.
			if (!(stream.CanSeek && stream.CanRead))
				throw new SpcfInvalidOperationException();

			try
			{
				// ReadByte throws at end of stream, so peeking past the last byte raises
				// SpcfIOException and leaves the position unmoved.
				byte result = ReadByte();
				// Stepping back one byte restores the position, so the next read returns the same
				// byte again.
				stream.Seek(-1, System.IO.SeekOrigin.Current);
				return result;
			}
			catch (IOException ex)
			{
				throw new SpcfIOException(ex);
			}
			catch (NotSupportedException ex)
			{
				throw new SpcfInvalidOperationException(ex);
			}
			catch (ObjectDisposedException ex)
			{
				throw new SpcfIOException(ex);
			}
		}

		/*-----------------------------------------------------------------------*/
		/// <summary>
		/// Reads a block of bytes from the stream and writes the data to a given
		/// <paramref name="buffer"/>.
		/// </summary>
		/// <param name="buffer">
		/// An byte array. When this method returns, the <paramref name="buffer"/>
		/// contains the specified byte array with the <paramref name="offset"/>
		/// elements replaced by the bytes read from the current source.
		/// </param>
		/// <param name="offset">
		/// The 0-based byte offset in array at which to begin reading into the file.
		/// </param>
		/// <param name="count">
		/// The maximum number of bytes to read.
		/// </param>
		/// <returns>
		/// The number of bytes read.
		/// </returns>
		/// <exception cref="SpcfIOException">
		/// An I/O error such as stream disconnection, disk full, etc have occurred or
		/// stream is closed.
		/// </exception>
		/// <exception cref="SpcfInvalidOperationException">
		/// Stream is not seekable or not readable.
		/// </exception>
		/// <exception cref="SpcfArrayIndexOutOfBoundsException">
		/// The sum of <paramref name="offset"/> and <paramref name="count"/> is
		/// larger than the buffer length.
		/// </exception>
		/// <exception cref="SpcfIllegalArgumentException">
		/// One or more of the parameters is invalid.
		/// </exception>
		public override int Read(byte[] buffer, int offset, int count)
		{
			// The capability check comes before parameter validation, so a read on a non-readable
			// stream reports the operation as invalid even when the arguments are also bad.
			if (!stream.CanRead)
				throw new SpcfInvalidOperationException();

			// Arguments are checked before the call, so the Argument* catches below only see
			// faults raised inside the stream itself.
			SpcfParamValidator.CheckArrayParams(buffer, offset, count);
			try
			{
				return stream.Read(buffer, offset, count);
			}
			catch (System.ArgumentNullException ex)
			{
				throw new SpcfIOException(ex);
			}
			catch (System.ArgumentOutOfRangeException ex)
			{
				throw new SpcfIOException(ex);
			}
			catch (System.ArgumentException ex)
			{
				throw new SpcfIOException(ex);
			}
			catch (System.IO.IOException ex)
			{
				throw new SpcfIOException(ex);
			}
			catch (System.ObjectDisposedException ex)
			{
				throw new SpcfIOException(ex);
			}
			catch (System.NotSupportedException ex)
			{
				throw new SpcfInvalidOperationException(ex);
			}
		}

		/*-----------------------------------------------------------------------*/
		/// <summary>
		/// Reads a byte from the stream.
		/// </summary>
		/// <returns>The byte read.</returns>
		/// <exception cref="SpcfIOException">
		/// An I/O error such as stream disconnection, disk full, e.t.c have occurred.
		/// </exception>
		/// <exception cref="SpcfInvalidOperationException">
		/// Stream is not seekable or not readable.
		/// </exception>
		public override byte ReadByte()
		{
			if (!stream.CanRead)
				throw new SpcfInvalidOperationException();

			try
			{
				int result = stream.ReadByte();

				// A return of -1 means end of stream. It is raised as SpcfIOException instead of
				// being returned, so callers always get a real byte value.
				if (result == -1)
					throw new SpcfIOException();

				return (byte)result;
			}
			catch (System.IO.IOException ex)
			{
				throw new SpcfIOException(ex);
			}
			catch (System.NotSupportedException ex)
			{
				throw new SpcfInvalidOperationException(ex);
			}
			catch (System.ObjectDisposedException ex)
			{
				throw new SpcfIOException(ex);
			}
		}

		/*-----------------------------------------------------------------------*/
		/// <summary>
		/// Reposition the current stream position to a given value.
		/// </summary>
		/// <param name="position">
		/// The position to seek.
		/// </param>
		/// <param name="origin">
		/// A value indicating how to interpret the <paramref name="position"/>.
		/// </param>
		/// <returns>
		/// The resulting position within the stream.
		/// </returns>
		/// <exception cref="SpcfIOException">
		/// An I/O error such as stream disconnection, disk full, etc have occurred.
		/// </exception>
		/// <exception cref="SpcfInvalidOperationException">
		/// The stream is not seekable.
		/// </exception>
		public override long Seek(long position, SpcfSeekOriginEnum origin)
		{
			if (!stream.CanSeek)
				throw new SpcfInvalidOperationException();

			System.IO.SeekOrigin seekOrigin;

			switch (origin)
			{
				case SpcfSeekOriginEnum.FromBeginning:
					seekOrigin = System.IO.SeekOrigin.Begin;
					break;
				case SpcfSeekOriginEnum.FromEnd:
					seekOrigin = System.IO.SeekOrigin.End;
					break;
				// Any origin other than FromBeginning or FromEnd, including an unknown value,
				// seeks from the current position.
				default:
					seekOrigin = System.IO.SeekOrigin.Current;
					break;
			}

			try
			{
				return stream.Seek(position, seekOrigin);
			}
			catch (System.IO.IOException ex)
			{
				throw new SpcfIOException(ex);
			}
			catch (System.ObjectDisposedException ex)
			{
				throw new SpcfIOException(ex);
			}
			catch (System.NotSupportedException ex)
			{
				throw new SpcfInvalidOperationException(ex);
			}
		}

		/*-----------------------------------------------------------------------*/
		/// <summary>
		/// Writes a byte to a stream from a given <paramref name="b"/>.
		/// </summary>
		/// <param name="b">
		/// A byte to write to the stream.
		/// </param>
		/// <exception cref="SpcfIOException">
		/// An I/O error such as stream disconnection, disk full, etc have occurred.
		/// </exception>
		/// <exception cref="SpcfInvalidOperationException">
		/// The stream is not writable.
		/// </exception>
		public override void Write(byte b)
		{
			if (!stream.CanWrite)
				throw new SpcfInvalidOperationException();

			try
			{
				stream.WriteByte(b);
			}
			catch (System.IO.IOException ex)
			{
				throw new SpcfIOException(ex);
			}
			catch (System.NotSupportedException ex)
			{
				throw new SpcfInvalidOperationException(ex);
			}
			catch (System.ObjectDisposedException ex)
			{
				throw new SpcfIOException(ex);
			}
		}

		/*-----------------------------------------------------------------------*/
		/// <summary>
		/// Writes a block of bytes to a stream from a given
		/// <paramref name="buffer"/>.
		/// </summary>
		/// <param name="buffer">
		/// An array to read bytes from. When this method returns, <paramref name="offset"/>
		/// elements will be written to this stream.
		/// </param>
		/// <param name="offset">
		/// The starting index within the <paramref name="buffer"/> to write.
		/// </param>
		/// <param name="count">
		/// The number of bytes to write to the stream.
		/// </param>
		/// <exception cref="SpcfIOException">
		/// An I/O error such as stream disconnection, disk full, etc have occurred.
		/// </exception>
		/// <exception cref="SpcfInvalidOperationException">
		/// The stream is not writable.
		/// </exception>
		/// <exception cref="SpcfIllegalArgumentException">
		/// One or more of the parameters is invalid.
		/// </exception>
		public override void Write(byte[] buffer, int offset, int count)
		{
			if (!stream.CanWrite)
				throw new SpcfInvalidOperationException();

			// As in Read, validation runs after the CanWrite check, so a non-writable stream is
			// reported first.
			SpcfParamValidator.CheckArrayParams(buffer, offset, count);

			try
			{
				stream.Write(buffer, offset, count);
			}
			catch (System.ArgumentNullException ex)
			{
				throw new SpcfIOException(ex);
			}
			catch (System.ArgumentOutOfRangeException ex)
			{
				throw new SpcfIOException(ex);
			}
			catch (System.ArgumentException ex)
			{
				throw new SpcfIOException(ex);
			}
			catch (System.IO.IOException ex)
			{
				throw new SpcfIOException(ex);
			}
			catch (System.NotSupportedException ex)
			{
				throw new SpcfInvalidOperationException(ex);
			}
			catch (System.ObjectDisposedException ex)
			{
				throw new SpcfIOException(ex);
			}
		}

		/*-----------------------------------------------------------------------*/
		/// <summary>
		/// Gets the length in bytes of the stream.
		/// </summary>
		/// <value>A Long value representing the length of the stream in bytes.</value>
		/// <exception cref="SpcfInvalidOperationException">
		/// The stream is not seekable.
		/// </exception>
		/// <exception cref="SpcfIOException">
		/// The stream is closed.
		/// </exception>
		public override long Length
		{
			get
			{
				try
				{
					// No CanSeek pre-check is made here; streams that cannot report a length throw
					// NotSupportedException, which becomes SpcfInvalidOperationException.
					return stream.Length;
				}
				catch (System.NotSupportedException ex)
				{
					throw new SpcfInvalidOperationException(ex);
				}
				catch (System.ObjectDisposedException ex)
				{
					throw new SpcfIOException(ex);
				}
			}

		}

		/*-----------------------------------------------------------------------*/
		/// <summary>
		/// Gets the position in the current stream.
		/// </summary>
		/// <value>
		/// A Long value representing position in the stream.
		/// </value>
		/// <exception cref="SpcfIOException">
		/// An I/O error such as stream disconnection, disk full, etc have occurred
		/// or stream is closed.
		/// </exception>
		/// <exception cref="SpcfInvalidOperationException">
		/// The stream is not seekable.
		/// </exception>
		public override long Position
		{
			get
			{
				try
				{
					return stream.Position;
				}
				catch (IOException ex)
				{
					throw new SpcfIOException(ex);
				}
				catch (NotSupportedException ex)
				{
					throw new SpcfInvalidOperationException(ex);
				}
				catch (ObjectDisposedException ex)
				{
					throw new SpcfIOException(ex);
				}
			}
		}
	}
}
