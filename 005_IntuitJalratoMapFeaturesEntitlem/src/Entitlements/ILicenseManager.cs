/*
 * License-level operations not tied to one entitlement: consolidating a source license into a
 * target license for an offering, and listing the offerings under a license. Each has a
 * generate-request, apply-response and single-call ViaInternet form, and the offerings come back
 * as an IStringEnumerator.
 */
namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements
{
	using System;
	using System.Xml.Serialization;

	using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Common;
	using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Logging;

	public interface ILicenseManager
	{
		#region Consolidate Interface

		byte[] GenerateInternetConsolidateLicensesRequest( string offeringCode, string sourceLicenseNumber, string targetLicenseNumber, out string contentType );

		void ApplyInternetConsolidateLicensesResponse( byte[] response );

		void ConsolidateLicensesViaInternet( string offeringCode, string sourceLicenseNumber, string targetLicenseNumber, IntPtr parentWindowHandle, string gatewayUrl, out bool userCancelled );

		#endregion

		#region Get Offerings Interface

		byte[] GenerateInternetGetOfferingsForLicenseRequest( string licenseNumber, out string contentType );

		IStringEnumerator ApplyInternetGetOfferingsForLicenseResponse( byte[] response );

		IStringEnumerator GetOfferingsForLicenseViaInternet( string licenseNumber, IntPtr parentWindowHandle, string gatewayUrl, out bool userCancelled );

		#endregion
	}
}
