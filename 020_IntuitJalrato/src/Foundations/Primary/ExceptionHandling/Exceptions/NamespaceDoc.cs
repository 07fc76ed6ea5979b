/*
 * Empty placeholder class for this namespace, holding no state or behavior.
 */
namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Exceptions {
    internal class NamespaceDoc {
        public NamespaceDoc() {
        }
    }
}
