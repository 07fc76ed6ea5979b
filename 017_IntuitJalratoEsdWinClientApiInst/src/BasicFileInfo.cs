/*
 * Describes one plain file of a custom update package: an optional file version and a SHA-256 or
 * SHA-1 hash taken from the package data. Callers use it to decide whether a file on disk differs
 * or is older. The hash check hashes the local file with the same algorithm and compares the
 * results, and the version check compares version resources. RequireIfNewerThanFile turns the
 * version answer into the download flag inherited from DeliveryPackageFileInfo.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.Core.Portable.FileManagement;
using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal.Logging;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{
    public class BasicFileInfo : DeliveryPackageFileInfo
    {
        private static readonly InstallLogger sLogger = InstallLogger.GetInstance( MethodBase.GetCurrentMethod().DeclaringType );

        #region Constructor

        internal BasicFileInfo( BasicFileData basicFileData, DeliveryPackageData deliveryPackageData )
            : base( basicFileData.FileName, deliveryPackageData )
        {
            if( !string.IsNullOrEmpty( basicFileData.FileVersion ) )
            {
                FileVersion = new Version( basicFileData.FileVersion );
            }

            ExtractHash( basicFileData.Hash );
        }
        
        private void ExtractHash( HashData hashData )
        {
            // Only these exact upper-case names are accepted, and exactly one of the two hash
            // properties is set. Any other algorithm stops construction with
            // NotSupportedException.
            switch( hashData.Algorithm )
            {
                case "SHA256":
                    Sha256Hash = hashData.Value;
                    break;
                case "SHA1":
                    Sha1Hash = hashData.Value;
                    break;
                default:
                    throw new NotSupportedException( @"Unsupported hash algorithm: '" + hashData.Algorithm );
            }
        }

        #endregion

        #region Public Properties

        public Version FileVersion
        {
            get;
            private set;
        }

        private string Sha256Hash
        {
            get;
            set;
        }

        private string Sha1Hash
        {
            get;
            set;
        }

        /// <summary>
        /// Prefers SHA-256 when both are set, matching the algorithm chosen in IsDifferentThanFile.
        /// </summary>
        private string Hash
        {
            get
            {
                if( Sha256Hash != null )
                {
                    return Sha256Hash;
                }
                
                if( Sha1Hash != null )
                {
                    return Sha1Hash;
                }

                throw new NotSupportedException();
            }
        }
        #endregion

        #region Public Methods

        public bool IsDifferentThanFile( string fileName )
        {
            try
            {
                sLogger.Method( MethodBase.GetCurrentMethod(), fileName );

                // The algorithm follows whichever hash the package supplied, so the local file is
                // hashed the same way as the stored value.
                HashAlgorithmEnum hashAlgorithmEnum = null;
                if( Sha256Hash != null )
                {
                    hashAlgorithmEnum = HashAlgorithmEnum.SHA256;
                }
                else if( Sha1Hash != null )
                {
                    hashAlgorithmEnum = HashAlgorithmEnum.SHA1;
                }

                var fileHasher = FileHasherFactory.CreateFileHasher( hashAlgorithmEnum );
                var fileBeingCheckedHash = fileHasher.HashFile( fileName );

                // This is an exact, case-sensitive comparison of the two hash strings.
                if( Hash != fileBeingCheckedHash )
                {
                    sLogger.Info( @"File is different." );
                    return true;
                }

                sLogger.Info( @"File is same." );
                return false;
            }
            catch( Exception ex )
            {
                throw sLogger.LogError( ex );
            }
        }

        public bool IsNewerThanFile( string fileName )
        {
            try
            {
                sLogger.Method( MethodBase.GetCurrentMethod(), fileName );
                var fileBeingCheckedVersionInfo = ExtractFileVersion( fileName );

                //check if neither file has a version
                if( FileVersion == null && fileBeingCheckedVersionInfo == null )
                {
                    throw new InvalidOperationException( @"Neither file has a version" );
                }

                // The cases are: only the package file has a version gives true, only the local
                // file has one gives false, both have one means they are compared, and neither has
                // one throws.
                if( FileVersion != null && fileBeingCheckedVersionInfo == null )
                {
                    return true;
                }

                if( FileVersion == null && fileBeingCheckedVersionInfo != null )
                {
                    return false;
                }


                //if both of the files have versions, compare
                if( FileVersion > fileBeingCheckedVersionInfo )
                {
                    return true;
                }

                return false;
            }
            catch( Exception ex )
            {
                throw sLogger.LogError( ex );
            }
        }

        public bool RequireIfNewerThanFile( string fileName )
        {
            try
            {
                sLogger.Method( MethodBase.GetCurrentMethod(), fileName );
                // The RequiredForDownload setter logs the change. If IsNewerThanFile throws, the
                // flag keeps its old value.
                if( IsNewerThanFile( fileName ) )
                {
                    RequiredForDownload = true;
                }
                else
                {
                    RequiredForDownload = false;
                }

                return RequiredForDownload;
            }
            catch( Exception ex )
            {
                throw sLogger.LogError( ex );
            }
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Builds the version from the numeric file-version parts, not from the version string. A
        /// file with no version resource yields null, and a missing file makes GetVersionInfo throw
        /// FileNotFoundException.
        /// </summary>
        private Version ExtractFileVersion( string fileName )
        {
            var versionText = FileVersionInfo.GetVersionInfo( fileName );
            if( versionText.FileVersion == null )
            {
                return null;
            }

            return new Version( versionText.FileMajorPart, versionText.FileMinorPart, versionText.FileBuildPart, versionText.FilePrivatePart );
        }

        #endregion
    }
}
