/*
 * Requests the entitlement states for a license, using the GetEntitlementStatesForLicense choice
 * both to generate the request and to apply the response.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using System.Runtime.InteropServices;

using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data.Gateway;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging.Gateway;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging
{
    [ComVisible(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class EntitlementQueryTransaction : GatewayTransaction
	{
		/// <summary>
		/// The parameterless constructor skips validation and passes no entitlement parameters to
		/// the base.
		/// </summary>
		public EntitlementQueryTransaction() :
			base()
		{
		}

        public EntitlementQueryTransaction(EntitlementParam entitlementParam) :
            base(entitlementParam)
        {
            // Only the custom tag name and its value are checked. Unlike the binding and check
            // transactions, no offering code is required here.
            ErrorUtilities.ValidateStringArguments(new string[] { entitlementParam.CustomParamTagName, entitlementParam.CustomParam });
        }

		public override byte[] GenerateInternetRequest()
		{
            return (GenerateInternetRequest(ItemChoiceType1.GetEntitlementStatesForLicense));
        }

		/// <param name="response"></param>
		public override void ApplyInternetResponse(byte[] response)
		{
            ApplyInternetResponse(ItemChoiceType1.GetEntitlementStatesForLicense, response);
        }

	}
}
