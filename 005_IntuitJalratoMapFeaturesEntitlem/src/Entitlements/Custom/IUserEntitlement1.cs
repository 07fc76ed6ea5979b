/*
 * Contract for an entitlement identified by user id, offering code and pin, which also inherits
 * resource binding. Its state queries mirror IOfferingEntitlement1 and use the same
 * OfferingEntitlement1Status enum. Enablement comes in internet, verbal and touch-tone forms, and
 * the verbal and touch-tone forms each have a plain and a MultiProperty variant.
 */
namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements.Custom
{
	using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements;

	/// <summary>
	/// IEntitlement also reaches this interface through IResourceBindingEntitlement.
	/// </summary>
	public interface IUserEntitlement1 : IEntitlement, IResourceBindingEntitlement
	{
		#region Specifiers

		string UserId
		{
			get;
		}

		string OfferingCode
		{
			get;
		}

		string Pin
		{
			get;
		}

		#endregion

		#region State Information

		IOfferingEntitlement1State State
		{
			get;
		}

		StateUsageType GetUsageTypeForState( OfferingEntitlement1Status status );

		bool GetTimeRemainingInState( OfferingEntitlement1Status status, out int daysRemaining, out int hoursRemaining, out int minutesRemaining );

		void GetTimeConsumedInState( OfferingEntitlement1Status status, out int daysConsumed, out int hoursConsumed, out int minutesConsumed );

		void GetTimeConsumedSinceStart( out int daysConsumed, out int hoursConsumed, out int minutesConsumed );

		void RegisterOfferingStart();

		int GetOfferingStartsRemainingInState( OfferingEntitlement1Status status );

		int GetOfferingStartsConsumedInState( OfferingEntitlement1Status status );

		#endregion

		#region Enablement

		byte[] GenerateInternetEnablementRequest( out string contentType );

		/// <summary>
		/// Unlike the IOfferingEntitlement1 version, this returns only the denial reason and no
		/// license number.
		/// </summary>
		void ApplyInternetEnablementResponse( byte[] enablementResponse, out EnablementDeniedReason reason );

		void GenerateVerbalMultiPropertyEnablementRequest( out string userId, out string pin, out string offeringCode, out string bindableResourceId );

		/// <summary>
		/// MultiProperty apply methods take a user data blob and its hash code alongside the
		/// response, the same pair that GetUserData hands out and SetUserData accepts.
		/// </summary>
		bool ApplyVerbalMultiPropertyEnablementResponse( string userDataBlob, string userDataHashCode, string enablementResponse );

		void GenerateVerbalEnablementRequest( out string userId, out string pin, out string offeringCode, out string bindableResourceId );

		bool ApplyVerbalEnablementResponse( string enablementResponse );

		void GenerateTouchToneMultiPropertyEnablementRequest( out string userId, out string pin, out string offeringCode, out string bindableResourceId );

		bool ApplyTouchToneMultiPropertyEnablementResponse( string userDataBlob, string userDataHashCode, string enablementResponse );

		void GenerateTouchToneEnablementRequest( out string userId, out string pin, out string offeringCode, out string bindableResourceId );

		bool ApplyTouchToneEnablementResponse( string enablementResponse );

		void GetUserData( out string userData, out string userDataHashCode );

		void SetUserData( string userData, string userDataHashCode );

		#endregion
	}
}
