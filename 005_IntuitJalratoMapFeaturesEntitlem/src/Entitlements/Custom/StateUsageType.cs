/*
 * Kind of limit a status tracks, as returned by GetUsageTypeForState.
 */
namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements.Custom
{
	using System.Xml.Serialization;

	public enum StateUsageType
	{
		StateNotAvailable = 0,
		UsageCount = 1,
		Time = 2,
	}
}
