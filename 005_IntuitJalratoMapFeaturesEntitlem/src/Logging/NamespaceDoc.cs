namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Logging
{
	/// <summary>
	/// The Entitlement Logging namespace centers around reporting and logging public
	/// methods, which provide managed snippets to customer support representatives to
	/// assist in the diagnosis and troubleshooting of customer incidents.
	/// </summary>
    internal class NamespaceDoc {}
}
