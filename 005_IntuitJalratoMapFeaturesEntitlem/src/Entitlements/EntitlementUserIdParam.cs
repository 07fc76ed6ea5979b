using System.ComponentModel;
using System.Runtime.InteropServices;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements
{
    /// <summary>
    /// Entitlement Parameters containing userId, pin pair.
    /// </summary>
    [ClassInterface( ClassInterfaceType.None ), EditorBrowsable( EditorBrowsableState.Never ),
        ComVisible( false )]
    public class EntitlementUserIdParam : EntitlementParam
    {
        /// <summary>
        /// Both values are stored unvalidated; EntitlementManager checks them before constructing
        /// this.
        /// </summary>
        private readonly string mUserId;
        private readonly string mPin;

        /// <summary>
        /// Constructs a Entitlement Parameters based on UserId, Pin, OfferingCode
        /// </summary>
        /// <param name="userId">UserId data</param>
        /// <param name="pin">Pin data</param>
        /// <param name="offeringCode">offering code</param>
        public EntitlementUserIdParam( string userId, string pin, string offeringCode )
            : base( offeringCode )
        {
            mUserId = userId;
            mPin = pin;
        }

        /// <summary>
        /// Returns UserId for this param instance.
        /// </summary>
        public string UserId
        {
            get
            {
                return mUserId;
            }
        }

        /// <summary>
        /// Returns the userid value.
        /// </summary>
        public override string CustomParam
        {
            // Only the user ID is exposed as the custom parameter; the PIN is read through Pin.
            get
            {
                return UserId;
            }
        }

        /// <summary>
        /// Returns PIN for this param instance.
        /// </summary>
        public string Pin
        {
            get
            {
                return mPin;
            }
        }

        /// <summary>
        /// Returns the name of the tag for this param instance, UserId.
        /// </summary>
        public override string CustomParamTagName
        {
            get
            {
                // The tag name paired with CustomParam, which is the user ID.
                return "UserId";
            }
        }
    }
}
