using System;
using System.Collections.Generic;

namespace Intuit.Jalrato.Map.Search.Lucene
{
    /// <summary>
    /// This object serves as a factory for IQuery objects.
    /// It follows Singeltone DP patter.
    /// </summary>
    public class QueryBuilder : IQueryBuilder
    {
        /// <summary>
        /// Lazy and not synchronized: two threads reading Instance at the same time can each create
        /// an instance. The instance holds no state, so either one works.
        /// </summary>
        private static IQueryBuilder mInstance;
        private QueryBuilder()
        {
        }

        /// <summary>
        /// The constructor is private, so this is the only way to get a builder.
        /// </summary>
        internal static IQueryBuilder Instance
        {
            get
            {
                if (mInstance == null)
                    mInstance = new QueryBuilder();
                return mInstance;
            }
        }

        #region Public Methods

        /// <summary>
        /// Creates a basic query, test one field for an exact (sub) match, using default analyzer and boost
        /// </summary>
        /// <param name="field">the lucene field that will be searched (key value pair), this is from <see cref="SearchFieldNames"/></param>
        /// <param name="value">the string of the value</param>
        /// <param name="boost">number to boost value in query</param>
        /// <returns>a keyword query</returns>
        public IQuery KeywordQuery(string field, string value, float boost)
        {
            try
            {
                LuceneSearchException.CheckNullArg(this, field, "field");
                LuceneSearchException.CheckNullArg(this, value, "value");
                // The boost has to be between 0 and float.MaxValue inclusive. A zero boost passes
                // this check.
                LuceneSearchException.CheckArgRange(this, boost, 0.0f, float.MaxValue, "boost");

                // The value is stored as given; no analysis is applied at this point.
                return new KeywordQuery(field, value, boost);
            }
            catch (Exception e)
            {
                // Exceptions thrown inside the try are passed to the wrapper. If it returns, the
                // original exception is rethrown as is.
                LuceneSearchException.WrapNonMapException(this, LuceneImplExceptionMessage.FAILED_TO_CREATE_QUERY, e);
                throw;
            }
        }

        /// <summary>
        /// AND one or more basic queries or compound queries.
        /// </summary>
        /// <param name="queries">a list of queries to AND</param>
        /// <returns></returns>
        public IQuery AndQueries(params IQuery[] queries)
        {
            try
            {
                // Only the array itself is checked for null. Null entries and an empty array pass
                // through into the aggregate.
                LuceneSearchException.CheckNullArg(this, queries, "queries");
                // The params array is copied into a new list, so later changes to the caller's
                // array do not reach the query.
                IList<IQuery> _list = new List<IQuery>();
                for (int i = 0; i < queries.Length; i++)
                    _list.Add(queries[i]);

                return new AndAggregateQuery(_list);
            }
            catch (Exception e)
            {
                LuceneSearchException.WrapNonMapException(this, LuceneImplExceptionMessage.FAILED_TO_AGGREGATE_QUERY, e);
                throw;
            }
        }

        /// <summary>
        /// AND many basic queries or compound queries.
        /// </summary>
        /// <param name="queryList">a list of queries to AND</param>
        /// <returns>aggregated AND query</returns>
        public IQuery AndQueries(IList<IQuery> queryList)
        {

            try
            {
                // The error names the argument "queries", not "queryList".
                LuceneSearchException.CheckNullArg(this, queryList, "queries");

                // Unlike the params overload, this one keeps a reference to the caller's list, so
                // later changes to that list change the query.
                return new AndAggregateQuery(queryList);
            }
            catch (Exception e)
            {
                LuceneSearchException.WrapNonMapException(this, LuceneImplExceptionMessage.FAILED_TO_AGGREGATE_QUERY, e);
                throw;
            }
        }

        /// <summary>
        /// OR one or more basic queries or compound queries.
        /// </summary>
        /// <param name="queries">a list of queries to OR</param>
        /// <returns>aggregated OR query</returns>
        public IQuery OrQueries(params IQuery[] queries)
        {
            try
            {
                LuceneSearchException.CheckNullArg(this, queries, "queries");
                IList<IQuery> _list = new List<IQuery>();
                for (int i = 0; i < queries.Length; i++)
                    _list.Add(queries[i]);

                // Same copying rule as AndQueries: an empty array gives an OR with no clauses.
                return new OrAggregateQuery(_list);
            }
            catch (Exception e)
            {
                LuceneSearchException.WrapNonMapException(this, LuceneImplExceptionMessage.FAILED_TO_AGGREGATE_QUERY, e);
                throw;
            }
        }

        /// <summary>
        /// OR many basic queries or compound queries.
        /// </summary>
        /// <param name="queries">a list of queries to OR</param>
        /// <returns>aggregated OR query</returns>
        public IQuery OrQueries(IList<IQuery> queries)
        {
            try
            {
                LuceneSearchException.CheckNullArg(this, queries, "queries");

                // Keeps a reference to the caller's list rather than a copy.
                return new OrAggregateQuery(queries);
            }
            catch (Exception e)
            {
                LuceneSearchException.WrapNonMapException(this, LuceneImplExceptionMessage.FAILED_TO_AGGREGATE_QUERY, e);
                throw;
            }
        }

        /// <summary>
        /// AND NOT one or more basic queries or compound queries.
        /// </summary>
        /// <param name="includeQuery">a query to be used to get the resulted list for all *NOT* queries</param>
        /// <param name="excludeQueries">a list of queries to AND NOT</param>
        /// <returns>aggregated NOT query</returns>
        public IQuery NotQueries(IQuery includeQuery, IList<IQuery> excludeQueries)
        {
            try
            {
                LuceneSearchException.CheckNullArg(this, includeQuery, "includeQuery");
                LuceneSearchException.CheckNullArg(this, excludeQueries, "excludeQueries");

                // The include query gives the base result set, and every exclude query is removed
                // from it. An empty exclude list passes the check.
                return new NotAggregateQuery(includeQuery, excludeQueries);
            }
            catch (Exception e)
            {
                LuceneSearchException.WrapNonMapException(this, LuceneImplExceptionMessage.FAILED_TO_AGGREGATE_QUERY, e);
                throw;
            }
        }

        /// <summary>
        /// Creates a query for terms matching
        /// </summary>
        /// <param name="field">the name of the field in the lucene document</param>
        /// <param name="terms">the terms to match</param>
        /// <returns>a query for terms</returns>
        public IQuery TermsQuery(string field, ITermsList terms)
        {
            try
            {
                LuceneSearchException.CheckNullArg(this, field, "field");
                LuceneSearchException.CheckNullArg(this, terms, "terms");

                // The terms must be the concrete TermsList; any other ITermsList fails the cast in
                // the constructor, and that failure is reported with this message.
                return new TermsQuery(field, terms);
            }
            catch (Exception e)
            {
                LuceneSearchException.WrapNonMapException(this, LuceneImplExceptionMessage.FAILED_TO_MATCH_TERMS_AGAINST_FIELD, e);
                throw;
            }
        }

        /// <summary>
        /// Creates a query for terms matching or apply proximity search if more than one match
        /// </summary>
        /// <param name="field">the name of the field in the lucene document</param>
        /// <param name="terms">the terms to match</param>
        /// <param name="termsApart">distance for proximity search</param>
        /// <param name="boost">value to boost the proximity value</param>
        /// <returns>a query for terms with proximity ability</returns>
        public IQuery TermsProximityQuery(string field, ITermsList terms, int termsApart, float boost)
        {
            try
            {
                LuceneSearchException.CheckNullArg(this, field, "field");
                LuceneSearchException.CheckNullArg(this, terms, "terms");
                LuceneSearchException.CheckArgRange(this, boost, 0.0f, float.MaxValue, "boost");
                // The allowed distance starts at -1, so -1 gets through this check along with
                // every value of 0 and up.
                LuceneSearchException.CheckArgRange(this, termsApart, -1, int.MaxValue, "termsApart");

                return new TermsProximityQuery(field, terms, termsApart, boost);
            }
            catch (Exception e)
            {
                LuceneSearchException.WrapNonMapException(this, LuceneImplExceptionMessage.FAILED_TO_MATCH_TERMS_AGAINST_FIELD_AND_APPLY_PROXIMITY_SEARCH, e);
                throw;
            }
        }

        /// <summary>
        /// Creates a query for terms proximity search
        /// </summary>
        /// <param name="field">the name of the field in the lucene document</param>
        /// <param name="terms">the terms to match</param>
        /// <param name="termsApart">distance for proximity search</param>
        /// <param name="boost">value to boost the proximity value</param>
        /// <returns>a query for proximity search</returns>
        public IQuery ProximityQuery(string field, ITermsList terms, int termsApart, float boost)
        {
            try
            {
                LuceneSearchException.CheckNullArg(this, field, "field");
                LuceneSearchException.CheckNullArg(this, terms, "terms");
                LuceneSearchException.CheckArgRange(this, boost, 0.0f, float.MaxValue, "boost");
                // Same range as TermsProximityQuery: termsApart from -1 to int.MaxValue, and a
                // boost of 0 or more.
                LuceneSearchException.CheckArgRange(this, termsApart, -1, int.MaxValue, "termsApart");

                return new ProximityQuery(field, terms, termsApart, boost);
            }
            catch (Exception e)
            {
                LuceneSearchException.WrapNonMapException(this, LuceneImplExceptionMessage.FAILED_TO_APPLY_PROXIMITY_SEARCH, e);
                throw;
            }
        }

        #endregion
    }
}
