using System;
using System.IO;
using System.Collections;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Io;
using Intuit.Jalrato.Foundations.Portability.Io.Zip;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Zip.Compression;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Io.Zip {
    /// <summary>
    /// The zip output stream
    /// </summary>
    internal class SpcfZipWriterImpl : SpcfZipWriter {

        /// <summary>
        /// Receives entries in the order PutNextEntry is called; every write goes to the current
        /// entry.
        /// </summary>
        private ZipOutputStream mPlatformSpecific;
        private bool mClosed = false;

        /// <summary>
        /// Applied only when PutNextEntry sees an entry whose method is Unknown.
        /// </summary>
        private SpcfCompressionMethod mDefCompressionMethod = SpcfCompressionMethod.Deflated;
        /// <summary>
        /// Holds every name put on this stream and is never cleared, so a name can be used only
        /// once for the stream's whole life.
        /// </summary>
        private Hashtable mNames = new Hashtable();

        /// <summary>
        /// Constructs a new ZIP output stream, using Intuit Spc Files.
        /// </summary>
        /// 
        /// <param name="zipOut"> The output stream to be used for writing the zip entries,
        /// usually a file output stream.</param>

        public SpcfZipWriterImpl( SpcfStream zipOut ) {
            SpcfParamValidator.CheckIsNotNull( zipOut, "zipOut" );
            mPlatformSpecific = new ZipOutputStream(new SpcfNativeStream(zipOut));
        }

        private void EnsureOpen() {
            bool b = !mClosed;
            if ( !b ) {
                throw new SpcfIOException("Stream closed");
            }
        }        

        /// <summary>
        /// Puts the next entry to the zip file.
        /// </summary>
        ///
        /// <param name="zipEntry"> The zip entry to copy.</param>
        ///
        /// <exception cref="SpcfIllegalStateException"> If a zip operation is not correct.</exception>
        /// <exception cref="SpcfIOException"> If an IO error as occured</exception> 
        
        public override void PutNextEntry(SpcfZipEntry zipEntry) {

            SpcfParamValidator.CheckIsNotNull( zipEntry, "zipEntry" );
            EnsureOpen();
            // Duplicate names throw before anything reaches the library.
            bool b = mNames.Contains(zipEntry.Name);
            if ( b ) {
                throw new SpcfZipException("duplicate entry: " + zipEntry.Name);
            }
            // The name is recorded before the library accepts the entry, so it stays taken even if
            // the put below fails.
            mNames.Add(zipEntry.Name, zipEntry);
    
            try {
                b = ( zipEntry.CompressionMethod == SpcfCompressionMethod.Unknown );
                if ( b ) {
                    // This changes the caller's entry object, not just what is written.
                    zipEntry.CompressionMethod = mDefCompressionMethod;
                }
                // The entry must be a SpcfZipEntryImpl; any other SpcfZipEntry fails the cast, and
                // that cast error is not translated.
                ZipEntry entry = ((SpcfZipEntryImpl) zipEntry).ToSpecific();    
                ZipEntry copy = entry;
                // Stored entries are passed on unchanged, with all their fields.
                b = ( zipEntry.CompressionMethod == SpcfCompressionMethod.Stored );
                if ( !b ) {		
                    // A fresh entry carries only name, comment, extra data and time, so sizes and
                    // checksum set on the caller's entry are not passed on.
                    copy = new ZipEntry(entry.Name);
                    copy.Comment = entry.Comment;
                    copy.ExtraData = entry.ExtraData;
                    copy.DateTime = entry.DateTime;
                    // The method is copied only for Deflated or Stored; otherwise the new entry
                    // keeps the library's default.
                    b = ( entry.CompressionMethod == CompressionMethod.Deflated || entry.CompressionMethod == CompressionMethod.Stored );
                    if ( b ) {
                        copy.CompressionMethod = entry.CompressionMethod;
                    }
                }
                mPlatformSpecific.PutNextEntry(copy);
            } catch( System.IO.IOException e ) {
                throw new SpcfIOException(e);
            } catch( ZipException e ) {
                throw new SpcfZipException(e);
            } catch( System.InvalidOperationException e ) {
                throw new SpcfIOException( e );
            }
        }
    
        /// <summary>
        /// Closes the current entry.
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
        /// Writes bytes.
        /// </summary>
        ///
        /// <param name="buffer"> The buffer of bytes.</param>
        /// <param name="off"> The offset for the buffer.</param>
        /// <param name="len"> The nr of bytes to be written.</param>
        ///
        /// <exception cref="SpcfIllegalStateException"> If a zip operation is not correct.</exception>
        /// <exception cref="SpcfIOException"> If an IO error as occured</exception> 
    
        public override void Write(byte[] buffer, int off, int len) {
            SpcfParamValidator.CheckIsNotNull( buffer, "buffer" );
            EnsureOpen();
            // Written as off <= Length - len so the sum cannot overflow. With off 10 and len
            // int.MaxValue, off + len would wrap negative and pass.
            bool b = ((off >= 0 && len >= 0 && off <= buffer.Length - len));
            if ( !b ) {
                throw new SpcfIndexOutOfBoundsException();
            } else if (len == 0) {
                // An empty write still validates its bounds but never reaches the library.
                return;
            }
            try {
                mPlatformSpecific.Write(buffer, off, len);
            } catch( ZipException e) {
                throw new SpcfZipException(e);
            } catch( System.InvalidOperationException e ) {
                throw new SpcfIOException( e );
            }
        }
        
        /// <summary>
        /// Finishes the zip file.  
        /// </summary>
        ///
        /// <exception cref="SpcfIllegalStateException"> If a zip operation is not correct.</exception>
        /// <exception cref="SpcfIOException"> If an IO error as occured</exception> 
    
        public override void Finish() {
            EnsureOpen();
            try {
                // Only zip exceptions are translated here; I/O and state errors from the library
                // pass through unchanged.
                mPlatformSpecific.Finish();
            } catch( ZipException e) {
                throw new SpcfZipException(e);
            }
        }
    
        /// <summary>
        /// Closes the zip file before writing to the Platform output stream.
        /// </summary>
        ///
        /// <exception cref="SpcfIOException"> If an IO error as occured</exception> 

        public override void Close() {
            ArrayList entries = new ArrayList(mNames.Keys);
            // An archive with no entries is refused before closing. The flag stays false, so an
            // entry can be added and Close called again.
            bool b = ( entries == null || entries.Count != 0 );
            if ( !b ) {
                throw new SpcfIOException("ZIP file must have at least one entry");
            }
            try {
                mPlatformSpecific.Close();
                mPlatformSpecific.Dispose();
            } catch( ZipException e) {
                throw new SpcfZipException(e);
            } catch( System.IO.IOException e ) {
                throw new SpcfIOException(e);
            } catch (System.ObjectDisposedException e) {
                throw new SpcfIOException( e );
            }
            // Reached only when both Close and Dispose succeed.
            mClosed = true;
        }
        
        /// <summary>
        /// Sets the comment.
        /// </summary>
        ///
        /// <param name="comment"> The comment for the zip file.</param>
        ///
        /// <exception cref="SpcfIllegalArgumentException"> The comment value does not allow a positive operation.</exception>

        public override String Comment {
            set {
                try {
                    // A null comment is ignored and leaves any earlier comment in place.
                    bool b = ( value != null );
                    if ( b ) {
                        mPlatformSpecific.SetComment(value);
                    }
                } catch( System.ArgumentOutOfRangeException e ) {
                    throw new SpcfIllegalArgumentException(e);
                }
            }
        }

        /// <summary>
        /// Sets the default compression method for entries.
        /// </summary>
        ///
        /// <param name="defCompressionMethod"> The default compression method to be used for zipping: 
        /// SpcfCompressionMethod.DEFLATED or SpcfCompressionMethod.STORED.</param>
        ///
        /// <exception cref="SpcfIllegalStateException"> If a zip operation is not correct.</exception>
        /// <exception cref="SpcfIllegalArgumentException"> The comment value does not allow a positive operation.</exception>

        public override SpcfCompressionMethod DefaultCompressionMethod {
            // Sets default compression method for subsequent entries. 
            // This can be overridden by the setMethod method in SpcfZipEntry. 
            // The default value is SpcfCompressionMethod.DEFLATED. 
            set {
                // Only Stored and Deflated are accepted. The choice applies to entries put after
                // this point.
                bool b = ( ((value == SpcfCompressionMethod.Stored) || (value == SpcfCompressionMethod.Deflated)) );
                if ( b ) {
                    this.mDefCompressionMethod = value;
                } else {
                    throw new SpcfIllegalArgumentException("invalid compression method");
                }
            }
        }

        /// <summary>
        /// Sets the default compression level for subsequent entries. 
        /// </summary>
        ///
        /// <param name="defCompressionLevel"> The compression level: 
        /// SpcfCompressionLevel.NO_COMPRESSION, SpcfCompressionLevel.OPTIMAL_COMPRESSION or SpcfCompressionLevel.DEFAULT_COMPRESSION.</param>
        ///
        /// <exception cref="SpcfIllegalStateException"> If a zip operation is not correct.</exception>
        /// <exception cref="SpcfIllegalArgumentException"> The comment value does not allow a positive operation.</exception>

        public override int DefaultCompressionLevel {
            set {
                try {
                    // -1 selects the library default level; any other value goes straight to the
                    // library, whose range errors become SpcfIllegalArgumentException.
                    bool b = ( value == -1 );
                    if ( b ) {
                        mPlatformSpecific.SetLevel(Deflater.DEFAULT_COMPRESSION);
                    } else {
                        mPlatformSpecific.SetLevel(value);
                    }
                } catch( System.ArgumentOutOfRangeException e ) {
                    throw new SpcfIllegalArgumentException(e);
                }
            }
        }

        /// <summary>
        /// Returns the underlying zip stream.
        /// </summary>

        public virtual System.IO.Stream ToOutputStream() {
            // Writing to this stream directly bypasses the closed flag, the duplicate-name check
            // and the exception translation.
            return mPlatformSpecific;
        }

        //
        // Mandatory method implementation
        //

        public override void Flush() {
            try {
                mPlatformSpecific.Flush();
            } catch( System.IO.IOException e ) {
                throw new SpcfIOException(e);
            }
        }

        public override bool CanRead() {
            return false;
        }

        public override bool CanSeek() {
            return false;
        }
    
        public override bool CanWrite() {
            return true;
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
            
        public override int Read(byte[] buffer, int offset, int count) {
            throw new SpcfInvalidOperationException("The method or operation is not implemented.");
        }
            
        public override byte ReadByte() {
            throw new SpcfInvalidOperationException("The method or operation is not implemented.");
        }
            
        public override long Seek(long position, SpcfSeekOriginEnum origin) {
            throw new SpcfInvalidOperationException("The method or operation is not implemented.");
        }
            
        public override void Write(byte b) {
            // There is no open check here, unlike Write with an array.
            try {
                mPlatformSpecific.WriteByte(b);
            } catch( ZipException e) {
                throw new SpcfZipException(e);
            } catch( System.InvalidOperationException e ) {
                throw new SpcfIOException( e );
            } catch( System.IO.IOException e ) {
                throw new SpcfIOException( e );
            }
        }

        public ZipOutputStream ToSpecific() {
            return mPlatformSpecific;
        }
    }
}
