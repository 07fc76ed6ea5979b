using System;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Io;
using System.IO;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Io.Zip {
    
    /// <summary>
    /// This is a spc entry input stream
    /// </summary>

    internal class SpcfZipEntryReader : SpcfStream {
        
        //
        // The stream that reads a specific zip entry
        //
    
        private Stream mStream;
        /// <summary>
        /// Set only after the wrapped stream closes without error; Read checks it, ReadByte does
        /// not.
        /// </summary>
        private bool mClosed = false;
        
        internal SpcfZipEntryReader( Stream stream ) {
            this.mStream = stream;
        }
        
        /// <summary>Reads a byte array from the wrapped stream.</summary>
        /// <param name="buf">
        /// Buffer into which data is read
        /// </param>
        /// <param name="offset">
        /// Starting offset in the buffer
        /// </param>
        /// <param name="length">
        /// Maximum number of bytes to read
        /// </param>
        /// <returns> 
        /// 0 when no bytes were read due to a null length
        /// i > 0 the number of bytes read
        /// -1 when the end of the stream is reached
        /// </returns>

        public override int Read(byte[] buf, int offset, int length) {
            EnsureOpen();
            SpcfParamValidator.CheckArrayParams(buf, offset, length);
            // Answering zero here without touching the stream keeps a real 0 from being confused
            // with end of stream.
            bool b = ( length == 0 );
            if( b ) {
                // Reading zero length returns zero without reading
                return  0;
            }
            try {
                int result = mStream.Read(buf, offset, length);
                // The wrapped stream's 0 at end of data becomes -1, so callers test for -1 rather
                // than 0.
                return (result > 0 ? result : -1);
            } catch ( System.IO.IOException e ) {
                throw new SpcfIOException(e);
            } catch ( System.ObjectDisposedException e ) {
                throw new SpcfIOException(e);
            } catch ( System.ArgumentOutOfRangeException e ) {
                throw new SpcfIndexOutOfBoundsException(e);
            } catch ( System.ArgumentException e ) {
                throw new SpcfIndexOutOfBoundsException(e);
            }
        }

        /// <summary>Closes this instance.</summary>

        /// <exception cref="SpcfIOException">
        /// When an I/O error occurs.
        /// </exception>

        public override void Close() {
            try {
                mStream.Close();
                mStream.Dispose();
                // If Close or Dispose throws, the flag stays false and Read still treats the
                // stream as open.
                mClosed = true;
            } catch ( System.IO.IOException e ) {
                throw new SpcfIOException(e);
            }
        }

        private void EnsureOpen() {
            bool b = !mClosed;
            if ( !b ) {
                throw new SpcfIOException("Stream closed");
            }
        }        

        //
        // Mandatory method implementation
        //

        public override bool CanRead() {
            return !mClosed;
        }

        public override bool CanSeek() {
            return false;
        }
    
        public override bool CanWrite() {
            return false;
        }

        public override void Flush() {
            // nothing todo here
        }
            
        public override long Length {
            get {
                long result = 0;
                // not implemented
                return result;
            }
        }

        public override long Position {
            get {
                long result = 0;
                // not implemented
                return result;
            }
        }
            
        /// <summary>
        /// Reads the next character from this
        /// input stream without consuming the
        /// character (optional operation). 
        /// </summary>
        /// <exception cref="SpcfIOException">
        /// When an I/O error occurs.
        /// </exception>

        public override byte PeekByte() {
            throw new SpcfInvalidOperationException("The method or operation is not implemented.");
        }
            
        public override byte ReadByte() {
            int result = 0;
            try {
                result = mStream.ReadByte();
            } catch ( NotSupportedException e ) {
                throw new SpcfInvalidOperationException( e );
            } catch ( System.ObjectDisposedException e ) {
                throw new SpcfIOException( e );
            } catch ( System.IO.IOException e ) {
                throw new SpcfIOException( e );
            }
            // A byte cannot carry -1, so end of stream is reported as SpcfEofException.
            bool b = ( result == -1 );
            if ( b ) {
                throw new SpcfEofException();
            }
            return (byte)result;
        }
            
        public override long Seek(long position, SpcfSeekOriginEnum origin) {
            throw new SpcfInvalidOperationException("The method or operation is not implemented.");
        }
            
        public override void Write(byte b) {
            throw new SpcfInvalidOperationException("The method or operation is not implemented.");
        }

        public override void Write(byte[] buffer, int offset, int count) {
            throw new SpcfInvalidOperationException("The method or operation is not implemented.");
        }
    }
}
