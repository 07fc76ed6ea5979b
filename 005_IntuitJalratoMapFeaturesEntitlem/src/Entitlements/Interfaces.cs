using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Common;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.EntitlementServerAdmin;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.EntitlementServerAccess;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Support;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Properties;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Synchronization;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements.Custom;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Gateway;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements
{
    /// <summary>
    /// <para>
    /// This class represents a manager piece that stands between an application and
    /// an Entitlement Server where entitlements are checked and entitlement properities are 
    /// retrieved.
    /// </para>
    /// 
    /// <para>
    /// Server components are used when accessing properties.
    /// </para>
    /// </summary>
    [Guid("44E05FAB-78AB-3DD6-8803-32842F0C0258")]
    public interface IEntitlementManager
    {
        /// <summary>
        /// <para>
        /// Gets/Sets the location of the Entitlement Manifest file.
        /// </para>
        /// </summary>
        string EntitlementManifestFileName { get; set; }
    
    
        /// <summary>
        /// <para>
        /// Determines whether a license number is valid.
        /// </para>
        /// 
        /// <para>
        /// Parameters:
        /// </para>
        /// 
        /// <para>
        /// licenseNumber - License number to check
        /// </para>
        /// 
        /// <para>
        /// Returns true if the entitlement manifest contains the license number, otherwise it returns false.
        /// </para>
        /// 
        /// <para>
        /// Throws:
        /// </para>
        /// 
        /// <para>
        /// IEntitlementServerException - if an unexpected error occurs.
        /// </para>
        /// </summary>
        bool CheckLicenseNumber( string licenseNumber );
    
    
        /// <summary>
        /// <para>
        /// Determines whether an offering code is valid.
        /// </para>
        /// 
        /// <para>
        /// Parameters:
        /// </para>
        /// 
        /// <para>
        /// offeringCode - Offering code to check
        /// </para>
        /// 
        /// <para>
        /// Returns true if the entitlement manifest contains the offering code, otherwise it returns false.
        /// </para>
        /// 
        /// <para>
        /// Throws:
        /// </para>
        /// 
        /// <para>
        /// IEntitlementServerException - if an unexpected error occurs.
        /// </para>
        /// </summary>
        bool CheckOfferingCode( string offeringCode );


        /// <summary>
        /// <para>
        /// Gets the offering properties and property values for
        /// the specified license number and offering code.
        /// </para>
        /// 
        /// <para>
        /// Parameters:
        /// </para>
        /// 
        /// <para>
        /// licenseNumber - The license number
        /// </para>
        /// 
        /// <para>
        /// offeringCode - The offering code
        /// </para>
        /// 
        /// <para>
        /// Returns IOfferingProperties object that indicates the offering
        /// properties (named property sets) and the property values for
        /// the given license number and offering code.
        /// </para>
        /// 
        /// <para>
        /// Throws:
        /// </para>
        /// 
        /// <para>
        /// IEntitlementServerException - if an unexpected error occurs.
        /// </para>
        /// </summary>
        IOfferingProperties GetOfferingProperties( string licenseNumber, string offeringCode );
    
    
        /// <summary>
        /// <para>
        /// Gets the offering properties and property values for
        /// the specified user id, pin, and offering code.
        /// </para>
        /// 
        /// <para>
        /// Parameters:
        /// </para>
        /// 
        /// <para>
        /// userId - The user id
        /// </para>
        /// 
        /// <para>
        /// pin - The 4-digit pin
        /// </para>
        /// 
        /// <para>
        /// offeringCode - The offering code
        /// </para>
        /// 
        /// <para>
        /// Returns an IOfferingProperties object that indicates the offering
        /// properties (named property sets) and the property values for
        /// the given user id, pin, and offering code.
        /// </para>
        /// 
        /// <para>
        /// Throws:
        /// </para>
        /// 
        /// <para>
        /// IEntitlementServerException - if an unexpected error occurs.
        /// </para>
        /// </summary>
        IOfferingProperties GetOfferingPropertiesByUserId( string userId, string pin, string offeringCode );
        
        
        /// <summary>
        /// <para>
        /// Gets the core property set ID associated with the specified offering code.
        /// </para>
        /// 
        /// <para>
        /// Parameters:
        /// </para>
        /// 
        /// <para>
        /// offeringCode - The offering code
        /// </para>
        /// 
        /// <para>
        /// Returns core property set ID for the given offering code.
        /// </para>
        /// 
        /// <para>
        /// Throws:
        /// </para>
        /// 
        /// <para>
        /// IEntitlementServerException - if an unexpected error occurs.
        /// </para>
        /// </summary>
        string GetCoreOfferingPropertySetId( string offeringCode );
        
        
        /// <summary>
        /// <para>
        /// Gets an offering entitlement for the specified license number and offering code.
        /// 
        /// You use an IEntitlement object (which you can get from calling this method) 
        /// to check offering protection and to create and use offering data protection keys.
        /// </para>
        /// 
        /// <para>
        /// Parameters:
        /// </para>
        /// 
        /// <para>
        /// licenseNumber - The license number
        /// </para>
        /// 
        /// <para>
        /// offeringCode - The offering code
        /// </para>
        /// 
        /// <para>
        /// Returns an IEntitlement object that contains information with which you 
        /// can check offering protection and also get offering data protection keys.
        /// </para>
        /// 
        /// <para>
        /// Throws:
        /// </para>
        /// 
        /// <para>
        /// IValidationException - if all real-time validation attempts fail.
        /// 
        /// IEntitlementServerException - if an unexpected error occurs.
        /// </para>
        /// </summary>
        IEntitlement GetOfferingEntitlement( string licenseNumber, string offeringCode );
        
        
        /// <summary>
        /// <para>
        /// Gets a key restricted entitlement for the specified license number and offering code.
        /// 
        /// You use an IEntitlement object (which you can get from calling this method) 
        /// to check resource protection and to create and use resource data protection keys.
        /// </para>
        /// 
        /// <para>
        /// Parameters:
        /// </para>
        /// 
        /// <para>
        /// licenseNumber - The license number
        /// </para>
        /// 
        /// <para>
        /// offeringCode - The offering code
        /// </para>
        /// 
        /// <para>
        /// Returns an IEntitlement object that contains information with which you 
        /// can check resource protection and also get resource data protection keys.
        /// </para>
        /// 
        /// <para>
        /// Throws:
        /// </para>
        /// 
        /// <para>
        /// IValidationException - if all real-time validation attempts fail.
        /// 
        /// IEntitlementServerException - if an unexpected error occurs.
        /// </para>
        /// </summary>
        IEntitlement GetKeyRestrictedEntitlement( string licenseNumber, string offeringCode );
        
        
        /// <summary>
        /// <para>
        /// Gets the synchronization manager for the specified license number and offering code.
        /// </para>
        /// 
        /// <para>
        /// Parameters:
        /// </para>
        /// 
        /// <para>
        /// licenseNumber - The license number
        /// 
        /// offeringCode - The offering code
        /// </para>
        /// 
        /// <para>
        /// Returns an ISynchronizationManager that you use to determine
        /// if the application's last synchronization attempt was successful.  If not, you can
        /// attempt another synchronization to prevent protected keys and data from becoming
        /// inaccessible.
        /// </para>
        /// 
        /// <para>
        /// Throws:
        /// </para>
        /// 
        /// <para>
        /// IValidationException - if all real-time validation attempts fail.
        /// 
        /// IEntitlementServerException - if an unexpected error occurs.
        /// </para>
        /// </summary>
        ISynchronizationManager GetSynchronizationManager( string licenseNumber, 
                string offeringCode );
    
    
        /// <summary>
        /// <para>
        /// Gets the synchronization manager for the specified user id, pin and offering code.
        /// </para>
        /// 
        /// <para>
        /// Parameters:
        /// </para>
        /// 
        /// <para>
        /// userId - The user id
        /// 
        /// pin - The 4-digit pin
        /// 
        /// offeringCode - The offering code
        /// </para>
        /// 
        /// <para>
        /// Returns an ISynchronizationManager that you use to determine
        /// if the application's last synchronization attempt was successful.  If not, you can
        /// attempt another synchronization to prevent protected keys and data from becoming
        /// inaccessible.
        /// </para>
        /// 
        /// <para>
        /// Throws:
        /// </para>
        /// 
        /// <para>
        /// IValidationException - if all real-time validation attempts fail.
        /// 
        /// IEntitlementServerException - if an unexpected error occurs.
        /// </para>
        /// </summary>
        ISynchronizationManager GetSynchronizationManagerByUserId( 
                string userId, string pin, string offeringCode );
    
    
        /// <summary>
        ///     This method gets a license manager for working with licenses.
        ///     
        ///     Parameters:
        /// 
        ///     Returns an ILicenseManager object
        /// 
        ///     Throws:
        /// 
        ///     IEntitlementServerException - if an unexpected error occurs.
        /// </summary>
        ILicenseManager GetLicenseManager();
    
    
        /// <summary>
        ///     This method gets an entitlement transfer manager for
        ///     working with entitlement transfers.
        ///     
        ///     Parameters:
        /// 
        ///     Returns an IEntitlementTransferManager object
        /// 
        ///     Throws:
        /// 
        ///     IEntitlementServerException - if an unexpected error occurs.
        /// </summary>
        IEntitlementTransferManager GetEntitlementTransferManager();
    
    
        /// <summary>
        ///     This method gets an admin manager for working with Entitlement Servers.
        ///     
        ///     Parameters:
        /// 
        ///     Returns an IAdminManager object
        /// 
        ///     Throws:
        /// 
        ///     IEntitlementServerException - if an unexpected error occurs.
        /// </summary>
        IAdminManager GetAdminManager();
    
    
        /// <summary>
        ///     This method gets a problem reporter object for debugging purposes.
        ///     
        ///     Parameters:
        /// 
        ///     Returns an IProblemReporterObject
        /// 
        ///     Throws:
        /// 
        ///     IEntitlementServerException - if an unexpected error occurs.
        /// </summary>
        IProblemReporter GetProblemReporter();
    
    
        /// <summary>
        ///     This method gets an entitlement server connection helper
        ///     for creating an enumeration of Entitlement Servers to connect to.
        ///     
        ///     Parameters:
        /// 
        ///     Returns an IEntitlementServerConnectionHelper object
        /// 
        ///     Throws:
        /// 
        ///     IEntitlementServerException - if an unexpected error occurs.
        /// </summary>
        IEntitlementServerConnectionHelper GetEntitlementServerConnectionHelper();
    
    
        /// <summary>
        /// <para>
        /// Creates a list of strings. You can use this method to create argument 
        /// parameters where an IStringList object must be passed.
        /// </para>
        /// 
        /// <para>
        /// Returns a string list object.
        /// </para>
        /// 
        /// <para>
        /// Throws:
        /// </para>
        /// 
        /// <para>
        /// IEntitlementServerException - if an unexpected error occurs.
        /// </para>
        /// </summary>
        IStringList CreateStringList();
        
        
        /// <summary>
        /// <para>
        /// Creates a list of key/value pairs of strings. You can use this method to create 
        /// argument parameters where an IKeyValueList object must be passed.
        /// </para>
        /// 
        /// <para>
        /// Returns a key/value list object.
        /// </para>
        /// 
        /// <para>
        /// Throws:
        /// </para>
        /// 
        /// <para>
        /// IEntitlementServerException - if an unexpected error occurs.
        /// </para>
        /// </summary>
        IKeyValueList CreateKeyValueList();


        /// <summary>
        /// Gets a user entitlement for the given user id, PIN and offering code.
        /// </summary>
        IUserEntitlement1 GetUserEntitlement( string userId, string pin, string offeringCode );


        /// <summary>
        /// Gets the gateway manager.
        /// </summary>
        IGatewayManager GetGatewayManager();
    }
    
    
    /// <summary>
    /// <para>
    /// This class provides means for transferring entitlements to/from the local device.
    /// </para>
    /// 
    /// <para>
    /// Use method IEntitlementManager.GetEntitlementTransferManager to obtain an instance 
    /// of this class.
    /// </para>
    /// </summary>
    public interface IEntitlementTransferManager
    {
        /// <summary>
        /// <para>
        /// Copies all entitlements for the user specified
        /// to a portable path.
        /// </para>
        ///
        /// <para>
        /// Parameters:
        /// </para>
        /// 
        /// <para>
        /// userID - The user Id.
        /// </para>
        /// 
        /// <para>
        /// targetPath - The target path to copy to.
        /// </para>
        ///
        /// <para>
        /// Returns the number of entitlements successfully copied.
        /// </para>
        /// 
        /// <para>
        /// Throws:
        /// </para>
        /// 
        /// <para>
        /// IEntitlementServerException - if an unexpected error occurs.
        /// </para>
        /// </summary>
        int CopyEntitlements( string userID, string targetPath );


        /// <summary>
        /// <para>
        /// Gathers entitlements from a portable path into the 
        /// local device.
        /// </para>
        /// 
        /// <para>
        /// Parameters:
        /// </para>
        /// 
        /// <para>
        /// userID - The user Id.
        /// </para>
        /// 
        /// <para>
        /// sourcePath - The source path to retrieve entitlements from.
        /// </para>
        /// 
        /// <para>
        /// Returns the number of entitlements successfully gathered.
        /// </para>
        /// 
        /// <para>
        /// Throws:
        /// </para>
        /// 
        /// <para>
        /// IEntitlementServerException - if an unexpected error occurs.
        /// </para>
        /// </summary>
        int RetrieveEntitlements( string userID, string sourcePath );
    }
}
