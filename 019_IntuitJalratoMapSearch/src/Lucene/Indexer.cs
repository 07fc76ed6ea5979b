using System;
using System.IO;
using System.Collections.Generic;

using Lucene.Net.Index;
using Lucene.Net.Analysis;
using Luc = Lucene.Net.Documents;

namespace Intuit.Jalrato.Map.Search.Lucene
{
	/// <summary>
	/// A Lucene based indexer that indexes vault documents.
	/// </summary>
	internal class Indexer : IDisposable
    {
        #region Data

        /// <summary>
        /// Name of the single segment that Close() merges all pending segments into before it
        /// closes the modifier.
        /// </summary>
        internal const string MERGED_SEGMENT_NAME = "SPCLuceneSegment";

        private string                              mIndexDirPath;
        private bool                                mCreateNew;
        private ITextExtractionPolicy               mTextExtractionPolicy;
        private IndexReader                         mIndexReader;
        private IndexModifier                       mIndexModifier;
        private IList<string>                       mKeywordFields;

        #endregion

        #region Internal properties

        internal string IndexDirPath
        {
            get { return mIndexDirPath;  }
        }

        internal bool CreateNew
        {
            get { return mCreateNew;  }
        }

        internal ITextExtractionPolicy Policy
        {
            get { return mTextExtractionPolicy;  }
        }

        #endregion

        #region Constructors

        public Indexer(string indexDirPath, bool createNew, ITextExtractionPolicy policy)
		{
			LuceneSearchException.CheckNullArg(this, indexDirPath, "indexDirPath");

			mIndexDirPath = indexDirPath;
			mCreateNew = createNew;
			// Keyword fields are fixed when the analyzer is built, so the list has to exist before
			// Modifier is first read.
			mKeywordFields = new List<string>();
			mTextExtractionPolicy = policy;

			// A new index starts from an empty directory: with createNew the whole existing
			// directory tree is deleted here, before any reader or modifier opens it.
			if (createNew && Directory.Exists(indexDirPath))
			{
				Directory.Delete(indexDirPath, true);
			}
        }
        
        internal IndexReader Reader
		{
			get
			{
				if (mIndexReader == null)
				{
					// An absent or empty directory means nothing has been written to disk yet, so
					// a reader cannot open it until a modifier has been created and closed.
					if (!Directory.Exists(mIndexDirPath) || Directory.GetFileSystemEntries(mIndexDirPath).Length < 1)
					{
						// We are opening the index again within the same session for the first time
						// because we created it just now. This will  create a lock-file, and prevent
						// further updates to the index unless we release it! So close IndexModifier
						// if still open (Addversion() calls it when creating new file version

                        if (mIndexModifier == null)
                        {
                            // This branch runs only while mIndexModifier is null, so this property
                            // access builds a new modifier, which creates the index files, and
                            // then closes it at once.
                            Modifier.Close();
                            mIndexModifier = null;

                            // And don't use 'Create' when reopening it on the Addfile-Addversion thread!
                            mCreateNew = false;
                        }
					}
                    // The reader is cached and is not refreshed by later writes through the
                    // modifier; it sees new content only after Close() clears it and the next
                    // access reopens it.
                    mIndexReader = IndexReader.Open(mIndexDirPath);
                }
				return mIndexReader;
			}
		}

        internal IndexModifier Modifier
		{
			get
			{
				if (mIndexModifier == null)
				{
                    // The analyzer takes the keyword field list as it is at this moment; fields
                    // added later apply only after the modifier is rebuilt.
                    Analyzer _a = new SPCSearchIndexAnalyzer(mTextExtractionPolicy, mKeywordFields);
                    // Only the first modifier opens the index in create mode; later rebuilds
                    // reopen the existing index.
                    mIndexModifier = new IndexModifier(mIndexDirPath, _a, mCreateNew);
                    mCreateNew = false;
				}
				return mIndexModifier;
			}
		}

        #endregion

        #region Public Methods

        /// <summary>
        /// Register a field whose values are indexed as keywords
        /// </summary>
        /// <param name="keywordFieldName">field name to treat a key word</param>
        public void AddKeywordField(string keywordFieldName)
        {
            // A null name is rejected before the list is touched, so the list never holds null.
            LuceneSearchException.CheckNullArg(this, keywordFieldName, "keywordFieldName");

            // Adding the same name twice stores it twice.
            mKeywordFields.Add(keywordFieldName);

            // The modifier is not aware to the new keyword fields until it closes and re-opens.
            if (mIndexModifier != null)
            {
                // Closing here commits pending adds and deletes; the next call to Modifier
                // rebuilds the analyzer with the new field included.
                mIndexModifier.Close();
                mIndexModifier = null;
            }
        }

        /// <summary>
        /// Add a document to the index
        /// </summary>
        /// <param name="doc">the document to add to the index</param>
        public void AddDocument(Document doc)
        {
            LuceneSearchException.CheckNullArg(this, doc, "doc");

            // Goes through Modifier, so it may create the modifier, and the index, on first use.
            Modifier.AddDocument(doc.ToLuceneDocument());
        }

        /// <summary>
        /// Gets the dimension of the range of the documents numbers
        /// </summary>
        public int MaxDocumentNumber
        {
            // Includes deleted documents that have not been merged away, so valid numbers are 0 to
            // MaxDoc() minus one, and some of them may be deleted.
            get { return Reader.MaxDoc(); }
        }

        /// <summary>
        /// Gets the number of document that are not marked for deletion
        /// </summary>
        public int NumberOfDocuments
        {
            get { return Reader.NumDocs(); }
        }

        /// <summary>
        /// Get the document at the given number
        /// </summary>
        /// <param name="docNum"></param>
        /// <returns></returns>
        public Document Document(int docNum)
        {
            // Deleted numbers can still fall in range; check IsDeletedDocument first.
            return new Document(Reader.Document(docNum));
        }

        /// <summary>
        /// Test if the given document number was deleted
        /// </summary>
        /// <param name="docNum"></param>
        /// <returns>true if the document at the given number was deleted</returns>
        public bool IsDeletedDocument(int docNum)
        {
            return Reader.IsDeleted(docNum);
        }

        /// <summary>
        /// Delete the document at the given number
        /// </summary>
        /// <param name="docNum"></param>
        public void DeleteDocument(int docNum)
        {
            // The deletion goes through the modifier, so the cached Reader keeps reporting this
            // document until Close() reopens it.
            Modifier.DeleteDocument(docNum);
        }

        /// <summary>
        /// Delete documents with the given value in the given field
        /// </summary>
        /// <param name="field"></param>
        /// <param name="value"></param>
        /// <returns>the number of deleted documents</returns>
        public int DeleteDocuments(string field, string value)
        {
            LuceneSearchException.CheckNullArg (this, field, "field");
            LuceneSearchException.CheckNullArg (this, value, "value");

            Term _term = new Term(field, value);
            // Only documents whose field holds this exact term are removed; the value is not
            // analyzed.
            return Modifier.DeleteDocuments(_term);
        }

		/// <summary>
		/// Optimize the index modifier.
		/// See lucene documentation for more details.
		/// </summary>
		public void Optimize()
		{
			// Does nothing if no modifier has been opened since the last Close() or keyword
			// change.
			if (mIndexModifier != null)
			{
				mIndexModifier.Optimize();
			}
		}

        /// <summary>
        /// Close the index modifier and the index reader.
        /// Calling it multiple times should have no effect.
        /// </summary>
        public void Close()
        {
            // The reader is closed before the modifier merges and closes.
            if (mIndexReader != null)
            {
                mIndexReader.Close();
                mIndexReader = null;
            }
            if (mIndexModifier != null)
            {
                // Pending segments are merged into one named segment every time a modifier that is
                // still open is closed.
                Modifier.MergeToName(MERGED_SEGMENT_NAME);
                mIndexModifier.Close();
                mIndexModifier = null;
            }
        }

        #endregion

        #region IDisposable members

        public void Dispose()
        {
            // Same as Close(), so Dispose can be called more than once.
            this.Close();
        }

        #endregion

	}
}
