/*
 * Chooses a Lucene token stream by field name, so that indexing and querying treat three kinds of
 * field differently and line up with the field names Searcher builds its queries against. Keyword
 * fields yield the whole input as one token. Fields ending in the quoted-string suffix are split
 * and lower-cased only. Every other field goes through a StandardAnalyzer whose stop words come
 * from the extraction policy, with a stemming filter added when the policy asks for it.
 */
using System;
using System.Collections.Generic;
using Lucene.Net.Analysis;
using Lucene.Net.Analysis.Standard;

namespace Intuit.Jalrato.Map.Search.Lucene
{
    /// <summary>
    /// This analyzer uses Lucene StandardAnalyzer, optionally followed by ManualStemmingOverrideFilter
    /// when the text extraction policy asks for stemming.
    /// Keyword fields are kept as a single token, and quoted string fields are only
    /// tokenized and lower-cased.
    /// </summary>
    internal class SPCSearchIndexAnalyzer : Analyzer
    {
        /// <summary>
        /// Searcher appends this suffix to a field name to get the field that its phrase queries
        /// for quoted terms search.
        /// </summary>
        public const string QUOTED_STRING_SEARCH_FIELD_SUFFIX = "_quoted_string_field";
        public const string FIELD_OFFSET_IN_DOC_FIELD_SUFFIX = "_field_offset_in_doc";

        private Analyzer mStandardAnalyzer;
        private IList<string> mKeyWordFields;
        private ITextExtractionPolicy mTextExtractionPolicy;
      
        private SPCSearchIndexAnalyzer()
        {
        }

        
        /// <summary>
        /// policy may be null, which gives an analyzer with no stop words and no stemming; a
        /// non-null policy is cast to TextExtractionPolicy, so any other implementation throws
        /// InvalidCastException here.
        /// </summary>
        public SPCSearchIndexAnalyzer(ITextExtractionPolicy policy, IList<string> keyWordFields)
        {
            LuceneSearchException.CheckNullArg(this, keyWordFields, "keyWordFields");

            mTextExtractionPolicy = policy;
            TextExtractionPolicy p = (TextExtractionPolicy)policy;
            if (p != null)
            {
                mStandardAnalyzer = new StandardAnalyzer(p.StopWords);
            }
            else
            {
                mStandardAnalyzer = new StandardAnalyzer(new System.Collections.Hashtable());
            }

            mKeyWordFields = keyWordFields;
        }

        public override TokenStream TokenStream(string fieldName, System.IO.TextReader reader)
        {
            LuceneSearchException.CheckNullArg(this, fieldName, "fieldName");
            LuceneSearchException.CheckNullArg(this, reader, "reader");

            // Keyword fields are checked first, so a keyword field whose name ends in the quoted
            // suffix still yields a single token.
            if (mKeyWordFields.Contains(fieldName))
            {
                return new KeywordTokenizer(reader);
            }

            if (fieldName.EndsWith(SPCSearchIndexAnalyzer.QUOTED_STRING_SEARCH_FIELD_SUFFIX))
            {
                // No stop-word removal or stemming happens here, so the phrase terms that Searcher
                // builds from quoted words, which it neither stems nor filters, match the indexed
                // tokens.
                return new LowerCaseFilter(new StandardTokenizer(reader));
            }

            TokenStream result = mStandardAnalyzer.TokenStream(fieldName, reader);

            // Stemming runs after the standard analysis, and Searcher stems unquoted query words
            // with ManualStemmingOverrideFilter.StemWord under a policy, so query terms can meet
            // the indexed stems.
            if (mTextExtractionPolicy != null && mTextExtractionPolicy.DoStemming)
            {
                result = new ManualStemmingOverrideFilter(result, mTextExtractionPolicy);
            }

            return result;
        }
    }
}
