using System;
using System.Collections.Generic;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Lucene.Net.Documents;
using Lucene.Net.Analysis;
using System.IO;
using Intuit.Jalrato.Map.Search.Tracing;

namespace Intuit.Jalrato.Map.Search.Lucene
{
	/// <summary>
	/// Class that encapsulates the concept of word dictionary.<para/>
	/// Dictionaries can help determine whether a word is in a generic word dictionary
	/// or help suggest a corrected spelling of a misspelled word.
	/// </summary>
	/// <remarks>
	/// <para>
	/// A dictionary is a reusable resource, in the sense that it can be shared among
	/// multiple concurrent users.
	/// </para>
	/// <para>
	/// New words can be added to dictionaries after they are created.
	/// </para>
	/// </remarks>
	/// <threadsafety instance="true"/>
	public partial class Dictionary : IDictionary, IDisposable
	{
		/// <summary>
		/// Path of the directory that stores the dictionary index.
		/// </summary>
		private string mIndexDirPath;

		/// <summary>
		/// Open reader of the dictionary index, or null.
		/// </summary>
		private global::Lucene.Net.Index.IndexReader mDictionaryIndexReader;

		/// <summary>
		/// Open writer of the dictionary index, or null.
		/// </summary>
		private global::Lucene.Net.Index.IndexWriter mDictionaryIndexWriter;

		/// <summary>
		/// Default value of RequiredSimilarity.
		/// </summary>
		private const float kDefaultRequiredSimilarity = 0.5f;

		/// <summary>
		/// Backing field of RequiredSimilarity; the setter keeps it from 0 inclusive to 1
		/// exclusive.
		/// </summary>
		private float mRequiredSimilarity;

		/// <summary>
		/// True if the next writer should create a new index.
		/// </summary>
		private bool mCreateNew;

		/// <summary>
		/// Null is allowed; SuggestText then builds a default policy per call.
		/// </summary>
		private ITextExtractionPolicy mTextExtractionPolicy;

		/// <summary>
		/// Name of the index field that holds the word.
		/// </summary>
		internal const string kIndexFieldNameWord = "word";

		/// <summary>
		/// Initial capacity of the cached words collection.
		/// </summary>
		private const int kDictionaryInitialCapacity = 1000;

		/// <summary>
		/// Lowercased words of the index, each mapped to itself; null until CachedWords is first
		/// read.
		/// </summary>
		private IDictionary<string, string> mCachedWords;

		/// <summary>
		/// Raw vocabulary text, one word per line; blank lines are skipped when grouping by stem.
		/// </summary>
		private string mVocabs;

		/// <summary>
		/// Derived from mVocabs; null means VocabsByStem rebuilds it on next read.
		/// </summary>
		private IDictionary<string, IList<string>> mVocabsByStem;

		/// <summary>
		/// Private constructor, disallow instantiation of Dictionary without a path.
		/// </summary>
		private Dictionary() 
		{
		}

		/// <summary>
		/// Internal constructor. Instantiate a dictionary that is stored in a specific path.
		/// </summary>
		internal Dictionary(string indexDirPath)
		{
			try
			{
				LuceneSearchException.CheckNullArg(this, indexDirPath, "indexDirPath");

				mIndexDirPath = indexDirPath;
				// Assigned through the property so the default also passes the range check.
				RequiredSimilarity = kDefaultRequiredSimilarity;
				mCreateNew = false;
				mVocabs = null;
				mVocabsByStem = null;
			}
			catch (Exception ex)
			{
				LuceneSearchException.WrapNonMapException(this, LuceneImplExceptionMessage.FAILED_TO_INSTANTIATE_A_DICTIONARY, ex);
				throw;
			}
		}

		/// <summary>
		/// Get/set stemming variations of words.<para/>
		/// The stemming variations are words that point to the same stem as a given word.<para/>
		/// See ManualStemmingOverrideFilter for the format of a vocabulary.
		/// </summary>
		internal string Vocabs
		{
			get
			{
				return mVocabs;
			}

			set
			{
				mVocabs = value;
				mVocabsByStem = null; // Force re-compute mVocabsByStem.
			}
		}

		/// <summary>
		/// key: a word vocabStem, value: list of words vocabs of vocabStem.<para/>
		/// A vocabStem is an extracted words stem, using ManualStemmingOverrideFilter.StemWord().<para/>
		/// A vocab is a word included in the VocabsByStem value list.
		/// </summary>
		private IDictionary<string, IList<string>> VocabsByStem
		{
			get
			{
				if (mVocabsByStem == null)
				{
					mVocabsByStem = new Dictionary<string, IList<string>>();

					// With no Vocabs the result is an empty map, so this property never returns
					// null.
					if (Vocabs != null)
					{
						using (StringReader reader = new StringReader(Vocabs))
						{
							string vocabWord;
							while ((vocabWord = reader.ReadLine()) != null)
							{
								string v = vocabWord.Trim();
								if (v != string.Empty)
								{
									string vocab = v.ToLower();
									// Lines with the same stem share one list; a line repeated in
									// Vocabs appears twice in it.
									string vocabStem = ManualStemmingOverrideFilter.StemWord(vocab, TextExtractionPolicy);
									SearchException.Assert(this, vocabStem != null, "stem of word '{0}' is null", vocab);

									if (!mVocabsByStem.ContainsKey(vocabStem))
									{
										mVocabsByStem[vocabStem] = new List<string>();
									}
									mVocabsByStem[vocabStem].Add(vocab);
								}
							}
						}
					}
				}

				return mVocabsByStem;
			}
		}

		/// <summary>
		/// Create a new dictionary or clear the existing one.
		/// </summary>
		public void CreateNew()
		{
			// Ignore all changes to the dictionary after this method is called, until the dictionary is closed.
			mCreateNew = true;
			// Cleared rather than set to null, so the cache stays empty instead of reloading from
			// the index about to be deleted.
			if (mCachedWords != null)
			{
				mCachedWords.Clear();
			}

			// Delete data of this dictionary, if it already exists.
			if (Directory.Exists(mIndexDirPath))
			{
				// Close any reader or writer on this dictionary.
				Close();
				// A file held open by a reader or writer would block this recursive delete, hence
				// the Close above. mCreateNew stays true so the next writer creates a fresh index.
				Directory.Delete(mIndexDirPath, true);
			}
		}

		private IDictionary<string, string> CachedWords
		{
			get
			{
				// The first read loads every stored word through Reader, which closes an open
				// writer. Keys are case-sensitive; callers lowercase before looking up.
				if (mCachedWords == null)
				{
					mCachedWords = new Dictionary<string, string>(kDictionaryInitialCapacity);
					for (int i = 0; i < Reader.MaxDoc(); i++)
					{
						if (Reader.IsDeleted(i))
						{
							continue;
						}
						string word = Reader.Document(i).Get(kIndexFieldNameWord);
						mCachedWords[word] = word;
					}
				}

				return mCachedWords;
			}
		}

		/// <summary>
		/// Get/set a value between (0..1) that represents required similarity.
		/// Words with similarity higher than RequiredSimilarity are
		/// regarded to be similar by the dictionary. Higher values mean more
		/// strict similarities.
		/// </summary>
		public float RequiredSimilarity
		{
			get
			{
				return mRequiredSimilarity;
			}

			set
			{
				try
				{
					// Zero is accepted and one is rejected; the default is 0.5.
					SearchException.Assert(this, value >= 0 && value < 1, "RequiredSimilarity ({0}) is out of range", value);
					mRequiredSimilarity = value;
				}
				catch (Exception ex)
				{
					LuceneSearchException.WrapNonMapException(this, "Failed to set RequiredSimilarity", ex);
					throw;
				}
			}
		}

		/// <summary>
		/// Get/set the Text Extraction Policy of the dictionary.<para/>
		/// If Text Extraction Policy is null, a default policy is used by methods that
		/// needs the policy.<para/>
		/// The default policy allows SearchQueryPolicy to apply its policy.
		/// </summary>
		public ITextExtractionPolicy TextExtractionPolicy
		{
			get
			{
				return mTextExtractionPolicy;
			}

			set
			{
				mTextExtractionPolicy = value;
			}
		}

		/// <summary>
		/// Get reader of the dictionary.<para/>
		/// If there is an open writer, this property closes it.
		/// </summary>
		internal IndexReader Reader
		{
			get
			{
				if (mDictionaryIndexReader == null)
				{
					// If the index does not exist, create an empty index.
					if (!IndexReader.IndexExists(mIndexDirPath))
					{
						// Opening and closing a writer lays down an index so IndexReader.Open
						// below finds one.
						Writer.Close();
						mDictionaryIndexWriter = null;
						// Reset so later writers append to this index instead of recreating it and
						// dropping the words just written.
						mCreateNew = false;
					}
					else if (mDictionaryIndexWriter != null)
					{
						mDictionaryIndexWriter.Close();
						mDictionaryIndexWriter = null;
						mCreateNew = false;
					}

					mDictionaryIndexReader = IndexReader.Open(mIndexDirPath);
				}

				return mDictionaryIndexReader;
			}
		}

		/// <summary>
		/// Get the writer of the dictionary.<para/>
		/// If there is an open reader, this property closes it.
		/// </summary>
		internal global::Lucene.Net.Index.IndexWriter Writer
		{
			get
			{
				if (mDictionaryIndexWriter == null)
				{
					// With mCreateNew true the writer starts a new index, replacing any existing
					// one. An open reader is closed first so it releases the index lock.
					if (mDictionaryIndexReader != null)
					{
						mDictionaryIndexReader.Close();
						mDictionaryIndexReader = null;
					}
					mDictionaryIndexWriter = new IndexWriter(mIndexDirPath, new KeywordAnalyzer(), mCreateNew);
				}

				return mDictionaryIndexWriter;
			}
		}
	}
}
