using System;

using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Common;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.EntitlementServerAccess
{
    /// <summary>
    /// <para>
    /// Enumerator to enumerate through IEntitlementServerConnectionSpecifier objects.
    /// Use method IEntitlementServerConnectionHelper.GetEntitlementServerConnectionEnumerator to
    /// create an instance of this class.
    /// </para>
    /// </summary>
    public interface IEntitlementServerConnectionEnumerator
    {
        /// <summary>
        /// <para>
        /// Gets the current EntitlementServerConnectionSpecifier in the enumeration.
        /// </para>
        /// </summary>
        IEntitlementServerConnectionSpecifier Current { get; }


        /// <summary>
        /// Returns false once the enumeration is past its last server.
        /// </summary>
        bool MoveNext();


        /// <summary>
        /// <para>
        /// Sets the enumerator to its initial position, which is before the first element 
        /// in the collection.
        /// </para>
        /// </summary>

        void Reset();
    }
    
    
    /// <summary>
    /// <para>
    /// Helper for creating objects that are used in the getting connections to 
    /// Entitlement Servers.  Use method IEntitlementManager.GetEntitlementServerConnectionHelper
    /// to get an instance of this class.
    ///
    /// This class provides method to find Entitlement Servers that are installed on your 
    /// computer or your local network. 
    /// </para>
    /// </summary>
    public interface IEntitlementServerConnectionHelper
    {
        /// <summary>
        ///    <para>
        ///     This method enumerates through Entitlement Servers that are installed on your 
        ///     computer and on your local network.  This call may take some time (up to the 
        ///     specified seconds specified by 'timeoutInSeconds').
        ///     </para>
        ///     <para>
        ///     The timeout is required when searching for Entitlement Servers on the local 
        ///     network since it may take some time for the servers to respond to the 
        ///     initial UDP query.
        ///     </para>
        ///     <para>
        ///     Parameters:
        /// </para>
        /// <para>
        ///     corePropertySetId -  This string value specifies what offering protection the server 
        ///        must have.  If the value is null, then all servers will be discovered.  This 
        ///        property must be specified when creating connections using IP Addresses.
        ///</para>
        /// <para>
        ///     timeoutInSeconds -  This value specifies the amount of time allowed to discover the 
        ///        Entitlement Servers.  You can specify -1 for this value, in which case a 
        ///        default timeout value will be used.  This method may return before the 
        ///        timeout value has elapsed when the maximum number of Entitlement Servers 
        ///        has been discovered.
        ///</para>
        /// <para>
        ///     maxServerCount -  This value specifies the maximum number of 
        ///        Entitlement Servers to discover.  You can specify -1 to indicate no limit.
        ///     </para>
        /// <para>
        ///     host -  This value specifies what host to search for. If you specify null, then all 
        ///     visibile servers will be discovered
        ///     </para>
        /// <para>
        ///     Throws:
        /// </para>
        /// <para>
        ///     IEntitlementServerException - If an unexpected error occurs.
        /// </para>
        /// </summary>
        [Obsolete( "This method will be removed in future versions.  Use method 'GetEntitlementServerConnectionEnumeratorByOfferingCodes'" )]
        IEntitlementServerConnectionEnumerator 
                GetEntitlementServerConnectionEnumerator( string corePropertySetId,
                        int timeoutInSeconds, int maxServerCount, string host );


        /// <summary>
        /// Finds servers holding at least one of the given offering codes. It uses the same
        /// timeout, count and host rules as the obsolete method, and the list must not be empty.
        /// </summary>
        IEntitlementServerConnectionEnumerator
                GetEntitlementServerConnectionEnumeratorByOfferingCodes(
                        IStringList offerings,
                        int timeoutInSeconds, int maxServerCount, string host );

        
        /// <summary>
        /// <para>
        /// Creates an instance of an EntitlementServerConnectionSpecifier object.
        /// </para>
        /// </summary>
        IEntitlementServerConnectionSpecifier 
                CreateEntitlementServerConnectionSpecifier();
    }
    

    /// <summary>
    /// <para>
    /// Represents information that specifies an Entitlement Server.  An example is an
    /// IP Address, computer name, and license number.
    /// </para>
    ///
    /// <para>
    /// Use method IEntitlementServerConnectionHelper.CreateEntitlementServerConnectionSpecifier
    /// to create an instance of this class.
    /// </para>
    /// </summary>
    public interface IEntitlementServerConnectionSpecifier
    {
        /// <summary>
        /// Gets/sets the computer name of the Entitlement Server
        /// </summary>
        string ComputerName { get; set; }
    
        
        /// <summary>
        /// Gets/sets the IP Address of the Entitlement Server
        /// </summary>
        string IPAddress { get; set; }
        
        
        /// <summary>
        /// Gets/Sets the license number of the entitlment that the desired Entitlement Server has.
        /// </summary>
        string LicenseNumber { get; set; }
        
        
        /// <summary>
        /// Gets/Sets the offering code of the entitlment that the desired Entitlement Server has.
        /// </summary>
        string OfferingCode { get; set; }
    }
}
