/*
 * Asks the gateway whether an offering could be enabled. Unlike the binding transaction, it is
 * built from entitlement parameters alone, with no manifest file. It uses the
 * CheckOfferingEnablement choice for both request and response. Its three flags are read from the
 * base class's BindingFields member.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using System.Runtime.InteropServices;

using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data.Gateway;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;


using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging.Gateway;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging
{
    [ComVisible(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class CheckEnablementTransaction : GatewayTransaction
	{
		public CheckEnablementTransaction(EntitlementParam entitlementParam) :
			base(entitlementParam)
        {
            // The custom tag name labels the custom value, and the offering code is required as
            // well.
            ErrorUtilities.ValidateStringArguments(new string[] { entitlementParam.CustomParamTagName, entitlementParam.CustomParam, "offeringCode", entitlementParam.OfferingCode });
        }

		public override byte[] GenerateInternetRequest()
		{
			return (GenerateInternetRequest(ItemChoiceType1.CheckOfferingEnablement));
		}

		/// <param name="response"></param>
		public override void ApplyInternetResponse(byte[] response)
		{
			ApplyInternetResponse(ItemChoiceType1.CheckOfferingEnablement, response);
		}

		/// <summary>
		/// Comes from the IsReactivation child of the response's activation info.
		/// </summary>
		public bool WouldBeReEnablement
		{
			get { return BindingFields.IsRebinding; }
		}

		/// <summary>
		/// Comes from IsGranted. False means the gateway would refuse enablement, and the refusal
		/// reason is kept in BindingFields.ReasonForNotGranted.
		/// </summary>
		public bool WouldEnablementSucceed
		{
			get { return BindingFields.IsGranted; }
		}

		/// <summary>
		/// Comes from the WasPreviouslyActivated child.
		/// </summary>
		public bool HasBeenEnabled
		{
			get { return BindingFields.WasPreviouslyBound; }
		}
	}
}
