/*
 * Empty internal class whose constructor does nothing; it holds no state.
 */
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Gateway
{
    internal class NamespaceDoc
    {
        public NamespaceDoc()
        {
        }
    }
}
