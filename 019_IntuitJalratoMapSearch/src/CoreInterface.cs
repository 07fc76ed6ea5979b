using System;
using System.Collections.Generic;

namespace Intuit.Jalrato.Map.Search
{
    /// <summary>
    /// Enum to specify whether a field should be indexed and if indexed, should it be tokenized or not
    /// </summary>
    public enum FieldIndexOption
    {
        NO,
        TOKENIZED,
        UN_TOKENIZED
    };

    /// <summary>
    /// Enum to specify whether a field should be stored in index or not
    /// </summary>
    public enum FieldStoreOption
    {
        YES,
        NO
    };

    /// <summary>
    /// Enum to identify the language for parsing text and indexing or query
    /// </summary>
    public enum TextExtractionLanguage
    {
        ENGLISH,
        FRENCH
    };

    /// <summary>
    /// Enum to check status of indexing process
    /// </summary>
    public enum IndexOperationStatus
    {
        IN_PROGRESS,
        ABORTED,
        ERROR,
        COMPLETED
    };

    /// <summary>
    /// Callback registered to the XHTMLIndexer for feedback updates
    /// </summary>
    public interface IIndexingCallback
    {
        /// <summary>
        /// Callback receives continuous progress updates on the class that implements this interface
        /// </summary>
        /// <param name="status">A list of parameters to provide some indication of the progress of the operation</param>
        /// <returns>True to continue from progress whereas False to abort</returns>
        bool Progress(IIndexingStatus status);
    }

    /// <summary>
    /// Interface to property ask the progress during indexing process
    /// </summary>
    public interface IIndexingStatus
    {
        /// <summary>
        /// These counters describe the run so far, so processed can be below
        /// TotalNumberOfFilesToProcess while Status is IN_PROGRESS.
        /// </summary>
        int NumberOfFilesProcessedSoFar { get; }
        int TotalNumberOfFilesToProcess { get; }
        int NumberOfFilesIndexedSoFar { get; }
        int NumberOfFilesIgnoredSoFar { get; }
        int NumberOfDocumentsInIndex { get; }
        int NumberOfDocumentsDeletedInIndex { get; }
        IndexOperationStatus Status { get; }
        DateTime BeginTime { get; }
    }

    /// <summary>
    /// Interface for parsing text into terms
    /// </summary>
    public interface ITextExtractionPolicy
    {
        string StopWordsFile { get; set; }
        string StopWordsContent { get; set; }
        string StemmingOverrideWordsFile { get; set; }
        string StemmingOverrideWordsContent { get; set;  }
        bool TreatQuotedSubstringAsOneTerm { get; set; }
        bool InsertQuotedPhrase { get; set; }
        bool DoStemming { get; set; }
        TextExtractionLanguage Language { get; set; }
        ITermsList ExtractTerms(string text);
    }

    /// <summary>
    /// Interface for indexing XML like structure
    /// </summary>
    public interface IXHTMLIndexer : IDisposable
    {
        /// <summary>
        /// Terms from fields flagged with addIndexedTermsToDictionary are added to this dictionary
        /// while indexing.
        /// </summary>
        IDictionary DictionaryToAddIndexedWordsTo { get; }
        bool StoreTermsOffsets { get; set; }
        void ProcessElementText(string tagName, FieldIndexOption indexOption, FieldStoreOption storeOption, float boost,  bool addIndexedTermsToDictionary);
        void ProcessMetaTag(string name, FieldIndexOption indexOption, FieldStoreOption storeOption, float boost, bool addIndexedTermsToDictionary);
        void SetOmitMetaTag(string name, string contentValue);
        void AddFileToIndex(string filePath);
        void AddZipFileToIndex(string zipFilePath);
        void AddDirToIndex(string dirPath);
        /// <summary>
        /// Returns the final status of the run, which may be ABORTED when a registered callback
        /// returned false.
        /// </summary>
        IIndexingStatus CreateIndex(bool createNew, bool incremental);
        /// <summary>
        /// The callback is invoked every intervalToCallback files; its return value decides whether
        /// indexing continues.
        /// </summary>
        void RegisterCallback(IIndexingCallback callback, int intervalToCallback);
        void Close();
        void ClearContentToIndex();
        void ClearCallbacks();
    }

    /// <summary>
    /// Interface to access a (lucene) document
    /// </summary>
    public interface IDocument
    {
        string GetFieldValue(string fieldName);
        IList<string> GetFieldValues(string fieldName);
    }

    /// <summary>
    /// Interface to access the Nth document in search results
    /// </summary>
    public interface IHits
    {
        /// <summary>
        /// n is a zero-based rank into the results, valid from 0 to Length minus 1.
        /// </summary>
        IDocument Doc(int n);
        int Length { get; }
        float Score(int n);
        IList<ITermOffset> IndexedTermsOffsets(int n);
        IList<ITermOffset> SearchTermsOffsets(int n);
    }

    /// <summary>
    /// Interface to compute offsets for the query terms
    /// </summary>
    public interface ITermOffset : IComparable<ITermOffset>
    {
        /// <summary>
        /// Offsets are in characters of the indexed field text; a term spans StartOffset up to
        /// StartOffset plus Length.
        /// </summary>
        int StartOffset { get; }
        int Length { get; }
    }

    /// <summary>
    /// Interface to access the internal representation of query
    /// </summary>
    public interface IQuery
    {
        string QueryXML { get; }
    }
}
