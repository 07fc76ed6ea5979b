/*
 * Sends a ConsolidateLicenses request through the shared GatewayTransaction flow. The request
 * carries the target license number as the license parameter and the source license number as a
 * SourceLicenseNumber element. The base class applies the reply for the same request type.
 */
using System.IO;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging.Gateway;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging
{
    [ComVisible(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class LicenseTransferTransaction : GatewayTransaction
	{
		private FileInfo mManifestFileInfo;

		/// <param name="manifestFileInfo"></param>
		public LicenseTransferTransaction(FileInfo manifestFileInfo)
		{
			mManifestFileInfo = manifestFileInfo;
		}

		/// <param name="offeringCode"></param>
		/// <param name="sourceLicenseNumber"></param>
		/// <param name="targetLicenseNumber"></param>
		public LicenseTransferTransaction(string offeringCode, string sourceLicenseNumber, string targetLicenseNumber)
			: base(new EntitlementLicenseParam(targetLicenseNumber, offeringCode))
		{
			// All three strings are checked here, after the base constructor has already built the
			// license parameter from targetLicenseNumber and offeringCode.
			ErrorUtilities.ValidateStringArguments("offeringCode", offeringCode, "sourceLicenseNumber", sourceLicenseNumber, "targetLicenseNumber", targetLicenseNumber);
			// Setting this field is what makes the base request add a SourceLicenseNumber element;
			// while it stays null that element is left out.
			this.mSourceLicenseNumber = sourceLicenseNumber;
		}

		/// <returns></returns>
		public override byte[] GenerateInternetRequest()
		{
			return GenerateInternetRequest(ItemChoiceType1.ConsolidateLicenses);
		}

		/// <param name="response"></param>
		public override void ApplyInternetResponse(byte[] response)
		{
			ApplyInternetResponse(ItemChoiceType1.ConsolidateLicenses, response);
		}
	}

}
