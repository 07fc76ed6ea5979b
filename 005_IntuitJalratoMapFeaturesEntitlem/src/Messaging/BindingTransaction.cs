/*
 * Gateway transaction for a binding request, built from a manifest file and entitlement
 * parameters. It uses the BindingRequest choice both to generate the request and to apply the
 * response. Callers add enabled products to the payload before generating the request. The class
 * also exposes base-class fields for a returned license number and additional entitlements.
 */
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;
using System.Runtime.InteropServices;

using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data.Gateway;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging.Gateway;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging
{
    [ComVisible(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class BindingTransaction : GatewayTransaction
	{
		public BindingTransaction(FileInfo manifestFileInfo, EntitlementParam entitlementParam) :
			base(manifestFileInfo, entitlementParam)
        {
            // The first label is the caller's own custom tag name, so any error names whichever
            // custom field was supplied. The offering code is checked as well.
            ErrorUtilities.ValidateStringArguments(new string[] { entitlementParam.CustomParamTagName, entitlementParam.CustomParam, "offeringCode", entitlementParam.OfferingCode });
        }

		public override byte[] GenerateInternetRequest()
		{
			return (GenerateInternetRequest(ItemChoiceType1.BindingRequest));
		}

		/// <param name="response"></param>
		public override void ApplyInternetResponse(byte[] response)
		{
			ApplyInternetResponse(ItemChoiceType1.BindingRequest, response);
		}

		public void SetEnabledProduct(string typeName, string propertyValue)
		{
            // Each enabled product is stored under one shared label and keyed by typeName.
            SetPayLoadItem(GatewayStringConstants.EnabledProductLabel, typeName, propertyValue);
		}

		public string LicenseNumberReturned
		{
			get { return mLicenseNumberReturned; }
			// The setter lets callers overwrite the field held by the base class.
			set { mLicenseNumberReturned = value; }
		}

        public string[] AdditionalEntitlements
        {
            get { return (string[])mAdditionalEntitlements.ToArray(); }
        }
	}
}
