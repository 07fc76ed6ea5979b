/*
 * Internal enum naming the single application configuration retriever implementation.
 */
namespace Intuit.Jalrato.Map.Features.Metrix.Transport
{
    internal enum ApplicationConfigurationRetrieverImplementation
    {
        QuickBase
    }
}
