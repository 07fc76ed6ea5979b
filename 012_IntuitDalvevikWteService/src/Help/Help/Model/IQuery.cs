namespace Intuit.Dalvevik.Wte.Service.Help.Help.Model {
    /// <summary>
    /// This interface is used to interact with an arbitrary search engine.
    /// </summary>
    internal interface IQuery {
        /// <summary>
        /// Perform a query using search query string
        /// </summary>
        /// <param name="searchQuery">query string</param>
        /// <returns>List of result items</returns>
        QueryResult[] Query(string searchQuery);
    }
}
