/*
 * Status and reason enums for key-restricted entitlements; the status members match
 * OfferingEntitlement1Status value for value, but the reason numbers differ from
 * OfferingEntitlement1Reason.
 */
using System.Xml.Serialization;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements.Custom
{
	public enum KeyRestrictedEntitlement1Reason
	{
		NoUsage = 0,
		GraceTimeAvailable = 1,
		GraceUsesAvailable = 2,
		EnabledTimeAvailable = 3,
		GraceTimeExpired = 4,
		GraceUsesExpired = 5,
		EnabledTimeExpired = 6,
		EnabledKeyReleased = 7,
		RestrictedTimeExpired = 8,
		RestrictedUsesExpired = 9,

		NoGraceAndEnabledExpirations = 10,
		NoGraceExpiration = 11,
		GraceClockWindBacking = 12,
	}

	public enum KeyRestrictedEntitlement1Status
	{
		Inactive = 0,
		Grace = 1,
		Enabled = 2,
		Restricted = 3,
		Conked = 4
	}
}
