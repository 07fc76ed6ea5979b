namespace Intuit.Jalrato.Foundations.Portability.Io
{
    using System;


    /// <summary>
    /// An abstract representation of a system specific directory or a file within a directory structure.
    /// </summary>
    abstract class SpcfFileSystemEntry  {


        #region Constructors

        /// <summary>
        /// Instantiates a SpcfFileSystemEntry.
        /// </summary>
        public SpcfFileSystemEntry() {
        } /* SpcfFileSystemEntry() */

        #endregion


        #region Public Abstract/Interface Methods


        /// <summary>
        /// Copies file of a file or a directory (recrusively) without an exception.
        /// </summary>
        /// <param name="targetPath">Target path for copying the file or directory</param>
        /// <returns>True if copy succeeds, false others wise</returns>
        public abstract bool Copy(String targetPath);
        
    
        /// <summary>
        /// Deletes the file or directory (recrusively) from the file system without 
		/// throwing an exception.
        /// </summary>
        public abstract bool Delete();


        /// <summary>
		/// Determines whether or not the receiver actually exists in the file system without 
		/// throwing an exception.
        /// </summary>
        public abstract bool Exists();


        /// <summary>
		/// Determines whether or not the receiver is actually a directory in the file system without 
		/// throwing an exception.
        /// </summary>
        /// <returns>True when the receiver is a directory in the file system, false otherwise.</returns>
        public abstract bool IsDirectory();


        /// <summary>
		/// Determines whether or not the receiver is actually a file in the file system without 
		/// throwing an exception.
        /// </summary>
        /// <returns>True when the receiver is a file in the file system, false otherwise.</returns>
        public abstract bool IsFile();


        /// <summary>
        /// Moves a directory or a file to a new path.
        /// </summary>
        /// <param name="newPath">New path where the file or directory will move</param>
        /// <returns>True if the move succeeds, false otherwise.</returns>
        public abstract bool Move(String newPath);



        /// <summary>
        /// Gets the file system name of the receiver.
        /// </summary>
        abstract public String Name {
        
            // Each concrete entry supplies its own name; this base class never computes it.
            get;
        
        } /* Name */


        /// <summary>
        /// Gets the path of the this directory's parent.  The return value will be null if the path does not 
        /// specify a parent directory.
        /// </summary>
        abstract public String ParentPath {
        
            // Null means there is no parent. ParentDirectory and ParentName both rely on that
            // null.
            get;
        
        } /* ParentPath */

        /// <summary>
        /// Gets the path of the receiver.
        /// </summary>
        abstract public String Path {
        
            get;
        
        } /* Path */

        #endregion        
        #region Public  Methods

        /// <summary>
        /// Answers if the path points to a directory.
        /// </summary>
        /// <param name="path">Path to check</param>
        /// <returns>True if path points to a directory false otherwise</returns>
        public static bool IsDirectory(String path) {
            // A path counts as a directory only if a directory exists there now. A nonexistent
            // path is reported as neither a directory nor a file.
            return SpcfDirectory.Exists(path);
        } /* IsDirectory() */
        


        /// <summary>
        /// Answers if the path points to a file.
        /// </summary>
        /// <param name="path">Path to check</param>
        /// <returns>True if path points to a file false otherwise</returns>
        public static bool IsFile(String path) {
            // This is true only for an existing file; a directory at the same path gives false.
            return SpcfFile.Exists(path);
        } /* IsFile() */

        
        /// <summary>
        /// Gets the parent directory of the path. 
        /// 
        /// When the path does not specify a parent directory, i.e. is top level, this 
        /// method will return null. Call this method on a directory to retrieve its parent.
        /// </summary>
        /// <returns>The parent directory</returns>
        virtual public SpcfDirectory ParentDirectory {
            
            get {
                
                // The parent path is read once here, but the factory call below reads ParentPath a
                // second time, so a property that varies between reads would use the newer value.
                String parentPath = ParentPath;
                
                // No directory object is created when there is no parent, and callers must handle
                // the null result.
                return (parentPath == null) ? null : SpcfDirectory.CreateInstance(ParentPath);
            
            } /* get */

        } /* ParentDirectory */


        /// <summary>
        /// Gets the name of the this file's parent.  
        /// 
        /// The return value will be the empty string if the File does not specify a parent.
        /// </summary>
        virtual public String ParentName {
        
            get {
            
                // The empty string, not null, is the result for an entry that has no parent.
                String result = "";
                SpcfDirectory directory = ParentDirectory;
                
                if (directory != null) {
                    result = directory.Name;
                }
                
                return result;
            
            } /* get */

        } /* ParentName */

        #endregion
    }
}
