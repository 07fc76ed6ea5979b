namespace Intuit.Jalrato.Foundations.Portability.Collections
{
    /// <summary>
    /// Holds the documentation of the collections namespace.
    /// </summary>
    internal class NamespaceDoc
    {
        /// <summary>
        /// Exists only to carry namespace documentation; it holds no state or behavior.
        /// </summary>
        public NamespaceDoc()
        {
        }
    }
}
