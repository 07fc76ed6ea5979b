namespace Intuit.Jalrato.Foundations.Portability.Io
{
    using System;
    using System.IO;
    using Intuit.Jalrato.Foundations.Portability.Text;
	
	/// <summary>
	/// An abstract representation of a system specific file within a directory structure.
	/// </summary>
    abstract class SpcfFile : SpcfFileSystemEntry {
		
		#region Abstract/Interface Methods

        /// <summary>
        /// <para>
        /// Answers true the file exists and is read-able false otherwise.
        /// </summary>
        /// <returns>True if file exists and is read-able false otherwise.</returns>
        public abstract bool CanRead();


        /// <summary>
        /// <para>
        /// Answers true the file exists and is write-able false otherwise.
        /// </summary>
        /// <returns>True if file exists and is write-able false otherwise.</returns>
        public abstract bool CanWrite();


        /// <summary>
        /// <para>
        /// Creates a new empty file at a path specified.
        /// </summary>
        /// <exception cref="SpcfIOException">The file could not be created.
		///  </exception>
        public abstract void CreateFile();


        /// <summary>
        /// Returns an SpcfStream for reading raw bytes from this <code>SpcfFile</code>
        /// 
        /// Any files opened for reading with a lock will be locked with a shared lock and implies in a read-deny write mode.
        /// 
        /// Any files opened for reading without a lock will be unlocked and implies in a read-allow write mode.
        /// 
        /// When performing a seek on the stream, the seek type is from-beginning (SEEK_SET)
        /// </summary>
        /// <param name="fileLock">The lock to use when opening this file</param>
        /// <returns>An SpcfStream for reading raw bytes</returns>
        /// <exception cref="SpcfIOException">Thrown when either the file was not found or has a write lock</exception>
        public abstract SpcfStream OpenForBinaryReading(SpcfFileLockEnum fileLock);


        /// <summary>
        /// Returns an SpcfStream for writing raw bytes to this <code>SpcfFile</code>.
        /// 
        /// Any files opened for writing with a lock will be locked with an exclusive lock and implies in a read-deny write mode.
        /// 
        /// Any files opened for writing without a lock will be unlocked and implies in a read-allow write mode.
        /// 
        /// When performing a seek on the stream, the seek type is from-beginning (SEEK_SET)
        /// </summary>
        /// <param name="fileLock">The lock to use when opening this file</param>
        /// <returns>An SpcfStream for writing raw bytes</returns>
        /// <exception cref="SpcfIOException">Thrown when either the file was not found or has a write lock</exception>
        public abstract SpcfStream OpenForBinaryWriting(SpcfFileLockEnum fileLock);


        /// <summary>
        /// Returns an SpcfStream for random access (read or write) raw bytes to this <code>SpcfFile</code>.
        /// 
        /// Any files opened for random access with a lock will be locked with an exclusive lock and implies in a read-deny write mode.
        /// 
        /// Any files opened for random access without a lock will be unlocked and implies in a read-allow write mode.
        /// 
        /// When performing a seek on the stream, the seek type is from-beginning (SEEK_SET)
        /// </summary>
        /// <param name="fileLock">The lock to use when opening this file</param>
        /// <returns>An SpcfStream for random access (read or write) raw bytes</returns>
        /// <exception cref="SpcfIOException">Thrown when either the file was not found or has a write lock</exception>
        public abstract SpcfStream OpenForBinaryRandomAccess(SpcfFileLockEnum fileLock);


        /// <summary>
        /// Returns an SpcfReader for reading raw bytes from this <code>SpcfFile</code>, using the
        /// given encoding.  Use this encoding even if no characters need conversion so that the
        /// SpcfReader will know how many bytes per character are being used.  This
        /// is important for file seeks.
        /// 
        /// Any files opened for reading with a lock will be locked with a shared lock and implies in a read-deny write mode.
        /// 
        /// Any files opened for reading without a lock will be unlocked and implies in a read-allow write mode.
        /// 
        /// When performing a seek on the stream, the seek type is from-beginning (SEEK_SET)
        /// </summary>
        /// <param name="fileLock">The lock to use when opening this file</param>
        /// <returns>An SpcfReader for reading raw bytes</returns>
        /// <exception cref="SpcfFileNotFoundException">
        /// If the file cannot be opened for reading.
        /// </exception>
        public abstract SpcfReader OpenForTextReading(SpcfFileLockEnum fileLock, SpcfEncoding encoding);


        /// <summary>
        /// Returns an SpcfWriter for opening and appending with an exclusive lock and implies in a read-deny write mode.
        /// 
        /// Any files opened for writing with a lock will be locked with an exclusive lock and implies in a read-deny write mode.
        /// 
        /// Any files opened for writing without a lock will be unlocked and implies in a read-allow write mode.
        /// 
        /// When performing a seek on the stream, the seek type is from-beginning (SEEK_SET)
        /// </summary>
        /// <param name="fileLock">The lock to use when opening this file</param>
        /// <returns>An SpcfWriter for appending characters and strings to the underlying file</returns>
        /// <exception cref="SpcfIOException">Thrown when either the file was not found or has a write lock</exception>
        public abstract SpcfWriter OpenForTextAppending(SpcfFileLockEnum fileLock, SpcfEncoding encoding);


        /// <summary>
        /// Returns an SpcfWriter for opening and writing with an exclusive lock and implies in a read-deny write mode.
        /// 
        /// Any files opened for writing with a lock will be locked with an exclusive lock and implies in a read-deny write mode.
        /// 
        /// Any files opened for writing without a lock will be unlocked and implies in a read-allow write mode.
        /// 
        /// When performing a seek on the stream, the seek type is from-beginning (SEEK_SET)
        /// </summary>
        /// <param name="fileLock">The lock to use when opening this file</param>
        /// <returns>An SpcfWriter for writing characters and strings to the underlying file</returns>
        /// <exception cref="SpcfIOException">Thrown when either the file was not found or has a write lock</exception>
        public abstract SpcfWriter OpenForTextWriting(SpcfFileLockEnum fileLock, SpcfEncoding encoding);


        /// <summary>
        /// Gets the length of the file for the receiver.
        /// </summary>
        abstract public long Length {
        
            // The static GetLength relies on implementations that return 0 for a missing file.
            get;
        
        } /* Length */

        #endregion

		
        #region Constructors

        /// <summary>
        /// public constructor
        /// </summary>
        public SpcfFile() {
        } /* SpcfFile() */


        /// <summary>
        /// Instantiates an SpcfFile specific to the underlying hardware/OS environment, sets
        /// the path to the file or empty if a path is not specified.
        /// </summary>
        public static SpcfFile CreateInstance(String path) {
            // The file object only describes the path; nothing is created on disk here.
            return SpcfFactory.Instance.CreateFile(path);
        } /* CreateInstance() */


        /// <summary>
        /// Instantiates a File specific to the underlying hardware/OS environment and sets
        /// the path to the file or empty if a path is not specified.
        /// </summary>
        public static SpcfFile CreateInstance(String path, String name) {

            // Joining works as in the directory version: a separator is added when missing, and a
            // name containing a separator keeps only the part from its last separator onward,
            // separator included.
            String fileSeparator = SpcfSystem.FileSeparator;
            
            if (!path.EndsWith(fileSeparator)) {
                path += fileSeparator;
            }
            
            if (name.Contains(fileSeparator)){
                // The separator itself is kept. For example, "x/y" becomes "/y", and joined with
                // "a" the result is "a//y".
                name = name.Substring(name.LastIndexOf(fileSeparator));
            }
            
            path += name;
    
            // The file object is built for the joined path without touching the disk.
            return SpcfFactory.Instance.CreateFile(path);         

        } /* CreateInstance() */

        #endregion
		
        #region Public Static Methods


        /// <summary>
        /// Static shortcut for determining if a file is readable. 
        /// </summary>
        /// <param name="path">path to the file</param>
        /// <returns>True if file exists and is read-able false otherwise</returns>              
        static public bool CanRead(String path) {

            // Each static shortcut builds a new file object for the path and then asks that
            // object.
            return SpcfFile.CreateInstance(path).CanRead();

        } /* CanRead() */

        /// <summary>
        /// Static shortcut for determining if a file is writable. 
        /// </summary>
        /// <param name="path">path to the file</param>
        /// <returns>True if file exists and is write-able false otherwise</returns>              
        static public bool CanWrite(String path) {

            return SpcfFile.CreateInstance(path).CanWrite();

        } /* CanWrite() */
       

        /// <summary>
        /// Copies the file using specified source and target paths.
        /// </summary>
        /// <param name="sourcePath">The source path to copy</param>
        /// <param name="targetPath">The target path to copy</param>
        /// <returns>True if copy succeeds false otherwise</returns>
        static public bool Copy(String sourcePath, String targetPath) {
            return SpcfFile.CreateInstance(sourcePath).Copy(targetPath);
        } /* Copy() */
       

        /// <summary>
        /// Primary factory for File instances that hides the instantiation of
        /// the concrete class that represent a file within the OS/hardware architecture
        /// that the application/plugin is executing.  This factory method will create a file
        /// with the specified path and return it.
        /// <para/>

        /// Note: If the file already exists it will be overwritten and you should never call this method
        /// to test if the file exists as it could have unintended results by deleting the file and recreating
        /// an empty file.  i.e. to determine if a file exists use the Exists() method instead of this method.
        /// </summary>
        /// <param name="path">The full address of the file to create</param>
        /// <returns>A new file with the specified path</returns>
        /// <exception cref="SpcfClassNotFoundException">
        /// If a File class specific to the programming/architecture cannot be found or loaded.
        /// </exception>
        /// <exception cref="SpcfIOException">
        /// The file could not be created.
		///  </exception>
        static public SpcfFile CreateFile(String path) {
            // The file is created on disk right away. The comment above says this overwrites any
            // existing file, so it must never be used as an existence check.
            SpcfFile file = CreateInstance(path);
            // CreateFile may throw, in which case no file object is returned.
            file.CreateFile();            

            return file;
        } /* CreateFile() */
       

        /// <summary>
        /// Deletes the file at the specified path.
        /// </summary>
        /// <param name="path">The path of the file to delete</param>
        /// <returns>True if delete succeeds false otherwise</returns>
        static public bool Delete(String path) {
            return SpcfFile.CreateInstance(path).Delete();
        } /* Delete() */
       

        /// <summary>
		/// Determines whether or not the file actually exists in the file system without 
		/// throwing an exception.
        /// <returns> True when the receiver is a file in the file system, false otherwise.</returns>
        static public bool Exists(String path) {
            return SpcfFile.CreateInstance(path).Exists();
        } /* Exists() */
       

        /// <summary>
        /// Static shortcut for returning the length of a file. Returning 0 indicates an
        /// non-existent file.
        /// </summary>
        /// <param name="path">path to the file</param>
        /// <returns>The length of the file or 0 for non-exitent file</returns>              
        static public long GetLength(String path) {

            // The comment above says a missing file reports 0, which cannot be told apart from an
            // existing empty file.
            return SpcfFile.CreateInstance(path).Length;

        } /* GetLength() */


        /// <summary>
        /// Moves the file using specified source and target paths.
        /// </summary>
        /// <param name="oldPath">The source path of the file</param>
        /// <param name="newPath">The target path of the file</param>
        /// <returns>True if move succeeds false otherwise</returns>
        static public bool Move(String oldPath, String newPath) {
            return SpcfFile.CreateInstance(oldPath).Move(newPath);
        } /* Move() */
      

        /// <summary>
        /// Returns an SpcfStream for reading raw bytes from the given file.
        /// </summary>
        /// <param name="path">The absolute path of the file to read from</param>
        /// <returns>An SpcfStream for reading raw bytes</returns>
        /// <exception cref="SpcfFileNotFoundException">
        /// if the file represented by path isn't found.
        /// </exception>
        /// <exception cref="SpcfFileLockException">
        /// If the file contains a conflicting lock.
        /// </exception>        
        static public SpcfStream OpenForBinaryReading(
                                                                                    String path, 
                                                                                    SpcfFileLockEnum fileLock) {

            // The path is checked before a file object is created, so a null or empty path fails
            // here rather than in the concrete implementation.
            SpcfParamValidator.CheckIsNotNullOrEmptyString(path, "Path");
            // The requested lock mode is passed straight through to the concrete implementation.
            return SpcfFile.CreateInstance(path).OpenForBinaryReading(fileLock);
    
        } /* OpenForBinaryReading() */


        /// <summary>
        /// Returns an SpcfStream for reading raw bytes from the given file.
        /// </summary>
        /// <param name="path">The absolute path of the file to read from</param>
        /// <returns>An SpcfStream for reading raw bytes</returns>
        /// <exception cref="SpcfFileNotFoundException">
        /// if the file represented by path isn't found.
        /// </exception>
        /// <exception cref="SpcfFileLockException">
        /// If the file contains a conflicting lock.
        /// </exception>
        static public SpcfStream OpenForBinaryReading(String path) {

            SpcfParamValidator.CheckIsNotNullOrEmptyString(path, "Path");
            // This overload uses the lock-free variant below, so it opens with
            // SpcfFileLockEnum.None.
            return SpcfFile.CreateInstance(path).OpenForBinaryReading();
    
        } /* OpenForBinaryReading() */


        /// <summary>
        /// Returns an SpcfStream for reading raw bytes from the this file.
        /// </summary>
        /// <returns>An SpcfStream for reading raw bytes</returns>
        /// <exception cref="SpcfFileNotFoundException">
        /// if the file represented by path isn't found.
        /// </exception>
        /// <exception cref="SpcfFileLockException">
        /// If the file contains a conflicting lock.
        /// </exception>
        public virtual SpcfStream OpenForBinaryReading() {
            
            // The lock-free default is SpcfFileLockEnum.None.
            return OpenForBinaryReading(SpcfFileLockEnum.None);
    
        } /* OpenForBinaryReading() */


        /// <summary>
        /// Returns an SpcfStream for writing raw bytes to the given file.
        /// </summary>
        /// <param name="path">The absolute path of the file to write to</param>
        /// <param name="fileLock">The lock to use when opening this file</param>
        /// <returns>An SpcfStream for writing raw bytes</returns>
        /// <exception cref="SpcfIOException">
        /// If the file could not be opened for writing.
        /// </exception>
        /// <exception cref="SpcfFileLockException">
        /// If the file contains a conflicting lock.
        /// </exception>
        static public SpcfStream OpenForBinaryWriting(
                                                                                    String path, 
                                                                                    SpcfFileLockEnum fileLock) {

            SpcfParamValidator.CheckIsNotNullOrEmptyString(path, "Path");
            // The requested lock mode is passed straight through to the concrete implementation.
            return SpcfFile.CreateInstance(path).OpenForBinaryWriting(fileLock);
    
        } /* OpenForBinaryWriting() */


        /// <summary>
        /// Returns an SpcfStream for writing raw bytes to the given file.
        /// </summary>
        /// <param name="path">The absolute path of the file to write to</param>
        /// <returns>An SpcfStream for writing raw bytes</returns>
        /// <exception cref="SpcfIOException">
        /// If the file could not be opened for writing.
        /// </exception>
        /// <exception cref="SpcfFileLockException">
        /// If the file contains a conflicting lock.
        /// </exception>
        static public SpcfStream OpenForBinaryWriting(String path) {

            SpcfParamValidator.CheckIsNotNullOrEmptyString(path, "Path");
            // This overload opens with no lock, through the instance overload below.
            return SpcfFile.CreateInstance(path).OpenForBinaryWriting();
    
        } /* OpenForBinaryWriting() */


        /// <summary>
        /// Returns an SpcfStream for writing raw bytes to the this file.
        /// </summary>
        /// <returns>An SpcfStream for writing raw bytes</returns>
        /// <exception cref="SpcfIOException">
        /// If the file could not be opened for writing.
        /// </exception>
        /// <exception cref="SpcfFileLockException">
        /// If the file contains a conflicting lock.
        /// </exception>
        public virtual SpcfStream OpenForBinaryWriting() {
            
            // The lock-free default is SpcfFileLockEnum.None.
            return OpenForBinaryWriting(SpcfFileLockEnum.None);
    
        } /* OpenForBinaryWriting() */


        /// <summary>
        /// Returns an SpcfStream for random access (reading or writing) raw bytes to the given file.
        /// </summary>
        /// <param name="path">The absolute path of the file to read from/write to</param>
        /// <param name="fileLock">The lock to use when opening this file</param>
        /// <returns>An SpcfStream to raw bytes</returns>
        /// <exception cref="SpcfFileNotFoundException">
        /// If the file could not be opened for reading.
        /// </exception>
        /// <exception cref="SpcfIOException">
        /// If the file could not be opened for writing.
        /// </exception>
        /// <exception cref="SpcfFileLockException">
        /// If the file contains a conflicting lock.
        /// </exception>
        static public SpcfStream OpenForBinaryRandomAccess(
                                                                                    String path, 
                                                                                    SpcfFileLockEnum fileLock) {

            SpcfParamValidator.CheckIsNotNullOrEmptyString(path, "Path");
            // The requested lock mode is passed straight through to the concrete implementation.
            return SpcfFile.CreateInstance(path).OpenForBinaryRandomAccess(fileLock);
    
        } /* OpenForBinaryRandomAccess() */


        /// <summary>
        /// Returns an SpcfStream for random access (reading or writing) raw bytes to the given file.
        /// </summary>
        /// <param name="path">The absolute path of the file to read from/write to</param>
        /// <returns>An SpcfStream to raw bytes</returns>
        /// <exception cref="SpcfFileNotFoundException">
        /// If the file could not be opened for reading.
        /// </exception>
        /// <exception cref="SpcfIOException">
        /// If the file could not be opened for writing.
        /// </exception>
        /// <exception cref="SpcfFileLockException">
        /// If the file contains a conflicting lock.
        /// </exception>
        static public SpcfStream OpenForBinaryRandomAccess(String path) {

            SpcfParamValidator.CheckIsNotNullOrEmptyString(path, "Path");
            // This overload opens with no lock, through the instance overload below.
            return SpcfFile.CreateInstance(path).OpenForBinaryRandomAccess();
    
        } /* OpenForBinaryRandomAccess() */


        /// <summary>
        /// Returns an SpcfStream for random access (reading or writing) raw bytes to the this file.
        /// </summary>
        /// <returns>An SpcfStream to raw bytes</returns>
        /// <exception cref="SpcfFileNotFoundException">
        /// If the file could not be opened for reading.
        /// </exception>
        /// <exception cref="SpcfIOException">
        /// If the file could not be opened for writing.
        /// </exception>
        /// <exception cref="SpcfFileLockException">
        /// If the file contains a conflicting lock.
        /// </exception>
        public virtual SpcfStream OpenForBinaryRandomAccess() {
            
            // The lock-free default is SpcfFileLockEnum.None.
            return OpenForBinaryRandomAccess(SpcfFileLockEnum.None);
    
        } /* OpenForBinaryRandomAccess() */



        /// <summary>
        /// Returns an SpcfReader for reading raw bytes from the given file.
        /// </summary>
        /// <param name="path">The absolute path of the file to read from</param>
        /// <param name="fileLock">The lock to use when opening this file</param>
        /// <param name="encoding">The character set to use when converting the file</param>
        /// <returns>An SpcfReader for reading raw bytes</returns>
        /// <exception cref="SpcfFileNotFoundException">
        /// if the file represented by path isn't found.
        /// </exception>
        static public SpcfReader OpenForTextReading(
            String path, 
            SpcfFileLockEnum fileLock,
            SpcfEncoding encoding) {

            SpcfParamValidator.CheckIsNotNullOrEmptyString(path, "Path");
            // The encoding must be non-null. It tells the reader how many bytes make up each
            // character, which file seeks depend on.
            SpcfParamValidator.CheckIsNotNull(encoding, "Encoding");
            return SpcfFile.CreateInstance(path).OpenForTextReading(fileLock, encoding);
    
        } /* OpenForTextReading() */


        /// <summary>
        /// Returns an SpcfReader for reading raw bytes from the given file with Utf8 encoding and none as the locking method.
        /// </summary>
        /// <param name="path">The absolute path of the file to read from</param>
        /// <returns>An SpcfReader for reading raw bytes</returns>
        /// <exception cref="SpcfFileNotFoundException">
        /// if the file represented by path isn't found.
        /// </exception>
        static public SpcfReader OpenForTextReading(String path) {

            SpcfParamValidator.CheckIsNotNullOrEmptyString(path, "Path");
            // The defaults applied further down are no lock and UTF-8.
            return SpcfFile.CreateInstance(path).OpenForTextReading();
    
        } /* OpenForTextReading() */


        /// <summary>
        /// Returns an SpcfReader for reading raw bytes from this SpcfFile.
        /// </summary>
        /// <returns>An SpcfReader for reading raw bytes</returns>
        /// <exception cref="SpcfFileNotFoundException">
        /// if the file represented by path isn't found.
        /// </exception>
        public virtual SpcfReader OpenForTextReading() {
            
            // The text defaults are no lock and UTF-8. Callers reading other encodings must pass
            // the encoding explicitly, or characters and seek offsets will be misread.
            return OpenForTextReading(
                SpcfFileLockEnum.None, 
                SpcfEncoding.Utf8);
    
        } /* OpenForTextReading() */


        /// <summary>
        /// Returns an SpcfWriter for opening and appending the file using the given lock.
        /// </summary>
        /// <param name="path">The absolute path of the file to read from</param>
        /// <param name="fileLock">The lock to use when opening this file</param>
        /// <param name="encoding">The character set to use when converting the file</param>
        /// <returns>An SpcfWriter for appending characters and strings to the underlying file</returns>
        /// <exception cref="SpcfIOException">
        /// If the file couldn't be opened for append
        /// </exception>        
        static public SpcfWriter OpenForTextAppending(
            String path, 
            SpcfFileLockEnum fileLock,
            SpcfEncoding encoding) {

            SpcfParamValidator.CheckIsNotNullOrEmptyString(path, "Path");
            // The encoding is checked for null here because the concrete writer needs it.
            SpcfParamValidator.CheckIsNotNull(encoding, "Encoding");
            return SpcfFile.CreateInstance(path).OpenForTextAppending(fileLock, encoding);
    
        } /* OpenForTextAppending() */


        /// <summary>
        /// Returns an SpcfWriter for opening and appending the file with no locks and Utf8 encoding.
        /// </summary>
        /// <param name="path">The absolute path of the file to read from</param>
        /// <returns>An SpcfWriter for appending characters and strings to the underlying file</returns>
        /// <exception cref="SpcfIOException">
        /// If the file couldn't be opened for append
        /// </exception>        
        static public SpcfWriter OpenForTextAppending(String path) {

            SpcfParamValidator.CheckIsNotNullOrEmptyString(path, "Path");
            // The defaults applied further down are no lock and UTF-8.
            return SpcfFile.CreateInstance(path).OpenForTextAppending();
    
        } /* OpenForTextAppending() */


        /// <summary>
        /// Returns an SpcfWriter for opening and appending the file with no locks and Utf8 encoding.
        /// </summary>
        /// <returns>An SpcfWriter for appending characters and strings to the underlying file</returns>
        /// <exception cref="SpcfIOException">
        /// If the file couldn't be opened for append
        /// </exception>        
        public virtual SpcfWriter OpenForTextAppending() {
            
            // The append defaults are no lock and UTF-8.
            return OpenForTextAppending(SpcfFileLockEnum.None, SpcfEncoding.Utf8);
    
        } /* OpenForTextAppending() */


        /// <summary>
        /// Returns an SpcfWriter for opening and writing a file using the given lock.
        /// </summary>
        /// <param name="path">The absolute path of the file to read from</param>
        /// <param name="fileLock">The lock to use when opening this file</param>
        /// <param name="encoding">The character set to use when converting the file</param>
        /// <returns>An SpcfWriter for writing characters and strings to the underlying file</returns>
        /// <exception cref="SpcfIOException">
        /// If the file couldn't be opened for writing
        /// </exception>        
        static public SpcfWriter OpenForTextWriting(
            String path, 
            SpcfFileLockEnum fileLock,
            SpcfEncoding encoding) {

            SpcfParamValidator.CheckIsNotNullOrEmptyString(path, "Path");
            // The encoding is checked for null here because the concrete writer needs it.
            SpcfParamValidator.CheckIsNotNull(encoding, "Encoding");
            return SpcfFile.CreateInstance(path).OpenForTextWriting(fileLock, encoding);
    
        } /* OpenForTextWriting() */


        /// <summary>
        /// Returns an SpcfWriter for opening and writing the file with Utf8 encoding and none as the locking method.
        /// </summary>
        /// <param name="path">The absolute path of the file to read from</param>
        /// <returns>An SpcfWriter for writing characters and strings to the underlying file</returns>
        /// <exception cref="SpcfIOException">
        /// If the file couldn't be opened for writing
        /// </exception>        
        static public SpcfWriter OpenForTextWriting(String path) {

            SpcfParamValidator.CheckIsNotNullOrEmptyString(path, "Path");
            // The defaults applied further down are no lock and UTF-8.
            return SpcfFile.CreateInstance(path).OpenForTextWriting();
    
        } /* OpenForTextWriting() */


        /// <summary>
        /// Returns an SpcfWriter for opening and writing the file with Utf8 encoding and none as the locking method.
        /// </summary>
        /// <returns>An SpcfWriter for writing characters and strings to the underlying file</returns>
        /// <exception cref="SpcfIOException">
        /// If the file couldn't be opened for writing
        /// </exception>        
        public virtual SpcfWriter OpenForTextWriting() {
            
            // The write defaults are no lock and UTF-8.
            return OpenForTextWriting(SpcfFileLockEnum.None, SpcfEncoding.Utf8);
    
        } /* OpenForTextWriting() */

        #endregion
		
        #region Public Selector Methods


        /// <summary>
        /// Gets the file extension portion of the name.  This is the portion of the name that 
        /// follows the last '.' or the empty string if the suffix doesn't exist.
        /// </summary>
        virtual public String FileExtension {
        
            get {
                
                // Only a '.' after the last separator counts, so a dot inside a directory name
                // is ignored. For example, "d.x/f" gives "".
                String name = Path;
                // A trailing dot yields the empty string; for example, "a." gives "".
                int suffixIdx = name.LastIndexOf('.');
                if (suffixIdx < name.LastIndexOf(SpcfSystem.FileSeparator, StringComparison.Ordinal)) {
                    suffixIdx = -1;
                }
                
                return suffixIdx < 0 ? 
                    "" : 
                    name.Substring(suffixIdx+1, name.Length - (suffixIdx+1));
            
            } /* get */

        } /* FileExtension */

        #endregion
    }
}
