namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Common
{
    /// <summary>
    /// <para>
    /// This namespace provide classes and interaces used for miscellaneous purposes in several
    /// namespaces within the Entitlement Client API.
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
