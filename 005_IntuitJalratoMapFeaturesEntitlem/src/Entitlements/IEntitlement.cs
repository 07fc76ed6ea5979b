using System.Runtime.InteropServices;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements
{
    /// <summary>
    /// An entitlement handed out by the entitlement manager; cast it to the interface of its
    /// kind (offering, key-restricted or user entitlement).
    /// </summary>
    [ComVisible(true)]
    public interface IEntitlement
    {
    }
}
