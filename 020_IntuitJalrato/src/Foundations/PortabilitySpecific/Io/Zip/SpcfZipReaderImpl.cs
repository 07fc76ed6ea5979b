using System;
using System.IO;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Io;
using Intuit.Jalrato.Foundations.Portability.Io.Zip;
using Intuit.Jalrato.Foundations.Portability.Collections;
using Intuit.Jalrato.Foundations.Portability.Util;
using Intuit.Jalrato.Foundations.PortabilitySpecific.Collections;
using Intuit.Jalrato.Foundations.PortabilitySpecific.Util;
using ICSharpCode.SharpZipLib.Zip;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Io.Zip {
    /// <summary>
    /// The zip input stream
    /// </summary>

    internal class SpcfZipReaderImpl : SpcfZipReader {

        /// <summary>
        /// Reads entries sequentially from the wrapped Spcf stream; there is no random access to
        /// entries.
        /// </summary>
        private ZipInputStream mPlatformSpecific;
        /// <summary>
        /// Set only after Close; Read, Skip, CloseEntry, Available and NextEntry check it.
        /// </summary>
        private bool mClosed = false;        
    
        /// <summary>
        /// Constructs a new ZIP input stream, using Intuit Spc Files.
        /// </summary>
        /// 
        /// <param name="zipIn"> The input stream to be use for reading the zip entries,
        /// usually a file input stream.</param>
        ///
        /// <exception cref="SpcfIOException"> If an IO Error is present when creating the Zip Input flow.</exception> 
        
        public SpcfZipReaderImpl( SpcfStream zipIn ) {

            SpcfParamValidator.CheckIsNotNull( zipIn, "zipFile" );
            // The Spcf stream is adapted to a System.IO.Stream so the library can read it.
            mPlatformSpecific = new ZipInputStream(new SpcfNativeStream(zipIn));
        }

        private void EnsureOpen() {
            bool b = !mClosed;
            if ( !b ) {
                throw new SpcfIOException("Stream closed");
            }
        }        

        /// <summary>
        /// Closes the current ZIP entry and positions the stream for reading
        /// the next entry.
        /// </summary>
        ///
        /// <exception cref="SpcfIllegalStateException"> If a zip operation is not correct.</exception>
        /// <exception cref="SpcfIOException"> If an IO error as occured</exception> 

        public override void CloseEntry() {
            EnsureOpen();
            try {
                mPlatformSpecific.CloseEntry();
            } catch( ZipException e) {
                throw new SpcfZipException(e);
            } catch( System.InvalidOperationException e ) {
                throw new SpcfIOException( e );
            }
        }

        /// <summary>
        /// Returns the number of bytes that can be read from the current
        /// ZIP entry at the point the stream is positioned.
        /// </summary>
        ///
        /// <exception cref="SpcfIllegalStateException"> If a zip operation is not correct.</exception>
        /// <exception cref="SpcfIOException"> If an IO error as occured</exception> 

        public override int Available() {
            EnsureOpen();
            return mPlatformSpecific.Available;
        }
        
        /// <summary>
        /// Reads from the stream.
        /// </summary>
        /// 
        /// <param name="destination"> The buffer to hold the bytes from the file</param>
        /// <param name="index"> The start of the buffer</param>
        /// <param name="count"> The count of bytes to read</param>
        /// <returns> -1 if end of stream. An int&gt;0 with the nr of bytes read.</returns>
        ///
        /// <exception cref="SpcfIllegalStateException"> If a zip operation is not correct.</exception>
        /// <exception cref="SpcfIOException"> If an IO error as occured</exception> 

        public override int Read(byte[] destination, int index, int count) {
            // get the entry out
            EnsureOpen();
            SpcfParamValidator.CheckArrayParams(destination, index, count);
            // Zero-length reads return 0 at once, so 0 never means end of data.
            bool b = ( count == 0 );
            if ( b ) {
                return 0;
            }
            try {
                int result = mPlatformSpecific.Read(destination, index, count);
                // A 0 from the library becomes -1, the end-of-entry signal callers test for.
                return (result > 0 ? result : -1);
            } catch( ZipException e ) {
                throw new SpcfZipException(e);
            } catch( System.InvalidOperationException e ) {
                throw new SpcfIOException( e );
            }
        }

        /// <summary>
        /// Skips over and discards n bytes of data from this input stream.
        /// </summary>
        ///
        /// <returns>The actual number of byte skept.</returns>
        ///
        /// <param name="n">The number of bytes to be skept.</param>
        ///
        /// <exception cref="SpcfIllegalArgumentException"> The skept value does not allow a positive operation.</exception>
        /// <exception cref="SpcfIllegalStateException"> If a zip operation is not correct.</exception>
        /// <exception cref="SpcfIOException"> If an IO error as occured</exception> 

        public override long Skip(long n) {
            // Zero and negative lengths are refused before the open check, so they throw
            // SpcfIllegalArgumentException even on a closed stream.
            bool b = (n > 0);
            if ( !b ) {
                throw new SpcfIllegalArgumentException( "invalid skip length" );
            }
            EnsureOpen();
            try {
                return mPlatformSpecific.Skip(n);
            } catch( ZipException e ) {
                throw new SpcfZipException(e);
            } catch( System.ArgumentOutOfRangeException e ) {
                // A range error from the library is also reported as SpcfIllegalArgumentException.
                throw new SpcfIllegalArgumentException( e );
            }
        }
        
        /// <summary>
        /// Closes the ZIP input stream.
        /// </summary>
        ///
        /// <exception cref="SpcfIOException"> If an IO error as occured</exception> 

        public override void Close() {
            // There is no open check, and the flag is set only after both calls succeed.
            mPlatformSpecific.Close();
            mPlatformSpecific.Dispose();
            mClosed = true;
        }
        
        /// <summary>
        /// Moves to the next entry.
        /// </summary>
        ///
        /// <exception cref="SpcfIllegalStateException"> If a zip operation is not correct.</exception>
        /// <exception cref="SpcfIOException"> If an IO error as occured</exception> 

        public override SpcfZipEntry NextEntry {
            get {

                EnsureOpen();
                try {
                    //
                    // convert ZipEntry to SpcfZipEntry
                    //
                    SpcfZipEntry result = null;
                    // Null means there are no more entries, and null is returned as is.
                    ZipEntry entry = mPlatformSpecific.GetNextEntry();
                    bool b = ( entry != null );
                    if ( b ) {
                        // Stored entries are wrapped as they come. Other entries are rebuilt from
                        // name, comment, method and time, so no other fields are carried over.
                        b = ( entry.CompressionMethod != CompressionMethod.Stored );
                        if ( b ) {
                            result = new SpcfZipEntryImpl(entry.Name);
                            result.Comment = entry.Comment;
                            b = ( entry.CompressionMethod == CompressionMethod.Stored );
                            if ( b ) {
                                result.CompressionMethod = SpcfCompressionMethod.Stored;
                            } else {
                                b = ( entry.CompressionMethod == CompressionMethod.Deflated );
                                if ( b ) {
                                    result.CompressionMethod = SpcfCompressionMethod.Deflated;
                                }
                            }
                            // A DOS time of 0 leaves Time unset on the new entry.
                            b = ( entry.DosTime != 0 );
                            if ( b ) {
                                result.Time = new SpcfCalendarImpl(entry.DateTime);
                            }
                        } else {
                            result = new SpcfZipEntryImpl( entry );
                        }
                    }                   
                    return result;
                } catch( ZipException e ) {
                    throw new SpcfZipException(e);
                } catch( System.InvalidOperationException e ) {
                    throw new SpcfIOException(e);
                }
            }
        }

        /// <summary>
        /// Returns the underlying zip stream.
        /// </summary>

        public virtual System.IO.Stream ToInputStream() {
            // Reading this stream directly bypasses the closed flag and the exception translation.
            return mPlatformSpecific;
        }

        //
        // Mandatory method implementation
        //

        public override Intuit.Jalrato.Foundations.Portability.Io.SpcfByteOrderEnum ByteOrder {
            get {
                // Delegates to the base class; this class adds no byte-order handling.
                return base.ByteOrder;
            }
            set {
                base.ByteOrder = value;
            }
        }

        public override bool CanRead() {
            return true;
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
                result = mPlatformSpecific.ReadByte();
            } catch ( System.IO.IOException e ) {
                throw new SpcfIOException( e );
            }
            bool b = ( result == -1 );
            // As in the entry reader, end of data throws SpcfEofException because a byte cannot
            // hold -1.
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
