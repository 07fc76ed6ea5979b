using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Reflection;

using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Common;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.EntitlementServerAccess
{
    /// <summary>
    /// Helper for creating objects that are used in the getting connections to 
    /// Entitlement Servers.  Use method 'IEntitlementManager.GetEntitlementServerConnectionHelper'
    /// to get an instance of this class.
    /// 
    /// This class provides method to find Entitlement Servers that are installed on your 
    /// computer or your local network. 
    /// </summary>
    [ClassInterface( ClassInterfaceType.None )]
    [ComVisible( false )]
    [System.ComponentModel.EditorBrowsable( System.ComponentModel.EditorBrowsableState.Never )]
    public class EntitlementServerConnectionHelper
            : IEntitlementServerConnectionHelper
    {
        private static readonly ILog mLog = LogManager.GetLogger( MethodInfo.GetCurrentMethod().DeclaringType );
    
        private FileInfo mManifestFileInfo;
    
        /// <summary>
        /// Keeps the manifest file. It is passed on to the enumerators and specifiers created here,
        /// which need it to check license numbers and offering codes.
        /// </summary>
        internal EntitlementServerConnectionHelper( FileInfo manifestFileInfo )
        {
            try
            {
                mManifestFileInfo = manifestFileInfo;
            }
            catch(Exception e)
            {
                mLog.Error(e);
                throw;
            }
        }
    
    
        /// <summary>
        ///     This method enumerates through Entitlement Servers that are installed on your 
        ///     computer and on your local network.  This call may take some time (up to the 
        ///     specified seconds specified by 'timeoutInSeconds').
        ///     
        ///     The timeout is required when searching for Entitlement Servers on the local 
        ///     network since it may take some time for the servers to respond to the 
        ///     initial UDP query.
        ///     
        ///     Parameters:
        /// 
        ///     corePropertySetId -  This string value specifies what offering protection the server 
        ///        must have.  If the value is null, then all servers will be discovered.  This 
        ///        property must be specified when creating connections using IP Addresses.
        ///
        ///     timeoutInSeconds -  This value specifies the amount of time allowed to discover the 
        ///        Entitlement Servers.  You can specify -1 for this value, in which case a 
        ///        default timeout value will be used.  This method may return before the 
        ///        timeout value has elapsed when the maximum number of Entitlement Servers 
        ///        has been discovered.
        ///     
        ///     maxServerCount -  This value specifies the maximum number of 
        ///        Entitlement Servers to discover.  You can specify -1 to indicate no limit.
        ///     
        ///     host -  This value specifies what host to search for. If you specify null, then all 
        ///     visibile servers will be discovered
        /// 
        ///     Throws:
        /// 
        ///     IEntitlementServerException - If an unexpected error occurs.
        /// </summary>
        public IEntitlementServerConnectionEnumerator
                GetEntitlementServerConnectionEnumerator( string corePropertySetId,
                    int timeoutInSeconds, int maxServerCount, string host )
        {
            try
            {
                mLog.Method( "ECAPI", MethodBase.GetCurrentMethod(), new object[] { corePropertySetId, timeoutInSeconds, maxServerCount, host } );
                // This runs before the range checks, so a bad property set ID is reported first.
                ErrorUtilities.ValidateStringArguments( "corePropertySetId", corePropertySetId );
    
                // The valid range is 1 to 90 seconds, or -1 for the default of 10 seconds chosen
                // in the enumerator. Zero is rejected.
                if ( timeoutInSeconds != -1 )
                {
                    if ( timeoutInSeconds < 1 || timeoutInSeconds > 90 )
                    {
                        throw new ArgumentOutOfRangeException( 
                            "Invalid timeout", "timeoutInSeconds" );
                    }
                }

                // -1 means no limit. Zero or any other negative number is rejected.
                if ( maxServerCount != -1 )
                {
                    if ( maxServerCount < 1 )
                    {
                        throw new ArgumentOutOfRangeException( 
                            "Invalid server count", "maxServerCount" );
                    }
                }
                
                // Null is allowed and means discover on the whole network; only an empty host is
                // rejected.
                ErrorUtilities.ValidateArgumentsNotEmpty( "host", host);
                
                // This call blocks for up to the timeout while discovery runs.
                return new EntitlementServerConnectionEnumerator( mManifestFileInfo, 
                    corePropertySetId, timeoutInSeconds, 
                    maxServerCount, host );
            }
            catch(Exception e)
            {
                mLog.Error(e);
                throw;
            }
        }
        
        
        /// <summary>
        ///     This method enumerates through Entitlement Servers that are installed on your 
        ///     computer and on your local network.  This call may take some time (up to the 
        ///     specified seconds specified by 'timeoutInSeconds').
        ///     
        ///     The timeout is required when searching for Entitlement Servers on the local 
        ///     network since it may take some time for the servers to respond to the 
        ///     initial UDP query.
        ///     
        ///     Parameters:
        /// 
        ///     offerings -  This list specifies the offering codes the server must have.
        ///
        ///     timeoutInSeconds -  This value specifies the amount of time allowed to discover the 
        ///        Entitlement Servers.  You can specify -1 for this value, in which case a 
        ///        default timeout value will be used.  This method may return before the 
        ///        timeout value has elapsed when the maximum number of Entitlement Servers 
        ///        has been discovered.
        ///     
        ///     maxServerCount -  This value specifies the maximum number of 
        ///        Entitlement Servers to discover.  You can specify -1 to indicate no limit.
        ///     
        ///     host -  This value specifies what host to search for. If you specify null, then all 
        ///     visibile servers will be discovered
        /// 
        ///     Throws:
        /// 
        ///     IEntitlementServerException - If an unexpected error occurs.
        /// </summary>
        public IEntitlementServerConnectionEnumerator
                GetEntitlementServerConnectionEnumeratorByOfferingCodes( 
                    IStringList offerings,
                    int timeoutInSeconds, int maxServerCount, string host )
        {
            // Validates the arguments in this order: offerings, offering count, each code,
            // timeout, server count, host. The first failure is the one reported.
            try
            {
                mLog.Method( "ECAPI", MethodBase.GetCurrentMethod(), offerings, timeoutInSeconds, maxServerCount, host );
                ErrorUtilities.ValidateArgumentsNotNull( "offerings", offerings );
                
                // Assumes the concrete StringList type; any other IStringList implementation
                // throws InvalidCastException here. GetStrings returns a copy of the list.
                string[] ofs = ( ( StringList ) offerings ).GetStrings();
                
                // An empty list is rejected, so at least one offering code is always passed to
                // discovery.
                if ( ofs.Length < 1 )
                {
                    throw new ArgumentOutOfRangeException(
                        "Invalid offering count", "OfferingCount");
                }
                
                foreach ( string stro in ofs )
                {
                    ErrorUtilities.ValidateStringArguments( "offeringCode", stro );
                }
                
    
                if ( timeoutInSeconds != -1 )
                {
                    if ( timeoutInSeconds < 1 || timeoutInSeconds > 90 )
                    {
                        throw new ArgumentOutOfRangeException( 
                            "Invalid timeout", "timeoutInSeconds" );
                    }
                }

                if ( maxServerCount != -1 )
                {
                    if ( maxServerCount < 1 )
                    {
                        throw new ArgumentOutOfRangeException( 
                            "Invalid server count", "maxServerCount" );
                    }
                }
                
                ErrorUtilities.ValidateArgumentsNotEmpty( "host", host);
                
                // Passes the copied array, so later changes to the caller's list do not affect
                // discovery.
                return new EntitlementServerConnectionEnumerator( ofs,
                    timeoutInSeconds, maxServerCount, host );
            }
            catch(Exception e)
            {
                mLog.Error(e);
                throw;
            }
        }
        
        
        /// <summary>
        /// Creates an instance of an EntitlementServerConnectionSpecifier object.
        /// </summary>
        public IEntitlementServerConnectionSpecifier
                CreateEntitlementServerConnectionSpecifier()
        {
            try
            {
                mLog.Method( "ECAPI", MethodBase.GetCurrentMethod() );
                // The new specifier shares this helper's manifest file, which its LicenseNumber
                // and OfferingCode setters use for validation.
                return new EntitlementServerConnectionSpecifier(mManifestFileInfo);
            }
            catch(Exception e)
            {
                mLog.Error(e);
                throw;
            }
        }
    }
}
