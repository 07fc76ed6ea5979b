namespace Intuit.Jalrato.Map.Search.Config
{
    /// <summary>
    /// Defines the list of allowable languages
    /// </summary>
    public enum Language
    {
        /// <summary>
        /// Member names are written as-is into the search config XML, so renaming or reordering
        /// them changes what existing config files mean.
        /// </summary>
        ENGLISH,
        FRENCH
    }

    /// <summary>
    /// Defines the list of allowable runtimes
    /// </summary>
    public enum RunTime
    {
        LUCENE
    }
}
