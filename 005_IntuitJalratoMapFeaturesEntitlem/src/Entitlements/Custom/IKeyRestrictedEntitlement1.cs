/*
 * Contract for an entitlement that combines a locally tracked state with a key that is requested,
 * renewed and released within a named partition. Local state queries take
 * KeyRestrictedEntitlement1Status. The EntitlementServer-prefixed members report a second state in
 * OfferingEntitlement1Status terms, backed by the offering properties and state exposed under the
 * same prefix. Elapsed and remaining time are returned as separate day, hour and minute out
 * parameters, and start counts as ints.
 */
namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements.Custom
{
	using Intuit.Jalrato.Map.Features.EntitlementClient.Api.EntitlementServerAccess;
	using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Properties;

	public interface IKeyRestrictedEntitlement1 : IEntitlement
	{
		#region Entitlement Server Connection Specifier

		IEntitlementServerConnectionSpecifier EntitlementServerConnectionSpecifier
		{
			get;
			set;
		}

		#endregion

		#region State Information

		IKeyRestrictedEntitlement1State State
		{
			get;
		}

		void GetTimeConsumedSinceStart( out int daysConsumed, out int hoursConsumed, out int minutesConsumed );

		StateUsageType GetUsageTypeForState( KeyRestrictedEntitlement1Status status );

		/// <summary>
		/// GetUsageTypeForState tells whether a status is measured in Time or UsageCount, which
		/// decides whether these time queries or the OfferingStarts counts are the ones that apply
		/// to it.
		/// </summary>
		bool GetTimeRemainingInState( KeyRestrictedEntitlement1Status status, out int daysRemaining, out int hoursRemaining, out int minutesRemaining );

		void GetTimeConsumedInState( KeyRestrictedEntitlement1Status status, out int daysConsumed, out int hoursConsumed, out int minutesConsumed );

		void GetEntitlementServerTimeConsumedInState( OfferingEntitlement1Status status, out int daysConsumed, out int hoursConsumed, out int minutesConsumed );

		bool GetEntitlementServerTimeRemainingInState( OfferingEntitlement1Status status, out int daysRemaining, out int hoursRemaining, out int minutesRemaining );

		void GetEntitlementServerTimeConsumedSinceStart( out int daysConsumed, out int hoursConsumed, out int minutesConsumed );


		void RegisterOfferingStart();

		int GetOfferingStartsRemainingInState( KeyRestrictedEntitlement1Status status );

		int GetOfferingStartsConsumedInState( KeyRestrictedEntitlement1Status status );

		int GetEntitlementServerOfferingStartsConsumedInState( OfferingEntitlement1Status status );

		int GetEntitlementServerOfferingStartsRemainingInState( OfferingEntitlement1Status status );

		void SetBindableResourceId( string bindableType, string bindableResourceId );

		#endregion

		#region Required license manager implementations

		string PartitionName
		{
			get;
			set;
		}

		/// <summary>
		/// RequestKey and RenewKey both report their outcome as a KeyRequestRenewStatus, whose zero
		/// member is Success.
		/// </summary>
		KeyRequestRenewStatus RequestKey();

		KeyRequestRenewStatus RenewKey();

		bool IsKeyAcquired
		{
			get;
		}

		/// <summary>
		/// ReleaseKey answers with a plain bool rather than a KeyRequestRenewStatus.
		/// </summary>
		bool ReleaseKey();

		IOfferingEntitlement1State EntitlementServerState
		{
			get;
		}

		IOfferingProperties EntitlementServerOfferingProperties
		{
			get;
		}

		void SyncServerEntitlementViaInternet( string gatewayUrl );

		#endregion
	}
}
