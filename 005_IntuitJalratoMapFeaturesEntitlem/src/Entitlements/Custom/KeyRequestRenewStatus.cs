/*
 * Outcome codes of RequestKey and RenewKey, numbered explicitly with Success as zero.
 */
namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements.Custom
{
	using System.Xml.Serialization;

	public enum KeyRequestRenewStatus
	{
		Success = 0,
		DeniedNoKeysAvailable = 1,
		InvalidPrimaryStatus = 2,
		InvalidSecondaryStatus = 3,
		KeyExpired = 4,
		KeyNotAcquired = 5,
		InvalidPartitionName = 6,
	}
}
