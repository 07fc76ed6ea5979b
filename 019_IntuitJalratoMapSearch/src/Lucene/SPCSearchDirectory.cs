/*
 * Copies every entry of a client-supplied IIndexDirectory into an in-memory Lucene RAMDirectory
 * when constructed, then serves all Lucene Directory calls from that copy. The constructor does
 * the whole load up front, so later reads, writes, renames and deletes only affect the in-memory
 * copy and never reach the client's streams. Every override simply forwards to the wrapped
 * RAMDirectory.
 */
namespace Intuit.Jalrato.Map.Search.Lucene {
    using System.IO;
    using global::Lucene.Net.Store;
    using Intuit.Jalrato.Map.Search;

    /// <summary>
    /// A Lucene Directory implementation necessary for the Query Build time index.
    /// </summary>
    internal class SPCSearchDirectory : global::Lucene.Net.Store.Directory {

        /// <summary>
        /// Holds the loaded index files; set by the public constructor and used by every Directory
        /// override.
        /// </summary>
        private RAMDirectory mWrappedLuceneDirectory;

        private SPCSearchDirectory() {

        }

        /// <summary>
        /// Constructor.
        /// </summary>
        internal SPCSearchDirectory(IIndexDirectory directory) {
            // A null directory throws before the RAMDirectory is created, so no partial object is
            // built.
            LuceneSearchException.CheckNullArg(this, directory, "directory");
            mWrappedLuceneDirectory = new RAMDirectory();
            InitRAMDirectory(directory);
        }

        /// <summary>
        /// Initializes the RAM Directory based on the client supplied IIndexDirectory
        /// implementation.
        /// </summary>
        /// <param name="directory"></param>
        void InitRAMDirectory(IIndexDirectory directory) {
            // Entries are addressed by index from 0 to Length - 1; a Length of 0 leaves the
            // RAMDirectory empty, and a Length of 3 copies three files.
            for (int i = 0; i < directory.Length; i++) {
                string name = directory.GetName(i);
                SearchException.Assert(this, name != null, "Improper client IIndexingDirectory " +
                    "implementation: GetName({0}) returned null", i);
                Stream input = directory.GetStream(i);
                SearchException.Assert(this, input != null, "Improper client IIndexingDirectory " +
                    "implementation: GetStream({0}) returned null", i);

                // Each client entry becomes an in-memory file under the name that GetName
                // returned.
                IndexOutput outputFile = mWrappedLuceneDirectory.CreateOutput(name);
                SearchException.Assert(this, outputFile != null, "Internal Error: Failed to " +
                    "create RAMDirectory output");

                // ReadByte returns an int so that -1 can mark the end of the stream apart from the
                // byte value 255; it is cast to byte only after that check.
                int bytedata;
                while ((bytedata = input.ReadByte()) != -1) {
                    outputFile.WriteByte((byte)bytedata);
                }

                // Closing finishes the in-memory file before the next entry is copied.
                outputFile.Close();
            }           
            
        }

        #region Document Directory API

        public override string[] List() {
            return mWrappedLuceneDirectory.List();
        }

        public override bool FileExists(string name) {
            return mWrappedLuceneDirectory.FileExists(name);
        }

        public override long FileModified(string name) {
            return mWrappedLuceneDirectory.FileModified(name);
        }

        public override void TouchFile(string name) {
            mWrappedLuceneDirectory.TouchFile(name);
        }

        public override void DeleteFile(string name) {
            mWrappedLuceneDirectory.DeleteFile(name);
        }

        public override void RenameFile(string from, string to) {
            mWrappedLuceneDirectory.RenameFile(from, to);
        }

        public override long FileLength(string name) {
            return mWrappedLuceneDirectory.FileLength(name);
        }

        public override IndexOutput CreateOutput(string name) {
            return mWrappedLuceneDirectory.CreateOutput(name);
        }

        public override IndexInput OpenInput(string name) {
            return mWrappedLuceneDirectory.OpenInput(name);
        }

        public override Lock MakeLock(string name) {
            return mWrappedLuceneDirectory.MakeLock(name);
        }

        public override void Close() {
            mWrappedLuceneDirectory.Close();            
        }

        #endregion
    }
}
