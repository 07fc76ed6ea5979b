namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.EntitlementServerAccess
{
    /// <summary>
    /// <para>
    /// This namespace provides classes and interfaces to create objects that are used in accessing connections to 
    /// Entitlement Servers.
    /// </para>
    /// </summary>
    /// <exclude />
    class NamespaceDoc
    {
        public NamespaceDoc()
        {
        }
    }
}
