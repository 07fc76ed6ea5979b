using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Text;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Lucene.Net.Documents;
using Lucene.Net.Analysis;
using Intuit.Jalrato.Map.Search.Tracing;

namespace Intuit.Jalrato.Map.Search.Lucene
{
	public partial class Dictionary : IDictionary
	{
		/// <summary>
		/// Suggest a word that is similar to the given word.
		/// </summary>
		/// <param name="word">A word that needs suggestion.</param>
		/// <returns>The suggestion or null if no suggestion exist.</returns>
		/// <exception cref="ArgumentNullException">Word parameter is a null string.</exception>		
		internal string SuggestWord(string word)
		{
			try
			{
				LuceneSearchException.CheckNullArg(this, word, kIndexFieldNameWord);
				string retVal = null;

				// If the word exists return it
				if (Exist(word))
				{
					// Returned as given, not lowercased, so Suggest treats an existing word as
					// needing no change.
					retVal = word;
				}
				else
				{
					// Use Lucene SpellChecker to find similar words
					SpellChecker sc = new SpellChecker(Reader);
					// Candidates less similar than RequiredSimilarity are not returned.
					sc.SetAccuracy(RequiredSimilarity);

					const int kMaxSuggestions = 5;
					// Lucene's SpellChecker returns candidates best first, so only the first is
					// used.
					string[] suggestions = sc.SuggestSimilar(word, kMaxSuggestions);

					// If there is any suggestion then return it
					if ((suggestions != null) && (suggestions.Length != 0) )
					{
						retVal = suggestions[0];
					}							
				}

				SearchTraceUtil.TraceDictionary(TraceEventType.Information, string.Format(
					"word+similarity='{0}', suggestion='{1}'", 
					word + "~" + RequiredSimilarity, retVal == null? "null" : retVal));

				return retVal;
			}
			catch (Exception ex)
			{
				LuceneSearchException.WrapNonMapException(this, LuceneImplExceptionMessage.DICTIONARY_SUGGESTION_ERROR, ex);
				throw;
			}
		}
		
		/// <summary>
		/// Generate suggestions for the given text parsed terms.
		/// </summary>
		/// <param name="termsInterface">Terms parsed from the text.</param>
		/// <returns>
		/// The suggestion collection.<para />
		/// key: the original word.<para />
		/// value: null means no suggestion exists for the word, otherwise, the suggested word.
		/// </returns>
		protected IDictionary<string, string> Suggest(ITermsList termsInterface) 
		{
			// Only TermsList is accepted; any other ITermsList throws InvalidCastException here.
			TermsList terms = (TermsList)termsInterface;
			IDictionary<string, string> retVal = new Dictionary<string, string>();

			foreach (Term term in terms.Terms)
			{
				// If the term is a quoted word check its quoted words
				if (term.IsQuoted)
				{					
					foreach (string qu in term.QuotedWords)
					{						
						string newWord = SuggestWord(qu);
						// A null result also differs from the word, so words without a suggestion
						// are recorded with null. A word repeated in the text keeps its first
						// entry.
						if (newWord != qu && !retVal.ContainsKey(qu)) // Only add words that need suggestion
						{
							retVal[qu] = newWord;
						}
					}
				}
				else 
				{
					string newWord = SuggestWord(term.Word);
					if (newWord != term.Word && !retVal.ContainsKey(term.Word))  // Only add words that need suggestion
					{
						retVal[term.Word] = newWord;
					}
				}
			}

			return retVal;
		}
		
		/// <summary>
		/// Generate a suggested text based on input text.<para/>
		/// The text is parsed based on TextExtractionPolicy set to the dictionary.<para/>
		/// Apply TextExtractionPolicy to parse the text first if the dictionary lacks a TextExtractionPolicy.
		/// </summary>
		/// <param name="text">The text to parse and generate suggestion for.</param>
		/// <returns>The suggested text.</returns>
		public string SuggestText(string text)
		{
			ITextExtractionPolicy policy = null;
			// A fresh default policy is built for each call; TextExtractionPolicy itself stays
			// null.
			if (TextExtractionPolicy == null)
			{
				// If dictionary doesn't have a TextExtractionPolicy, use a TextExtractionPolicy that applies SearchQueryPolicy.
				policy = new TextExtractionPolicy();
			}
			else
			{
				policy = TextExtractionPolicy;
			}

			return SuggestText(text, policy);
		}

		/// <summary>
		/// Generate a suggestion for the given text based on the policy to parse the text.
		/// ATTENTION: Use this method only if all policy values are known. This policy applies
		/// only to this call and the value of the TextExtractionPolicy of the dictionary is
		/// ignored.<para />
		/// To use a predetermined policy, store the policy in the TextExtractionPolicy then call
		/// SuggestText(string text).
		/// </summary>
		/// <param name="text">The text to generate a suggestion for.</param>
		/// <param name="policy">The policy to use to parse the text.</param>
		/// <returns>The corrected text if there is any correction, otherwise, null.</returns>
		internal string SuggestText(string text, ITextExtractionPolicy policy)
		{
			try
			{
				LuceneSearchException.CheckNullArg(this, text, "text");
				LuceneSearchException.CheckNullArg(this, policy, "policy");

				// working modifiable copy of the original text
				string lower = text.ToLower();				
				// The quotes give the text a non-word character at each end, so a key bounded by
				// \W also matches at the very start or end: helpp becomes "helpp" before matching.
				string suggestedText = "\"" + lower + "\"";

				// Use the policy to parse the incoming text into terms.
				ITermsList terms = policy.ExtractTerms(text);
			
				// Get suggestions for terms
				// key: the original word; value: null means no suggestion exists for the word, otherwise, the suggested word.
				IDictionary<string, string> suggestionsList = Suggest(terms);
				foreach (string key in suggestionsList.Keys)
				{
					if (suggestionsList[key] != null)
					{
						// Matches index the text as it was before this key's replacements; shift
						// converts them to current positions.
						MatchCollection matches = Regex.Matches(suggestedText, "\\W" + Regex.Escape(key) + "\\W");
						// Matches were found in the unmodified text; track how much earlier replacements moved them.
						int shift = 0;
						foreach (Match match in matches)
						{
							StringBuilder sb = new StringBuilder();
						
							// Could use length-1 but we put length to ensure that any letters from the beginning
							// are not removed.
							sb.Append(suggestedText.Substring(0, match.Index + shift + 1));
							sb.Append(suggestionsList[key]);
							// Resumes at the trailing non-word character, which is kept.
							sb.Append(suggestedText.Substring(match.Index + shift + match.Length - 1));
							suggestedText = sb.ToString();
							// The match holds the key plus two separators. Example: replacing
							// "colr" with "color" adds 5 - 4 = 1 to shift.
							shift += suggestionsList[key].Length - (match.Length - 2);
						}
					}
				}		
		
				// Remove the leading and tailing " used for the Regex.
				suggestedText = suggestedText.Substring(1, suggestedText.Length -2);
				// Null also when no term had a suggestion.
				if (suggestedText != lower) // Return a suggested text only if it regards any change
				{
					return suggestedText;
				}
				else
				{
					return null;
				}
			}
			catch (Exception ex)
			{
				LuceneSearchException.WrapNonMapException(this, LuceneImplExceptionMessage.DICTIONARY_SUGGESTION_ERROR, ex);
				throw;
			}
		}
	}
}
