/*
 * Read-only status and reason pair, expressed in the OfferingEntitlement1 enums.
 */
namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements.Custom
{
	public interface IOfferingEntitlement1State
	{
		OfferingEntitlement1Status Status
		{
			get;
		}

		OfferingEntitlement1Reason Reason
		{
			get;
		}
	}
}
