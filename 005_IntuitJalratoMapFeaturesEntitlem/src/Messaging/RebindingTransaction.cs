/*
 * Runs a RebindingRequest through the GatewayTransaction flow for one license number and offering
 * code, with optional enabled-product payload items added before the request is generated. After
 * the reply is applied, LicenseNumberReturned shows any license number the base class stored while
 * processing certified license terms.
 */
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging.Gateway;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data.Gateway;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging
{
    [ComVisible(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class RebindingTransaction : GatewayTransaction
    {
        public RebindingTransaction(string licenseNumber, string offeringCode) : base(new EntitlementLicenseParam(licenseNumber, offeringCode))
        {
            ErrorUtilities.ValidateStringArguments("licenseNumber", licenseNumber, "offeringCode", offeringCode);
        }

        public override byte[] GenerateInternetRequest()
        {
            return GenerateInternetRequest(ItemChoiceType1.RebindingRequest);
        }

        public override void ApplyInternetResponse(byte[] response)
        {
            // With RebindingRequest, the base class does not delete local custom data when the
            // reply carries none, which it does for binding and synchronize.
            ApplyInternetResponse(ItemChoiceType1.RebindingRequest, response);
        }

        /// <param name="typeName"></param>
        /// <param name="propertyValue"></param>
        public void SetEnabledProduct(string typeName, string propertyValue)
        {
            // All these items share one label and are keyed by typeName ignoring case, so a second
            // call with the same type name replaces the first.
            SetPayLoadItem(GatewayStringConstants.EnabledProductLabel, typeName, propertyValue);
        }

        public string LicenseNumberReturned
        {
            get { return base.mLicenseNumberReturned; }
            set { mLicenseNumberReturned = value; }
        }
    }

}
