/*
 * Wraps a .NET FileStream behind the SpcfStream interface. It turns a portable access mode and
 * lock kind into FileMode, FileAccess and FileShare, and translates framework exceptions into Spcf
 * exceptions. The constructor opens the file and records what the stream may do in three
 * capability flags. Close releases the FileStream and clears those flags. Every read, write, seek,
 * flush, length and position call first throws SpcfIOException if the FileStream has been
 * released; reads, writes and seeks then also check their capability flag. End of file comes back
 * as -1 from Read, or as SpcfEofException from ReadByte and PeekByte.
 */
using System;
using System.IO;

using Intuit.Jalrato.Foundations.Portability;
using Intuit.Jalrato.Foundations.Portability.Io;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Io
{

  /// <summary>
  ///   <para>
  ///     .NET version of SpcfFileStream.
  ///   </para>
  /// </summary>
  internal class SpcfFileStream : SpcfStream, IDisposable
  {

    /// <summary>
    ///   <para>
    ///     File access.
    ///   </para>
    ///   <para>
    ///     Protected visibility required for SpcfOutputFileStream.
    ///   </para>
    /// </summary>
    protected SpcfFileAccessEnum mFileAccess;

    /// <summary>
    ///   <para>
    ///     File stream.
    ///   </para>
    /// </summary>
    protected FileStream mFileStream = null;

    /// <summary>
    ///   <para>
    ///     Indicates that this stream can be read from.
    ///   </para>
    /// </summary>
    protected bool mCanRead = false;

    /// <summary>
    ///   <para>
    ///     Indicates that this stream can seek.
    ///   </para>
    /// </summary>
    protected bool mCanSeek = false;

    /// <summary>
    ///   <para>
    ///     Indicates that this stream can be written to.
    ///   </para>
    /// </summary>
    protected bool mCanWrite = false;

    /// <summary>
    ///   <para>
    ///     Creates a new file stream.
    ///   </para>
    /// </summary>
    /// <param name="file">
    ///   <para>
    ///     File. Cannot be null.
    ///   </para>
    /// </param>
    /// <param name="fileAccess">
    ///   <para>
    ///     File access.
    ///   </para>
    /// </param>
    /// <param name="fileLock">
    ///   <para>
    ///     File lock.
    ///   </para>
    /// </param>
    /// <exception cref="SpcfArgumentNullException">
    ///   <para>
    ///     File or file lock is null.
    ///   </para>
    /// </exception>
    /// <exception cref="SpcfIOException">
    ///   <para>
    ///     File specified is a directory.
    ///   </para>
    /// </exception>
    /// <exception cref="SpcfFileNotFoundException">
    ///   <para>
    ///     File or a part of the file path does not exist.
    ///   </para>
    /// </exception>
    /// <exception cref="SpcfFileLockException">
    ///   <para>
    ///     Locking type not supported by file access.
    ///   </para>
    /// </exception>
    public SpcfFileStream( SpcfFileImpl file, SpcfFileAccessEnum fileAccess,
        SpcfFileLockEnum fileLock )
    {

      // Validate args.
      SpcfParamValidator.CheckIsNotNull(file, "File");

      // An empty path, or a path naming a directory, is rejected as file-not-found before any lock
      // or access mapping and before a handle is opened.
      bool okay = (!string.IsNullOrEmpty(file.Path))
          && (!SpcfFileSystemEntry.IsDirectory(file.Path));
      if (!okay)
      {
        throw new SpcfFileNotFoundException("File path cannot be null or"
            + " blank.");
      }

      mCanRead = false;
      mCanWrite = false;
      // Every access mode starts out seekable; Seek itself adds the append-mode rule against
      // moving backwards.
      mCanSeek = true;

      // Kept so Seek can tell append mode apart from the other writing modes.
      mFileAccess = fileAccess;

      // Set up args for .NET.
      okay = (fileLock == SpcfFileLockEnum.Exclusive);
      // Exclusive shares nothing with other openers, Shared lets others only read, and any other
      // lock value lets others both read and write.
      FileShare fileSystemLock;
      if (okay)
      {
        fileSystemLock = FileShare.None;
      }
      else
      {
        okay = (fileLock == SpcfFileLockEnum.Shared);
        if (okay)
        {
          fileSystemLock = FileShare.Read;
        }
        else
        {
          fileSystemLock = FileShare.ReadWrite;
        }
      }
      // Each access mode picks the .NET mode and sets the capability flags. The three writing
      // modes refuse a Shared lock and the read mode refuses an Exclusive one, all before the file
      // is touched.
      okay = (fileAccess == SpcfFileAccessEnum.Append);
      FileMode fileMode;
      FileAccess fileSystemAccess;
      if (okay)
      {
        okay = (fileLock == SpcfFileLockEnum.Shared);
        if (okay)
        {
          throw new SpcfFileLockException("Cannot request shared locking when"
              + " opening a file for writing.");
        }
        // Append opens the file, or creates it if missing, and writes at its end, so existing
        // content is kept.
        fileMode = FileMode.Append;
        fileSystemAccess = FileAccess.Write;
        mCanWrite = true;
      }
      else
      {
        okay = (fileAccess == SpcfFileAccessEnum.Write);
        if (okay)
        {
          okay = (fileLock == SpcfFileLockEnum.Shared);
          if (okay)
          {
            throw new SpcfFileLockException("Cannot request shared locking"
                + " when opening a file for writing.");
          }
          // Create truncates an existing file to zero length, or makes a new one.
          fileMode = FileMode.Create;
          fileSystemAccess = FileAccess.Write;
          mCanWrite = true;
        }
        else
        {
          okay = (fileAccess == SpcfFileAccessEnum.RandomAccess);
          if (okay)
          {
            okay = (fileLock == SpcfFileLockEnum.Shared);
            if (okay)
            {
              throw new SpcfFileLockException("Cannot request shared locking"
                  + " when opening a file for writing.");
            }
            // Random access keeps existing content, creates the file if missing, and allows both
            // reading and writing.
            fileMode = FileMode.OpenOrCreate;
            fileSystemAccess = FileAccess.ReadWrite;
            mCanRead = true;
            mCanWrite = true;
          }
          else
          {
            okay = (fileLock == SpcfFileLockEnum.Exclusive);
            if (okay)
            {
              throw new SpcfFileLockException("Cannot request exclusive"
                  + " locking when opening a file for reading.");
            }
            // Read mode needs the file to exist; FileMode.Open raises FileNotFoundException
            // otherwise, which becomes SpcfFileNotFoundException below.
            fileMode = FileMode.Open;
            fileSystemAccess = FileAccess.Read;
            mCanRead = true;
          }
        }
      }

      // success becomes true only after the FileStream exists, so the finally block runs Close for
      // every failed open.
      bool success = false;
      try
      {

        // Open the file stream.
        try
        {
          mFileStream = new FileStream(file.Path, fileMode,
              fileSystemAccess, fileSystemLock);
          success = true;
        }
        catch (ArgumentNullException e)
        {
          throw new SpcfIOException(e);
        }
        catch (NotSupportedException e)
        {
          throw new SpcfIOException(e);
        }
        catch (FileNotFoundException e)
        {
          throw new SpcfFileNotFoundException(e);
        }
        catch (System.Security.SecurityException e)
        {
          throw new SpcfSecurityException(e);
        }
        catch (DirectoryNotFoundException e)
        {
          throw new SpcfIOException(e);
        }
        catch (UnauthorizedAccessException e)
        {
          throw new SpcfSecurityException(e);
        }
        catch (PathTooLongException e)
        {
          throw new SpcfIOException(e);
        }
        catch (ArgumentOutOfRangeException e)
        {
          // ArgumentOutOfRangeException must be caught before ArgumentException, and the file,
          // directory and path exceptions before IOException, because C# rejects a catch that
          // follows a catch for its base type.
          throw new SpcfIOException(e);
        }
        catch (ArgumentException e)
        {
          throw new SpcfIOException(e);
        }
        catch (IOException e)
        {
          // A sharing violation is recognised only by its message text, lowercased so that letter
          // case does not matter. A matching message gives SpcfFileLockException; any other I/O
          // failure gives SpcfIOException.
          string message = (e.Message ?? "").ToLower();
          okay = (mFileStream == null)
              && (message.Contains("process cannot access the file"))
              && (message.Contains("another process"));
          Exception thrown;
          if (okay)
          {
            thrown = new SpcfFileLockException(e);
          }
          else
          {
            thrown = new SpcfIOException(e);
          }
          throw thrown;
        }
        catch (ObjectDisposedException e)
        {
          throw new SpcfIOException(e);
        }
      }
      finally
      {
        // Runs on success and on every exception, so a failed open ends with no FileStream and all
        // three capability flags false.
        okay = success;
        if (!okay)
        {
          Close();
        }
      }
    }

    /// <summary>
    /// The capability flags come from the constructor's access mode and read false after Close.
    /// </summary>
    public override bool CanRead()
    {
      return mCanRead;
    }

    public override bool CanSeek()
    {
      return mCanSeek;
    }

    public override bool CanWrite()
    {
      return mCanWrite;
    }

    /// <summary>
    /// Close can be called more than once: the FileStream is released only while the field is set,
    /// and the flags are cleared every time.
    /// </summary>
    public override void Close()
    {
      bool okay;

      okay = (mFileStream != null);
      if (okay)
      {
        mFileStream.Close();
        mFileStream.Dispose();
        // Nulling the field is what makes every later operation throw SpcfIOException.
        mFileStream = null;
      }

      mCanRead = false;
      mCanSeek = false;
      mCanWrite = false;
    }

    public override void Flush()
    {

      // Only checks that the stream is open; the capability flags are not consulted.
      bool okay = (mFileStream != null);
      if (!okay)
      {
        throw new SpcfIOException();
      }

      mFileStream.Flush();
    }

    public override long Length
    {
      get
      {

        bool okay = (mFileStream != null);
        if (!okay)
        {
          throw new SpcfIOException();
        }

        try
        {
          // Reflects bytes already written too, so a newly created file reports 10 after ten
          // single-byte writes.
          return mFileStream.Length;
        }
        catch (NotSupportedException e)
        {
          throw new SpcfIOException(e);
        }
        catch (IOException e)
        {
          throw new SpcfIOException(e);
        }
      }
    }

    public override byte PeekByte()
    {

      bool okay = (mFileStream != null);
      if (!okay)
      {
        throw new SpcfIOException();
      }

      okay = mCanRead;
      if (!okay)
      {
        throw new SpcfInvalidOperationException("Peeking is not supported.");
      }

      try
      {

        // Save position.
        long seekPos = mFileStream.Position;

        // Read byte.
        int i = mFileStream.ReadByte();
        // ReadByte returns -1 only at end of file, where the position does not move, so nothing
        // needs restoring before the throw.
        okay = (i != -1);
        if (!okay)
        {
          throw new SpcfEofException();
        }

        // Back out.
        mFileStream.Position = seekPos;
        // Restoring the saved position makes the next ReadByte or Read return this same byte.
        return (byte)i;
      }
      catch (NotSupportedException e)
      {
        throw new SpcfInvalidOperationException(e);
      }
      catch (ArgumentOutOfRangeException e)
      {
        throw new SpcfIOException(e);
      }
      catch (EndOfStreamException e)
      {
        throw new SpcfEofException(e);
      }
      catch (ObjectDisposedException e)
      {
        throw new SpcfIOException(e);
      }
      catch (IOException e)
      {
        throw new SpcfIOException(e);
      }
    }

    public override long Position
    {
      get
      {

        bool okay = (mFileStream != null);
        if (!okay)
        {
          throw new SpcfIOException();
        }

        try
        {
          return mFileStream.Position;
        }
        catch (NotSupportedException e)
        {
          throw new SpcfIOException(e);
        }
        catch (ArgumentOutOfRangeException e)
        {
          throw new SpcfIOException(e);
        }
        catch (EndOfStreamException e)
        {
          throw new SpcfEofException(e);
        }
        catch (IOException e)
        {
          throw new SpcfIOException(e);
        }
      }
    }

    public override int Read(byte[] buffer, int offset, int count)
    {

      bool okay = (mFileStream != null);
      if (!okay)
      {
        throw new SpcfIOException();
      }

      okay = mCanRead;
      if (!okay)
      {
        throw new SpcfInvalidOperationException("Reading is not supported.");
      }

      SpcfParamValidator.CheckArrayParams(buffer, offset, count);

      // A zero count returns 0 without touching the file. So 0 means nothing was requested, and -1
      // means end of file.
      okay = (count != 0);
      if (!okay)
      {
        return 0;
      }

      try
      {
        int result = mFileStream.Read(buffer, offset, count);
        // FileStream.Read returns 0 only at end of file when count is positive, and that is
        // reported as -1. Example: with 3 bytes left and count 10, the call returns 3 and the next
        // call returns -1.
        okay = (result != 0);
        if (!okay)
        {
          return -1;
        }
        return result;
      }
      catch (ArgumentNullException e)
      {
        throw new SpcfArgumentNullException(e);
      }
      catch (ArgumentOutOfRangeException e)
      {
        // Offset and count problems surface as SpcfIndexOutOfBoundsException, a null buffer as
        // SpcfArgumentNullException.
        throw new SpcfIndexOutOfBoundsException(e);
      }
      catch (NotSupportedException e)
      {
        throw new SpcfIOException(e);
      }
      catch (IOException e)
      {
        throw new SpcfIOException(e);
      }
      catch (ArgumentException e)
      {
        throw new SpcfIndexOutOfBoundsException(e);
      }
      catch (ObjectDisposedException e)
      {
        throw new SpcfIOException(e);
      }
    }

    public override byte ReadByte()
    {

      bool okay = (mFileStream != null);
      if (!okay)
      {
        throw new SpcfIOException();
      }

      okay = mCanRead;
      if (!okay)
      {
        throw new SpcfInvalidOperationException("Reading is not supported.");
      }

      try
      {
        int i = mFileStream.ReadByte();
        // Unlike PeekByte, the position has already advanced by one byte when a value is returned.
        okay = (i != -1);
        if (!okay)
        {
          throw new SpcfEofException();
        }
        return (byte)i;
      }
      catch (NotSupportedException e)
      {
        throw new SpcfInvalidOperationException(e);
      }
      catch (ObjectDisposedException e)
      {
        throw new SpcfIOException(e);
      }
      catch (IOException e)
      {
        throw new SpcfIOException(e);
      }
    }

    public override long Seek( long position, SpcfSeekOriginEnum origin )
    {

      bool okay = (mFileStream != null);
      if (!okay)
      {
        throw new SpcfIOException();
      }

      okay = mCanSeek;
      if (!okay)
      {
        throw new SpcfInvalidOperationException("Seeking is not supported.");
      }

      try
      {

        // Check for seek beyond end of file.
        long newPos = 0;
        // The three origins become one absolute position; an origin matching none of them leaves
        // newPos at 0. Example: with Length 100, Seek(-10, FromEnd) gives 90; at position 40,
        // Seek(5, FromCurrentPosition) gives 45.
        okay = (origin == SpcfSeekOriginEnum.FromBeginning);
        if (okay)
        {
          newPos = position;
        }
        else
        {
          okay = (origin == SpcfSeekOriginEnum.FromCurrentPosition);
          if (okay)
          {
            newPos = mFileStream.Position + position;
          }
          else
          {
            okay = (origin == SpcfSeekOriginEnum.FromEnd);
            if (okay)
            {
              newPos = mFileStream.Length + position;
            }
          }
        }
        // A negative target is rejected before any move; positions past the end of the file are
        // not checked here.
        SpcfParamValidator.CheckIsNonNegative(newPos, "New seek position");

        // Position here is this class's own getter. In append mode, only moves to the same or a
        // later position pass: at position 50, a seek to 49 throws, while 50 or more succeeds.
        okay = (newPos >= Position)
            || (mFileAccess != SpcfFileAccessEnum.Append);
        if (!okay)
        {
          throw new SpcfIOException("Backwards seek not available in append"
              + " mode.");
        }

        // Seek.
        return mFileStream.Seek(newPos, SeekOrigin.Begin);
      }
      catch (NotSupportedException e)
      {
        throw new SpcfIOException(e);
      }
      catch (ArgumentException e)
      {
        throw new SpcfIOException(e);
      }
      catch (ObjectDisposedException e)
      {
        throw new SpcfEofException(e);
      }
      catch (IOException e)
      {
        throw new SpcfIOException(e);
      }
    }

    public override void Write(byte b)
    {
      bool okay = (mFileStream != null);
      if (!okay)
      {
        throw new SpcfIOException();
      }

      okay = mCanWrite;
      if (!okay)
      {
        throw new SpcfInvalidOperationException("Writing is not supported.");
      }

      try
      {
        // Writes go through FileStream's buffer, so data may sit in memory until Flush or Close.
        mFileStream.WriteByte(b);
      }
      catch (ObjectDisposedException e)
      {
        throw new SpcfIOException(e);
      }
      catch (NotSupportedException e)
      {
        throw new SpcfInvalidOperationException(e);
      }
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
      bool okay = (mFileStream != null);
      if (!okay)
      {
        throw new SpcfIOException();
      }

      okay = mCanWrite;
      if (!okay)
      {
        throw new SpcfInvalidOperationException("Writing is not supported.");
      }

      // Buffer, offset and count are validated by SpcfParamValidator before FileStream sees them.
      SpcfParamValidator.CheckArrayParams(buffer, offset, count);

      try
      {
        mFileStream.Write(buffer, offset, count);
      }
      catch (ArgumentNullException e)
      {
        throw new SpcfArgumentNullException(e);
      }
      catch (ArgumentOutOfRangeException e)
      {
        throw new SpcfIndexOutOfBoundsException(e);
      }
      catch (ArgumentException e)
      {
        throw new SpcfIndexOutOfBoundsException(e);
      }
      catch (IOException e)
      {
        throw new SpcfIOException(e);
      }
      catch (ObjectDisposedException e)
      {
        throw new SpcfIOException(e);
      }
      catch (NotSupportedException e)
      {
        throw new SpcfInvalidOperationException(e);
      }
    }

    /// <summary>
    ///   <para>
    ///     Dispose for .NET's IDisposable interface. This allows garbage
    ///     collection to close this stream if user code does not do so.
    ///   </para>
    /// </summary>
    void IDisposable.Dispose()
    {
      try
      {
        // Any exception from Close is discarded. Being an explicit interface member, this runs
        // only through an IDisposable reference such as a using block.
        Close();
      }
      catch
      {
        // Do nothing.
      }
    }

  }
}
