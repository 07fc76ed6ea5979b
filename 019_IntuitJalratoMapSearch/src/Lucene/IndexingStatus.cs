using System;

namespace Intuit.Jalrato.Map.Search.Lucene {

  /// <summary>
  /// Indexing status
  /// </summary>
  class IndexingStatus : IIndexingStatus {
    /// <summary>
    /// Counts are plain ints with no checks, so nothing here keeps them at zero or above, or keeps
    /// the processed count within the total to process.
    /// </summary>
    int mNumberOfFilesProcessedSoFar;
    int mNumberOfFilesIndexedSoFar;
    int mTotalNumberOfFilesToProcess;
    int mNumberOfFilesIgnoredSoFar;
    int mNumberOfDocumentsInIndex;
    int mNumberOfDocumentsDeletedInIndex;
    /// <summary>
    /// Not assigned in the constructor, so it keeps the default value of IndexOperationStatus until
    /// the run sets one.
    /// </summary>
    IndexOperationStatus mStatus;
    DateTime mBeginTime;

    /// <summary>
    /// Initializes a new instance of the <see cref="IndexingStatus"/> class.
    /// </summary>
    public IndexingStatus() {
      // Local time, read when this object is built, so a status made before the run starts reports
      // that earlier moment as the start.
      BeginTime = DateTime.Now;
      NumberOfFilesIndexedSoFar = 0;
      NumberOfFilesProcessedSoFar = 0;
      TotalNumberOfFilesToProcess = 0;
      NumberOfFilesIgnoredSoFar = 0;
      NumberOfDocumentsInIndex = 0;
      mNumberOfDocumentsDeletedInIndex = 0;
    }

    /// <summary>
    /// Number of files processed so far
    /// </summary>
    /// <value>The number of files processed so far.</value>
    public int NumberOfFilesProcessedSoFar {
      get {
        return mNumberOfFilesProcessedSoFar;
      }
      // Internal setters mean only code in this assembly can change the figures; outside readers
      // get them only through the getters.
      internal set {
        mNumberOfFilesProcessedSoFar = value;
      }
    }

    /// <summary>
    /// Gets or sets the total number of files to process.
    /// </summary>
    /// <value>The total number of files to process.</value>
    public int TotalNumberOfFilesToProcess {
      get {
        return mTotalNumberOfFilesToProcess;
      }
      internal set {
        mTotalNumberOfFilesToProcess = value;
      }
    }

    /// <summary>
    /// Gets or sets the number of files indexed so far.
    /// </summary>
    /// <value>The number of files indexed so far.</value>
    public int NumberOfFilesIndexedSoFar {
      get {
        return mNumberOfFilesIndexedSoFar;
      }
      internal set {
        mNumberOfFilesIndexedSoFar = value;
      }
    }

    /// <summary>
    /// Gets or sets the number of files ignored so far.
    /// </summary>
    /// <value>The number of files ignored so far.</value>
    public int NumberOfFilesIgnoredSoFar {
      get {
        return mNumberOfFilesIgnoredSoFar;
      }
      internal set {
        mNumberOfFilesIgnoredSoFar = value;
      }
    }

    /// <summary>
    /// Gets or sets the number of documents in Index.
    /// </summary>
    /// <value>The number of documents in index.</value>
    public int NumberOfDocumentsInIndex {
      get {
        return mNumberOfDocumentsInIndex;
      }
      internal set {
        mNumberOfDocumentsInIndex = value;
      }
    }

    /// <summary>
    /// Gets or sets the number of documents deleted in index.
    /// </summary>
    /// <value>The number of documents deleted in index.</value>
    public int NumberOfDocumentsDeletedInIndex {
      get {
        return mNumberOfDocumentsDeletedInIndex;
      }
      internal set {
        mNumberOfDocumentsDeletedInIndex = value;
      }
    }

    /// <summary>
    /// Gets or sets the status of the index.
    /// </summary>
    /// <value>The status of the index.</value>
    public IndexOperationStatus Status {
      get {
        return mStatus;
      }
      internal set {
        mStatus = value;
      }
    }

    /// <summary>
    /// The time when this indexing operation began
    /// </summary>
    public DateTime BeginTime {
      get {
        return mBeginTime;
      }

      internal set {
        mBeginTime = value;
      }
    }
  }
}
