namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling
{
    /// <summary>
    ///  <para>
    /// This Namespace contains the classes to handle exceptions. The ExceptionManager
    /// is the base class for various exception handling scenarios.
    /// </para>
    /// </summary>
    internal class NamespaceDoc
    {
        /// <summary>
        /// Exists only to carry documentation for the exception handling namespace.
        /// </summary>
        public NamespaceDoc()
        {
        }
    }
}
