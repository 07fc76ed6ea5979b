using System;
using System.Collections.Generic;
using System.Diagnostics;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Lucene.Net.Documents;
using Lucene.Net.Analysis;
using System.Text.RegularExpressions;
using Intuit.Jalrato.Map.Search.Tracing;

namespace Intuit.Jalrato.Map.Search.Lucene
{
	public partial class Dictionary : IDictionary
	{
		/// <summary>
		/// Use this to check if a word exists in the dictionary.
		/// </summary>
		/// <param name="word">The word to check.</param>
		/// <returns>True if the specified word exists in dictionary, false otherwise.</returns>
		public bool Exist(string word)
		{
			try
			{
				LuceneSearchException.CheckNullArg(this, word, Dictionary.kIndexFieldNameWord);
				// Stored words are lowercased by AddWordInternal, so the lookup lowercases too;
				// "Help" and "help" are the same word.
				return CachedWords.ContainsKey(word.ToLower());
			}
			catch (Exception ex)
			{
				LuceneSearchException.WrapNonMapException(this, LuceneImplExceptionMessage.FAILED_TO_TELL_IF_A_WORD_EXISTS_IN_DICTIONARY, ex);
				throw;
			}
		}

		/// <summary>
		/// Add a word to the Dictionary.<para/>
		/// If the given word already exists in the dictionary, this method does nothing.<para/>
		/// If stemming variations exist for the given word the variation are added to the Dictionary.
		/// </summary>
		/// <param name="word">The word to add.</param>
		public void AddWord(string word)
		{
			LuceneSearchException.CheckNullArg(this, word, Dictionary.kIndexFieldNameWord);

			try
			{
				AddWordInternal(word);

				if (VocabsByStem != null)
				{
					string wordStem = ManualStemmingOverrideFilter.StemWord(word, TextExtractionPolicy);
					SearchException.Assert(this, wordStem != null, "Internal Error: stemming word '{0}' returns null", word);

					// Variations are vocabulary words sharing this word's stem. Each goes through
					// AddWordInternal, which lowercases and skips words already present, so a
					// repeat of the word itself adds nothing.
					if (VocabsByStem.ContainsKey(wordStem))
					{
						foreach (string variation in VocabsByStem[wordStem])
						{
							SearchException.Assert(this, variation != null, "Internal Error: variation of word '{0}' is null", word);

							if (variation != word)
							{
								AddWordInternal(variation);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				LuceneSearchException.WrapNonMapException(this, LuceneImplExceptionMessage.FAILED_TO_ADD_WORD_TO_DICTIONARY, ex);
				throw;
			}
		}

		/// <summary>
		/// Create a new indexed document.
		/// </summary>
		/// <param name="text">The text of the document.</param>
		/// <param name="ng1">Minimum length of text sequences to be indexed.</param>
		/// <param name="ng2">Maximum length of text sequences to be indexed.</param>
		/// <returns>The created document.</returns>
		private static Document CreateDocument(string text, int ng1, int ng2)
		{
			Document retVal = new Document();
			// Stored un-tokenized, so the exact lowercased word is one term; RemoveWord deletes by
			// that term.
			retVal.Add(new Field(Dictionary.kIndexFieldNameWord, text, Field.Store.YES, Field.Index.UN_TOKENIZED));

			AddGram(text, retVal, ng1, ng2);

			return retVal;
		}

		/// <summary>
		/// This method adds subwords of a word to the indexing document.
		/// The subwords are at least ng1 and at most ng2 characters long.
		/// </summary>
		/// <param name="text">Word to process.</param>
		/// <param name="doc">Indexing document to add to.</param>
		/// <param name="ng1">Minimum length of subwords.</param>
		/// <param name="ng2">Maximum length of subwords.</param>
		private static void AddGram(string text, Document doc, int ng1, int ng2)
		{
			int len = text.Length;

			// Field names carry the gram length, e.g. gram3, start3, end3, following the layout of
			// Lucene's SpellChecker index.
			for (int ng = ng1; ng <= ng2; ng++)
			{
				string key = "gram" + ng;

				string end = null;
				// Example: "help" with ng = 2 yields grams "he", "el", "lp", with start2 "he" and
				// end2 "lp". A word shorter than ng yields none.
				for (int i = 0; i < len - ng + 1; i++)
				{
					// Same as Substring(i, ng).
					string gram = text.Substring(i, i + ng - i);

					doc.Add(new Field(key, gram, Field.Store.YES, Field.Index.UN_TOKENIZED));
					if (i == 0)
					{
						doc.Add(new Field("start" + ng, gram, Field.Store.YES, Field.Index.UN_TOKENIZED));
					}
					end = gram;
				}

				// end stays null only when the word is shorter than ng, and then no end field is
				// written.
				if (end != null)
				{
					// may not be present if len==ng1
					doc.Add(new Field("end" + ng, end, Field.Store.YES, Field.Index.UN_TOKENIZED));
				}
			}
		}

		/// <summary>
		/// Internal implementation of AddWord.<para/>
		/// AddWord invokes AddWordInternal for the added word and for its stemming variations.
		/// </summary>
		/// <param name="word">The word to add.</param>
		internal void AddWordInternal(string word)
		{
			LuceneSearchException.CheckNullArg(this, word, kIndexFieldNameWord);
			// Lowercased so index, cache and Exist agree on one form.
			word = word.ToLower();
			int len = word.Length;

			// The pattern is unanchored: a word with at least one word character qualifies, e.g.
			// "c++"; words with none, such as "--", are never added.
			if (!Exist(word) && Regex.IsMatch(word, @"\w+"))	// Only word letters are indexed
			{
				Document doc = CreateDocument(word, SpellChecker.GetMin(len), SpellChecker.GetMax(len));
				Writer.AddDocument(doc);
				// The cache is updated together with the index so Exist sees the word without
				// reopening the reader.
				CachedWords[word] = word;

				// If we have a reader force it to close so the newly added document will be loaded
				// next time we perform a search.
				if (mDictionaryIndexReader != null)
				{
					// A reader sees the index only as it was when opened, so it is dropped and
					// Reader reopens it on next use.
					mDictionaryIndexReader.Close();
					mDictionaryIndexReader = null;
				}

				SearchTraceUtil.TraceDictionary(TraceEventType.Information, string.Format("word added to dictionary: '{0}'", word));
			}
		}

		/// <summary>
		/// Get all words in the dictionary.
		/// </summary>
		/// <returns>The words in the dictionary.</returns>
		internal IList<string> GetAllWords()
		{
			// A copy, so callers cannot change the cache; order is not defined.
			return new List<string>(CachedWords.Values);
		}

		/// <summary>
		/// Remove the specified word from the dictionary.
		/// </summary>
		/// <param name="word">The word to remove. Can't be null</param>
		/// <exception cref="ArgumentNullException">Word parameter is null.</exception>
		internal void RemoveWord(string word)
		{
			try
			{
				LuceneSearchException.CheckNullArg(this, word, kIndexFieldNameWord);
				word = word.ToLower();

				if (Exist(word))
				{
					// Close writer so that the change will take effect
					if (mDictionaryIndexWriter != null)
					{
						// Deleting through a reader needs the index write lock, which an open
						// writer holds. Reader closes the writer only when it opens a new reader,
						// so this cannot be left to it.
						mDictionaryIndexWriter.Close();
						mDictionaryIndexWriter = null;
					}

					// Load all documents with the given word and delete them
					int numOfEntries = Reader.DeleteDocuments(new global::Lucene.Net.Index.Term(kIndexFieldNameWord, word));
					// AddWordInternal never adds a word that exists, so one document per word is
					// expected.
					SearchException.Assert(this, numOfEntries == 1, "{0} entries of word '{1}' were removed from the dictionary (should be one).", numOfEntries, word);

					bool wasRemoved = CachedWords.Remove(word);
					SearchException.Assert(this, wasRemoved, "Can't remove word '{0}' from cached list of words", word);

					SearchTraceUtil.TraceDictionary(TraceEventType.Information, string.Format("word removed from dictionary: '{0}'", word));
				}
			}
			catch (Exception ex)
			{
				LuceneSearchException.WrapNonMapException(this, "Failed to remove word from dictionary", ex);
				throw;
			}
		}

		/// <summary>
		/// Optimize the dictionary if necessary.
		/// </summary>
		public void Optimize()
		{
			try
			{
				// Make sure index is closed - otherwise the optimization result does not actually shrink
				if (mDictionaryIndexReader != null)
				{
					mDictionaryIndexReader.Close();
					mDictionaryIndexReader = null;
				}

				// Make sure the dictionary is open before optimizing it
				if (mDictionaryIndexWriter != null)
				{
					// With no writer open nothing is optimized; this method does not open one.
					mDictionaryIndexWriter.Optimize();
				}
			}
			catch (Exception ex)
			{
				LuceneSearchException.WrapNonMapException(this, LuceneImplExceptionMessage.FAILED_TO_OPTIMIZE_INDEX, ex);
				throw;
			}
		}

		/// <summary>
		/// Close the dictionary. To be able to use it again, a new instance should be opened. <para />
		/// ATTENTION: Since dictionary close is not deterministic, create no more than one dictionary at a time.
		/// Otherwise dead locks are possible.
		/// </summary>
		public void Close()
		{
			try
			{
				// Make sure all changes are written to the dictionary before closing the index
				// or the dictionary.
				if (mDictionaryIndexReader != null)
				{
					mDictionaryIndexReader.Close();
					mDictionaryIndexReader = null;
				}

				// Closing the index merges all segments - allows safe transition to a new segment
				if (mDictionaryIndexWriter != null)
				{
					// Force writing the dictionary changes/writes to the dictionary segments.
					Writer.MergeToName("SPCLuceneSegment");

					// Close forces writing the merged dictionary segments to the dictionary.
					mDictionaryIndexWriter.Close();
					// Nulling both fields makes a second Close, such as from the finalizer after
					// Dispose, do nothing.
					mDictionaryIndexWriter = null;
				}
			}
			catch (Exception ex)
			{
				LuceneSearchException.WrapNonMapException(this, LuceneImplExceptionMessage.FAILED_TO_CLOSE_DICTIONARY, ex);
				throw;
			}
		}

		/// <summary>
		/// Destructor. Close the dictionary if it is still open.
		/// </summary>
		~Dictionary()
		{
			Close();
		}

		#region Implementation of IDisposable

		/// <summary>
		/// Implementation of IDisposable: close the dictionary.
		/// </summary>
		public void Dispose()
		{
			Close();
		}		
		#endregion
	}
}
