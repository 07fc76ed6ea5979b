/*
 * Builds the gateway transaction that attaches interaction properties to a license and offering.
 * The constructor passes the license number and offering code to the base transaction and stores
 * the interaction transaction id as a payload item. Callers can then add name/value pairs through
 * SetInteractionProperty. Generating the request and applying the response both use the
 * AddInteractionPropertiesRequest choice.
 */
namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging
{
	using System.Xml.Serialization;
	using System.ComponentModel;
	using System.Runtime.InteropServices;

	using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;
	using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
	using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data.Gateway;
	using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;

	using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging.Gateway;
	using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements;

    [ComVisible(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class AddInteractionPropertiesTransaction : GatewayTransaction
    {
        public AddInteractionPropertiesTransaction(string interactionTransactionIdToSend, string licenseNumber, string offeringCode) :
			base(new EntitlementLicenseParam(licenseNumber, offeringCode))
		{
            // Each label in the array is followed by the value it names. Only the license number
            // and offering code are passed for checking, and this happens after the base
            // constructor has already received them.
            ErrorUtilities.ValidateStringArguments(new string[] { "licenseNumber", licenseNumber, "offeringCode", offeringCode });
            SetPayLoadItem(GatewayStringConstants.InteractionTransactionIdLabel, GatewayStringConstants.InteractionTransactionId, interactionTransactionIdToSend);
        }

		public override byte[] GenerateInternetRequest()
		{
			// Request and response use the same choice, so the response is handled as the reply to
			// this request type.
			return (GenerateInternetRequest(Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging.Gateway.ItemChoiceType1.AddInteractionPropertiesRequest));
		}

        public override void ApplyInternetResponse(byte[] response)
		{
			ApplyInternetResponse(Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging.Gateway.ItemChoiceType1.AddInteractionPropertiesRequest, response);
		}

		#region Methods
		public void SetInteractionProperty(string name, string value)
		{
			// Each property is stored under the interaction property label and keyed by the
			// caller's name.
			SetPayLoadItem(GatewayStringConstants.InteractionPropertyLabel, name, value);
		}

		#endregion
	}
}
