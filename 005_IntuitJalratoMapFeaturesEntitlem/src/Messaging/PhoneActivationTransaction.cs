/*
 * Builds the request object for a phone activation code. It fills a GenerateActivationCode item
 * from the license number, offering code and resource value held by the GatewayPhoneTransaction
 * base. It keeps no state of its own, so the item reflects whatever those base properties hold
 * when the method runs.
 */
using System.Windows.Forms;

using Intuit.Jalrato.Map.Features.EntitlementClient.Common;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data.Gateway;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements;
using Intuit.Jalrato.Map.Features.EntitlementClient.WinInet;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging.Gateway;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging
{
    [ComVisible(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class PhoneActivationTransaction : GatewayPhoneTransaction
    {
        /// <summary>
        /// Default constructor for the class.
        /// </summary>
        public PhoneActivationTransaction()
        {
        }

        protected override GatewayRequestBOBRequest GenerateGatewayRequestBOBRequest()
        {
            GatewayRequestBOBRequestGenerateActivationCode generateActivationCode = new GatewayRequestBOBRequestGenerateActivationCode();
            // LicenseNumber is a wrapper object, so it is created before its Value is set.
            generateActivationCode.LicenseNumber = new LicenseNumber();
            generateActivationCode.LicenseNumber.Value = this.LicenseNumber;
            generateActivationCode.OfferingCode = this.OfferingCode;
            generateActivationCode.ResourceValue = this.ResourceId;            
            GatewayRequestBOBRequest gatewayRequestBOBRequest = new GatewayRequestBOBRequest();
            // The specific request goes in the Item slot of the generic BOB request, and that
            // wrapper is what the method returns.
            gatewayRequestBOBRequest.Item = generateActivationCode;
            return gatewayRequestBOBRequest;
        }
    }
}
