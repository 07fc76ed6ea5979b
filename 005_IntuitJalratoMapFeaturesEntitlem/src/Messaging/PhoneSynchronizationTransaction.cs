/*
 * Builds the request object for a phone property-sync code. It fills a GeneratePropertySyncCode
 * item from the base's license number and offering code plus the PropertyInfo set on this
 * instance. PropertyInfo is read when the request is generated, so it should be set first; if it
 * was never set, the item gets null.
 */
using System.Windows.Forms;
using System.Reflection;

using Intuit.Jalrato.Map.Features.EntitlementClient.Common;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data.Gateway;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements;
using Intuit.Jalrato.Map.Features.EntitlementClient.WinInet;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging.Gateway;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Messaging
{
    [ComVisible(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class PhoneSynchronizationTransaction : GatewayPhoneTransaction
    {
        /// <summary>
        /// The setter stores the reference it is given, so later changes to that object show up in
        /// the next generated request.
        /// </summary>
        private GatewayRequestBOBRequestGeneratePropertySyncCodeSyncPropertyInfo mPropertyInfo;

        /// <summary>
        /// Default constructor for the class.
        /// </summary>
        public PhoneSynchronizationTransaction()
        {
        }

        public GatewayRequestBOBRequestGeneratePropertySyncCodeSyncPropertyInfo PropertyInfo
        {
            get { return this.mPropertyInfo; }
            set { this.mPropertyInfo = value; }
        }

        protected override GatewayRequestBOBRequest GenerateGatewayRequestBOBRequest()
        {
            GatewayRequestBOBRequestGeneratePropertySyncCode generatePropertySyncCode = new GatewayRequestBOBRequestGeneratePropertySyncCode();
            generatePropertySyncCode.LicenseNumber = new LicenseNumber();
            generatePropertySyncCode.LicenseNumber.Value = this.LicenseNumber;
            generatePropertySyncCode.OfferingCode = this.OfferingCode;
            // Unlike the activation request, this one sends sync property info instead of a
            // resource value.
            generatePropertySyncCode.SyncPropertyInfo = this.mPropertyInfo;
            GatewayRequestBOBRequest gatewayRequestBOBRequest = new GatewayRequestBOBRequest();
            gatewayRequestBOBRequest.Item = generatePropertySyncCode;
            return gatewayRequestBOBRequest;
        }
    }
}
