namespace Intuit.Jalrato.Map.Search
{
    /// <summary>
    /// Interface to create the objects used for indexing and searching
    /// </summary>
    public interface ISearchObjectFactory
    {
        IDictionary GetDictionary(string indexDirPath);
        IQueryBuilder GetQueryBuilder();
        ISearcher GetSearcher(string indexDirPath);
        ISearcher GetSearcher(IIndexDirectory directory);
        ITextExtractionPolicy GetTextExtractionPolicy();
        /// <summary>
        /// The indexer adds indexed words to the dictionary given here, so that dictionary must
        /// stay open until indexing ends.
        /// </summary>
        IXHTMLIndexer GetXHTMLIndexer(string indexDirPath, IDictionary dictionaryToAddIndexedWordsTo, ITextExtractionPolicy policy);
    }
}
