/*
 * Holds query descriptions as plain data: each class stores its constructor arguments in private
 * fields and exposes them through getter-only properties, doing no searching itself. The aggregate
 * classes hold other IQuery objects, so a tree of AND, OR and NOT nodes over keyword and terms
 * leaves can be built. Code that runs a search has to look at the concrete type of each node,
 * since Query itself adds no members.
 */
using System.Collections.Generic;

namespace Intuit.Jalrato.Map.Search.Lucene
{
	internal class Query : IQuery
    {
        public Query()
        {
        }
    }

    internal class AndAggregateQuery : Query
    {
        #region Data
        /// <summary>
        /// The caller's list reference is stored, not copied, so later changes to that list show
        /// through. QueryBuilder's params overload builds a fresh list, but its IList overload
        /// passes the caller's list straight in.
        /// </summary>
        private IList<IQuery> mQueries;
        #endregion

        #region Public Mehods

        public IList<IQuery> Queries
        {
            get { return mQueries; }
        }

        #endregion

        public AndAggregateQuery(IList<IQuery> queries) :
           base()
        {
            mQueries = queries;
        }
    }

    internal class OrAggregateQuery : Query
    {
        #region Data
        private IList<IQuery> mQueries;
        #endregion

        #region Public Mehods

        public IList<IQuery> Queries
        {
            get { return mQueries; }
        }

        #endregion

        public OrAggregateQuery(IList<IQuery> queries) :
            base()
        {
            mQueries = queries;
        }
    }

    /// <summary>
    /// Pairs one included query with a list of queries to exclude; no null check happens here, only
    /// in QueryBuilder.NotQueries.
    /// </summary>
    internal class NotAggregateQuery : Query
    {
        #region Data
        private IQuery mIncludeQuery;
        private IList<IQuery> mExcludeQueries;
        #endregion

        #region Public Mehods

        public IQuery IncludeQuery
        {
            get { return mIncludeQuery; }
        }

        public IList<IQuery> ExcludeQueries
        {
            get { return mExcludeQueries; }
        }

        #endregion

        public NotAggregateQuery(IQuery includeQuery, IList<IQuery> excludeQueries) :
            base()
        {
            mIncludeQuery = includeQuery;
            mExcludeQueries = excludeQueries;
        }
    }

    internal class TermsQuery : Query
    {
        #region Data
        private string mField;
        private TermsList mTerms;
        #endregion

        #region Public Mehods

        public string Field
        {
            get { return mField; }
        }

        public TermsList Terms
        {
            get { return mTerms; }
        }

        #endregion

        public TermsQuery(string field, ITermsList terms) :
            base()
        {
            mField = field;
            // The cast means an ITermsList of any other concrete type throws InvalidCastException
            // at construction, while null passes the cast and is stored.
            mTerms = (TermsList)terms;
        }
    }

    internal class TermsProximityQuery : Query
    {
        #region Data
        private string mField;
        private TermsList mTerms;
        /// <summary>
        /// QueryBuilder checks termsApart against the bounds -1 and int.MaxValue, and boost against
        /// 0 and float.MaxValue, before calling this constructor.
        /// </summary>
        private int mtermsApart;
        private float mBoost;
        #endregion

        #region Public Mehods

        public string Field
        {
            get { return mField; }
        }

        public TermsList Terms
        {
            get { return mTerms; }
        }

        public int termsApart
        {
            get { return mtermsApart; }
        }

        public float Boost
        {
            get { return mBoost; }
        }

        #endregion

        public TermsProximityQuery(string field, ITermsList terms, int termsApart, float boost) :
            base()
        {
            mField = field;
            mTerms = (TermsList)terms;
            mtermsApart = termsApart;
            mBoost = boost;
        }
    }

    /// <summary>
    /// Carries exactly the same four values as TermsProximityQuery, so only the type tells the two
    /// apart; QueryBuilder applies the same argument checks to both.
    /// </summary>
    internal class ProximityQuery : Query
    {
        #region Data
        private string mField;
        private TermsList mTerms;
        private int mtermsApart;
        private float mBoost;
        #endregion

        #region Public Mehods

        public string Field
        {
            get { return mField; }
        }

        public TermsList Terms
        {
            get { return mTerms; }
        }

        public int termsApart
        {
            get { return mtermsApart; }
        }

        public float Boost
        {
            get { return mBoost; }
        }

        #endregion

        public ProximityQuery(string field, ITermsList terms, int termsApart, float boost) :
            base()
        {
            mField = field;
            mTerms = (TermsList)terms;
            mtermsApart = termsApart;
            mBoost = boost;
        }
    }

    /// <summary>
    /// The field and value are kept as given, with no analysis or case change here; a direct
    /// constructor call skips QueryBuilder's null and boost range checks.
    /// </summary>
    internal class KeywordQuery : Query
    {
        #region Data
        private string mField;
        private string mValue;
        private float mBoost;
        #endregion

        #region Public Mehods

        public string Field
        {
            get { return mField; }
        }

        public string Value
        {
            get { return mValue; }
        }

        public float Boost
        {
            get { return mBoost; }
        }


        #endregion

        public KeywordQuery(string field, string value, float boost) :
            base()
        {
            mField = field;
            mValue = value;
            mBoost = boost;
        }
    }
}
