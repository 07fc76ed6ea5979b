/*
 * Base for every file described by a delivery package. It normalizes the file name, finds the
 * package's file reference for that name, derives the download URL, size and signature from it,
 * and carries the download flag that callers set. Subclasses add type-specific data on top of this
 * lookup.
 */
using System;
using System.Reflection;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.WinClient.Api.Install.Internal.Logging;

namespace Intuit.Jalrato.Esd.WinClient.Api.Install
{
    public abstract class DeliveryPackageFileInfo
    {
        private static readonly InstallLogger sLogger = InstallLogger.GetInstance( MethodBase.GetCurrentMethod().DeclaringType );

        #region Constructor

        internal DeliveryPackageFileInfo( string fileName, DeliveryPackageData deliveryPackageData )
        {
            // Stored with backslashes, e.g. "bin/app.dll" becomes "bin\app.dll"; the match below
            // takes a reference under either form of the name.
            FileName = fileName.Replace( "/", @"\" );
            // Every reference is checked without stopping, so when several match, the last one
            // wins. When none match, FileSize stays 0, Url stays null, and reading Signature or
            // IsCompressed throws.
            foreach( var fileReferenceData in deliveryPackageData.FileContent.FileReferences )
            {
                if( string.Compare( FileName, fileReferenceData.LocalPath, StringComparison.OrdinalIgnoreCase ) == 0
                    || string.Compare( fileName, fileReferenceData.LocalPath, StringComparison.OrdinalIgnoreCase ) == 0 )
                {
                    mFileReferenceData = fileReferenceData;
                    FileSize = fileReferenceData.FileSize;
                    var uriString = deliveryPackageData.FileContent.ContentNetworkBaseUri;
                    // Exactly one slash is added between base and path, so a base ending in
                    // "files" and the path "pkg/app.dll" join as "files/pkg/app.dll". A path that
                    // itself starts with a slash is not trimmed.
                    if( !uriString.EndsWith( @"/", StringComparison.OrdinalIgnoreCase ) )
                    {
                        uriString = uriString + @"/";
                    }

                    uriString = uriString + fileReferenceData.ContentNetworkPath;
                    Url = new Uri( uriString );
                }
            }

            // Set through the field rather than the property, so construction does not log. Every
            // new file starts out as required.
            mRequiredForDownload = true;
        }

        #endregion

        #region Public Properties

        public string FileName
        {
            get;
            private set;
        }

        public bool RequiredForDownload
        {
            get
            {
                return mRequiredForDownload;
            }

            // Every assignment is logged with the file name, including one that sets the same
            // value again.
            set
            {
                sLogger.Method( MethodBase.GetCurrentMethod(), value );

                mRequiredForDownload = value;

                if( mRequiredForDownload )
                {
                    sLogger.Info( "'" + FileName + "' marked as required for download." );
                }
                else
                {
                    sLogger.Info( "'" + FileName + "' marked as NOT required for download." );
                }
            }
        }

        #endregion

        #region Package Level Properties
        
        internal long FileSize
        {
            get;
            private set;
        }

        internal Uri Url
        {
            get;
            private set;
        }

        internal SignatureData Signature
        {
            get
            {
                return mFileReferenceData.Signature;
            }
        }

        internal bool IsCompressed
        {
            get
            {
                // True only for a .gz download of a file whose own name does not end in .gz. A URL
                // ending "app.dll.gz" for "app.dll" counts as compressed, while "data.gz" served
                // as "data.gz" does not.
                if( Url.ToString()
                       .EndsWith( ".gz", StringComparison.OrdinalIgnoreCase )
                    && !FileName.EndsWith( ".gz", StringComparison.OrdinalIgnoreCase ) )
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        #endregion

        #region Member Variables

        private FileReferenceData mFileReferenceData;
        private bool mRequiredForDownload;

        #endregion
    }
}
