/*
 * Collects what is to be indexed: single files, zip archives and directory trees, each stored once
 * by absolute path, plus a lowercase list of file extensions fixed at construction. The Add
 * methods normalise paths through FileInfo or DirectoryInfo and skip duplicates. AddFileToIndex
 * also drops files whose extension is not listed, and AddDirToIndex folds nested directories into
 * their outermost one. GetUniqueFilesToProcess expands the directories recursively and merges them
 * with the single files, and TotalNumberOfFilesToProcess adds a count of matching zip entries;
 * both read the disk on every call. Clear empties the three path lists, so the same instance can
 * be reused with the same extensions.
 */
using System;
using System.IO;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;

namespace Intuit.Jalrato.Map.Search.Lucene
{
    internal class ContentToIndex
	{
        /// <summary>
        /// Entries are lowercased copies of the constructor's input, and the returned list is the
        /// live field, so callers can change it directly.
        /// </summary>
        public IList<string> FileExtensionsToIndex
        {
            get { return mFileExtensionsToIndex; }
        }
		
	    /// <summary>
        /// Files to index.
        /// </summary>
        public IList<string> FilePaths
        {
            get { return mFilePaths; }
        }

        /// <summary>
        /// Zip files to index.
        /// </summary>
        public IList<string> ZipFilePaths
        {
            get { return mZipFilePaths; }
        }

        /// <summary>
        /// Directories to index.
        /// </summary>
        public IList<string> DirPaths
        {
            get { return mDirPaths; }
        }

        /// <summary>
        /// Outside the class, instances can only come from the public constructor, which creates
        /// all four lists; this one would leave them null.
        /// </summary>
        private ContentToIndex()
        {
            
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="fileExtensionsToIndex">
        /// File extensions for which files will get indexed.
        /// </param>
        public ContentToIndex(string[] fileExtensionsToIndex)
        {
            mFilePaths = new List<string>();
            mZipFilePaths = new List<string>();
            mDirPaths = new List<string>();
            mFileExtensionsToIndex = new List<string>();
            // A null array or a null entry throws here, from the foreach or ToLower. The directory
            // scan compares against FileInfo.Extension, which includes the leading dot, so only
            // entries such as ".txt" match there.
            foreach (string fileExt in fileExtensionsToIndex)
            {
                mFileExtensionsToIndex.Add(fileExt.ToLower());
            }
        }

        /// <summary>
        /// Gets unique files to process, i.e. the list of files that should get considered for indexing.
        /// </summary>
        public IList<string> GetUniqueFilesToProcess()
        {
            // Keyed by full path, so a file added directly and also found under an added directory
            // is listed once; keys use the default case-sensitive string comparison.
            IDictionary<string, FileInfo> uniqueFilesToProcess = new Dictionary<string, FileInfo>();
            foreach (string filePath in mFilePaths)
            {
                // Explicit files were already filtered by extension in AddFileToIndex, so they are
                // not checked again here.
                FileInfo fileInfo = new FileInfo(filePath);
                uniqueFilesToProcess[fileInfo.FullName] = fileInfo;
            }

            foreach (string dir in mDirPaths)
            {
                DirectoryInfo dirInfo = new DirectoryInfo(dir);
                // Searches every subdirectory, so each call walks the whole tree again; a
                // directory that no longer exists makes GetFiles throw DirectoryNotFoundException.
                foreach (FileInfo fileInfo in dirInfo.GetFiles("*.*", SearchOption.AllDirectories))
                {
                    if (mFileExtensionsToIndex.Contains(fileInfo.Extension.ToLower()))
                        uniqueFilesToProcess[fileInfo.FullName] = fileInfo;
                }
            }
            // Zip archives are not part of this list, and the order follows the dictionary's keys
            // rather than any sort.
            return new List<string>(uniqueFilesToProcess.Keys);
        }

        /// <summary>
        /// Gets the total number of files that need to be processed.
        /// Considers all type of paths - file, zip and dir.
        /// </summary>
        public int TotalNumberOfFilesToProcess
        {
            get
            {
                // Recomputes everything on each read: directories are scanned again and every zip
                // archive is reopened.
                int numberOfFilesToProcess = 0;

                // Consider all files
                numberOfFilesToProcess += GetUniqueFilesToProcess().Count;

                // Get zipped files
                foreach (var zipFile in mZipFilePaths)
                {
                    // using disposes the archive once its entries are counted, which releases the
                    // file handle.
                    using (var zip = new ZipFile(zipFile))
                    {
                        foreach (ZipEntry zEntry in zip)
                        {
                            if (zEntry.IsFile)
                            {
                                // Only names with exactly one dot count: "docs/a.txt" splits into
                                // "docs/a" and "txt" and matches ".txt", while "a.b.txt" or
                                // "v1.0/a.txt" split into three parts and are not counted.
                                string[] splits = zEntry.Name.Split('.');
                                if ((splits.Length == 2) && mFileExtensionsToIndex.Contains("." + splits[1].ToLower()))
                                    numberOfFilesToProcess++;
                            }
                        }
                    }
                }
                return numberOfFilesToProcess;
            }
        }


        /// <summary>
        /// Clears paths collected so far.
        /// </summary>
        public void Clear()
        {
            // Goes through the properties, which return the same list objects, so any list
            // reference a caller holds is emptied too; the extension list is kept.
            DirPaths.Clear();
            FilePaths.Clear();
            ZipFilePaths.Clear();
        }

        /// <summary>
        /// Adds the file to index.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        public void AddFileToIndex(string filePath)
        {
            try
            {
                LuceneSearchException.CheckNullArg(this, filePath, "filePath");
                FileInfo fileInfo = new FileInfo(filePath);
                // FullName resolves a relative path against the process's current directory, so
                // the same file given relatively and absolutely maps to one entry.
                string absFilePath = fileInfo.FullName;

                bool isATypeToIndex = false;
                foreach (string ext in FileExtensionsToIndex)
                {
                    // Suffix test on the lowercased full path; a file that matches no listed
                    // extension is skipped without any error.
                    if (absFilePath.ToLower().EndsWith(ext))
                    {
                        isATypeToIndex = true;
                        break;
                    }
                }
                if (isATypeToIndex && !FilePaths.Contains(absFilePath))
                {
                    FilePaths.Add(absFilePath);
                }
            }
            catch (Exception e)
            {
                LuceneSearchException.WrapNonMapException(this, "Failed to add file to index", e);
                // If the wrap call returns, throw; rethrows the original exception with its stack
                // trace intact.
                throw;
            }
        }

        /// <summary>
        /// Adds the zip file to index.
        /// </summary>
        /// <param name="zipFilePath">The zip file path.</param>
        public void AddZipFileToIndex(string zipFilePath)
        {
            try
            {
                LuceneSearchException.CheckNullArg(this, zipFilePath, "zipFilePath");
                FileInfo fileInfo = new FileInfo(zipFilePath);
                string absFilePath = fileInfo.FullName;

                // Unlike AddFileToIndex, no extension check is made here; entries inside the
                // archive are filtered only when counted.
                if (!ZipFilePaths.Contains(absFilePath))
                {
                    ZipFilePaths.Add(absFilePath);
                }
            }
            catch (Exception e)
            {
                LuceneSearchException.WrapNonMapException(this, "Failed to add zip file to index", e);
                throw;
            }
        }

        /// <summary>
        /// Adds the dir to index.
        /// </summary>
        /// <param name="dirPath">The dir path.</param>
        public void AddDirToIndex(string dirPath)
        {
            try
            {
                LuceneSearchException.CheckNullArg(this, dirPath, "dirPath");
                DirectoryInfo dirInfo = new DirectoryInfo(dirPath);
                string absDirPath = dirInfo.FullName;

                bool alreadyAdded = false;
                // Keeps DirPaths free of nesting, so the recursive scan does not reach the same
                // file through two entries.
                for (int dirIndex = 0; dirIndex < DirPaths.Count; dirIndex++)
                {
                    if (absDirPath == DirPaths[dirIndex])
                    {
                        alreadyAdded = true;
                        break;
                    }
                    // The new path lies under a stored one, e.g. "C:\data\a" when "C:\data" is
                    // stored, so it adds nothing; the appended backslash stops "C:\data2" from
                    // counting as inside "C:\data".
                    if (absDirPath.Contains(DirPaths[dirIndex] + "\\"))
                    {
                        alreadyAdded = true;
                        break;
                    }
                    // A stored entry lies under the new path, e.g. "C:\data\a" stored and
                    // "C:\data" added, so the outer directory replaces it in the same slot.
                    if (DirPaths[dirIndex].Contains(absDirPath + "\\"))
                    {
                        DirPaths[dirIndex] = absDirPath;
                        alreadyAdded = true;
                        break;
                    }
                }
                if (!alreadyAdded)
                {
                    DirPaths.Add(absDirPath);
                }
            }
            catch (Exception e)
            {
                LuceneSearchException.WrapNonMapException(this, "Failed to add directory to index", e);
                throw;
            }
        }

        /// <summary>
        /// Filled once by the constructor with lowercase entries; Clear leaves it untouched.
        /// </summary>
        private IList<string> mFileExtensionsToIndex;                               // file extention to index
        private IList<string> mFilePaths;                                           // collection of files to index
        private IList<string> mZipFilePaths;                                        // collection of zip files to index
        private IList<string> mDirPaths;                                            // collection of dirs to index
	}
}
