using System;
using System.Collections.Generic;
using Intuit.Jalrato.Map.Search;


namespace Intuit.Jalrato.Map.Search {
    /// <summary>
    /// A concrete factory to generate Search related objects.
    /// </summary>
    public class SearchObjectFactory: ISearchObjectFactory {
        /// <summary>
        /// Constructor. No INdex path is relevant in the Factory creation stage. Index path is only relevant
        /// when we are asking the factory to create Browser, Indexer, or SearchedDoc. So all Factory methods
        /// are made up of another parameter that takes index path.
        /// </summary>
        public SearchObjectFactory() {
        }

        #region ISearchObjectFactory Members

        /// <summary>
        /// Each call makes a new indexer; nothing is cached here.
        /// </summary>
        public IXHTMLIndexer GetXHTMLIndexer(string indexDirPath,
            IDictionary dictionaryToAddIndexedWordsTo, ITextExtractionPolicy policy) {
            return new XHTMLIndexer(indexDirPath, dictionaryToAddIndexedWordsTo, policy);
        }

        public IQueryBuilder GetQueryBuilder() {
            // Returns the single shared builder, not a new instance.
            return QueryBuilder.Instance;
        }

        public ISearcher GetSearcher(string indexDirPath) {
            // Each call makes a new searcher over an index on disk.
            return new Searcher(indexDirPath);
        }

        public ISearcher GetSearcher(IIndexDirectory directory) {
            // Each call makes a new searcher over client-supplied index files.
            return new Searcher(directory);
        }

        public IDictionary GetDictionary(string indexDirPath) {
            // Each call makes a new dictionary over the given index location.
            return new Dictionary(indexDirPath);
        }

        public ITextExtractionPolicy GetTextExtractionPolicy() {
            // A new policy each time, so changes to one do not reach others.
            return new TextExtractionPolicy();
        }

        #endregion
    }
}
