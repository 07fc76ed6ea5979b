using System;
using Intuit.Jalrato.Esd.Client.Common;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;

namespace Intuit.Jalrato.Esd.Client.DataAccess.Portable
{

    /// <summary>
    /// Object reflecting a file path and download status as seen on the source site.
    /// </summary>
    [Serializable]
    public class FileResource
    {

        #region Properties

        /// <summary>
        /// Local file path (optional).
        /// </summary>
        public String DestinationFilePath { get; set; }
        /// <summary>
        /// Source site file path, i.e. server-side download info.
        /// </summary>
        public String RemoteFilePath { get; set; }
        /// <summary>
        /// File reference of the resource.
        /// </summary>
        public FileReferenceData FileReference { get; set; }

        #endregion
        
        #region Constructors 
        
        /// <summary>
        /// Create a new FileResource instance
        /// </summary>
        /// <param name="destinationFilePath">local file path</param>
        /// <param name="remoteFilePath">URI of source on server site</param>
        /// <param name="fileReferenceData">file reference of the download resource</param>
        public FileResource(string destinationFilePath, string remoteFilePath, FileReferenceData fileReferenceData)
        {

            // Values are stored as given, with no null checks. The parameterless constructor
            // exists for serialization.
            DestinationFilePath = destinationFilePath;            
            RemoteFilePath = remoteFilePath;
            FileReference = fileReferenceData;
        }

        /// <summary>
        /// Create a new FileResource instance
        /// </summary>
        public FileResource()
        {
        }

        #endregion

    }
}
