/*
 * Synchronizes entitlements from a key-value list of properties, either by generating a plain or
 * enhanced request with its matching apply method, or in one ViaInternet call. A verbal path hands
 * out license number and offering code, then applies a response for one property type, returning a
 * bool and the new property value as an object.
 */
namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Synchronization
{
	using System;

	using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Common;
	using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements;

	public interface ISynchronizationManager
	{
		#region Sync interface

		byte[] GenerateInternetSyncEntitlementsRequest( IKeyValueList properties, out string contentType );

		byte[] GenerateEnhancedInternetSyncEntitlementsRequest( IKeyValueList properties, out string contentType );

		void ApplyInternetSyncEntitlementsResponse( byte[] response );

		void ApplyEnhancedInternetSyncEntitlementsResponse( byte[] response );

		void SyncEntitlementsViaInternet( IKeyValueList properties, IntPtr parentWindowHandle, string gatewayUrl, out bool userCancelled );

		IStringEnumerator GetValidPropertiesForPropertyType( string propertyType );

		void GenerateVerbalSyncEntitlementsRequest( out string licenseNumber, out string offeringCode );

		bool ApplyVerbalSyncEntitlementsResponse( string propertyType, string syncResponse, out object newPropertyValue );

		#endregion
	}
}
