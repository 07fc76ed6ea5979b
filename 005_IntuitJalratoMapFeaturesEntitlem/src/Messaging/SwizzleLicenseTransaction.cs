/*
 * Runs a SwizzleLicense request through the GatewayTransaction flow using the entitlement
 * parameter it is given. On a successful reply, the base class stores the response's LicenseNumber
 * element in SwizzledLicenseNumber, and it reads that element only for this request type.
 */
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data.Gateway;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging.Gateway;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging
{
    [ComVisible(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class SwizzleLicenseTransaction : GatewayTransaction
    {
        public SwizzleLicenseTransaction(EntitlementParam entitlementParam) : base(entitlementParam)
        {
            ErrorUtilities.ValidateStringArguments(entitlementParam.CustomParamTagName, entitlementParam.CustomParam,
                "offeringCode", entitlementParam.OfferingCode);
        }

        public override byte[] GenerateInternetRequest()
        {
            // The base request builder accepts only license or user-id parameters and throws
            // ArgumentException for any other parameter type.
            return GenerateInternetRequest(ItemChoiceType1.SwizzleLicense);
        }

        public override void ApplyInternetResponse(byte[] response)
        {
            ApplyInternetResponse(ItemChoiceType1.SwizzleLicense, response);
        }
    }
}
