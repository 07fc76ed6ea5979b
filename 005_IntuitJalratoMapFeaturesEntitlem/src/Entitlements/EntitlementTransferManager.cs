using System;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Synchronization;
using System.IO;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.Entitlements
{
    /// <summary>
    /// Entitlement Transfer Manager class.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), EditorBrowsable(EditorBrowsableState.Never),
        ComVisible(false)]
    public class EntitlementTransferManager : IEntitlementTransferManager
    {
        /// <summary>
        /// One logger is shared by all instances.
        /// </summary>
        private static readonly ILog mLog =
            LogManager.GetLogger( MethodBase.GetCurrentMethod().DeclaringType );

        /// <summary>
        /// Supplied by EntitlementManager; may be null if the manifest name was never set there.
        /// </summary>
        private FileInfo mManifestFileInfo;

        // This class is restricted to internal constructors
        internal EntitlementTransferManager( FileInfo manifestFileInfo )
        {
            mManifestFileInfo = manifestFileInfo;
        }

        #region IEntitlementTransferManager Members

        /// <summary>
        /// Copy valid entitlements in user profile store file to the target file
        /// </summary>
        /// <param name="userID">The user profile identifier needed for entitlements</param>
        /// <param name="targetPath">
        /// The full path where the entitlements are to be transferred to
        /// </param>
        /// <returns>total number of entitlements transferred</returns>
        public int CopyEntitlements( string userID, string targetPath )
        {
            // Stays 0 when the local data store file does not exist. That case is only logged, not
            // thrown.
            int result = 0;
            
            try
            {
                mLog.Method( "ECAPI", MethodBase.GetCurrentMethod(), userID, targetPath );
                ErrorUtilities.ValidateStringArguments( "userID", userID, 
                    "targetPath", targetPath );

                // get entitlement data store
                FileInfo entitlementDataStoreFileInfo =
                    EntitlementDataStore.EntitlementDataStoreFileInfo;

                // Checks the store's fixed location, independent of the manifest given to this
                // instance.
                if( entitlementDataStoreFileInfo.Exists )
                {
                    EntitlementDataStore entitlementDataStore =
                        EntitlementDataStore.GetEntitlementDataStore( mManifestFileInfo );

                    // create target path if not exist
                    CreatePath( targetPath );

                    // copy local data store file to target path
                    entitlementDataStore.CopyLocalDataStoreFile( targetPath );

                    // get valid entitlements for transfer
                    string licenseID;
                    string serverID;
                    // A null source path makes GetEntitlements read the local store rather than a
                    // saved file. licenseID and serverID are not used on this path.
                    List<EntitlementRecord> entitlements = entitlementDataStore.GetEntitlements(
                        userID, null, out licenseID, out serverID );

                    // select entitlements for transfer
                    entitlements = GetTransferEntitlements( entitlements );
                    result = entitlements.Count;
                }
                else
                {
                    if( mLog.WarningIsEnabled )
                    {
                        mLog.Warning( "Local EntitlementDataStore file not exist. (" + 
                            entitlementDataStoreFileInfo.FullName + ")" );
                    }
                }
            }
            catch( Exception ex )
            {
                mLog.Error( ex );
                throw;
            }

            return result;
        }

        /// <summary>
        /// Retrieve entitlements in the saved file to the user profile storage
        /// </summary>
        /// <param name="userID">the user profile identifier needed for entitlements</param>
        /// <param name="sourcePath">
        /// the full path the file to be transferred from
        /// </param>
        /// <returns>total number of entitlements transferred</returns>
        public int RetrieveEntitlements( string userID, string sourcePath )
        {
            int result = 0;

            try
            {
                mLog.Method( "ECAPI", MethodBase.GetCurrentMethod(), userID, sourcePath );
                ErrorUtilities.ValidateStringArguments( "userID", userID, 
                    "sourcePath", sourcePath );

                // A missing source file returns 0 rather than throwing.
                if( File.Exists( sourcePath ) )
                {
                    EntitlementDataStore entitlementDataStore =
                        EntitlementDataStore.GetEntitlementDataStore( mManifestFileInfo );

                    // retreive entitlements from saved file
                    string licenseID;
                    string serverID;
                    List<EntitlementRecord> entitlements =
                        entitlementDataStore.GetEntitlements( userID, sourcePath,
                        out licenseID, out serverID );

                    // select entitlements for transfer and store in profile
                    entitlements = GetTransferEntitlements( entitlements );
                    result = entitlements.Count;
                    // Nothing is saved when no entitlement qualifies, so the profile store is left
                    // untouched.
                    if( result > 0 )
                    {
                        entitlementDataStore.SaveEntitlements( entitlements, licenseID, serverID );
                    }
                }
                else
                {
                    if( mLog.WarningIsEnabled )
                    {
                        mLog.Warning( "Source file not exist. (" + sourcePath + ")" );
                    }
                }
            }
            catch( Exception ex )
            {
                mLog.Error( ex );
                throw;
            }

            return result;
        }

        #endregion

        #region internal Methods

        /// <summary>
        /// get valid entitlements for transferring from total entitlements
        /// </summary>
        /// <param name="entitlements">all entitlements</param>
        /// <returns>valid entitlements for transferring</returns>
        private List<EntitlementRecord> GetTransferEntitlements( 
            List<EntitlementRecord> entitlements )
        {
            // The rules: the offering code must pass CheckOfferingCode, and the license model must
            // be exactly "unlimited" (case-sensitive) or the product name must be "ProSeries"
            // (case-insensitive).
            List<EntitlementRecord> result = new List<EntitlementRecord>();

            // A fresh manager has no manifest set, so CheckOfferingCode passes a null manifest to
            // the data store lookup. Its caches also start empty on every call.
            EntitlementManager entitlementManager = new EntitlementManager();
            foreach( EntitlementRecord entitlement in entitlements )
            {
                if( entitlementManager.CheckOfferingCode( entitlement.OfferingCode ) )
                {
                    if( entitlement.LicenseModel == "unlimited"
                        || (entitlement.ProductName != null &&
                        entitlement.ProductName.Equals( "ProSeries",
                        StringComparison.OrdinalIgnoreCase )) )
                    {
                        result.Add( entitlement );
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// create the target path if not exist
        /// </summary>
        /// <param name="filePath">file path</param>
        private void CreatePath( string filePath )
        {
            // Returns null for a root path, and throws for an invalid path.
            string directory = Path.GetDirectoryName( filePath );
            if( !Directory.Exists( directory ) )
            {
                Directory.CreateDirectory( directory );
            }
        }

        #endregion // internal Methods
    }
}
