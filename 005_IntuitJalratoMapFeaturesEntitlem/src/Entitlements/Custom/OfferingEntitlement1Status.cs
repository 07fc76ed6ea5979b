/*
 * Reason and status enums used by offering and user entitlements and by the entitlement-server
 * side of key-restricted entitlements.
 */
namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements.Custom
{
	using System.Xml.Serialization;

	public enum OfferingEntitlement1Reason
	{
		NoUsageBeforeDate = 0,
		NoUsage = 1,
		GraceUsesAvailable = 2,
		GraceTimeAvailable = 3,
		EnabledUsesAvailable = 4,
		EnabledTimeAvailable = 5,
		GraceTimeExpired = 6,
		GraceUsesExpired = 7,
		EnabledTimeExpired = 8,
		EnabledUsesExpired = 9,
		RestrictedTimeExpired = 10,
		RestrictedUsesExpired = 11,
		ConkDateExceeded = 12,
		
		Decommissioned = 13,

		#region Clocks can wind backwards by configuration constraints

		/// <summary>
		/// These three share names with values 10 to 12 in KeyRestrictedEntitlement1Reason, so
		/// convert between the two reason enums by name. An integer cast of 14, for example, gives
		/// a value that KeyRestrictedEntitlement1Reason does not define.
		/// </summary>
		NoGraceAndEnabledExpirations = 14,
		NoGraceExpiration = 15,
		GraceClockWindBacking = 16,

		#endregion
	}

	public enum OfferingEntitlement1Status
	{
		Inactive = 0,
		Grace = 1,
		Enabled = 2,
		Restricted = 3,
		Conked = 4
	}
}
