/*
 * Named reasons an enablement can be refused, with NotApplicable as zero.
 */
namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements.Custom
{
	public enum EnablementDeniedReason
	{
		NotApplicable = 0,
		ActivatableUnitsExceeded = 1,
		NotAuthorizedAtPointOfSale = 2,
		Disabled = 3,
	}
}
