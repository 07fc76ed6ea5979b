namespace Intuit.Jalrato.Foundations.PrimarySpecific.ExceptionHandling.Config
{
    /// <summary>
    /// Summary description for NamespaceDoc.
    /// </summary>
    internal class NamespaceDoc
    {
        /// <summary>
        /// Exists only to carry the namespace summary and has no behavior.
        /// </summary>
        public NamespaceDoc() : base()
        {
        }
    }
}
