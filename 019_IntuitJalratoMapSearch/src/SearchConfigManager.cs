/*
 * Keeps a search setup's configuration as a zip archive of text entries and builds the search
 * objects from it. The constructor resolves the paths and calls Load, which reads each entry into
 * a string property, deserializes the main XML into SearchXMLConfig and, in read-only mode, checks
 * that the main and dictionary Lucene indexes exist. Dictionary, Searcher, TextExtractionPolicy,
 * XHTMLIndexer and QueryBuilder are built lazily from those contents through an
 * ISearchObjectFactory and cached. The indexer pulls in the dictionary and the policy, and the
 * dictionary pulls in the policy. Save writes the contents back through a temporary file, then
 * closes and drops the cached objects so they are rebuilt from the new contents.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using Lucene.Net.Analysis.Snowball;
using Lucene.Net.Index;
using Lucene.Net.Documents;
using Intuit.Jalrato.Map.Search.Lucene;
using Intuit.Jalrato.Map.Search.Tracing;
using Intuit.Jalrato.Map.Search.Exception;
using Intuit.Jalrato.Map.Search.Config;

namespace Intuit.Jalrato.Map.Search
{
    /// <summary>
    /// This is an implementation of configuration manager based on Lucene artifacts
    /// </summary>
    public class SearchConfigManager: IDisposable
    {
        /// <summary>
        /// Entry names inside the config archive; ReadZipFile looks entries up by these exact names
        /// and AddFiles writes them under the same names.
        /// </summary>
        private const string MAIN_CONFIG_FILE_NAME = "main.xml";
        private const string NOISE_WORDS_FILE_NAME = "noise.txt";
        private const string SYNONYMS_FILE_NAME = "synonyms.xml";
        private const string DICTIONARY_VOCABS_FILE_NAME = "dictionary_vocabs.txt";
        private const string MAIN_CONFIG_SCHEMA_FILE_NAME = "SpcSearchConfigXmlSchema.xsd";
        private const string SYNONYMS_SCHEMA_FILE_NAME = "SynonymXmlSchema.xsd";
        private const string STEMMING_OVERRIDE_WORDS_FILE_NAME = "StemmingOverrideWords.xml";
        private const string STEMMING_OVERRIDE_WORDS_SCHEMA_FILE_NAME = "StemmingOverrideWordsSchema.xsd";

        // instance data
        private string mConfigFilePath;
        /// <summary>
        /// Absolute paths fixed by the constructor; the dictionary index always sits next to the
        /// main index, at the same path with ".dictionary" appended.
        /// </summary>
        private string mIndexDirPath;
        private string mDictionaryIndexDirPath;
        /// <summary>
        /// Raw entry texts as read from the archive, null when the entry is missing or empty, plus
        /// the object deserialized from main.xml.
        /// </summary>
        private string mMainXmlContent;
        private SPCSearchXMLConfig mSpcSearchXmlConfig;
        private string mStopWordsFileContent;
        private string mSynonymsFileContent;
        private IDictionary<string, IList<string>> mSynonyms;
        private string mDictionaryVocabsFileContent;
        /// <summary>
        /// Factory used to create the dictionary, searcher, policies, indexer and query builders
        /// handed out by this class.
        /// </summary>
        private ISearchObjectFactory mSearchObjFactory;

        private string mSynonymsSchemaFileContent;
        private string mMainSchemaFileContent;
        private string mStemmingOverrideWordsFileContent;
        private string mStemmingOverrideWordsSchemaFileContent;
        /// <summary>
        /// Lazily built objects: each getter fills its field on first use, and Save closes the
        /// closable ones and clears them all, so the next use rebuilds them from the saved
        /// contents.
        /// </summary>
        private IDictionary mDictionary;
        private ISearcher mSearcher;
        private ITextExtractionPolicy mPolicy;
        private IXHTMLIndexer mIndexer;
        private IQueryBuilder mQueryBuilder;


        /// <summary>
        /// Set at the start of Load, so Load does its work at most once per instance, even if that
        /// first pass throws partway.
        /// </summary>
        private bool mIsLoaded;     

        /// <summary>
        /// Not callable from outside; every instance needs the two paths.
        /// </summary>
        private SearchConfigManager() { }

        /// <summary>
        /// Passes readOnly as false, so a missing config file is created as an empty archive and
        /// the index directories are not checked.
        /// </summary>
        public SearchConfigManager(string configFilePath, string indexDirPath):this(configFilePath, indexDirPath, false)
        {
        }

        /// <summary>
        /// Constructor.  
        /// </summary>
        /// <param name="configFilePath">config zip file path.</param>
        /// <param name="indexDirPath">index directory path</param>
        /// <param name="readOnly">whether the config file and the indexes must already exist</param>
        /// <exception cref="ArgumentException | SearchConfigurationException | System.IO.IOException">
        /// if configFilePath and/or indexDirPath is null.
        /// </exception>
        public SearchConfigManager(string configFilePath, string indexDirPath, bool readOnly)
        {
            try
            {
                SearchException.CheckNullArg(this, configFilePath, "configFilePath");
                SearchException.CheckNullArg(this, indexDirPath, "indexDirPath");
                // Relative paths are resolved against the current directory here, e.g. "idx" run
                // from C:\app becomes C:\app\idx, and the dictionary index becomes
                // C:\app\idx.dictionary.
                mConfigFilePath = new FileInfo(configFilePath).FullName;
                mIndexDirPath = new FileInfo(indexDirPath).FullName;
                mDictionaryIndexDirPath = mIndexDirPath + ".dictionary";
                mIsLoaded = false;
                mSearchObjFactory = new SearchObjectFactory();
                // Load runs last because it needs the paths and the factory set above; with
                // readOnly false it may also write the config file.
                Load(readOnly);
            }
            catch (System.Exception ex)
            {
                // Any failure, including one from Load, is handed to WrapNonMapException and, if
                // that call returns, rethrown unchanged by the bare throw.
                SearchException.WrapNonMapException(this, "Failed to constructor an instance of SearchConfigManager", ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the text of one archive entry, or null when the entry is absent or its recorded
        /// size is not positive. An entry that is a directory fails the assertion as a corrupt
        /// config file.
        /// </summary>
        private string ReadZipFile(ZipFile zipFile, string fileName)
        {
            string ret = null;

            ZipEntry entry = zipFile.GetEntry(fileName);
            if (entry == null)
            {
                return ret;
            }

            SearchException.Assert(this, entry.IsFile, SearchExceptionMessage.CORRUPT_SEARCH_CONFIG_FILE, fileName + " should be a file");

            SearchTraceUtil.TraceConfigManager(TraceEventType.Verbose,
                "Getting zip entry '" + entry.Name + "'");

            // The buffer is sized from the size recorded in the entry header, so the whole entry
            // is held in memory before it is decoded.
            long size = entry.Size;            
            if (size > 0)
            {                
                using (Stream stream = zipFile.GetInputStream(entry))
                {
                    byte[] b = new byte[size];
                    int len = 0;
                    int pos = 0;
                    // Read until the whole entry is in the buffer; a single Read may return fewer
                    // bytes than asked. The loop stops once the bytes read so far plus the last
                    // chunk reach the entry size, so a 10-byte entry read as 4 then 6 ends after
                    // the second call; an entry that ends early returns 0, which also stops it.
                    while ((len = stream.Read(b, pos, (int)size - pos)) > 0 && len + pos < size)
                    {
                        pos += len;
                    }
                    // Passing true lets the reader pick the encoding from a byte order mark and
                    // drop it, so a leading mark does not appear in the returned text.
                    using (StreamReader sr = new StreamReader(new MemoryStream(b), true))//default encoding is utf-8
                    {
                        return sr.ReadToEnd();
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Load the all the config data from config file
        /// </summary>
        /// <exception cref="ArgumentException | SearchConfigurationException | System.IO.IOException">
        /// The config file is corrupted or its path is off.
        /// </exception>
        private void Load(bool readOnly)
        {            
            if (!mIsLoaded)
            {
                mIsLoaded = true;
                // A missing file is an error in read-only mode; otherwise Save creates it, and
                // since every content field is still null the new archive holds no entries.
                if (!File.Exists(mConfigFilePath))
                {
                    if (readOnly)
                    {
                        throw new InvalidSearchConfigurationOrIndexException(this, string.Format("Config file '{0}' doesn't exist", mConfigFilePath));
                    }
                    else
                    {
                        Save();
                    }
                }
                else
                {
                    // The archive is open only while the entries are read; each entry is looked up
                    // by name, so its order inside the zip does not matter.
                    using (ZipFile zipFile = new ZipFile(mConfigFilePath))
                    {
                        SearchTraceUtil.TraceConfigManager(TraceEventType.Information,
                            "Loading config file '" + mConfigFilePath + "' on " + DateTime.Now);

                        // Stop words, synonyms and stemming overrides are kept trimmed, so a later
                        // Save writes them without surrounding whitespace.
                        StopWordsFileContent = ReadZipFile(zipFile, NOISE_WORDS_FILE_NAME);
                        if (StopWordsFileContent != null)
                        {
                            StopWordsFileContent = StopWordsFileContent.Trim();
                        }

                        // Assigning through SynonymsFileContent also resets the cached synonym
                        // map, so Synonyms parses this text again on next use.
                        SynonymsFileContent = ReadZipFile(zipFile, SYNONYMS_FILE_NAME);
                        if (SynonymsFileContent != null)
                        {
                            SynonymsFileContent = SynonymsFileContent.Trim();
                        }

                        StemmingOverrideWordsFileContent = ReadZipFile(zipFile, STEMMING_OVERRIDE_WORDS_FILE_NAME);
                        if (StemmingOverrideWordsFileContent != null)
                        {
                            StemmingOverrideWordsFileContent = StemmingOverrideWordsFileContent.Trim();
                        }

                        DictionaryVocabsFileContent = ReadZipFile(zipFile, DICTIONARY_VOCABS_FILE_NAME);
                        if (DictionaryVocabsFileContent != null)
                        {
                            DictionaryVocabsFileContent.Trim();
                        }

                        // main.xml is kept as raw text in MainXmlContent and also deserialized;
                        // the rest of this class works from SearchXMLConfig.
                        MainXmlContent = ReadZipFile(zipFile, MAIN_CONFIG_FILE_NAME);
                        if (MainXmlContent != null)
                        {
                            MainXmlContent.Trim();
                            // The string is encoded as UTF-8 bytes because XmlSerializer reads
                            // from a stream.
                            using (MemoryStream memStream = new MemoryStream(Encoding.UTF8.GetBytes(MainXmlContent)))
                            {
                                XmlSerializer ser = new XmlSerializer(typeof(SPCSearchXMLConfig));
                                try
                                {
                                    SearchXMLConfig = (SPCSearchXMLConfig)ser.Deserialize(memStream);
                                }
                                catch (InvalidOperationException e)
                                {
                                    // XmlSerializer reports malformed or mismatched XML as
                                    // InvalidOperationException, which is turned into the config
                                    // exception with the original kept as inner exception.
                                    throw new InvalidSearchConfigurationOrIndexException(this, "de-serialization of Main.xml failed", e);
                                }
                                // A null deserialization result and content that fails IsValid
                                // both count as a corrupt file.
                                InvalidSearchConfigurationOrIndexException.Assert(this, SearchXMLConfig != null, "Corrupted config file: de-serialization of Main.xml returns null");
                                InvalidSearchConfigurationOrIndexException.Assert(this, SearchXMLConfig.IsValid(), "Corrupted config file: Main.xml content is not valid");
                            }
                        }
                        else if (readOnly)
                        {
                            // Without main.xml, a writable manager continues with SearchXMLConfig
                            // null, and the getters that assert on the configuration fail until
                            // one is set; a read-only manager stops here.
                            throw new InvalidSearchConfigurationOrIndexException(this, string.Format("Corrupted config file '{0}': Main.xml is missing", mConfigFilePath));
                        }
                    }
                    // Schemas are read after the first archive is closed; LoadSchemas opens the
                    // file again, and it runs only on this branch, where the file is known to
                    // exist.
                    LoadSchemas();
                }

                // Read-only mode also requires both Lucene indexes to exist already: each
                // directory must be present and IndexReader.IndexExists must find an index in it.
                if (readOnly)
                {
                    // main index
                    InvalidSearchConfigurationOrIndexException.Assert(this, System.IO.Directory.Exists(mIndexDirPath), "Missing search index directory '{0}'", mIndexDirPath);
                    InvalidSearchConfigurationOrIndexException.Assert(this, IndexReader.IndexExists(mIndexDirPath), "Corrupted search index directory '{0}'", mIndexDirPath);

                    // dictionary index
                    InvalidSearchConfigurationOrIndexException.Assert(this, System.IO.Directory.Exists(mDictionaryIndexDirPath), "Missing dictionary index directory '{0}'", mDictionaryIndexDirPath);
                    InvalidSearchConfigurationOrIndexException.Assert(this, IndexReader.IndexExists(mDictionaryIndexDirPath), "Corrupted dictionary index directory '{0}'", mDictionaryIndexDirPath);
                }
            }
        }

        /// <summary>
        /// Writes each non-null content as a UTF-8 entry under its fixed name, in the same steps
        /// each time: start the entry, write the bytes, flush. A null content produces no entry, so
        /// it loads back as null.
        /// </summary>
        private void AddFiles(ZipOutputStream outStream)
        {
            if (StopWordsFileContent != null)
            {
                ZipEntry entry = new ZipEntry(NOISE_WORDS_FILE_NAME);
                outStream.PutNextEntry(entry);
                byte[] b = Encoding.UTF8.GetBytes(StopWordsFileContent);
                outStream.Write(b, 0, b.Length);
                outStream.Flush();    
            }
            if (SynonymsFileContent != null)
            {
                ZipEntry entry = new ZipEntry(SYNONYMS_FILE_NAME);
                outStream.PutNextEntry(entry);
                byte[] b = Encoding.UTF8.GetBytes(SynonymsFileContent);
                outStream.Write(b, 0, b.Length);
                outStream.Flush();
            }

            if (DictionaryVocabsFileContent != null)
            {
                ZipEntry entry = new ZipEntry(DICTIONARY_VOCABS_FILE_NAME);
                outStream.PutNextEntry(entry);
                byte[] b = Encoding.UTF8.GetBytes(DictionaryVocabsFileContent);
                outStream.Write(b, 0, b.Length);
                outStream.Flush();
            }

            // main.xml is written from what the configuration object's ToString returns, not from
            // MainXmlContent, so changes made to SearchXMLConfig after loading are what get saved.
            if (SearchXMLConfig != null)
            {
                ZipEntry entry = new ZipEntry(MAIN_CONFIG_FILE_NAME);
                outStream.PutNextEntry(entry);
                byte[] b = Encoding.UTF8.GetBytes(SearchXMLConfig.ToString().Trim());
                outStream.Write(b, 0, b.Length);
                outStream.Flush();
            }

            // Schema contents come from the loaded file (Load calls LoadSchemas) or a setter; a
            // schema that is null is left out of the new zip.
            if (SynonymXmlSchemaContent != null)
            {
                ZipEntry entry = new ZipEntry(SYNONYMS_SCHEMA_FILE_NAME);
                outStream.PutNextEntry(entry);
                byte[] b = Encoding.UTF8.GetBytes(SynonymXmlSchemaContent);
                outStream.Write(b, 0, b.Length);
                outStream.Flush();
            }

            if (MainXmlSchemaContent != null)
            {
                ZipEntry entry = new ZipEntry(MAIN_CONFIG_SCHEMA_FILE_NAME);
                outStream.PutNextEntry(entry);
                byte[] b = Encoding.UTF8.GetBytes(MainXmlSchemaContent);
                outStream.Write(b, 0, b.Length);
                outStream.Flush();
            }

            if (StemmingOverrideWordsFileContent != null)
            {
                ZipEntry entry = new ZipEntry(STEMMING_OVERRIDE_WORDS_FILE_NAME);
                outStream.PutNextEntry(entry);
                byte[] b = Encoding.UTF8.GetBytes(StemmingOverrideWordsFileContent);
                outStream.Write(b, 0, b.Length);
                outStream.Flush();                
            }

            if (StemmingOverrideWordsSchemaFileContent != null)
            {
                ZipEntry entry = new ZipEntry(STEMMING_OVERRIDE_WORDS_SCHEMA_FILE_NAME);
                outStream.PutNextEntry(entry);
                byte[] b = Encoding.UTF8.GetBytes(StemmingOverrideWordsSchemaFileContent);
                outStream.Write(b, 0, b.Length);
                outStream.Flush();
            }
        }

        /// <summary>
        /// Save the all the config data to the config zip file
        /// </summary>
        /// <exception cref="ArgumentException | SearchConfigurationException | System.IO.IOException">
        /// the configuration XML is not valid or the config file cannot be written.
        /// </exception>
        public void Save()
        {
            try
            {
                // A null configuration is allowed so that an archive can be saved before any
                // main.xml exists; a non-null one must pass IsValid before anything is written.
                SearchException.Assert(this, SearchXMLConfig == null || SearchXMLConfig.IsValid(), "configuration XML is not valid: {0}", (SearchXMLConfig==null)?"":SearchXMLConfig.ToString());
                string tempFilePath = mConfigFilePath + ".tmp";
                using (ZipOutputStream outStream = new ZipOutputStream(File.Create(tempFilePath)))
                {
                    AddFiles(outStream);
                    // Finish writes the archive's closing records before the stream is disposed at
                    // the end of the using block.
                    outStream.Finish();
                }
                // The old file is replaced only after the new one has been fully written.
                if (File.Exists(mConfigFilePath))
                {
                    // File.Move does not overwrite an existing target, hence the delete first.
                    File.Delete(mConfigFilePath);
                }
                File.Move(tempFilePath, mConfigFilePath);
                // Closing and clearing the cached objects makes the next getter build fresh ones
                // from the contents just saved; the policy, synonym map and query builder are
                // cleared without being closed.
                Close();
                // reset
                mDictionary = null;                
                mIndexer = null;
                mPolicy = null;
                mQueryBuilder = null;
                mSearcher = null;
                mSynonyms = null;                
            }
            catch (System.Exception ex)
            {
                SearchException.WrapNonMapException(this, "Failed to save to configuration file", ex);
                throw;
            }
        }

        /// <summary>
        /// Get/Set the search configuration
        /// </summary>
        public SPCSearchXMLConfig SearchXMLConfig
        {
            get { return mSpcSearchXmlConfig; }
            set { mSpcSearchXmlConfig = value; }
        }

        /// <summary>
        /// Get/Set the synonyms file content
        /// </summary>
        public string SynonymsFileContent
        {
            get
            {
                return mSynonymsFileContent;
            }
            set
            {
                // Clearing the parsed map here keeps Synonyms in step with the text it is built
                // from.
                mSynonymsFileContent = value;
                mSynonyms = null; // reset                
            }
        }

        /// <summary>
        /// Get a mapping of synonyms/terms
        /// </summary>
        public IDictionary<string, System.Collections.Generic.IList<string>> Synonyms
        {
            get
            {
                try
                {
                    // Parsed once and cached; with no synonyms content the result is null, and the
                    // check runs again on each call.
                    if (mSynonyms == null && SynonymsFileContent != null)
                    {
                        mSynonyms = new Intuit.Jalrato.Map.Search.Lucene.Synonyms(SynonymsFileContent);
                    }
                    return mSynonyms;
                }
                catch (System.Exception ex)
                {
                    SearchException.WrapNonMapException(this, "Failed to get synonyms", ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Get/Set the stop words file content
        /// </summary>
        public string StopWordsFileContent
        {
            get { return mStopWordsFileContent; }
            set { mStopWordsFileContent = value; }
        }

        /// <summary>
        /// Get/Set stemming overide words file content
        /// </summary>
        public string StemmingOverrideWordsFileContent
        {
            get { return mStemmingOverrideWordsFileContent; }
            set { mStemmingOverrideWordsFileContent = value; }
        }

        /// <summary>
        /// Get/Set the vocabs file content
        /// </summary>
        public string DictionaryVocabsFileContent
        {
            get { return mDictionaryVocabsFileContent; }
            set { mDictionaryVocabsFileContent = value; }
        }

        /// <summary>
        /// Get/Set the main config XML
        /// </summary>
        internal string MainXmlContent
        {
            get { return mMainXmlContent; }
            private set { mMainXmlContent = value; }
        }

        /// <summary>
        /// Schemas are read by Load and only once; the check on the synonyms schema alone
        /// decides whether all three are reread. The config file must exist when this is called.
        /// </summary>
        internal void LoadSchemas()
        {
            // A missing synonyms schema entry leaves this field null, so each later call reopens
            // the archive and reads all three schemas again.
            if (mSynonymsSchemaFileContent == null)
            {
                using (ZipFile zipFile = new ZipFile(mConfigFilePath))
                {
                    mSynonymsSchemaFileContent = ReadZipFile(zipFile, SYNONYMS_SCHEMA_FILE_NAME);
                    mMainSchemaFileContent = ReadZipFile(zipFile, MAIN_CONFIG_SCHEMA_FILE_NAME);
                    mStemmingOverrideWordsSchemaFileContent = ReadZipFile(zipFile, STEMMING_OVERRIDE_WORDS_SCHEMA_FILE_NAME);
                }
            }
        }

        /// <summary>
        /// Get/Set the main config schema
        /// </summary>
        internal string MainXmlSchemaContent
        {
            get { return mMainSchemaFileContent; }
            set { mMainSchemaFileContent = value; }
        }

        /// <summary>
        /// Get/Set the synonyms config schema
        /// </summary>
        internal string SynonymXmlSchemaContent
        {
            get { return mSynonymsSchemaFileContent; }
            set { mSynonymsSchemaFileContent = value; }
        }

        /// <summary>
        /// Get/Set the stemming overide words schema
        /// </summary>
        internal string StemmingOverrideWordsSchemaFileContent
        {
            get { return mStemmingOverrideWordsSchemaFileContent; }
            set { mStemmingOverrideWordsSchemaFileContent = value; }
        }

        /// <summary>
        /// Builds the spell-check dictionary on the dictionary index. When DictionaryConfig is
        /// present it sets the similarity, gives the dictionary its own policy copied from
        /// TextExtractionPolicy, and hands it the vocabulary text; without DictionaryConfig the
        /// factory's dictionary is returned as is.
        /// </summary>
        private IDictionary GetConfiguredDictionary()
        {
            SearchException.Assert(this, SearchXMLConfig != null,
                "the configuration must not be null");

            SearchException.Assert(this, SearchXMLConfig.IsValid(), "the configuration is not valid: {0}", SearchXMLConfig.ToString());

            IDictionary ret = mSearchObjFactory.GetDictionary(mDictionaryIndexDirPath);

            DictionaryConfig config = SearchXMLConfig.SearchConfig.DictionaryConfig;
            if (config != null)
            {
                ret.RequiredSimilarity = config.SpellCheckingSimilarityFactor;
                // Reading TextExtractionPolicy here may build and cache the shared policy; if that
                // policy is null, the dictionary gets no policy of its own.
                if (TextExtractionPolicy != null)
                {
                    // create a local ITextExtractionPolicy with minimal features
                    ITextExtractionPolicy policy = mSearchObjFactory.GetTextExtractionPolicy();
                    // Stemming is off for the dictionary's copy whatever the shared policy's
                    // setting is.
                    policy.DoStemming = false;
                    policy.TreatQuotedSubstringAsOneTerm = TextExtractionPolicy.TreatQuotedSubstringAsOneTerm;
                    policy.InsertQuotedPhrase = TextExtractionPolicy.InsertQuotedPhrase;
                    policy.Language = TextExtractionPolicy.Language;

                    // add stop words
                    StringBuilder buffer = new StringBuilder(2000000);
                    if (TextExtractionPolicy.StopWordsContent != null)
                    {
                        buffer.Append(TextExtractionPolicy.StopWordsContent);
                    }
                    if (DictionaryVocabsFileContent != null)
                    {
                        buffer.Append("\r\n");
                        buffer.Append(DictionaryVocabsFileContent);
                    }
                    string stopWords = buffer.ToString().Trim();
                    // If both sources are null or blank, the trimmed text is empty and the copy
                    // keeps whatever stop words the factory gave it.
                    if (stopWords != string.Empty)
                    {
                        policy.StopWordsContent = stopWords;
                    }

                    // add stemming overide words
                    policy.StemmingOverrideWordsContent = TextExtractionPolicy.StemmingOverrideWordsContent;
                    
                    ret.TextExtractionPolicy = policy;
                }
                // Vocabs is set through the concrete Dictionary type, so a factory that returns
                // another IDictionary fails this assertion.
                Dictionary dict = ret as Dictionary;
                SearchException.Assert(this, dict != null, "Cannot cast IDictionary back to concrete Dictionary");
                dict.Vocabs = DictionaryVocabsFileContent;                 
            }
            return ret;
        }

        /// <summary>
        /// Get a search dictionary
        /// </summary>
        public IDictionary Dictionary
        {
            get
            {
                try
                {
                    // Building the dictionary may in turn build TextExtractionPolicy; a failure
                    // leaves mDictionary null, so the next call tries again.
                    if (mDictionary == null)
                    {
                        mDictionary = GetConfiguredDictionary();
                    }
                    return mDictionary;
                }
                catch (System.Exception ex)
                {
                    SearchException.WrapNonMapException(this, "Failed to get Dictionary", ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Get a search searcher.
        /// </summary>
        private ISearcher GetConfiguredSearcher()
        {
            // Opens a searcher on the main index and then applies the configuration to it.
            ISearcher ret = mSearchObjFactory.GetSearcher(mIndexDirPath);
            SearchException.Assert(this, ret != null, "Internal Error: searcher is null");
            return GetConfiguredSearcher(ret);
        }

        /// <summary>
        /// Always applies the hit limit, applies the synonym text only when it is non-blank, and
        /// applies the synonym weight only when a SynonymConfig exists; values not applied stay as
        /// the factory set them.
        /// </summary>
        private ISearcher GetConfiguredSearcher(ISearcher ret)
        {
            SearchException.Assert(this, SearchXMLConfig != null, "the configuration must not be null");

            SearchException.Assert(this, SearchXMLConfig.IsValid(), "the configuration is not valid: {0}", SearchXMLConfig.ToString());

            SearchException.Assert(this, ret != null, "Internal Error: searcher arg is null");
            ret.MaxNumberOfHitsToReturn = SearchXMLConfig.SearchConfig.MaxNumberOfHitsToReturn;            

            if (SynonymsFileContent != null && SynonymsFileContent.Trim() != string.Empty)
            {
                ret.SynonymContent = SynonymsFileContent;                                
            }
            SynonymConfig synonymConfig = SearchXMLConfig.SearchConfig.SynonymConfig;
            if (synonymConfig != null)
            {
                ret.SynonymWeight = synonymConfig.SynonymWeight;
            }
            return ret;
        }
       
        /// <summary>
        /// Get a search searcher
        /// </summary>
        public ISearcher Searcher
        {
            get
            {
                try
                {
                    if (mSearcher == null)
                    {
                        mSearcher = GetConfiguredSearcher();
                    }
                    return mSearcher;
                }
                catch (System.Exception ex)
                {
                    SearchException.WrapNonMapException(this, "Failed to get Searcher", ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Get a search text extraction policy
        /// </summary>
        private ITextExtractionPolicy GetConfiguredPolicy()
        {
            // Builds the shared policy only when there is something to put in it: non-blank stop
            // words, non-blank stemming overrides, or a TextExtractionPolicyConfig. With none of
            // these it returns null, and the dictionary and the indexer then skip their policy
            // setup.
            SearchException.Assert(this, SearchXMLConfig != null, "the configuration must not be null");

            SearchException.Assert(this, SearchXMLConfig.IsValid(), "the configuration is not valid: {0}", SearchXMLConfig.ToString());

            ITextExtractionPolicy policy = null;
            if (StopWordsFileContent != null && StopWordsFileContent.Trim() != string.Empty)
            {
                // Whichever source comes first creates the policy; later sources add to the same
                // object.
                if (policy == null)
                {
                    policy = mSearchObjFactory.GetTextExtractionPolicy();
                }
                policy.StopWordsContent = StopWordsFileContent;
            }

            if (StemmingOverrideWordsFileContent != null && StemmingOverrideWordsFileContent.Trim() != string.Empty)
            {
                if (policy == null)
                {
                    policy = mSearchObjFactory.GetTextExtractionPolicy();
                }
                policy.StemmingOverrideWordsContent = StemmingOverrideWordsFileContent;
            }

            TextExtractionPolicyConfig config = SearchXMLConfig.TextExtractionPolicyConfig;
            if (config != null)
            {
                if (policy == null)
                {
                    policy = mSearchObjFactory.GetTextExtractionPolicy();
                }
                policy.DoStemming = config.DoStemming;
                policy.TreatQuotedSubstringAsOneTerm = config.TreatQuotedSubstringAsOneTerm;
                policy.InsertQuotedPhrase = config.InsertQuotedPhrase;
                // Only French changes the policy's language; any other configured language leaves
                // the factory default.
                if (SearchXMLConfig.Language == Language.FRENCH)
                {
                    policy.Language = TextExtractionLanguage.FRENCH;
                }
            }

            return policy;
        }
       
        /// <summary>
        /// Get a text extraction policy
        /// </summary>
        public ITextExtractionPolicy TextExtractionPolicy
        {
            get
            {
                try
                {
                    // A null policy is not cached, so GetConfiguredPolicy runs again on every call
                    // until one of its sources is set.
                    if (mPolicy == null)
                    {
                        mPolicy = GetConfiguredPolicy();
                    }
                    return mPolicy;
                }
                catch (System.Exception ex)
                {
                    SearchException.WrapNonMapException(this, "Failed to get TextExtractionPolicy", ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns the stop words minus every word that appears in a synonym key or value, one word
        /// per line. Keys and values are split on single spaces, so with stop words {the, car, of}
        /// and synonyms car to [auto], the result holds the and of. It works on a clone, so the
        /// shared policy's table is left as it was, and line order follows Hashtable enumeration,
        /// which is unspecified.
        /// </summary>
        private string SubtractStopWordsInSynonyms(Hashtable originalStopWords)
        {
            Hashtable stopWords = originalStopWords.Clone() as Hashtable;
            SearchException.Assert(this, stopWords != null, "Cannot clone TextExtractionPolicy stop words");
            // With no synonyms an empty map is used, so every stop word is kept.
            IDictionary<string, IList<string>> synonyms = Synonyms;
            if (synonyms == null)
            {
                synonyms = new System.Collections.Generic.Dictionary<string, IList<string>>();
            }
            foreach (string key in synonyms.Keys)
            {
                string[] termsInKey = key.Trim().Split(' ');
                foreach (string termInKey in termsInKey)
                {
                    if (stopWords.ContainsKey(termInKey))
                    {
                        stopWords.Remove(termInKey);
                    }
                }
            }
            foreach (IList<string> values in synonyms.Values)
            {
                foreach (string value in values)
                {
                    string[] termsInValue = value.Trim().Split(' ');
                    foreach (string termInValue in termsInValue)
                    {
                        if (stopWords.ContainsKey(termInValue))
                        {
                            stopWords.Remove(termInValue);
                        }
                    }
                }
            }

            StringBuilder buffer = new StringBuilder();
            foreach (string key in stopWords.Keys)
            {
                buffer.Append(key);
                buffer.Append("\r\n");
            }
            return buffer.ToString();
        }

        /// <summary>
        /// Get a search indexer
        /// </summary>
        private IXHTMLIndexer GetConfiguredIndexer()
        {
            // Builds the indexer on the main index with a policy copied from the shared one but
            // with synonym words kept indexable, then applies the XHTML element and meta tag rules
            // from the configuration.
            SearchException.Assert(this, SearchXMLConfig != null, "the configuration must not be null");

            SearchException.Assert(this, SearchXMLConfig.IsValid(), "the configuration is not valid: {0}", SearchXMLConfig.ToString());
            
            IXHTMLIndexer ret = null;

            // Synonyms words from TextExtractionPolicy.StopWords need to be subtracted (that is removed) for indexing
            // since we need to index "car" to match "auto","automobilie","车" etc. 
            TextExtractionPolicy textExtractionPolicy = null;
            if (TextExtractionPolicy != null)
            {
                TextExtractionPolicy source = TextExtractionPolicy as TextExtractionPolicy;
                SearchException.Assert(this, source != null, "ITextExtractionPolicy instance cannot be casted to a TextExtractionPolicy instance");
                // A fresh TextExtractionPolicy is filled field by field instead of reusing the
                // shared one, so changing its stop words does not alter the shared policy.
                textExtractionPolicy = new TextExtractionPolicy();
                textExtractionPolicy.DoStemming = source.DoStemming;
                textExtractionPolicy.Language = source.Language;
                textExtractionPolicy.TreatQuotedSubstringAsOneTerm = source.TreatQuotedSubstringAsOneTerm;
                textExtractionPolicy.InsertQuotedPhrase = source.InsertQuotedPhrase;
                textExtractionPolicy.StopWordsContent = SubtractStopWordsInSynonyms(source.StopWords);
                textExtractionPolicy.StemmingOverrideWordsContent = source.StemmingOverrideWordsContent;
            }

            // Passing Dictionary builds the dictionary now if it was not built yet, so a
            // dictionary failure also fails indexer creation.
            ret = mSearchObjFactory.GetXHTMLIndexer(mIndexDirPath, Dictionary, textExtractionPolicy);
            ret.StoreTermsOffsets = SearchXMLConfig.IndexingConfig.StoreTermsOffsets;

            XHTMLIndexerConfig xhtmlIndexerConfig = SearchXMLConfig.IndexingConfig.XHTMLIndexerConfig;
            if (xhtmlIndexerConfig.OmitMetaTagConfig != null)
            {
                string content = null;
                // An empty Content is passed as null, so only the tag name is given to
                // SetOmitMetaTag.
                if (!string.IsNullOrEmpty(xhtmlIndexerConfig.OmitMetaTagConfig.Content))
                {
                    content = xhtmlIndexerConfig.OmitMetaTagConfig.Content;
                }
                ret.SetOmitMetaTag(xhtmlIndexerConfig.OmitMetaTagConfig.Name, content);
            }
            // Each configured element rule, then each meta tag rule, is registered in
            // configuration order.
            foreach (ProcessElementTextConfig c in xhtmlIndexerConfig.ProcessElementTextConfig)
            {
                ret.ProcessElementText(c.TagName, c.FieldIndexOption, c.FieldStoreOption, c.Boost, c.AddToDictionary);
            }
            foreach (ProcessMetaTagConfig c in xhtmlIndexerConfig.ProcessMetaTagConfig)
            {
                ret.ProcessMetaTag(c.Name, c.FieldIndexOption, c.FieldStoreOption, c.Boost, c.AddToDictionary);
            }

            return ret;
        }
      
        /// <summary>
        /// Get a search indexer
        /// </summary>
        public IXHTMLIndexer XHTMLIndexer
        {
            get
            {
                try
                {
                    if (mIndexer == null)
                    {
                        // As with the other getters, a failed build leaves the field null, so the
                        // next call retries.
                        mIndexer = GetConfiguredIndexer();
                    }
                    return mIndexer;
                }
                catch (System.Exception ex)
                {
                    SearchException.WrapNonMapException(this, "Failed to get XHTMLIndexer", ex);
                    throw;
                }
            }
        }
        #region GetQuery

        /// <summary>
        /// Turns the raw user text into terms with the shared policy, then builds the query tree
        /// from those terms.
        /// </summary>
        private IQuery BuildQuery(QueryConfig config, string userQuery)
        {
            SearchException.Assert(this, userQuery != null, "userQuery arg is null");
    
            ITermsList terms = TextExtractionPolicy.ExtractTerms(userQuery);
            SearchException.Assert(this, terms != null, "terms extracted from user query arg '{0}' is null", userQuery);

            return BuildQuery(config, terms);
        }

        /// <summary>
        /// Walks the query configuration tree: leaf configs become single queries, and And/Or
        /// aggregates build each child with the same term list and combine them. The type checks
        /// run in the order written, so a config matching more than one type is handled by the
        /// first matching branch. Each branch asks the factory for a query builder instead of using
        /// the cached QueryBuilder.
        /// </summary>
        private IQuery BuildQuery(QueryConfig config, ITermsList terms)
        {            
            IQuery ret = null;
            SearchException.Assert(this, terms != null, "terms arg is null");
            if (config is KeywordQueryConfig)
            {
                KeywordQueryConfig kConfig = config as KeywordQueryConfig;
                SearchException.Assert(this, kConfig != null, "Cannot cast QueryConfig to concrete QueryConfig type {0}", typeof(KeywordQueryConfig));
                // A keyword query uses only the configured field, value and boost; the user's
                // terms play no part in it.
                ret = mSearchObjFactory.GetQueryBuilder().KeywordQuery(kConfig.Field, kConfig.Value, kConfig.Boost);
            }
            else if (config is TermsQueryConfig)
            {
                TermsQueryConfig tConfig = config as TermsQueryConfig;
                SearchException.Assert(this, tConfig != null, "Cannot cast QueryConfig to concrete QueryConfig type {0}", typeof(TermsQueryConfig));
                ret = mSearchObjFactory.GetQueryBuilder().TermsQuery(tConfig.Field, terms);
            }
            else if (config is TermsProximityQueryConfig)
            {
                TermsProximityQueryConfig tpConfig = config as TermsProximityQueryConfig;
                SearchException.Assert(this, tpConfig != null, "Cannot cast QueryConfig to concrete QueryConfig type {0}", typeof(TermsProximityQueryConfig));
                ret = mSearchObjFactory.GetQueryBuilder().TermsProximityQuery(tpConfig.Field, terms, tpConfig.TermsApart, tpConfig.ProximityBoost);
            }
            else if (config is ProximityQueryConfig)
            {
                ProximityQueryConfig pConfig = config as ProximityQueryConfig;
                SearchException.Assert(this, pConfig != null, "Cannot cast QueryConfig to concrete QueryConfig type {0}", typeof(ProximityQueryConfig));
                ret = mSearchObjFactory.GetQueryBuilder().ProximityQuery(pConfig.Field, terms, pConfig.TermsApart, pConfig.ProximityBoost);
            }
            else if (config is AndAggregateQueryConfig)
            {
                AndAggregateQueryConfig aConfig = config as AndAggregateQueryConfig;
                SearchException.Assert(this, aConfig != null, "Cannot cast QueryConfig to concrete QueryConfig type {0}", typeof(AndAggregateQueryConfig));
                // Children are built recursively in configuration order; an aggregate with no
                // children passes an empty list.
                IList<IQuery> queries = new List<IQuery>();
                foreach (QueryConfig c in aConfig.QueryConfig)
                {
                    queries.Add(BuildQuery(c, terms));
                }
                ret = mSearchObjFactory.GetQueryBuilder().AndQueries(queries);
            }
            else if (config is OrAggregateQueryConfig)
            {
                OrAggregateQueryConfig oConfig = config as OrAggregateQueryConfig;
                SearchException.Assert(this, oConfig != null, "Cannot cast QueryConfig to concrete QueryConfig type {0}", typeof(OrAggregateQueryConfig));
                IList<IQuery> queries = new List<IQuery>();
                foreach (QueryConfig c in oConfig.QueryConfig)
                {
                    queries.Add(BuildQuery(c, terms));
                }
                ret = mSearchObjFactory.GetQueryBuilder().OrQueries(queries);
             }
            else
            {
                // Any other QueryConfig type ends the build with an exception.
                throw new SearchException("unhandled QueryConfig");
            }
            return ret;
        }

        private IQuery GetConfiguredQuery(string userQuery)
        {
            SearchException.Assert(this, SearchXMLConfig != null, "the configuration must not be null");

            SearchException.Assert(this, SearchXMLConfig.IsValid(), "the configuration is not valid: {0}", SearchXMLConfig.ToString());           

            SearchException.CheckNullArg(this, userQuery, "userQuery");

            // The query shape comes entirely from SearchConfig.QueryConfig; the user text only
            // supplies the terms.
            QueryConfig config = SearchXMLConfig.SearchConfig.QueryConfig;

            return BuildQuery(config, userQuery);
        }

        /// <summary>
        /// Get a query object
        /// </summary>
        /// <param name="userQuery"></param>
        /// <returns>A query object</returns>
        public IQuery GetQuery(string userQuery)
        {
            // Each call builds a new query; nothing on this path is cached.
            try
            {
                return GetConfiguredQuery(userQuery);
            }
            catch (System.Exception ex)
            {
                SearchException.WrapNonMapException(this, "Failed to get query", ex);
                throw;
            }
        }
        #endregion
        #region QueryBuilder

        private IQueryBuilder GetConfiguredQueryBuilder()
        {
            // The query builder needs no configuration, so the factory's object is returned as is.
            return mSearchObjFactory.GetQueryBuilder();
        }
        public IQueryBuilder QueryBuilder
        {
            get
            {
                try
                {
                    if (mQueryBuilder == null)
                    {
                        mQueryBuilder = GetConfiguredQueryBuilder();
                    }
                    return mQueryBuilder;
                }
                catch (System.Exception ex)
                {
                    SearchException.WrapNonMapException(this, "Failed to get QueryBuilder", ex);
                    throw;
                }
            }
        }
        #endregion

        /// <summary>
        /// Release the dictionary, the searcher and the indexer.
        /// </summary>
        public void Close()
        {
            // Closes only the dictionary, searcher and indexer; unlike Save, it leaves the fields
            // set.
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
        }

        /// <summary>
        /// release the dictionary, the searcher and the indexer
        /// </summary>
        public void Dispose()
        {
            // Disposing does the same as Close.
            Close();
        }
    }
}
