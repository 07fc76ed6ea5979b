/*
 * Exposes the files of a custom update package as typed file descriptors: plain files, patch files
 * and installer files. The descriptors are built once from the package data and cached. Callers
 * look files up by name with the typed getters. They can also ask which of the package's patches
 * apply to a given installer file, which marks those patches as required for download. The flag
 * lives on the cached descriptor objects, so marks made here are seen by anyone reading the same
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.Core.Specific.Installation;
using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal.Logging;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{
    public class CustomUpdatePackage : UpdatePackage
    {
        private static readonly InstallLogger sLogger = InstallLogger.GetInstance( MethodBase.GetCurrentMethod().DeclaringType );

        #region Constructor

        internal CustomUpdatePackage( Internal.DeliveryPackageDataReference deliveryPackageDataReference )
            : base( deliveryPackageDataReference )
        {
        }

        #endregion

        #region Public Properties

        public override ReadOnlyCollection<DeliveryPackageFileInfo> DeliveryPackageFileInfos
        {
            get
            {
                try
                {
                    sLogger.Method( MethodBase.GetCurrentMethod() );

                    // The list is built on first read and cached, so later reads return the same
                    // objects and flags set on them persist. Files are added in the order plain
                    // files, then patches, then installers, and a null group is skipped rather
                    // than causing a failure.
                    if( mDeliveryPackageFileInfos == null )
                    {
                        var resultSet = new List<DeliveryPackageFileInfo>();

                        if( DeliveryPackageData.CustomFileSet.BasicFiles != null )
                        {
                            foreach( var basicFileData in DeliveryPackageData.CustomFileSet.BasicFiles )
                            {
                                var basicFileInfo = new BasicFileInfo( basicFileData, DeliveryPackageData );
                                resultSet.Add( basicFileInfo );
                            }
                        }

                        if( DeliveryPackageData.CustomFileSet.MicrosoftPatches != null )
                        {
                            foreach( var microsoftPatchData in DeliveryPackageData.CustomFileSet.MicrosoftPatches )
                            {
                                var microsoftPatchFileInfo = new MicrosoftPatchFileInfo( microsoftPatchData, DeliveryPackageData );
                                resultSet.Add( microsoftPatchFileInfo );
                            }
                        }

                        if( DeliveryPackageData.CustomFileSet.MicrosoftInstallers != null )
                        {
                            foreach( var microsoftInstallerData in DeliveryPackageData.CustomFileSet.MicrosoftInstallers )
                            {
                                var microsoftInstallerFileInfo = new MicrosoftInstallerFileInfo( microsoftInstallerData, DeliveryPackageData );
                                resultSet.Add( microsoftInstallerFileInfo );
                            }
                        }

                        // If building throws part way, nothing is cached and the next read starts
                        // over.
                        mDeliveryPackageFileInfos = resultSet.AsReadOnly();
                    }

                    return mDeliveryPackageFileInfos;
                }
                catch( Exception ex )
                {
                    throw sLogger.LogError( ex );
                }
            }
        }

        #endregion

        #region Public Methods

        public BasicFileInfo GetBasicFileInfo( string fileName )
        {
            try
            {
                sLogger.Method( MethodBase.GetCurrentMethod(), fileName );
                var deliveryPackageFileInfo = GetDeliveryPackageFileInfo( fileName );
                // A non-null result of a different file type makes the cast throw
                // InvalidCastException, which is logged and rethrown.
                return deliveryPackageFileInfo == null ? null : ( BasicFileInfo )deliveryPackageFileInfo;
            }
            catch( Exception ex )
            {
                throw sLogger.LogError( ex );
            }
        }

        public MicrosoftPatchFileInfo GetMicrosoftPatchFileInfo( string fileName )
        {
            try
            {
                sLogger.Method( MethodBase.GetCurrentMethod(), fileName );
                var deliveryPackageFileInfo = GetDeliveryPackageFileInfo( fileName );
                return deliveryPackageFileInfo == null ? null : ( MicrosoftPatchFileInfo )deliveryPackageFileInfo;
            }
            catch( Exception ex )
            {
                throw sLogger.LogError( ex );
            }
        }

        public MicrosoftInstallerFileInfo GetMicrosoftInstallerFileInfo( string fileName )
        {
            try
            {
                sLogger.Method( MethodBase.GetCurrentMethod(), fileName );
                var deliveryPackageFileInfo = GetDeliveryPackageFileInfo( fileName );
                return deliveryPackageFileInfo == null ? null : ( MicrosoftInstallerFileInfo )deliveryPackageFileInfo;
            }
            catch( Exception ex )
            {
                throw sLogger.LogError( ex );
            }
        }

        /// <summary>
        /// Applies the single-installer overload to each name in turn. The returned lists are
        /// discarded, so only the flags marked on the patches remain. A failure on one installer
        /// stops the loop, and marks made for earlier installers stay in place.
        /// </summary>
        public void RequireApplicableMicrosoftPatchesForDownload( IEnumerable< string > microsoftInstallerFileNames )
        {
            try
            {
                foreach( string microsoftInstallerFileName in microsoftInstallerFileNames )
                {
                    RequireApplicableMicrosoftPatchesForDownload( microsoftInstallerFileName );
                }
            }
            catch( Exception ex )
            {
                throw sLogger.LogError( ex );
            }
        }

        public ReadOnlyCollection< MicrosoftPatchFileInfo > RequireApplicableMicrosoftPatchesForDownload( string microsoftInstallerFileName )
        {
            try
            {
                sLogger.Method( MethodBase.GetCurrentMethod(), microsoftInstallerFileName );
                // Gathers the patch XML, name and size of every patch file in the package for the
                // applicability check.
                var microsoftPatchMetaInfos = new List< MsiPatchMetaInfo >();
                foreach( var deliveryPackageFileInfo in DeliveryPackageFileInfos )
                {
                    if( deliveryPackageFileInfo is MicrosoftPatchFileInfo microsoftPatchFileInfo )
                    {
                        var microsoftPatchMetaInfo = new MsiPatchMetaInfo( microsoftPatchFileInfo.PatchXml, microsoftPatchFileInfo.FileName,
                            microsoftPatchFileInfo.FileSize );
                        microsoftPatchMetaInfos.Add( microsoftPatchMetaInfo );
                    }
                }

                var microsoftPatchFileInfos = new List< MicrosoftPatchFileInfo >();
                // When the package has no patches, the helper is not called and an empty list is
                // returned.
                if( microsoftPatchMetaInfos.Count > 0 )
                {
                    var patchMetaInfos = MsiHelper.DetermineApplicablePatches( microsoftInstallerFileName, microsoftPatchMetaInfos );
                    foreach( var patchMetaInfo in patchMetaInfos )
                    {
                        // The returned file name is looked up again to reach the cached
                        // descriptor, so the flag is set on the object the package exposes.
                        var microsoftPatchFileInfo = ( MicrosoftPatchFileInfo )GetDeliveryPackageFileInfo( patchMetaInfo.FileName );
                        // This only sets flags to true. Patches found not to apply keep whatever
                        // flag they already had, which is true from construction unless something
                        // changed it.
                        microsoftPatchFileInfo.RequiredForDownload = true;
                        microsoftPatchFileInfos.Add( microsoftPatchFileInfo );
                    }
                }

                return microsoftPatchFileInfos.AsReadOnly();
            }
            catch( Exception ex )
            {
                throw sLogger.LogError( ex );
            }
        }

        #endregion

        #region Member Variables

        /// <summary>
        /// Null until DeliveryPackageFileInfos is first read.
        /// </summary>
        private ReadOnlyCollection< DeliveryPackageFileInfo > mDeliveryPackageFileInfos;

        #endregion
    }
}
