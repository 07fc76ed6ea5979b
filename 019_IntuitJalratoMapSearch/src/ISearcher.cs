/*
 * Declares a disposable searcher whose properties set the auto-correct dictionary, synonyms and
 * hit limit, and whose Search and GetNativeQuery take IQuery values such as those IQueryBuilder
 * returns.
 */
using System;
using System.Collections.Generic;

namespace Intuit.Jalrato.Map.Search
{
    /// <summary>
    /// Interface to execute queries against an index
    /// </summary>
    public interface ISearcher : IDisposable
    {
        IDictionary AutoCorrectDictionary { get; set; }
        string SynonymFile { get; set; }
        string SynonymContent { get; set; }
        float SynonymWeight { get; set; }
        int MaxNumberOfHitsToReturn { get; set; }
        IHits Search(IQuery query);
        string GetNativeQuery(IQuery query);
        void Close();
    }
}
