/*
 * Read-only pair of the current status and the reason for it, in the key-restricted enums.
 */
namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements.Custom
{
	using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Properties;
	
	public interface IKeyRestrictedEntitlement1State
	{
		KeyRestrictedEntitlement1Status Status
		{
			get;
		}

		KeyRestrictedEntitlement1Reason Reason
		{
			get;
		}
	}
}
