using System;
namespace Intuit.Jalrato.Foundations.Portability.Io
{    
    
    /// <summary>
    /// An abstract representation of a system specific directory within a directory hierarchy.  Typically this 
    /// directory will be either a directory or a folder depending on the operating system.  This class is used to
    /// create, delete and list the contents of the directory within the system specific file system.
    /// </summary>
    abstract class SpcfDirectory : SpcfFileSystemEntry {

        #region Interface/Abstract Methods


        /// <summary>
        /// Creates the directory as it is currently named.
        /// </summary>
        public abstract void CreateDirectory();


        /// <summary>
        /// Answers with the <code>String</code> array of the files and directories stored in the directory 
        /// actually referenced by the receiver.
        /// </summary>
        /// <returns>The list of entries in the referenced directory</returns>
        public abstract String[] List();

        #endregion


        #region Constructors


        /// <summary>
        /// public constructor
        /// </summary>
        public SpcfDirectory() {
        } /* SpcfDirectory() */


        /// <summary>
        /// Instantiates an SpcfDirectory specific to the underlying hardware/OS environment and sets
        /// the path to the file or empty if a path is not specified.
        /// </summary>
        public static SpcfDirectory CreateInstance(String path) {
            return SpcfFactory.Instance.CreateDirectory(path);
        } /* CreateInstance() */


        /// <summary>
        /// Instantiates a File specific to the underlying hardware/OS environment and sets
        /// the path to the file or empty if a path is not specified.
        /// </summary>
        public static SpcfDirectory CreateInstance(String path, String name) {

            // The separator comes from the platform, so paths joined here follow the host file
            // system.
            String fileSeparator = SpcfSystem.FileSeparator;
            
            // A separator is added only when one is missing. For example, "a" joined with "b"
            // becomes "a/b" when the separator is "/", and "a/" joined with "b" also becomes
            // "a/b".
            if (!path.EndsWith(fileSeparator)) {
                path += fileSeparator;
            }
            
            if (name.Contains(fileSeparator)){
                // The substring starts at the last separator, so the separator is kept. For
                // example, "x/y" becomes "/y", and joined with "a" the result is "a//y".
                name = name.Substring(name.LastIndexOf(fileSeparator));
            }
            
            path += name;
    
            // The directory object is created for the joined path without touching the disk.
            return SpcfFactory.Instance.CreateDirectory(path);         

        } /* CreateInstance() */

        #endregion
        

        #region Public Static Methods


        /// <summary>
        /// Copies the directory structure recursively using specified source and 
        /// target paths.
        /// </summary>
        /// <param name="sourcePath">The source path to copy</param>
        /// <param name="targetPath">The target path to copy</param>
        /// <returns>True if copy succeeds false otherwise</returns>
        static public bool Copy(String sourcePath, String targetPath) {
            // A directory object is built for the source path, and its own Copy reports success or
            // failure.
            return SpcfDirectory.CreateInstance(sourcePath).Copy(targetPath);
        } /* Copy() */
        

        /// <summary>
        /// Primary factory for SpcfDirectory instances that hides the instantiation of
        /// the concrete class that represent a directory within the OS/hardware architecture
        /// that the application/plugin is executing.  Use SpcfDirectory instances when 
        /// you need to create a new directory within a directory/file system.  This
        /// factory method will create a new directory and return it with the specified path.
        /// <para/>

        /// Note: This method will NOT overwrite a directory, when executed, if a directory
        /// already exist at the specified path.  It may create multiple levels of directories
        /// if the path specifies a subdirectory that does not exist.  i.e. ./directory1/directory2/directory3/ 
        /// may be called in an environment where directory1 exists but directory2 AND directory3 do not 
        /// exist.  In this case, both directory2 and directory3 will be created.
        /// </summary>
        /// <param name="path">The full address of the SpcfDirectory to create</param>
        /// <returns>A new directory with the specified path</returns>
        static public SpcfDirectory CreateDirectory(String path) {
            // The directory object is created first and then made on disk. Any exception from
            // CreateDirectory reaches the caller before a directory is returned.
            SpcfDirectory directory = CreateInstance(path);
            directory.CreateDirectory();            

            return directory;
        } /* CreateDirectory() */



        /// <summary>
        /// Deletes the entire directory structure recursively at the specified path.
        /// </summary>
        /// <param name="path">The path to delete</param>
        /// <returns>True if delete succeeds false otherwise</returns>
        static public bool Delete(String path) {
            return SpcfDirectory.CreateInstance(path).Delete();
        } /* Delete() */



        /// <summary>
		/// Determines whether or not a directory exists in the file system without 
		/// throwing an exception.
        /// <returns>True when the receiver is a directory in the file system, false otherwise.</returns>
        static public bool Exists(String path) {
            return SpcfDirectory.CreateInstance(path).Exists();
        } /* Exists() */


        /// <summary>
        /// Lists all the available entries in a directory.
        /// </summary>
        /// <param name="path">Path to look for available entries</param>
        static public String[] List(String path) {
            return CreateInstance(path).List();
        } /* List() */

        /// <summary>
        /// Lists all the available entries a directory along with the type(File or SpcfDirectory)
        /// </summary>
        virtual public SpcfFileSystemEntry[] ListEntries() {
            
            // A null listing is passed straight through as null, whereas an empty listing produces
            // an empty array.
            String[] entryList = this.List();
        
            if (entryList == null) {
                return null;
                
            } else {
                
                String parentPath = Path;
                // Each name can yield both a file and a directory object, so the array is sized at
                // twice the number of names. For 3 names the capacity is 6.
                SpcfFileSystemEntry[] entryArray = new SpcfFileSystemEntry[entryList.Length*2];
                int counter = 0;
                
                for(int i=0;i<entryList.Length; i++) {
                
                    // Both a file probe and a directory probe are built for every name, and
                    // whichever exists on disk is kept.
                    SpcfFile file = SpcfFile.CreateInstance(parentPath, entryList[i]);
                    SpcfDirectory fileSystemEntry = 
                        SpcfDirectory.CreateInstance(parentPath, entryList[i]);
                    
                    // When both checks are true, both objects are added, which is why the array
                    // has two slots per name.
                    if (file.Exists()) {
                        entryArray[counter] = file;
                        counter++;
                    }
                    
                    if (fileSystemEntry.Exists()) {
                        entryArray[counter] = fileSystemEntry;
                        counter++;
                    }
                }
                
                // Sweep up the remaining allocations...
                return Collections.SpcfArraysUtil.Resize<SpcfFileSystemEntry>(entryArray, counter);
            }
        } /* ListEntries() */


        /// <summary>
        /// Lists all the available entries a directory along with the type(File or SpcfDirectory)
        /// </summary>
        static public SpcfFileSystemEntry[] ListEntries(String path) {
            // The directory object is created for the path first; a null listing from it is
            // returned as null.
            return CreateInstance(path).ListEntries();
        } /* ListEntries() */


        /// <summary>
        /// Moves the directory structure recursively using specified source and 
        /// target paths.
        /// </summary>
        /// <param name="oldPath">The source path to copy</param>
        /// <param name="newPath">The target path to copy</param>
        /// <returns>True if copy succeeds false otherwise</returns>
        static public bool Move(String oldPath, String newPath) {
            return SpcfDirectory.CreateInstance(oldPath).Move(newPath);
        } /* Move() */
        #endregion
        
    
    }
} /* end of class declaration SpcfDirectory */
