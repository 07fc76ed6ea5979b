/*
 * Turns the project's query tree into a Lucene query and runs it against an index that is opened
 * lazily on the first search. BuildLuceneQuery walks the tree recursively, mapping AND, OR and NOT
 * aggregates onto BooleanQuery clauses and handing terms, proximity and keyword leaves to the
 * Handle methods and the two term converters. Plain terms queries are widened with synonym clauses
 * boosted by SynonymWeight; the synonyms come from XML set through SynonymFile or SynonymContent
 * and are parsed into a cached Synonyms object. When an AutoCorrectDictionary is set, spelling
 * correction rewrites the query's terms in place before any Lucene terms are built. Close releases
 * the searcher and reader, and the next Search reopens them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lucene.Net.Search;
using Lucene.Net.Index;
using Lucene.Net.QueryParsers;
using Lucene.Net.Store;
using Lucene.Net.Analysis;
using Lucene.Net.Documents;
using LuceneQuery = Lucene.Net.Search.Query;

namespace Intuit.Jalrato.Map.Search.Lucene
{
    public class Searcher : ISearcher, IDisposable
    {
        private string mIndexDirPath;
        private IndexSearcher mLuceneSearcher;
        private IndexReader mLuceneIndexReader;
        /// <summary>
        /// Set directly by the IIndexDirectory constructor, or created from mIndexDirPath on first
        /// use; it is kept through Close so the index can be reopened.
        /// </summary>
        private Directory mLuceneDirectory;
        private float mSynonymWeight;
        private IDictionary mDictionary;
        private string mSynonymFile;
        private string mSynonymContent;
        /// <summary>
        /// Parsed form of mSynonymContent, rebuilt lazily by the Synonyms property after
        /// SynonymContent changes.
        /// </summary>
        private Synonyms mSynonyms;
        /// <summary>
        /// Passed to each Hits result as its hit limit.
        /// </summary>
        private int mMaxNumberOfHitsToReturn;

        private Searcher()
        {
            //for avoiding init
        }
       
        /// <summary>
        /// Opens the reader and searcher on first access and again after Close.
        /// FSDirectory.GetDirectory is called with create set to false, so an existing index
        /// directory is opened rather than a new one made. This getter also sets
        /// mLuceneIndexReader, which Search reads right after calling it.
        /// </summary>
        private IndexSearcher LuceneSearcher
        {
            get
            {
                if (mLuceneSearcher == null)
                {
                    if (mLuceneDirectory == null)
                    {
                        mLuceneDirectory = FSDirectory.GetDirectory(mIndexDirPath, false);
                    }
                    mLuceneIndexReader = IndexReader.Open(mLuceneDirectory);
                    mLuceneSearcher = new IndexSearcher(mLuceneIndexReader);
                }
                return mLuceneSearcher;
            }
        }

        /// <summary>
        /// Only stores the path; nothing is opened until the first Search.
        /// </summary>
        internal Searcher(string indexDirPath)
        {
            try
            {
                LuceneSearchException.CheckNullArg(this, indexDirPath, "indexDirPath");
                mIndexDirPath = indexDirPath;
                
                //default values for properties
                mSynonymWeight = 0.8f;
                // Defaults: synonym clauses weigh 0.8 against 1 for typed terms, and 15 hits.
                mMaxNumberOfHitsToReturn = 15;
            }
            catch (Exception ex)
            {
                LuceneSearchException.WrapNonMapException(this, LuceneImplExceptionMessage.FAILED_TO_INSTANTIATE_SEARCHER, ex);
                throw;
            }
        }

        internal Searcher(IIndexDirectory directory)
        {
            try
            {
                LuceneSearchException.CheckNullArg(this, directory, "directory");
                // The supplied directory is wrapped at once; mIndexDirPath stays null, and
                // LuceneSearcher never reads it because the directory is already set.
                mLuceneDirectory = new SPCSearchDirectory(directory);

                //default values for properties
                mSynonymWeight = 0.8f;
                mMaxNumberOfHitsToReturn = 15;
            }
            catch (Exception ex)
            {
                LuceneSearchException.WrapNonMapException(this, LuceneImplExceptionMessage.FAILED_TO_INSTANTIATE_SEARCHER, ex);
                throw;
            }
        }

        #region ISearcher Members

        public IDictionary AutoCorrectDictionary
        {
            get
            {
                return mDictionary;
            }
            set
            {
                mDictionary = value;
            }
        }

        public string SynonymFile
        {
            get
            {
                return mSynonymFile;
            }
            set
            {
                try
                {
                    mSynonymFile = value;

                    // The whole file is read on each set; if reading fails, mSynonymFile already
                    // holds the new path.
                    using (System.IO.TextReader r = new System.IO.StreamReader(mSynonymFile))
                    {
                        string content = r.ReadToEnd();
                        // A file that is empty or only whitespace leaves the previous
                        // SynonymContent and its parsed synonyms in place.
                        if (content.Trim() != System.String.Empty)
                        {
                            SynonymContent = content;
                        }
                    }
                }
                catch (Exception ex)
                {
                    LuceneSearchException.WrapNonMapException(this, "Failed to read synonyms from specified synonym file.", ex);
                    throw;
                }
            }
        }

        public string SynonymContent
        {
            get
            {
                return mSynonymContent;
            }
            set
            {
                mSynonymContent = value;
                mSynonyms = null; //so that Synonyms will be (re)generated when needed
            }
        }

        /// <summary>
        /// Returns null when no synonym content is set, which makes HandleTermsQuery skip synonym
        /// expansion. The XML is parsed here on first use, so malformed content surfaces during a
        /// search rather than when SynonymContent is set.
        /// </summary>
        internal Synonyms Synonyms
        {
            get
            {
                if (mSynonyms == null && SynonymContent != null)
                {
                    mSynonyms = new Synonyms(SynonymContent);
                }
                return mSynonyms;
            }
        }

        /// <summary>
        /// Converts the user's own terms into one query per term, all with the same boost. Quoted
        /// terms become exact phrases on the quoted-string field, whose index keeps words only
        /// lower-cased, so their words are not stemmed. Unquoted words go to the main field and are
        /// stemmed when the policy asks; coveredWords then drops any later word with the same stem,
        /// so if two query words stem alike only the first yields a TermQuery. Without stemming no
        /// such check is made, since TermsList already keys terms by their text.
        /// </summary>
        private IList<LuceneQuery> TermsToLuceneQueries(string fieldName, TermsList terms, float boost)
        {
            LuceneSearchException.CheckNullArg(this, fieldName, "fieldName");
            LuceneSearchException.CheckNullArg(this, terms, "terms");

            IList<LuceneQuery> queries = new List<LuceneQuery>();
            IDictionary<string, string> coveredWords = new System.Collections.Generic.Dictionary<string, string>();
            string quotedStringField = fieldName + SPCSearchIndexAnalyzer.QUOTED_STRING_SEARCH_FIELD_SUFFIX;

            foreach (Term term in terms.Terms)
            {
                LuceneQuery luceneQuery = null;
                if (term.IsQuoted)
                {
                    PhraseQuery pq = new PhraseQuery();
                    for (int i = 0; i < term.QuotedWords.Count; i++)
                    {
                        string word = term.QuotedWords[i];
                        pq.Add(new global::Lucene.Net.Index.Term(quotedStringField, word));
                    }
                    luceneQuery = pq;
                }
                else
                {
                    string word = term.Word;
                    if (terms.Policy.DoStemming)
                    {
                        word = ManualStemmingOverrideFilter.StemWord(word, terms.Policy);
                        if (!coveredWords.ContainsKey(word))
                        {
                            coveredWords[word] = word;
                            luceneQuery = new TermQuery(new global::Lucene.Net.Index.Term(fieldName, word));
                        }
                    }
                    else
                    {
                        luceneQuery = new TermQuery(new global::Lucene.Net.Index.Term(fieldName, word));
                    }
                }
                if (luceneQuery != null)
                {
                    luceneQuery.SetBoost(boost);
                    queries.Add(luceneQuery);
                }
            }
            return queries;
        }

        /// <summary>
        /// Differs from TermsToLuceneQueries in one way. Quoted terms, which is the form
        /// GetSynonyms gives every synonym, are searched as phrases on the main field with each
        /// word stemmed. A multi-word synonym therefore matches the stemmed indexed text.
        /// </summary>
        private IList<LuceneQuery> SynonymsToLuceneQueries(string fieldName, TermsList terms, float boost)
        {
            LuceneSearchException.CheckNullArg(this, fieldName, "fieldName");
            LuceneSearchException.CheckNullArg(this, terms, "terms");

            IList<LuceneQuery> queries = new List<LuceneQuery>();
            IDictionary<string, string> coveredWords = new Dictionary<string, string>();

            foreach (Term term in terms.Terms)
            {
                LuceneQuery luceneQuery = null;
                if (term.IsQuoted)
                {
                    PhraseQuery pq = new PhraseQuery();
                    for (int i = 0; i < term.QuotedWords.Count; i++)
                    {
                        string word = term.QuotedWords[i];
                        if (terms.Policy.DoStemming)
                        {
                            word = ManualStemmingOverrideFilter.StemWord(word, terms.Policy);
                        }
                        pq.Add(new global::Lucene.Net.Index.Term(fieldName, word));
                    }
                    luceneQuery = pq;
                }
                else
                {
                    string word = term.Word;
                    if (terms.Policy.DoStemming)
                    {
                        word = ManualStemmingOverrideFilter.StemWord(word, terms.Policy);
                        if (!coveredWords.ContainsKey(word))
                        {
                            coveredWords[word] = word;
                            luceneQuery = new TermQuery(new global::Lucene.Net.Index.Term(fieldName, word));
                        }
                    }
                    else
                    {
                        luceneQuery = new TermQuery(new global::Lucene.Net.Index.Term(fieldName, word));
                    }
                }
                if (luceneQuery != null)
                {
                    luceneQuery.SetBoost(boost);
                    queries.Add(luceneQuery);
                }
            }
            return queries;
        }

        /// <summary>
        /// ORs the query's own terms at boost 1 with its synonym terms at SynonymWeight, so with
        /// the default 0.8 a document matching only a synonym scores below one matching the typed
        /// word. Spelling correction runs first and edits concreteQuery.Terms in place. Both the
        /// term clauses and the synonym lookup, which re-reads the corrected UnparsedText,
        /// therefore see the corrected words.
        /// </summary>
        private LuceneQuery HandleTermsQuery(TermsQuery concreteQuery)
        {
            LuceneSearchException.CheckNullArg(this, concreteQuery, "concreteQuery");

            BooleanQuery chiefQuery = new BooleanQuery();

            if (AutoCorrectDictionary != null)
            {
                concreteQuery.Terms.CorrectSpelling(AutoCorrectDictionary);
            }

            foreach (LuceneQuery q in this.TermsToLuceneQueries(concreteQuery.Field, concreteQuery.Terms, 1f))
            {
                chiefQuery.Add(q, BooleanClause.Occur.SHOULD);
            }

            //handle synonyms if we have defined any
            if (Synonyms != null)
            {
                TermsList queryTermsSynonyms = Synonyms.GetSynonyms(concreteQuery.Terms);

                foreach (LuceneQuery q in this.SynonymsToLuceneQueries(concreteQuery.Field, queryTermsSynonyms, this.SynonymWeight))
                {
                    chiefQuery.Add(q, BooleanClause.Occur.SHOULD);
                }
            }

            return chiefQuery;
        }

        /// <summary>
        /// Combines a plain terms query and a proximity phrase query as two optional clauses.
        /// Documents match on any term and score higher when the terms also lie within termsApart
        /// positions of each other.
        /// </summary>
        private LuceneQuery HandleTermsProximityQuery(TermsProximityQuery concreteQuery)
        {
            LuceneSearchException.CheckNullArg(this, concreteQuery, "concreteQuery");

            BooleanQuery chiefQuery = new BooleanQuery();

            TermsQuery tq = new TermsQuery(concreteQuery.Field, concreteQuery.Terms);
            LuceneQuery lq = HandleTermsQuery(tq);
            chiefQuery.Add(lq, BooleanClause.Occur.SHOULD);

            LuceneQuery pq = this.BuildLuceneQuery(QueryBuilder.Instance.ProximityQuery(concreteQuery.Field, concreteQuery.Terms, concreteQuery.termsApart, concreteQuery.Boost));

            chiefQuery.Add(pq, BooleanClause.Occur.SHOULD);

            return chiefQuery;
        }

        /// <summary>
        /// Builds one sloppy phrase from the distinct unquoted words, stemmed when the policy asks,
        /// with slop set to termsApart; quoted terms are left out. With fewer than two distinct
        /// words an empty PhraseQuery is returned instead. For example, the single-word query
        /// 'maps' gives no proximity constraint, and inside HandleTermsProximityQuery that optional
        /// clause then adds nothing.
        /// </summary>
        private LuceneQuery HandleProximityQuery(ProximityQuery concreteQuery)
        {
            LuceneSearchException.CheckNullArg(this, concreteQuery, "concreteQuery");

            PhraseQuery pq = new PhraseQuery();

            if (AutoCorrectDictionary != null)
            {
                concreteQuery.Terms.CorrectSpelling(AutoCorrectDictionary);
            }

            TermsList queryTerms = concreteQuery.Terms;
            IDictionary<string, string> coveredWords = new Dictionary<string, string>();
            int numDistinctTerms = 0;
            foreach (Term term in queryTerms.Terms)
            {
                //Phrase query does not take quoted term into consideration
                if (!term.IsQuoted)
                {
                    string word = term.Word;
                    if (queryTerms.Policy.DoStemming)
                    {
                        word = ManualStemmingOverrideFilter.StemWord(word, queryTerms.Policy);
                    }
                    if (!coveredWords.ContainsKey(word))
                    {
                        coveredWords[word] = word;
                        pq.Add(new global::Lucene.Net.Index.Term(concreteQuery.Field, word));
                        numDistinctTerms++;
                    }
                }
            }
            pq.SetSlop(concreteQuery.termsApart);
            pq.SetBoost(concreteQuery.Boost);

            if (numDistinctTerms > 1)
            {
                return pq;
            }
            return new PhraseQuery();
        }

        /// <summary>
        /// Recursive: every aggregate child is built with this same method. The type checks run in
        /// order, and the first one that matches wins.
        /// </summary>
        private LuceneQuery BuildLuceneQuery(IQuery query)
        {
            LuceneSearchException.CheckNullArg(this, query, "query");

            LuceneQuery luceneQuery = null;

            if (query is AndAggregateQuery)
            {
                AndAggregateQuery aggreQuery = query as AndAggregateQuery;
                BooleanQuery chiefQuery = new BooleanQuery();
                foreach (Query q in aggreQuery.Queries)
                {
                    chiefQuery.Add(this.BuildLuceneQuery(q), BooleanClause.Occur.MUST);
                }
                luceneQuery = chiefQuery;
            }
            else if (query is OrAggregateQuery)
            {
                OrAggregateQuery aggreQuery = query as OrAggregateQuery;
                BooleanQuery chiefQuery = new BooleanQuery();
                foreach (Query q in aggreQuery.Queries)
                {
                    chiefQuery.Add(this.BuildLuceneQuery(q), BooleanClause.Occur.SHOULD);
                }
                luceneQuery = chiefQuery;
            }
            else if (query is NotAggregateQuery)
            {
                NotAggregateQuery aggreQuery = query as NotAggregateQuery;
                BooleanQuery chiefQuery = new BooleanQuery();
                // The include query is the only SHOULD clause, so Lucene requires it to match,
                // while each exclude query becomes MUST_NOT.
                chiefQuery.Add(BuildLuceneQuery(aggreQuery.IncludeQuery), BooleanClause.Occur.SHOULD);
                foreach (Query q in aggreQuery.ExcludeQueries)
                {
                    chiefQuery.Add(this.BuildLuceneQuery(q), BooleanClause.Occur.MUST_NOT);
                }
                luceneQuery = chiefQuery;
            }
            else if (query is TermsProximityQuery)
            {
                luceneQuery = HandleTermsProximityQuery(query as TermsProximityQuery);
            }
            else if (query is TermsQuery)
            {
                luceneQuery = HandleTermsQuery(query as TermsQuery);
            }
            else if (query is ProximityQuery)
            {
                luceneQuery = HandleProximityQuery(query as ProximityQuery);
            }
            else if (query is KeywordQuery)
            {
                KeywordQuery concreteQuery = query as KeywordQuery;
                // Field name and value are both lower-cased and used as one exact term, with no
                // analysis or stemming.
                luceneQuery = new TermQuery(new global::Lucene.Net.Index.Term(concreteQuery.Field.ToLower(), concreteQuery.Value.ToLower()));
                luceneQuery.SetBoost(concreteQuery.Boost);
            }
            else
            {
                // Any IQuery type not handled above is rejected with an exception naming the
                // query.
                throw new LuceneSearchException(this, System.String.Format(LuceneImplExceptionMessage.UNIDENTIFIABLE_QUERY_TYPE, query));
            }
            return luceneQuery;
        }

        /// <summary>
        /// Traces the Lucene query text, then runs it. The Hits constructor receives
        /// mLuceneIndexReader, which is only set once LuceneSearcher has been read. C# evaluates
        /// arguments left to right, so the first argument opens the index before the reader is
        /// passed.
        /// </summary>
        public IHits Search(IQuery query)
        {
            try
            {
                LuceneSearchException.CheckNullArg(this, query, "query");

                LuceneQuery luceneQuery = this.BuildLuceneQuery(query);
                Spc.Map.Search.Tracing.SearchTraceUtil.TraceSearcher(System.Diagnostics.TraceEventType.Information,
                    String.Format("Lucene Query: '{0}'", luceneQuery));

                Hits hits = new Hits(LuceneSearcher.Search(luceneQuery), luceneQuery, mLuceneIndexReader, MaxNumberOfHitsToReturn);
                return hits;
            }
            catch (Exception ex)
            {
                LuceneSearchException.WrapNonMapException(this, LuceneImplExceptionMessage.FAILED_TO_SEARCH, ex);
                throw;
            }
        }

        /// <summary>
        /// Builds the same Lucene query as Search, including the in-place spelling correction, but
        /// only returns its text and never opens the index.
        /// </summary>
        public string GetNativeQuery(IQuery query)
        {
            LuceneSearchException.CheckNullArg(this, query, "query");

            LuceneQuery luceneQuery = this.BuildLuceneQuery(query);
            return luceneQuery.ToString();
        }

        /// <summary>
        /// The searcher and reader are closed separately and nulled, so a later Search reopens both
        /// through LuceneSearcher; a second Close finds both null and does nothing.
        /// </summary>
        public void Close()
        {
            try
            {
                if (mLuceneSearcher != null)
                {
                    mLuceneSearcher.Close();
                    mLuceneSearcher = null;
                }
                if (mLuceneIndexReader != null)
                {
                    mLuceneIndexReader.Close();
                    mLuceneIndexReader = null;
                }
            }
            catch (Exception ex)
            {
                LuceneSearchException.WrapNonMapException(this, LuceneImplExceptionMessage.FAILED_TO_CLOSE_LUCENE_SEARCHER, ex);
                throw;
            }
        }

        #endregion

        #region ISearcher Members

        /// <summary>
        /// The setter rejects zero and negative weights.
        /// </summary>
        public float SynonymWeight
        {
            get
            {
                return mSynonymWeight;
            }
            set
            {
                try
                {
                    SearchException.Assert(this,
                        value > 0.0f && value <= float.MaxValue,
                        "Synonym weight ({0}) not in valid range", value);

                    mSynonymWeight = value;
                }
                catch (Exception ex)
                {
                    LuceneSearchException.WrapNonMapException(this, "Failed to set synonym weight", ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Zero is accepted; negative values are rejected.
        /// </summary>
        public int MaxNumberOfHitsToReturn
        {
            get
            {
                return mMaxNumberOfHitsToReturn;
            }
            set
            {
                try
                {
                    SearchException.Assert(this,
                        value >= 0 && value <= int.MaxValue,
                        "MaxNumberOfHitsToReturn ({0}) not in valid range", value);

                    mMaxNumberOfHitsToReturn = value;
                }
                catch (Exception ex)
                {
                    LuceneSearchException.WrapNonMapException(this, "Failed to set synonym weight", ex);
                    throw;
                }
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Same as Close, so a disposed Searcher that searches again reopens the index.
        /// </summary>
        public void Dispose()
        {
            Close();
        }

        #endregion
    }
}
