/*
 * Declares how queries are built: leaf queries over one field (keyword, terms, proximity) and And,
 * Or and Not combinators that take and return IQuery, so combined results can nest into larger
 * trees.
 */
using System.Collections.Generic;

namespace Intuit.Jalrato.Map.Search
{
    /// <summary>
    /// Interface to build queries and combine them
    /// </summary>
    public interface IQueryBuilder
    {
        IQuery KeywordQuery(string field, string value, float boost);
        IQuery AndQueries(params IQuery[] queries);
        IQuery AndQueries(IList<IQuery> queryList);
        IQuery OrQueries(params IQuery[] queries);
        IQuery OrQueries(IList<IQuery> queries);
        IQuery NotQueries(IQuery includeQuery, IList<IQuery> excludeQueries);
        IQuery TermsQuery(string field, ITermsList terms);
        IQuery TermsProximityQuery(string field, ITermsList terms, int termsApart, float boost);
        IQuery ProximityQuery(string field, ITermsList terms, int termsApart, float boost);
    }
}
