/*
 * Collects a query's terms under the extraction policy that produced them, keeping the first Term
 * for each distinct Word so that repeated words or phrases appear once. It also carries the raw
 * query text, which Synonyms re-parses, and applies spelling correction both to the terms and to
 * that text.
 */
using System.Collections.Generic;

namespace Intuit.Jalrato.Map.Search.Lucene
{
    class TermsList : ITermsList
    {
        private TextExtractionPolicy mExtractionPolicy;
        private IDictionary<string, Term> mTerms;
        private string mUnparsedText;
        private bool mUnparsedTextCorrected;

        private TermsList()
        {
            //not allowed
        }
        
        internal TermsList(TextExtractionPolicy policy)
        {
            LuceneSearchException.CheckNullArg(this, policy, "policy");

            mExtractionPolicy = policy;
            mTerms = new Dictionary<string, Term>();
            mUnparsedTextCorrected = false;
        }

        /// <summary>
        /// Returns a fresh copy on each call, so adding to this list while iterating the result
        /// does not disturb the iteration.
        /// </summary>
        internal IList<Term> Terms
        {
            get
            {
                return new List<Term>(mTerms.Values);
            }
        }
        
        internal void Add(Term term)
        {
            LuceneSearchException.CheckNullArg(this, term, "term");

            // A later Term with the same Word is ignored, not merged.
            if (!mTerms.ContainsKey(term.Word))
            {
                mTerms[term.Word] = term;
            }
        }

        internal void Add(TermsList anotherList)
        {
            LuceneSearchException.CheckNullArg(this, anotherList, "anotherList");

            foreach (Term t in anotherList.Terms)
            {
                Add(t);
            }
        }

        internal TextExtractionPolicy Policy
        {
            get
            {
                return mExtractionPolicy;
            }
        }

        internal string UnparsedText
        {
            get
            {
                return mUnparsedText;
            }
            set
            {
                mUnparsedText = value;
            }
        }

        internal void CorrectSpelling(IDictionary dictionary)
        {
            LuceneSearchException.CheckNullArg(this, dictionary, "dictionary");

            foreach (Term t in this.Terms)
            {
                t.CorrectSpelling(dictionary);
            }

            // Each Term guards itself against a second correction; this flag does the same for the
            // raw text, and a null suggestion leaves the text unchanged.
            if (!mUnparsedTextCorrected)
            {
                mUnparsedTextCorrected = true;
                string newStr = dictionary.SuggestText(UnparsedText);
                if (newStr != null)
                {
                    UnparsedText = newStr;
                }
            }
        }

        #region ITermsList
        internal static readonly ITermsList Null = null;
        #endregion
    }
}
