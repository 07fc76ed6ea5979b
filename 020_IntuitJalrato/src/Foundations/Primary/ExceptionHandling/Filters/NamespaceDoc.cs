/*
 * Empty placeholder class for the filters namespace, holding no state.
 */
namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Filters {
    internal class NamespaceDoc {
        public NamespaceDoc() {
        }
    }
}
