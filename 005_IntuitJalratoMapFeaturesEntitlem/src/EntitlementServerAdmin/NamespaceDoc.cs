/*
 * An empty internal class with no members and no run-time behaviour.
 */
namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.EntitlementServerAdmin
{
    class NamespaceDoc
    {
    }
}
