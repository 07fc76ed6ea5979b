/*
 * Contract for an offering entitlement identified by license number and offering code, covering
 * state queries, enablement checks, enablement, decommissioning and license swizzling. Each
 * internet operation comes as a triple: a Generate method returns request bytes plus a content
 * type, an Apply method takes the response bytes, and a ViaInternet method takes a parent window
 * handle and gateway URL and reports userCancelled. Enablement also has touch-tone and verbal
 * forms, which hand out license number, offering code and bindable resource id and take back a
 * response string.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.InteropServices;

using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Logging;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements.Custom
{
	/// <summary>
	/// The fixed Guid gives this interface a stable COM identity; changing it changes the
	/// identifier that COM clients bind to.
	/// </summary>
	[
		Guid( "CFB19A53-A92C-3D54-A32D-16ECEA01EB44" ),
	]
	public interface IOfferingEntitlement1 : IEntitlement
	{
		#region Specifiers

		string LicenseNumber
		{
			get;
		}

		string OfferingCode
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

		byte[] GenerateInternetCheckEnablementRequest( out string contentType );

		/// <summary>
		/// Every result comes back through out parameters: enabled flag, purchased, consumed and
		/// total unit counts, whether enablement would succeed or be a re-enablement, and an
		/// EnablementDeniedReason.
		/// </summary>
		void ApplyInternetCheckEnablementResponse( byte[] checkEnablementResponse, out bool hasBeenEnabled, out int purchasedUnits, out int enablementUnitsConsumed, out int totalEnablementUnits, out bool wouldEnablementSucceed, out bool wouldBeReEnablement, out EnablementDeniedReason reason );

		void CheckEnablementViaInternet( IntPtr parentWindowHandle, string gatewayUrl, out bool userCancelled, out bool hasBeenEnabled, out int purchasedUnits, out int enablementUnitsConsumed, out int totalEnablementUnits, out bool wouldEnablementSucceed, out bool wouldBeReEnablement, out EnablementDeniedReason reason );

		bool CanEnable
		{
			get;
		}

		bool IsEnablementRequestPending
		{
			get;
		}

		#endregion

		#region Enablement

		string BindableResourceId
		{
			get;
		}

		byte[] GenerateInternetEnablementRequest( out string contentType );

		void ApplyInternetEnablementResponse( byte[] enablementResponse, out string licenseNumber, out EnablementDeniedReason reason );

		void EnableViaInternet( IntPtr parentWindowHandle, string gatewayUrl, out bool userCancelled, out string licenseNumber, out EnablementDeniedReason reasonDenied );

		void GenerateTouchToneEnablementRequest( out string licenseNumber, out string offeringCode, out string bindableResourceId );

		bool ApplyTouchToneEnablementResponse( string enablementResponse );

		void GenerateVerbalEnablementRequest( out string licenseNumber, out string offeringCode, out string bindableResourceId );

		bool ApplyVerbalEnablementResponse( string enablementResponse );

		#endregion

		#region Decommission

		bool CanDecommission
		{
			get;
		}

		/// <summary>
		/// DecommissionViaInternet takes the same onlyIfDecomissionedAtServer flag, so both entry
		/// points expose the same choice to callers.
		/// </summary>
		byte[] GenerateInternetDecommissionRequest( bool onlyIfDecomissionedAtServer, out string contentType );

		void ApplyInternetDecommissionResponse( byte[] decommissionResponse );

		void DecommissionViaInternet( bool onlyIfDecomissionedAtServer, IntPtr parentWindowHandle, string gatewayUrl, out bool userCancelled );

		void GenerateVerbalDecommissionRequest( out string licenseNumber, out string offeringCode, out string bindableResourceId );

		void ApplyVerbalDecommissionResponse();

		#endregion

		#region Swizzle

		byte[] GenerateInternetSwizzleLicenseRequest( out string contentType );

		void ApplyInternetSwizzleLicenseResponse( byte[] swizzleLicenseResponse, out string swizzledLicenseNumber );

		void SwizzleLicenseViaInternet( IntPtr parentWindowHandle, string gatewayUrl, out bool userCancelled, out string swizzedLicenseNumber );

		#endregion

		/// <summary>
		/// ComVisible(false) leaves this read-write override out of the COM view of the interface,
		/// so only managed callers reach it, while the read-only BindableResourceId stays visible
		/// to COM.
		/// </summary>
		[ComVisible( false )]
		string BindableResourceIdOverride
		{
			get;
			set;
		}
	}
}
