using System;
using System.IO;
using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Io;
using Intuit.Jalrato.Foundations.Portability.Text;
using Intuit.Jalrato.Foundations.PortabilitySpecific.Text;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Io
{
    /// <summary>
    /// This class adapts the .NET StreamWriter class with SpcfFile.  
    /// The adapter will work with a file or a network stream.
    /// </summary>
    internal class SpcfWriterImpl : SpcfWriter, IDisposable
    {
        /// <summary>
        /// Null after Close or after a failed open. Every write method checks it first and throws
        /// SpcfIOException when it is null.
        /// </summary>
        protected StreamWriter mStreamWriter = null;

        protected SpcfEncoding mEncoding = null; // Encoding that user SHOULD be using to read this based on BOM or constructor params

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="file">
        /// The File to write.
        /// </param>
        /// <param name="encoding">
        /// The encoding to use while writing.
        /// </param>
        /// <param name="fileLock">
        /// The File Lock status.
        /// </param>
        /// <param name="append">
        /// True if content should be appended to the end of a file.
        /// File being missing or empty doesn't matter, it will be created.
        /// </param>
        /// <exception cref="SpcfFileNotFoundException">
        /// Thrown if the path is null or blank or specified file is not found.
        /// </exception>
        /// <exception cref="SpcfFileLockException">
        /// When a shared lock is requested or when
        /// file is locked by an outside process.
        /// </exception>
        /// <exception cref="SpcfNullPointerException">
        /// When the path is null.
        /// </exception>
        /// <exception cref="SpcfIOException">
        /// When an IO error occurs.
        /// </exception>
        public SpcfWriterImpl(SpcfFileImpl file, 
                              SpcfEncoding encoding, 
                              SpcfFileLockEnum fileLock,
                              bool append)
        {
            SpcfParamValidator.CheckIsNotNull(file, "File");
            SpcfParamValidator.CheckIsNotNull(encoding, "Encoding");
            SpcfParamValidator.CheckIsNotNull(fileLock, "File Lock");
            
            if (string.IsNullOrEmpty(file.Path) || SpcfFileSystemEntry.IsDirectory(file.Path))
            {
                throw new SpcfFileNotFoundException("File path cannot be null or blank."); 
            }
            
            FileShare fs;
            // Exclusive maps to FileShare.None. Shared is refused for writers. Any other value
            // lets others read and write while this writer is open.
            if (fileLock == SpcfFileLockEnum.Exclusive)
            {
                fs = FileShare.None;
            }
            else if (fileLock == SpcfFileLockEnum.Shared)
            {
                throw new SpcfFileLockException("Cannot request shared locking when opening a file for writing."); 
            }
            else
            {
                fs = FileShare.ReadWrite;
            }

            mEncoding = encoding;

            // Without append, an existing file is truncated to empty. With append, a missing file
            // is created and writing starts at its end. FileMode.Append only works with
            // FileAccess.Write, which is what is requested.
            FileMode fileMode = FileMode.Create;
            if (append)
            {
                fileMode = FileMode.Append;
            }
            
            // opened stays false on every exception path, so the finally block closes whatever
            // writer was built. On success the writer is left open for the caller.
            bool opened = false;
            // The catch order matters because the specific exception types must be caught before
            // their IOException and ArgumentException bases.
            try
            {
                if ((file.Path == null) || (file.Path == "") ||
                    (SpcfFileSystemEntry.IsDirectory(file.Path) && !SpcfFileSystemEntry.IsFile(file.Path)))
                {
                    throw new SpcfFileNotFoundException("File path cannot be null, blank, or point to a directory without a file name.");
                }

                FileStream fileStream = new FileStream(file.Path, fileMode, FileAccess.Write, fs);
                mStreamWriter = new StreamWriter(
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
                // A null writer means the failure came from opening the file. Only a message
                // naming another process is reported as a lock; any other IOException becomes
                // SpcfIOException.
                if (mStreamWriter == null && stackTrace.Contains("process cannot access the file") &&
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
        /// The stream to write.
        /// </param>
        /// <exception cref="SpcfArgumentNullException">
        /// Thrown if the encoding is null.
        /// </exception>
        /// <exception cref="SpcfIllegalArgumentException">
        /// Thrown if the stream is not writable.
        /// </exception>
        /// <exception cref="SpcfNullPointerException">
        /// When the encoding is null.
        /// </exception>
        public SpcfWriterImpl(SpcfStream binaryStream, SpcfEncoding encoding)
        {
            SpcfParamValidator.CheckIsNotNull(binaryStream, "Binary Stream");
            SpcfParamValidator.CheckIsNotNull(encoding, "Encoding");
            
            mEncoding = encoding;
            
            if (!binaryStream.CanWrite())
            {
                throw new SpcfIllegalArgumentException("Binary stream must be writable.");
            }

            try
            {
                // Closing the StreamWriter disposes this wrapper, which closes binaryStream, so
                // the writer takes over the caller's stream.
                SpcfNativeStream spcfNativeStream = new SpcfNativeStream(binaryStream);
                mStreamWriter = new StreamWriter(
                    spcfNativeStream,
                    SpcfEncodingUtility.GetEncoding(encoding.Encoding)
                );
            }
            catch (ArgumentNullException ex)
            {
                Close();
                throw new SpcfIOException(ex);
            }
            catch (ArgumentException ex)
            {
                Close();
                throw new SpcfIOException(ex);
            }
        }

        /// <summary>
        /// StreamWriter buffers text. Close flushes it before closing the file or stream, so
        /// unflushed writes reach it only here. Calling Close again does nothing.
        /// </summary>
        public override void Close()
        {
            if (mStreamWriter != null)
            {
                mStreamWriter.Close();
                mStreamWriter.Dispose();
                mStreamWriter = null;
            }
        }

        /// <summary>
        /// Pushes buffered characters through the encoder to the underlying file or stream without
        /// closing it.
        /// </summary>
        public override void Flush()
        {
            if (mStreamWriter == null)
            {
                throw new SpcfIOException();
            }
            
            try
            {
                mStreamWriter.Flush();
            }
            catch (ObjectDisposedException ex)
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

        public override void Write(char c)
        {
            if (mStreamWriter == null)
            {
                throw new SpcfIOException();
            }
            
            try
            {
                mStreamWriter.Write(c);
            }
            catch (ObjectDisposedException ex)
            {
                throw new SpcfIOException(ex);
            }
            catch (NotSupportedException ex)
            {
                throw new SpcfIOException(ex);
            }
            catch (IOException ex)
            {
                throw new SpcfIOException(ex);
            }
        }

        public override void Write(char[] buffer, int offset, int count)
        {
            if (mStreamWriter == null)
            {
                throw new SpcfIOException();
            }
            
            // Arguments are validated before writing, so a bad offset or count throws before any
            // character is buffered.
            SpcfParamValidator.CheckArrayParams(buffer, offset, count);
            
            try
            {
                mStreamWriter.Write(buffer, offset, count);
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
            catch (ObjectDisposedException ex)
            {
                throw new SpcfIOException(ex);
            }
            catch (NotSupportedException ex)
            {
                throw new SpcfIOException(ex);
            }
            catch (IOException ex)
            {
                throw new SpcfIOException(ex);
            }
        }

        public override void Write(string s)
        {
            if (mStreamWriter == null)
            {
                throw new SpcfIOException();
            }
            
            // A null string is rejected here, although StreamWriter.Write treats null as writing
            // nothing.
            SpcfParamValidator.CheckIsNotNull(s, "s");

            try
            {
                mStreamWriter.Write(s);

            }
            catch (ObjectDisposedException ex)
            {
                throw new SpcfIOException(ex);
            }
            catch (NotSupportedException ex)
            {
                throw new SpcfIOException(ex);
            }
            catch (IOException ex)
            {
                throw new SpcfIOException(ex);
            }
        }

        /// <summary>
        /// Lets using blocks close the writer. An IO failure while closing, such as a failed final
        /// flush, is reported as SpcfIOException.
        /// </summary>
        void IDisposable.Dispose()
        {
            try
            {
                Close();
            }
            catch (IOException ex)
            {
                throw new SpcfIOException(ex);
            }
        }
    }
}
