using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using Intuit.Jalrato.Map.Search.Tracing;

using Lucene.Net.Documents;

using Majestic12;

using ICSharpCode.SharpZipLib.Zip;

namespace Intuit.Jalrato.Map.Search.Lucene
{
    /// <summary>
    /// Implementation of XHTMLIndexer using Majestic Hhtml Parsing API and Lucene Indexing API
    /// </summary>
    public class XHTMLIndexer : IXHTMLIndexer, IDisposable
    {
        #region Private Members
        /// <summary>
        /// Parser reference that will be created and maintained by the XHTMLIndexer class.
        /// Used internally to parse elements from files.
        /// </summary>
        private HTMLparser mHTMLParser;

        /// <summary>
        /// Dictionary of indexed terms that will be created and maintained by the XHTMLIndexer class.
        /// </summary>
        private IDictionary mDictionary;

        /// <summary>
        /// Indexer, can only create or open an existing index, not both at the same time
        /// </summary>
        private Indexer mIndexer;

        /// <summary>
        /// Searcher, used during incremental indexing to lookup if an existing entry should be overwritten or not
        /// </summary>
        private Searcher mSearcher;

        /// <summary>
        /// Instance of ISearchTextProcessingPolicy interface that will be used in text parsing, element filtering 
        /// and stemming operations as necessary.
        /// </summary>
        private ITextExtractionPolicy mTextExtractionPolicy;

        /// <summary>
        /// Text Extraction Policy used to create Dictionary
        /// </summary>
        private ITextExtractionPolicy mDictionaryTextExtractionPolicy;

        /// <summary>
        /// File system path to the directory where the index is stored
        /// </summary>
        private string mIndexDirPath;

        /// <summary>
        /// Flag indicating whether indexed terms offsets are to be stored or not in the index file. 
        /// False by default unless explicitly set by the caller.
        /// </summary>
        private bool mStoreTermsOffsets;

        /// <summary>
        /// Dictionary of HTMLTagProcessDirective instances representing how parser shall process 
        /// HTMLTags or Meta Tags as they are encountered by the HTMLParser.
        /// Key: either name of HTMLTag to process, or name of the Meta tag to process
        /// Value: HTMLTagProcessDirective instance with directions on how parser shall process the elements.
        /// </summary>
        private IDictionary<string, HTMLTagProcessDirective> mHTMLTagProcessDirectives;

        /// <summary>
        /// Name of the meta tag to omit on if found in a file, if any
        /// </summary>
        private string mOmitMetaTagName;

        /// <summary>
        /// Content value to omit on, if any
        /// </summary>
        private string mOmitMetaTagContentValue;

        /// <summary>
        /// Field name of the path of indexed file
        /// </summary>
        private const string kIndexFieldNamePath = "path";

        /// <summary>
        /// Field name of last modified date of indexed file
        /// </summary>
        private const string kIndexFieldNameLastModDate = "moddate";

        /// <summary>
        /// Collection of callbacks info that will be called as indexing progresses
        /// </summary>
        private IList<IndexingCallbackInfo> mCallbackInfos;

        /// <summary>
        /// Collection of files that are to be indexed
        /// </summary>
        private ContentToIndex mContentToIndex;

        /// <summary>
        /// Dictionary containing an occurance count of fields that are to be indexed, the key being a base field name
        /// and value is the number of occurances of that field in the current document.
        /// This then used to create field names with an incrementing integer appended at the end of the field name.
        /// In addition if StoreTermsOffsets is set to true another field is created which stores the offset of the field indexed
        /// </summary>
        private IDictionary<string, int> mOffsetFieldOccurances;

        /// <summary>
        /// List of fields that are created as KeyWordFields that are to be stored until the first call
        /// to CreateIndex is made. This is because the only way to set a KeyWordField is to do so
        /// when the Indexer is created in CreateIndex.
        /// </summary>
        private IList<string> mKeywordFields;
        #endregion

        #region Constructors
        /// <summary>
        /// Private parameterless constructor
        /// </summary>
        private XHTMLIndexer()
        {
        }

        /// <summary>
        /// Internal constructor
        /// </summary>
        /// <param name="indexDirPath"></param>
        internal XHTMLIndexer(string indexDirPath, IDictionary dictionaryToAddIndexedWordsTo, ITextExtractionPolicy policy)
        {
            try
            {
                LuceneSearchException.CheckNullArg(this, indexDirPath, "indexDirPath");

                mTextExtractionPolicy = policy;
                mIndexDirPath = indexDirPath;
                mDictionary = dictionaryToAddIndexedWordsTo;
                mStoreTermsOffsets = false;

                mHTMLTagProcessDirectives = new Dictionary<string, HTMLTagProcessDirective>();

                mCallbackInfos = new List<IndexingCallbackInfo>();

                mContentToIndex = new ContentToIndex(new string[] {".html", ".htm"});

                mKeywordFields = new List<string>();
            }
            catch (Exception ex)
            {
                LuceneSearchException.WrapNonMapException(this, LuceneImplExceptionMessage.FAILED_TO_INSTANTIATE_XHTML_INDEXER, ex);
                throw;
            }
        }

        /// <summary>
        /// Set HTMLparser configuration
        /// </summary>
        private void ConfigureHTMLParser()
        {
            // Chunk hash mode is off, so HandleMetaEncoding converts params to a hash before
            // looking them up by name.
            mHTMLParser.SetChunkHashMode(false); // save some cpu
            mHTMLParser.bKeepRawHTML = true; // want raw HTML
            mHTMLParser.bDecodeEntities = true; // make things readable
            // Whitespace compression is off, which leaves the whitespace-only check in
            // ParseAndIndex unused.
            mHTMLParser.bAutoExtractBetweenTagsOnly = true; // want only stuff between real tags
            mHTMLParser.bAutoKeepComments = true;
            mHTMLParser.bAutoKeepScripts = true; // we want to know difference between scripts embedded and client-side
            mHTMLParser.bCompressWhiteSpaceBeforeTag = false;
            mHTMLParser.bAutoMarkClosedTagsWithParamsAsOpen = false;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Returns the Dictionary of words used for indexing
        /// </summary>
        public IDictionary DictionaryToAddIndexedWordsTo
        {
            get
            {
                return mDictionary;
            }
        }

        /// <summary>
        /// Get or sets flag to indicate if to store indexed terms position offsets in index or not.
        /// By default the flag is set to false unless otherwise explicitly set to true.
        /// </summary>
        public bool StoreTermsOffsets
        {
            set
            {
                mStoreTermsOffsets = value;
            }
            get
            {
                return mStoreTermsOffsets;
            }
        }

        private ITextExtractionPolicy DictionaryTextExtractionPolicy
        {
            get
            {
                if (mDictionaryTextExtractionPolicy == null)
                {
                    // create new policy
                    mDictionaryTextExtractionPolicy = new TextExtractionPolicy();

                    // copy stop words if indexer has a text extraction policy
                    if (mTextExtractionPolicy != null)
                    {
                        mDictionaryTextExtractionPolicy.StopWordsContent = mTextExtractionPolicy.StopWordsContent;
                        mDictionaryTextExtractionPolicy.StemmingOverrideWordsContent = mTextExtractionPolicy.StemmingOverrideWordsContent;
                    }
                }

                return mDictionaryTextExtractionPolicy;
            }
        }
        #endregion

        #region Interface
        #region IXHTMLIndexer members
        /// <summary>
        /// Process specific element text for index
        /// </summary>
        /// <param name="tagName">html tag name that is to be indexed</param>
        /// <param name="indexOption">indicates how to index the element text's terms</param>
        /// <param name="storeOption">indicates how to store the element text's terms</param>
        /// <param name="boost">positive number indicating the importance of the element text, number larger than 1 would increase the importance of the element, numbers less than 1 would decrease the importance of that element
        /// </param>
        /// <param name="addIndexedTermsToDictionary">indicates if indexed terms are to be added to dictionary or not</param>
        public void ProcessElementText(string tagName, FieldIndexOption indexOption, FieldStoreOption storeOption, float boost, bool addIndexedTermsToDictionary)
        {
            try
            {
                LuceneSearchException.CheckNullArg(this, tagName, "tagName");
                LuceneSearchException.CheckNullArg(this, indexOption, "indexOption");
                LuceneSearchException.CheckNullArg(this, storeOption, "storeOption");
 
                // Keys are lower-cased so they match the lower-cased meta names used during
                // parsing.
                tagName = tagName.ToLower();

                HTMLTagProcessDirective elementProcessDirective = new HTMLTagProcessDirective();
                elementProcessDirective.Type = HTMLTagProcessDirective.TagType.Element;
                elementProcessDirective.Name = tagName;
                elementProcessDirective.StoreOption = storeOption;
                elementProcessDirective.IndexOption = indexOption;
                elementProcessDirective.Boost = boost;
                elementProcessDirective.AddIndexedTermsToDictionary = addIndexedTermsToDictionary;

                // Dictionary.Add throws on a duplicate key, so registering the same tag twice, or
                // an element and a meta tag with the same name, fails.
                mHTMLTagProcessDirectives.Add(tagName, elementProcessDirective);

                if (indexOption == FieldIndexOption.UN_TOKENIZED)
                {
                    mKeywordFields.Add(tagName);
                }
            }
            catch (Exception ex)
            {
                LuceneSearchException.WrapNonMapException(this, LuceneImplExceptionMessage.FAILED_TO_PROCESS_XHTML_ELEMENT_TEXT, ex);
                throw;
            }
        }

        /// <summary>
        /// Process the content value of a specific meta tag for index
        /// </summary>
        /// <param name="name">name of the meta tag</param>
        /// <param name="indexOption">indicates how to index the element text's terms</param>
        /// <param name="storeOption">indicates how to store the element text's terms</param>
        /// <param name="boost">positive number indicating the importance of the element text, number larger than 1 would increase the importance of the element, numbers less than 1 would decrease the importance of that element
        /// </param>
        /// <param name="addIndexedTermsToDictionary">indicates if indexed terms are to be added to dictionary or not</param>
        public void ProcessMetaTag(string name, FieldIndexOption indexOption, FieldStoreOption storeOption, float boost, bool addIndexedTermsToDictionary)
        {
            try
            {
                LuceneSearchException.CheckNullArg(this, name, "name");
                LuceneSearchException.CheckNullArg(this, indexOption, "indexOption");
                LuceneSearchException.CheckNullArg(this, storeOption, "storeOption");
                // Boost must be between 0 and float.MaxValue for meta tags; ProcessElementText
                // does not check this range.
                LuceneSearchException.CheckArgRange(this, boost, 0, float.MaxValue, "boost");

                name = name.ToLower();

                HTMLTagProcessDirective elementProcessDirective = new HTMLTagProcessDirective();
                elementProcessDirective.Type = HTMLTagProcessDirective.TagType.Meta;
                elementProcessDirective.Name = name;
                elementProcessDirective.StoreOption = storeOption;
                elementProcessDirective.IndexOption = indexOption;
                elementProcessDirective.Boost = boost;
                elementProcessDirective.AddIndexedTermsToDictionary = addIndexedTermsToDictionary;

                mHTMLTagProcessDirectives.Add(name, elementProcessDirective);

                if (indexOption == FieldIndexOption.UN_TOKENIZED)
                {
                    mKeywordFields.Add(name);
                }
            }
            catch (Exception ex)
            {
                LuceneSearchException.WrapNonMapException(this, LuceneImplExceptionMessage.FAILED_TO_PROCESS_XHTML_META_TAG, ex);
                throw;
            }
        }

        public IIndexingStatus CreateIndex(bool createNew, bool incremental)
        {
            IndexingStatus indexingStatus = null;

            try
            {
                // dispose existing parser if any
                if (mHTMLParser != null)
                {
                    // The parser is recreated on every run so no state is left from an earlier
                    // parse.
                    mHTMLParser.Close();
                }

                // instantiate new parser
                mHTMLParser = new HTMLparser();

                // configure html parser
                ConfigureHTMLParser();

                // if creating new index
                // create/truncate dictionary
                // and set incremental false
                if (createNew == true)
                {
                    // no incremental if we are creating anyway
                    incremental = false;

                    // truncate existing
                    if (mDictionary != null)
                    {
                        mDictionary.CreateNew();
                    }
                }

                // dispose indexer if any
                if (mIndexer != null)
                {
                    mIndexer.Close();
                }

                // create new indexer
                mIndexer = new Indexer(mIndexDirPath, createNew, mTextExtractionPolicy);

                // dispose searcher if any
                if (mSearcher != null)
                {
                    mSearcher.Close();
                }

                // create new searcher
                mSearcher = new Searcher(mIndexDirPath);

                // set the keyword only fields in the indexer
                foreach (string field in mKeywordFields)
                {
                    mIndexer.AddKeywordField(field);
                }
                mKeywordFields.Clear();

                // create indexing status object
                indexingStatus = new IndexingStatus();

                // set start time
                indexingStatus.BeginTime = DateTime.Now;

                // total file count
                indexingStatus.TotalNumberOfFilesToProcess = mContentToIndex.TotalNumberOfFilesToProcess;

                // set in progress
                indexingStatus.Status = IndexOperationStatus.IN_PROGRESS;

                // capture start time
                DateTime startTime = DateTime.Now;

                // if incremental remove index entries and dictionary words
                // not reflective of the current state of corpus of docs to index
                if (incremental == true)
                {
                    // Documents for files or zip entries no longer on disk are removed before any
                    // indexing, so the counts that decide the dictionary cleanup are ready.
                    RemoveNonexistingIndexEntries(indexingStatus); // only remove from index first
                }

                // index all files
                if (HandleIndexingZipFiles(incremental, indexingStatus))
                {
                    HandleIndexingFiles(incremental, indexingStatus);
                }

                // trace
                SearchTraceUtil.TraceIndexer(TraceEventType.Information, "Total number of files processed is " + indexingStatus.NumberOfFilesProcessedSoFar);

                // trace
                SearchTraceUtil.TraceIndexer(TraceEventType.Information, "Optimizing indexes...");

                // The index and searcher are reopened only when incremental deletions happened, so
                // the dictionary check that follows searches an index that already reflects those
                // deletions; dictionary words are removed only after index entries are gone.
                if (incremental == true && indexingStatus.NumberOfDocumentsDeletedInIndex > 0)
                {
                    // close
                    Close();

                    // re-open
                    mIndexer = new Indexer(mIndexDirPath, createNew, mTextExtractionPolicy);
                    mSearcher = new Searcher(mIndexDirPath);

                    // now remove words from dictionary not in index
                    // it is important to do after removing from index
                    RemoveNonexistingDictionaryWords(indexingStatus);
                }

                // optimize index
                mIndexer.Optimize();

                // optimize dictionary
                if (mDictionary != null)
                {
                    mDictionary.Optimize();
                }

                // calculate total time
                int totalTimeInMS = (int)((DateTime.Now.Ticks - startTime.Ticks) / (long)(10000));

                // trace
                SearchTraceUtil.TraceIndexer(TraceEventType.Information, "Total CreateIndex time is " + (totalTimeInMS / 1000.0) + " seconds");

                // ensure trace is written to disk
                SearchTraceUtil.Instance.Flush();

                // if not aborted
                if (indexingStatus.Status == IndexOperationStatus.IN_PROGRESS)
                {
                    // it is complete
                    indexingStatus.Status = IndexOperationStatus.COMPLETED;

                    // get number of docs in index
                    indexingStatus.NumberOfDocumentsInIndex = mIndexer.NumberOfDocuments;
                }
            }
            catch (Exception ex)
            {
                LuceneSearchException.WrapNonMapException(this, LuceneImplExceptionMessage.FAILED_TO_CREATE_INDEX, ex);
                throw;
            }

            return indexingStatus;
        }

        /// <summary>
        /// Clear existing content if any registered for indexing
        /// This also done automatically after CreateIndex is called.
        /// </summary>
        public void ClearContentToIndex()
        {
            try
            {
                if (mContentToIndex != null)
                {
                    mContentToIndex.Clear();
                }
            }
            catch (Exception ex)
            {
                LuceneSearchException.WrapNonMapException(this, "Failed to clear content to index", ex);
                throw;
            }
        }

        /// <summary>
        /// Close
        /// </summary>
        public void Close()
        {
            try
            {
                if (mDictionary != null)
                {
                    mDictionary.Close();
                }

                if (mSearcher != null)
                {
                    mSearcher.Close();
                }

                if (mIndexer != null)
                {
                    mIndexer.Close();
                }

                if (mHTMLParser != null)
                {
                    mHTMLParser.Close();
                }
            }
            catch (Exception ex)
            {
                LuceneSearchException.WrapNonMapException(this, "Failed to close", ex);
                throw;
            }
        }

        /// <summary>
        /// Clears all callbacks that were registered without clearing other information, such as
        /// information in order to open the Dictionary, open index etc as apposed to Close()
        /// which clears and disposes all resources.
        /// </summary>
        public void ClearCallbacks()
        {
            try
            {
                if (mCallbackInfos != null)
                {
                    mCallbackInfos.Clear();
                }
            }
            catch (Exception ex)
            {
                LuceneSearchException.WrapNonMapException(this, "Failed to clear callbacks", ex);
                throw;
            }
        }

        /// <summary>
        /// Set meta tag value to look for if a file is to be ignored from indexing, if not specified
        /// then all files are indexed as long as no other errors occur.
        /// </summary>
        /// <param name="name">meta tag name</param>
        /// <param name="contentValue">content of meta tag name</param>
        public void SetOmitMetaTag(string name, string contentValue)
        {
            try
            {
                LuceneSearchException.CheckNullArg(this, name, "name");

                mOmitMetaTagName = name.ToLower();
                if (contentValue != null)
                {
                    // A null content value means the name alone is enough to omit a page.
                    mOmitMetaTagContentValue = contentValue.ToLower();
                }
            }
            catch (Exception ex)
            {
                LuceneSearchException.WrapNonMapException(this, "Failed to set omit meta tag", ex);
                throw;
            }
        }

        /// <summary>
        /// Add a file to index.
        /// This is optional. It is just a convenience function to 
        /// mostly go with the optional automatic index creation and file system monitoring
        /// capability.
        /// </summary>
        /// <param name="filePath"></param>
        public void AddFileToIndex(string filePath)
        {
            try
            {
                mContentToIndex.AddFileToIndex(filePath);
            }
            catch (Exception ex)
            {
                LuceneSearchException.WrapNonMapException(this, "Failed to add file to index", ex);
                throw;
            }
        }

        /// <summary>
        /// Add a zip file to index
        /// This is optional. It is just a convenience function to 
        /// mostly go with the optional automatic index creation and file system monitoring
        /// capability.
        /// </summary>
        /// <param name="zipFilePath"></param>
        public void AddZipFileToIndex(string zipFilePath)
        {
            try
            {
                mContentToIndex.AddZipFileToIndex(zipFilePath);
            }
            catch (Exception ex)
            {
                LuceneSearchException.WrapNonMapException(this, "Failed to add zip file to index", ex);
                throw;
            }
        }

        /// <summary>
        /// Add a directory to index
        /// This is optional. It is just a convenience function to 
        /// mostly go with the optional automatic index creation and file system monitoring
        /// capability.
        /// </summary>
        /// <param name="dirPath"></param>
        public void AddDirToIndex(string dirPath)
        {
            try
            {
                mContentToIndex.AddDirToIndex(dirPath);
            }
            catch (Exception ex)
            {
                LuceneSearchException.WrapNonMapException(this, "Failed to add directory to index", ex);
                throw;
            }
        }

        /// <summary>
        /// Register callback that is notified as indexing progresses so that caller can monitor progress and abort
        /// </summary>
        /// <param name="callback">instance of IIndexingCallback interface that will be called as files are indexed and progress is made</param>
        /// <param name="intervalToCallback">interval at which the callback is to be called as files are processed, no of records between the callbacks.
        /// Specifying 0 for the interval will cause the callback to be called after each file is processed.
        /// </param>
        public void RegisterCallback(IIndexingCallback callback, int intervalToCallback)
        {
            try
            {
                LuceneSearchException.CheckNullArg(this, callback, "callback");
                // An interval of 0 triggers the callback after every file.
                LuceneSearchException.CheckArgRange(this, intervalToCallback, 0, Int32.MaxValue, "intervalToCallback");

                IndexingCallbackInfo callbackInfo = new IndexingCallbackInfo();
                callbackInfo.Instance = callback;
                callbackInfo.CallbackInterval = intervalToCallback;
                mCallbackInfos.Add(callbackInfo);
            }
            catch (Exception ex)
            {
                LuceneSearchException.WrapNonMapException(this, "Failed to register callback", ex);
                throw;
            }
        }
        #endregion
        #endregion

        #region Implementation
        /// <summary>
        /// Returns if a file should be indexed based on it's extension regardless of it's contents
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private bool IsFileToIndex(string fileName)
        {
            // The comparison ignores case; only .html and .htm entries are indexed, matching the
            // extensions given to ContentToIndex.
            return (fileName.ToUpper().EndsWith(".HTML") || fileName.ToUpper().EndsWith(".HTM"));
        }

        /// <summary>
        /// Used during incremental indexing. Deletes the existing index entry if the file was modified
        /// after it was indexed. Returns true if the existing index entry is up to date and the file
        /// is to be skipped.
        /// </summary>
        /// <param name="indexEntryPath">path of the index entry</param>
        /// <param name="fileLastModTime">last modification time of the file</param>
        /// <param name="status"></param>
        /// <returns></returns>
        private bool DeleteOrSkipIndexEntry(string indexEntryPath, DateTime fileLastModTime, IndexingStatus status)
        {
            bool skipFile = false;

            IQuery query = QueryBuilder.Instance.KeywordQuery(kIndexFieldNamePath, indexEntryPath, 1);
            IHits hits = mSearcher.Search(query);
            if (hits != null)
            {
                // More than one hit for a path breaks the one-document-per-path rule and raises an
                // internal error; zero hits means the file is new and gets indexed.
                if (hits.Length > 1)
                {
                    LuceneSearchException.InternalError(this, String.Format(LuceneImplExceptionMessage.RETRIEVED_THE_WRONG_NUMBER_OF_DOCUMENTS_FROM_INDEX, "0 or 1", hits.Length));
                }
                else if (hits.Length == 1)
                {
                    string indexedModDate = hits.Doc(0).GetFieldValue(kIndexFieldNameLastModDate);
                    string fileModDate = DateTools.DateToString(fileLastModTime, DateTools.Resolution.MILLISECOND);

                    // Mod dates are stored as DateTools strings at millisecond resolution, whose
                    // fixed-width year-first layout makes ordinal string order match time order;
                    // an older stored date means the file changed, and an equal or newer one means
                    // the entry is kept and the file skipped.
                    if (String.Compare(indexedModDate, fileModDate) < 0)
                    {
                        // file changed since it was indexed, remove the old entry
                        int numberOfDeletedDocs = mIndexer.DeleteDocuments(kIndexFieldNamePath, indexEntryPath);
                        // Exactly one document should share the path, since paths are unique keys;
                        // any other deletion count raises an internal error.
                        if (numberOfDeletedDocs != 1)
                        {
                            LuceneSearchException.InternalError(this, String.Format(LuceneImplExceptionMessage.DELETED_THE_WRONG_NUMBER_OF_DOCUMENTS_IN_INDEX, 1, numberOfDeletedDocs));
                        }
                    }
                    else
                    {
                        // index entry is up to date
                        skipFile = true;
                    }
                }
            }

            return skipFile;
        }

        /// <summary>
        /// Index all files registered for indexing, returns false if indexing was aborted
        /// </summary>
        /// <param name="incremental"></param>
        /// <param name="indexingStatus"></param>
        /// <returns></returns>
        private bool HandleIndexingFiles(bool incremental, IndexingStatus indexingStatus)
        {
            bool continueOperations = true;

            foreach (string filePath in mContentToIndex.GetUniqueFilesToProcess())
            {
                continueOperations = DoCallback(indexingStatus);
                if (continueOperations == false)
                {
                    break;
                }

                indexingStatus.NumberOfFilesProcessedSoFar++;

                FileInfo fileInfo = new FileInfo(filePath);
                // The path is lower-cased for the lookup to match the value IndexHTMLElement
                // stores.
                string indexEntryPath = fileInfo.FullName.ToLower();

                // In incremental mode a stale entry is deleted before reindexing, and an
                // up-to-date entry skips the file entirely, without counting it as indexed or
                // ignored.
                if (incremental == false || DeleteOrSkipIndexEntry(indexEntryPath, fileInfo.LastWriteTime, indexingStatus) == false)
                {
                    using (Stream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                    {
                        // Empty files are counted as ignored without being parsed; a page also
                        // counts as ignored when it is omitted or yields no indexed fields.
                        if (stream.Length > 0 && IndexStream(fileInfo.FullName, fileInfo.LastWriteTime, stream, stream.Length))
                        {
                            indexingStatus.NumberOfFilesIndexedSoFar++;
                        }
                        else
                        {
                            indexingStatus.NumberOfFilesIgnoredSoFar++;
                        }
                    }
                }
            }

            return continueOperations;
        }

        /// <summary>
        /// Index all files in zip files registered for indexing, returns false if indexing was aborted
        /// </summary>
        /// <param name="incremental"></param>
        /// <param name="indexingStatus"></param>
        /// <returns></returns>
        private bool HandleIndexingZipFiles(bool incremental, IndexingStatus indexingStatus)
        {
            bool continueOperations = true;

            foreach (string zipFilePath in mContentToIndex.ZipFilePaths)
            {
                // Abort is checked per archive and inside each archive; a zip that was left
                // through an abort break is still closed below.
                if (continueOperations == false)
                {
                    break;
                }

                FileInfo zipFileInfo = new FileInfo(zipFilePath);
                ZipFile zipFile = new ZipFile(zipFileInfo.FullName);

                SearchTraceUtil.TraceIndexer(TraceEventType.Information, "Indexing zip file '" + zipFilePath + "' on " + DateTime.Now);

                foreach (ZipEntry zipEntry in zipFile)
                {
                    continueOperations = DoCallback(indexingStatus);
                    if (continueOperations == false)
                    {
                        break;
                    }

                    if (zipEntry.IsFile)
                    {
                        indexingStatus.NumberOfFilesProcessedSoFar++;

                        if (IsFileToIndex(zipEntry.Name))
                        {
                            // index entry path is the zip file path plus the zip entry name separated by '|'
                            string indexEntryPath = zipFileInfo.FullName + "|" + zipEntry.Name;
                            indexEntryPath = indexEntryPath.ToLower();

                            if (incremental == false || DeleteOrSkipIndexEntry(indexEntryPath, zipEntry.DateTime, indexingStatus) == false)
                            {
                                // The parser is reset before each zip entry so that state from the
                                // previous entry does not carry over; Init then loads the new
                                // bytes.
                                mHTMLParser.Reset();

                                SearchTraceUtil.TraceIndexer(TraceEventType.Information, "\tParsing/Indexing file '" + zipEntry.Name + "'");

                                long entrySize = zipEntry.Size;
                                // An entry size of zero or less, including an unknown size, is
                                // counted as ignored without being read.
                                if (entrySize > 0)
                                {
                                    using (Stream stream = zipFile.GetInputStream(zipEntry))
                                    {
                                        if (IndexStream(indexEntryPath, zipEntry.DateTime, stream, entrySize))
                                        {
                                            indexingStatus.NumberOfFilesIndexedSoFar++;
                                        }
                                        else
                                        {
                                            indexingStatus.NumberOfFilesIgnoredSoFar++;
                                        }
                                    }
                                }
                                else
                                {
                                    indexingStatus.NumberOfFilesIgnoredSoFar++;
                                }

                                SearchTraceUtil.TraceIndexer(TraceEventType.Information, "\tEnd parsing/Indexing file '" + zipEntry.Name + "'");
                            }
                        }
                    }
                }

                zipFile.Close();
            }

            return continueOperations;
        }

        /// <summary>
        /// Call all registered callbacks and return true if it is okay to continue operations,
        /// false if indexing is to abort all operations. User gets to decide if operations
        /// are to abort.
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        private bool DoCallback(IndexingStatus status)
        {
            bool continueOperations = true;

            IList<IndexingCallbackInfo> callbackInfosToProcess = new List<IndexingCallbackInfo>();

            foreach (IndexingCallbackInfo callbackInfo in mCallbackInfos)
            {
                // Once a callback aborts, the callbacks after it are only polled, and every
                // callback before it, including the one that aborted, is called again so that all
                // see the ABORTED status.
                if (continueOperations == false)
                {
                    // just poll for callbak to see current status
                    callbackInfo.Instance.Progress(status);
                }
                else
                {
                    // NeedToCallback decides, based on each callback's interval, whether this file
                    // should trigger a callback.
                    if (callbackInfo.NeedToCallback() == true)
                    {
                        if (callbackInfo.Instance.Progress(status) == false)
                        {
                            continueOperations = false;

                            status.Status = IndexOperationStatus.ABORTED;
                        }
                    }

                    callbackInfosToProcess.Add(callbackInfo);
                }
            }

            // if any instance aborted then make sure all
            // callback instances get notification that we are aborting
            if (continueOperations == false)
            {
                foreach (IndexingCallbackInfo callbackInfo in callbackInfosToProcess)
                {
                    callbackInfo.Instance.Progress(status);
                }
            }

            return continueOperations;
        }

        /// <summary>
        /// Remove words from dictionary not present in index
        /// </summary>
        /// <param name="status"></param>
        private void RemoveNonexistingDictionaryWords(IndexingStatus status)
        {
            if (status.NumberOfDocumentsDeletedInIndex > 0 && DictionaryToAddIndexedWordsTo != null)
            {
                // Removal needs the concrete Dictionary type; any other IDictionary fails this
                // assertion.
                Dictionary dictionary = DictionaryToAddIndexedWordsTo as Dictionary;
                SearchException.Assert(this, dictionary != null, "Cannot cast IDictionary to Dictionary");

                IList<string> allWords = dictionary.GetAllWords();

                IDictionary<string /*stemmedWord*/, string /*same stemmedWord*/> allStemmedWordsFoundInIndex = new Dictionary<string, string>();
                foreach (string word in allWords)
                {
                    SearchException.Assert(this, word != null, "word from dictionary is null");

                    // Make sure the stemmed word and text extraction policy applied when word was added to dictionary
                    // is reflected here as well so that the check below with what is stored in index will be valid.
                    // In other words the format of the word should be to match what is stored in the index. This way
                    // the lookup of the stemmed word in the index will always succeed if the word was added to 
                    // the index as well.
                    string stemmedWord = ManualStemmingOverrideFilter.StemWord(word, mTextExtractionPolicy);
                    SearchException.Assert(this, stemmedWord != null, "Got null for the stem of word '{0}'", new object [] {word});

                    // lookup each word in dictionary in index and remove from
                    // dictionary if it is not found in the index since
                    // words from the dictionary are not removed when a file
                    // is removed from the file system and the clean up
                    // code is run which rebuilds the index to reflect deleted
                    // files
                    if (allStemmedWordsFoundInIndex.ContainsKey(stemmedWord) == false)
                    {
                        IList<IQuery> queries = new List<IQuery>();

                        foreach (HTMLTagProcessDirective tagProcessDirective in mHTMLTagProcessDirectives.Values)
                        {
                            if (tagProcessDirective.AddIndexedTermsToDictionary == true)
                            {
                                IQuery query = QueryBuilder.Instance.KeywordQuery(tagProcessDirective.Name, stemmedWord, 1);
                                queries.Add(query);
                            }
                        }

                        // The stem is searched across every field whose terms feed the dictionary;
                        // it stays if any of those fields still holds it.
                        IQuery combinedQuery = QueryBuilder.Instance.OrQueries(queries);

                        IHits hits = mSearcher.Search(combinedQuery);

                        // so we don't read/search the index more than once per distinct
                        // stemmedWord since dictionary has multiple of same words stemmedto the same stemmed word
                        // mainly because with the ManualStemmingOverrideFilter we may have multiple matches for 
                        // existing word against override word e.g. Match(*ream) would return both ream and dream for 
                        // stemmed word ream id ream|dream 
                        allStemmedWordsFoundInIndex[stemmedWord] = stemmedWord;

                        if (hits.Length == 0)
                        {
                            // word no longer exists in index so don't linger around in
                            // dictionary for nothing
                            dictionary.RemoveWord(word);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Remove entries from index that no longer reflect the state of the corpus of 
        /// files to index, e.g. file was removed from the folder on the file system. This should
        /// be done before removing words from dictionary that are no longer in index as follow 
        /// up operation.
        /// </summary>
        /// <param name="status"></param>
        private void RemoveNonexistingIndexEntries(IndexingStatus status)
        {
            // keep track of open zip files for later clean up
            IDictionary<string /*zip file path*/, ZipFile> zipFileCollection = new Dictionary<string, ZipFile>();

            // loop through all documents in index and
            // delete ones that no longer exist
            for (int id = 0; id < mIndexer.MaxDocumentNumber; id++)
            {
                // skip over deleted documents so that we don't do extra work
                if (mIndexer.IsDeletedDocument(id) == false)
                {
                    Document doc = mIndexer.Document(id);

                    string path = doc.GetFieldValue(kIndexFieldNamePath);
                    if (path != null)
                    {
                        // path entry can be in 2 forms, direct path to file or zip file path plus zip entry name
                        // separated by '|'
                        string[] pieces = path.Split('|');

                        if (pieces.Length == 1)
                        {
                            // a single path to single file, need to check existance on file system
                            if (File.Exists(path) == false)
                            {
                                // remove from index
                                mIndexer.DeleteDocument(id);

                                // update count
                                status.NumberOfDocumentsDeletedInIndex++;
                            }
                        }
                        else
                        {
                            // first part is the path, second part is the zip file entry name
                            string zipFilePath = pieces[0];
                            if (File.Exists(zipFilePath) == false)
                            {
                                // remove from index
                                mIndexer.DeleteDocument(id);

                                // update count
                                status.NumberOfDocumentsDeletedInIndex++;
                            }
                            else
                            {
                                // keep a collection of zip files that we opened
                                // so that we will close them later when we are done
                                // with all of them
                                if (zipFileCollection.ContainsKey(zipFilePath) == false)
                                {
                                    // Each existing zip is opened once and reused for every
                                    // document that points into it; all of them are closed after
                                    // the loop.
                                    zipFileCollection[zipFilePath] = new ZipFile(pieces[0]);
                                }

                                string zipEntryName = pieces[1];
                                ZipFile zipFile = zipFileCollection[zipFilePath];
                                // FindEntry is asked to ignore case because the stored path was
                                // lower-cased; a result of -1 means the entry no longer exists in
                                // the zip, so the document is deleted.
                                if (zipFile.FindEntry(zipEntryName, true) <= -1)
                                {
                                    // remove from index
                                    mIndexer.DeleteDocument(id);

                                    // update count
                                    status.NumberOfDocumentsDeletedInIndex++;
                                }
                            }
                        }
                    }
                }
            }

            // close the zip files opened above
            foreach (ZipFile openZipFile in zipFileCollection.Values)
            {
                openZipFile.Close();
            }
        }
        #endregion

        #region Indexing Helper Methods
        /// <summary>
        /// Perform the actual indexing of the file given it's stream
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="stream"></param>
        /// <param name="streamSize"></param>
        private bool IndexStream(string filePath, DateTime lastModDate, Stream stream, long streamSize)
        {
            bool docIndexedSuccessfully = false;

            LuceneSearchException.CheckNullArg(this, filePath, "filePath");
            LuceneSearchException.CheckNullArg(this, lastModDate, "lastModDate");
            LuceneSearchException.CheckNullArg(this, stream, "stream");

            // read entire file as a block of bytes to avoid
            // slow reading of stream
            Byte[] bytes = new Byte[streamSize];
            int num = 0;
            int totalBytesRead = 0;
            // Read may return fewer bytes than asked, so the loop repeats until the whole stream
            // is in the buffer. A stream that ends early returns 0, which stops the loop.
            while (totalBytesRead < streamSize)
            {
                // The cast to int limits this to files under 2 GB.
                num = stream.Read(bytes, totalBytesRead, (int)streamSize - totalBytesRead);
                if (num <= 0)
                {
                    break;
                }
                totalBytesRead += num;
            }

            // capture start time
            System.DateTime startTime = System.DateTime.Now;

            // init parser
            mHTMLParser.Init(bytes);

            // parse/index
            docIndexedSuccessfully = ParseAndIndex(filePath, lastModDate);

            // calculate total time
            int totalTimeInMS = (int)((System.DateTime.Now.Ticks - startTime.Ticks) / (long)(10000));

            // trace
            SearchTraceUtil.TraceIndexer(TraceEventType.Information, "\ttotal parse + index time is " + (totalTimeInMS / 1000.0) + " seconds");

            return docIndexedSuccessfully;
        }

        /// <summary>
        /// Parse and index currently loaded file in parser
        /// </summary>
        /// <param name="filePath"></param>
        private bool ParseAndIndex(string filePath, DateTime lastModDate)
        {
            bool docIndexedSuccessfully = false;

            LuceneSearchException.CheckNullArg(this, filePath, "filePath");
            LuceneSearchException.CheckNullArg(this, lastModDate, "lastModDate");
 
            HTMLchunk chunk = null;
            bool encodingSet = false;

            string fieldName = null;

            // create a new document
            Document doc = new Document();

            // reset field offset occurance dictionary to track any fields
            // with multiple instances so that they can be
            // named uniquely
            mOffsetFieldOccurances = new Dictionary<string, int>();

            // track if we have added any fields to the doc
            // so that we don't index an empty document
            bool anyFieldAddedToDoc = false;

            while ((chunk = mHTMLParser.ParseNext()) != null)
            {
                // track if the chunk is to be processed as an open tag
                bool processAsOpenTag = false;

                switch (chunk.oType)
                {
                    case HTMLchunkType.OpenTag:
                        fieldName = null;
                        processAsOpenTag = true;
                        break;

                    case HTMLchunkType.CloseTag:
                        fieldName = null;
                        // A close-type chunk that has parameters is a self-closing tag such as
                        // <meta ... />, so it is also handled as an open tag; this is how
                        // self-closed meta tags are reached.
                        if (chunk.iParams > 0)
                        {
                            // if tag had params its really a standalone
                            // tag so consider it an open tag as well
                            processAsOpenTag = true;
                        }

                        break;

                    case HTMLchunkType.Text:
                        {
                            bool ignoreChunk = true;
                            // Whitespace compression is switched off in ConfigureHTMLParser, so
                            // this first branch never fires here; text is kept only while a
                            // tracked element's field name is active.
                            if (mHTMLParser.bCompressWhiteSpaceBeforeTag == true && chunk.oHTML.Trim().Length == 0)
                            {
                            }
                            else if (fieldName != null)
                            {
                                ignoreChunk = false;
                            }

                            if (ignoreChunk == false)
                            {
                                int chunkOffset = chunk.iChunkOffset;

                                SearchTraceUtil.TraceIndexer(TraceEventType.Verbose, String.Format("\t\tText Field offset calculation: chunk.iChunkOffset={0}", chunk.iChunkOffset));

                                SearchTraceUtil.TraceIndexer(TraceEventType.Information, String.Format("\t\tIndexing Field: {0}, Value: '{1}', Field value starting position in doc: {2}", fieldName, chunk.oHTML, chunkOffset));

                                // index the chunk
                                IndexHTMLElement(filePath, lastModDate, fieldName, chunk.oHTML, doc, chunkOffset);

                                anyFieldAddedToDoc = true;

                                // no longer in the element being parsed
                                fieldName = null;
                            }
                        }
                        break;

                    default:
                        {
                            // in all other cases we are not at a field we are interested in
                            // indexing this this make sure we don't process ignored field only
                            // text that happens to be preceeeded by that ignored element
                            fieldName = null;
                        }
                        break;
                }

                if (processAsOpenTag == true)
                {
                    // handle encoding
                    if (chunk.sTag.Length == 4 && chunk.sTag == "meta")
                    {
                        HandleMetaEncoding(chunk, ref encodingSet);

                        // extract tag name
                        string name = (string)chunk.oParams["name"];
                        if (name != null)
                        {
                            name = name.ToLower();

                            // extract content
                            string content = (string)chunk.oParams["content"];
                            if (content != null)
                            {
                                content = content.ToLower();
                            }

                            if (mOmitMetaTagName != null && mOmitMetaTagName == name)
                            {
                                // An omit value of null omits every page carrying the omit meta
                                // name whatever its content; otherwise name and content must both
                                // match after lower-casing, and the page is dropped even if fields
                                // were already collected from earlier chunks.
                                if (mOmitMetaTagContentValue == null ||
                                    (content != null && mOmitMetaTagContentValue == content))
                                {
                                    SearchTraceUtil.TraceIndexer(TraceEventType.Information, String.Format("Ignoring file '{0}'.", filePath));

                                    // just return without doing any indexing
                                    // return false to indicate not indexed
                                    anyFieldAddedToDoc = false;
                                    docIndexedSuccessfully = false;
                                    return docIndexedSuccessfully;
                                }
                            }

                            // check to see if tag name should be index or ignored
                            if (mHTMLTagProcessDirectives.ContainsKey(name) == true && mHTMLTagProcessDirectives[name].Type == HTMLTagProcessDirective.TagType.Meta)
                            {
                                fieldName = name;


                                // The chunk offset points at the start of the tag. Adding the
                                // position of the content text inside the raw tag gives the
                                // value's offset; for example, a tag at 500 whose content begins
                                // 15 characters in gives 515.
                                int offsetOfFieldValueInDoc = chunk.iChunkOffset;

                                // due to words (y and x) values from chunk.oHTML = {<meta content = "yyy" name = "xxx"/>} calling ChunkOffset
                                // may return the most beginning ending tag or &{ sign
                                // we need to offset based on the indexof for more precise offset for meta tag
                                int offsetInTagHtml = chunk.oParams["content"] != null ? chunk.oHTML.IndexOf((string)chunk.oParams["content"]) : -1;
                                if (offsetInTagHtml > -1)
                                {
                                    // adjust offset of field value in doc
                                    offsetOfFieldValueInDoc += offsetInTagHtml;
                                }
                                else
                                {
                                    SearchTraceUtil.TraceIndexer(TraceEventType.Error, String.Format("\t\tMeta Field content '{0}' not found in meta tag '{1}'", chunk.oParams["content"], chunk.oHTML));
                                }

                                SearchTraceUtil.TraceIndexer(TraceEventType.Verbose, String.Format("\t\tMeta Field offset calculation: chunk.iChunkOffset={0}, chunk.oHTML='{1}', chunk.oParams[\"content\"]='{2}'", chunk.iChunkOffset, chunk.oHTML, chunk.oParams["content"]));

                                SearchTraceUtil.TraceIndexer(TraceEventType.Information, String.Format("\t\tIndexing Field: {0}, Value: '{1}', Field value's starting position in doc: {2}", fieldName, content, offsetOfFieldValueInDoc));

                                // index the chunk
                                IndexHTMLElement(filePath, lastModDate, fieldName, content, doc, offsetOfFieldValueInDoc);

                                anyFieldAddedToDoc = true;

                                // no longer in the element being parsed
                                fieldName = null;
                            }
                        }
                    }
                    else if (mHTMLTagProcessDirectives.ContainsKey(chunk.sTag) == true && mHTMLTagProcessDirectives[chunk.sTag].Type == HTMLTagProcessDirective.TagType.Element)
                    {
                        fieldName = chunk.sTag.ToLower();
                    }
                }
            }

            // Path and mod date are added only when some content field was added, so pages with no
            // tracked content never reach the index and incremental runs will try them again next
            // time.
            if (anyFieldAddedToDoc == true)
            {
                // index standard path field
                IndexHTMLElement(filePath, lastModDate, kIndexFieldNamePath, null, doc, null);

                // index standard mod date field
                IndexHTMLElement(filePath, lastModDate, kIndexFieldNameLastModDate, null, doc, null);

                // NOW index this doc in Lucene
                mIndexer.AddDocument(doc);

                docIndexedSuccessfully = true;
            }

            return docIndexedSuccessfully;
        }

        /// <summary>
        /// Handle encoding
        /// </summary>
        /// <param name="chunk">chunk to check if it has encoding in it or not</param>
        /// <param name="encodingSet">tracks if encoding was set for HTML Parser or not</param>
        private void HandleMetaEncoding(HTMLchunk chunk, ref bool encodingSet)
        {
            LuceneSearchException.CheckNullArg(this, chunk, "chunk");
            LuceneSearchException.CheckNullArg(this, encodingSet, "encodingSet");

            if (chunk.sTag != "meta")
            {
                return;
            }

            // sanity
            if (chunk.bHashMode == false)
            {
                chunk.ConvertParamsToHash();
            }

            object httpobj = chunk.oParams["http-equiv"];
            if (httpobj != null)
            {
                // content-type
                string val = ((string)httpobj).ToLower();
                // Only the first content-type meta sets the encoding; a value the parser rejects
                // stops the whole CreateIndex with an exception.
                if (val == "content-type" && encodingSet == false)
                {
                    string content = (string)chunk.oParams["content"];
                    if (mHTMLParser.SetEncoding(content) == true)
                    {
                        // content encoding found
                        if (encodingSet == false)
                        {
                            encodingSet = true;
                        }
                    }
                    else
                    {
                        throw new LuceneSearchException(this, String.Format(LuceneImplExceptionMessage.FAILED_TO_SET_HTML_ENCODING, content));
                    }
                }
            }
        }

        /// <summary>
        /// Adds to the index document given the current filePath, the element name, and element value,
        /// plus processing configuration for the given element type in mHTMLTagProcessDirectives dictionary.
        /// </summary>
        /// <param name="filePath">file path</param>
        /// <param name="fieldName">name of field to index</param>
        /// <param name="fieldValue">value of field to index</param>
        /// <param name="doc">document being processed by parser</param>
        /// <param name="fieldOffsetInDoc">offset of the field value in the document</param>
        private void IndexHTMLElement(string filePath, DateTime lastModDate, string fieldName, string fieldValue, Document doc, int? fieldOffsetInDoc)
        {
            LuceneSearchException.CheckNullArg(this, filePath, "filePath");
            LuceneSearchException.CheckNullArg(this, lastModDate, "lastModDate");
            LuceneSearchException.CheckNullArg(this, fieldName, "fieldName");
            LuceneSearchException.CheckNullArg(this, doc, "doc");

            filePath = filePath.ToLower();

            string textToAddToDictionary = null;

            switch (fieldName)
            {
                case kIndexFieldNamePath:
                    doc.AddField(kIndexFieldNamePath, filePath, FieldIndexOption.UN_TOKENIZED, FieldStoreOption.YES, 1, false);
                    break;

                case kIndexFieldNameLastModDate:
                    doc.AddField(kIndexFieldNameLastModDate, lastModDate, FieldIndexOption.UN_TOKENIZED, FieldStoreOption.YES, 1, false);
                    break;

                default:
                    {
                        if (mHTMLTagProcessDirectives.ContainsKey(fieldName) == true)
                        {
                            HTMLTagProcessDirective tagProcessDirective = mHTMLTagProcessDirectives[fieldName];

                            doc.AddField(tagProcessDirective.Name, fieldValue, tagProcessDirective.IndexOption, tagProcessDirective.StoreOption, tagProcessDirective.Boost, StoreTermsOffsets);

                            // This check runs after the field is already added, so a null offset
                            // throws only after the field is in the document.
                            LuceneSearchException.CheckNullArg(this, fieldOffsetInDoc, "fieldOffsetInDoc");

                            if (tagProcessDirective.IndexOption != FieldIndexOption.NO)
                            {
                                // name the field uniquely by appending the one based count of the
                                // occurances of that field in the doc, e.g. name_1, name_2
                                string fieldIndex;
                                if (mOffsetFieldOccurances.ContainsKey(tagProcessDirective.Name) == false)
                                {
                                    mOffsetFieldOccurances[tagProcessDirective.Name] = 0;
                                }

                                // Occurrence numbers are one-based and counted per document,
                                // because the counter dictionary is reset for each page; for
                                // example, three titles give title_1, title_2 and title_3.
                                fieldIndex = tagProcessDirective.Name + "_" + ++mOffsetFieldOccurances[tagProcessDirective.Name];

                                // Numbered copies and their "_field_offset_in_doc" offsets, stored
                                // but not indexed, are added only when term offsets are stored;
                                // the counter still advances either way.
                                if (StoreTermsOffsets == true)
                                {
                                    doc.AddField(fieldIndex, fieldValue, tagProcessDirective.IndexOption, tagProcessDirective.StoreOption, tagProcessDirective.Boost, StoreTermsOffsets);

                                    // store field offset as a keyword field
                                    doc.AddField(fieldIndex + "_field_offset_in_doc", fieldOffsetInDoc.ToString(), FieldIndexOption.NO, FieldStoreOption.YES, 1, false);
                                }
                            }

                            // A second copy under "<name>_quoted_string_field" lets quoted phrase
                            // queries match against the same text.
                            if (mTextExtractionPolicy != null && mTextExtractionPolicy.TreatQuotedSubstringAsOneTerm == true)
                            {
                                if (tagProcessDirective.IndexOption != FieldIndexOption.NO)
                                {
                                    // index the same value in the same doc but under another field
                                    // so that we can support quoted string matches
                                    doc.AddField(tagProcessDirective.Name + "_quoted_string_field", fieldValue, tagProcessDirective.IndexOption, tagProcessDirective.StoreOption, tagProcessDirective.Boost, StoreTermsOffsets);
                                }
                            }

                            if (tagProcessDirective.AddIndexedTermsToDictionary == true)
                            {
                                textToAddToDictionary = fieldValue;
                            }
                        }
                    }
                    break;
            }

            if (DictionaryToAddIndexedWordsTo != null && textToAddToDictionary != null)
            {
                // Dictionary terms use their own policy, which shares stop words and stemming
                // overrides with the index policy but otherwise has defaults.
                TermsList termsList = (TermsList)DictionaryTextExtractionPolicy.ExtractTerms(textToAddToDictionary);
                foreach (Term t in termsList.Terms)
                {
                    // Words shorter than 3 characters are left out of the spelling dictionary.
                    if (t.Word.Length >= 3)
                    {
                        DictionaryToAddIndexedWordsTo.AddWord(t.Word);
                    }
                }
            }
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            try
            {
                // Dispose does the same work as Close, so calling either one releases the
                // dictionary, searcher, indexer and parser.
                Close();
            }
            catch (Exception ex)
            {
                LuceneSearchException.WrapNonMapException(this, "Failed to close", ex);
                throw;
            }
        }

        #endregion
    }
}
