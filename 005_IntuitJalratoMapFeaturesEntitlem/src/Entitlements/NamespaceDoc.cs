/*
 * Declares an empty internal class inside the entitlements namespace.
 */
namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements
{
    internal class NamespaceDoc
    {
    }
}
