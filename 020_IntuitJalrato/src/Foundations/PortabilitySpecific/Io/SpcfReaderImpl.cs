using System;
using System.IO;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Io;
using Intuit.Jalrato.Foundations.Portability.Text;
using Intuit.Jalrato.Foundations.PortabilitySpecific.Text;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Io
{
    /// <summary>
    /// Implementation of the Reader interface.
    /// This class adapts the .NET StreamReader class with SpcfFile.  
    /// The adapter will work with a file or a network stream.
    /// </summary>
    internal class SpcfReaderImpl : SpcfReader, IDisposable
    {
        /// <summary>
        /// Null after Close or after a failed open. Every read method checks it first and throws
        /// SpcfIOException when it is null.
        /// </summary>
        protected StreamReader mStreamReader = null;
        protected SpcfEncoding mEncoding = null; // Encoding that user SHOULD be using to read this based on BOM or constructor params
        
        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="file">
        /// The File to read.
        /// </param>
        /// <param name="encoding">
        /// The encoding to use while reading.
        /// </param>
        /// <param name="fileLock">
        /// The File Lock status.
        /// </param>
        /// <exception cref="SpcfFileNotFoundException">
        /// Thrown if the path is null or blank or specified file is not found.
        /// </exception>
        /// <exception cref="SpcfFileLockException">
        /// When an exclusive lock is requested or the file is locked by another process.
        /// </exception>
        /// <exception cref="SpcfNullPointerException">
        /// When the path is null.
        /// </exception>
        /// <exception cref="SpcfIOException">
        /// When an IO error occurs.
        /// </exception>
        public SpcfReaderImpl(SpcfFileImpl file, SpcfEncoding encoding, SpcfFileLockEnum fileLock)
        {
            SpcfParamValidator.CheckIsNotNull(file, "File");
            SpcfParamValidator.CheckIsNotNull(encoding, "Encoding");
            
            // A directory path is reported as file-not-found before any FileStream is built, so
            // callers get one exception type for both cases.
            if (string.IsNullOrEmpty(file.Path) || SpcfFileSystemEntry.IsDirectory(file.Path))
            {
                throw new SpcfFileNotFoundException("File path cannot be null or blank.");
            }

            FileShare fs;
            // Shared maps to FileShare.Read, so other processes may read but not write while this
            // reader is open. Any value other than Shared and Exclusive lets others both read and
            // write.
            if (fileLock == SpcfFileLockEnum.Shared)
            {
                fs = FileShare.Read;
            }
            else if (fileLock == SpcfFileLockEnum.Exclusive)
            {
                // Exclusive is refused for readers before anything is opened, so nothing needs
                // closing on this path.
                throw new SpcfFileLockException("Cannot request exclusive locking when opening a file for reading."); 
            }
            else
            {
                fs = FileShare.ReadWrite;
            }

            mEncoding = encoding;

            // opened stays false on every exception path, so the finally block closes whatever
            // reader was built. On success the reader is left open for the caller.
            bool opened = false;
            // The catch order matters. FileNotFound, DirectoryNotFound and PathTooLong derive from
            // IOException, and ArgumentNull and ArgumentOutOfRange derive from ArgumentException,
            // so each must be caught before its base type.
            try
            {
                FileStream fileStream = new FileStream(file.Path, FileMode.Open, FileAccess.Read, fs);
                mStreamReader = new StreamReader(
                    fileStream,
                    SpcfEncodingUtility.GetEncoding(encoding.Encoding)
                );
                opened = true;
            }
            catch (DirectoryNotFoundException dirNotFound)
            {
                throw new SpcfFileNotFoundException(dirNotFound);
            }
            catch (FileNotFoundException fileNotFound)
            {
                throw new SpcfFileNotFoundException(fileNotFound);
            }
            catch (NotSupportedException all)
            {
                throw new SpcfIOException(all);
            }
            catch (ArgumentNullException ex)
            {
                throw new SpcfArgumentNullException(ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new SpcfSecurityException(ex);
            }
            catch (System.Security.SecurityException ex)
            {
                throw new SpcfSecurityException(ex);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                throw new SpcfIOException(ex);
            }
            catch (ArgumentException ex)
            {
                throw new SpcfIOException(ex);
            }
            catch (PathTooLongException ex)
            {
                throw new SpcfIOException(ex);
            }
            catch (IOException ex)
            {
                // Check if file is locked
                string stackTrace = ex.Message + ex.StackTrace.ToLower();
                // A null reader means the failure came from opening the file. Only a message
                // naming another process is reported as a lock; any other IOException becomes
                // SpcfIOException.
                if (mStreamReader == null && stackTrace.Contains("process cannot access the file") &&
                    stackTrace.Contains("another process"))
                {
                    throw new SpcfFileLockException(ex);
                }
                throw new SpcfIOException(ex);
            }
            finally
            {
                if (!opened)
                {
                    Close();
                }
            }
        }

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="binaryStream">
        /// The stream to read.
        /// </param>
        /// <exception cref="SpcfArgumentNullException">
        /// Thrown if the encoding is null.
        /// </exception>
        /// <exception cref="SpcfIllegalArgumentException">
        /// Thrown if the stream is not readable.
        /// </exception>
        /// <exception cref="SpcfNullPointerException">
        /// When the encoding is null.
        /// </exception>
        public SpcfReaderImpl(SpcfStream binaryStream, SpcfEncoding encoding)
        {
            SpcfParamValidator.CheckIsNotNull(binaryStream, "Binary Stream");
            SpcfParamValidator.CheckIsNotNull(encoding, "Encoding");

            mEncoding = encoding;
            
            if (!binaryStream.CanRead())
            {
                throw new SpcfIllegalArgumentException("Binary stream must be readable.");
            }

            // Closing the StreamReader disposes this wrapper, which closes binaryStream, so the
            // reader takes over the caller's stream.
            SpcfNativeStream spcfNativeStream = new SpcfNativeStream(binaryStream);
            try
            {
                mStreamReader = new StreamReader(
                    spcfNativeStream, 
                    SpcfEncodingUtility.GetEncoding(encoding.Encoding)
                );
            }
            catch (ArgumentNullException ex)
            {
                // If the StreamReader was never built, Close finds no reader and leaves
                // binaryStream open.
                Close();
                throw new SpcfArgumentNullException(ex);
            }
            catch (ArgumentException ex)
            {
                Close();
                throw new SpcfIOException(ex);
            }
            catch (IOException ex)
            {
                Close();
                throw new SpcfIOException(ex);
            }
        }

        /// <summary>
        /// Can be called more than once; after the first call it does nothing. It closes the
        /// underlying file or stream as well.
        /// </summary>
        public override void Close()
        {
            if (mStreamReader != null)
            {
                mStreamReader.Close();
                mStreamReader.Dispose();
                mStreamReader = null;
            }
        }

        /// <summary>
        /// Returns -1 at end of stream, not 0 as StreamReader does; 0 comes back only when count is
        /// 0. Arguments are checked before the zero-count shortcut, so invalid ones are still
        /// reported.
        /// </summary>
        public override int Read(char[] buffer, int offset, int count)
        {
            if (mStreamReader == null)
            {
                throw new SpcfIOException();
            }

            SpcfParamValidator.CheckArrayParams(buffer, offset, count);
            
            if (count == 0)
            {
                return 0;
            }

            try
            {
                // If end of stream, return -1.
                if (mStreamReader.EndOfStream) 
                {
                    return -1;
                }
                
                return mStreamReader.Read(buffer, offset, count);
            }
            catch (ArgumentNullException ex)
            {
                throw new SpcfArgumentNullException(ex);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                throw new SpcfIndexOutOfBoundsException(ex);
            }
            catch (ArgumentException ex)
            {
                throw new SpcfIndexOutOfBoundsException(ex);
            }
            catch (IOException ex)
            {
                throw new SpcfIOException(ex);
            }
        }

        /// <summary>
        /// Every char value is a valid result, so end of stream throws SpcfEofException instead of
        /// returning a sentinel.
        /// </summary>
        public override char ReadChar()
        {
            if (mStreamReader == null)
            {
                throw new SpcfIOException();
            }

            try
            {
                int i = mStreamReader.Read();
                
                if (i < 0)
                {
                    throw new SpcfEofException();
                }
                
                return (char) i;
            }
            catch (IOException ex)
            {
                throw new SpcfIOException(ex);
            }
        }

        /// <summary>
        /// Returns null at end of stream. A line too large for memory surfaces as SpcfIOException.
        /// </summary>
        public override string ReadLine()
        {
            if (mStreamReader == null)
            {
                throw new SpcfIOException();
            }
            
            try
            {
                return mStreamReader.ReadLine();
            }
            catch (OutOfMemoryException ex)
            {
                throw new SpcfIOException(ex);
            }
            catch (IOException ex)
            {
                throw new SpcfIOException(ex);
            }
        }

        public override SpcfEncoding TextEncoding
        {
            get
            {
                return mEncoding;
            }
        }

        /// <summary>
        /// Lets using blocks close the reader. Exceptions from Close are swallowed here, while a
        /// direct call to Close lets them propagate.
        /// </summary>
        void IDisposable.Dispose()
        {
            try
            {
                Close();
            }
            catch { /* Nobody cares if there was exception closing */ }
        }
    }
}
