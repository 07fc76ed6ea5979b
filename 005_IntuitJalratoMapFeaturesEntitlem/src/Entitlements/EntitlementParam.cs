using System.ComponentModel;
using System.Runtime.InteropServices;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements
{
    /// <summary>
    /// Encapsulates the parameters that are passed to the servers.
    /// </summary>
    [ClassInterface( ClassInterfaceType.None ), EditorBrowsable( EditorBrowsableState.Never ),
        ComVisible( false )]
    public abstract class EntitlementParam
    {
        /// <summary>
        /// Stored as given. Callers in EntitlementManager validate the code before constructing a
        /// parameter.
        /// </summary>
        private readonly string mOfferingCode;

        /// <summary>
        /// Constructs a parameter set based upon an offering code.
        /// </summary>
        /// <param name="offeringCode">an offering code</param>
        public EntitlementParam( string offeringCode )
        {
            mOfferingCode = offeringCode;
        }

        /// <summary>
        /// Returns the offering code used to create this parameter block.
        /// </summary>
        public string OfferingCode
        {
            get
            {
                return mOfferingCode;
            }
        }

        /// <summary>
        /// Returns the custom portion of the parameter. If there is no custom part return
        /// null.
        /// </summary>
        public abstract string CustomParam
        {
            // Subclasses return null when they have no custom part. Callers must handle null.
            get;
        }

        /// <summary>
        /// Returns the name of the tag for the custom param. If there is no custom param
        /// return null.
        /// </summary>
        public abstract string CustomParamTagName
        {
            // Null exactly when CustomParam has no custom part.
            get;
        }
    }
}
