/*
 * Base class for repositories backed by one file, which reports and compares version metadata read
 * from that file through Info.ExtractInfoFromEncryptedFile. The file is fixed in the constructor,
 * and each method reads its metadata again on every call, with nothing cached. LogDetails writes a
 * multi-line report to the log. CompareTo orders this file against another one, and CanPatchWith
 * allows a patch only toward a later file with the same major syntax version.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Data.Gateway;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;



namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common
{
    public abstract class DataRepository
    {
        private readonly FileInfo mFileInfo;
        internal static string DefaultNamespace
        {
            get
            {
                // Default XML Namespace...
                return GatewayStringConstants.GatewayNamespace;
            }
        }

        /// <summary>
        /// Evaluated in the static initializer of this class, so DeclaringType is DataRepository
        /// and every subclass logs under that name.
        /// </summary>
        private static readonly ILog mLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The FileInfo is stored as given, with no null check, so a null fails only when a method
        /// first uses it.
        /// </summary>
        protected DataRepository(FileInfo fInfo)
        {
            mFileInfo = fInfo;
        }

        public virtual void LogDetails()
        {
            var sb = new StringBuilder();
            // The builder is declared outside the try so that the catch can log whatever part of
            // the report was built before the failure.
            try
            {
                sb.AppendFormat("File Version information for {0}:\r\n", mFileInfo.FullName);
                sb.AppendFormat("Last write time: {0}\r\n", mFileInfo.LastWriteTimeUtc);
                sb.AppendFormat("Last access time: {0}\r\n", mFileInfo.LastAccessTimeUtc);
                sb.AppendFormat("Attributes: {0}\r\n", mFileInfo.Attributes);
                if (mFileInfo.Exists)
                {
                    var info = Info.ExtractInfoFromEncryptedFile(mFileInfo);
                    sb.AppendFormat("Major Syntax Version: {0}\r\n", info.MajorSyntaxVersion);
                    sb.AppendFormat("Minor Syntax Version: {0}\r\n", info.MinorSyntaxVersion);
                    sb.AppendFormat("Content Syntax Version: {0}\r\n", info.ContentVersion);
                    sb.AppendFormat("Date Created: {0}\r\n", info.DateCreated);
                }
                else
                {
                    sb.AppendFormat("File doesn't exist");
                }
                // log file version to log file 
                mLog.Info(sb.ToString());
            }
            catch (Exception e)
            {
                mLog.Error(String.Format("Failed to get all file details. All we got was: {0}", sb.ToString()), e);
            }
        }

        /// <summary>
        /// Compares the version information of this file with that of a different one.
        /// </summary>
        /// <param name="otherFileInfo"></param>
        public virtual int CompareTo(FileInfo otherFileInfo)
        {
            // Extraction failures propagate to the caller here, unlike in LogDetails.
            var thisInfo = Info.ExtractInfoFromEncryptedFile(mFileInfo);
            var otherInfo = Info.ExtractInfoFromEncryptedFile(otherFileInfo);
            return thisInfo.CompareTo(otherInfo);
        }

        public virtual bool CanPatchWith(FileInfo otherFileInfo)
        {
            // Patch is forward only, and we limit patch to files with the same major syntax version.
            var thisInfo = Info.ExtractInfoFromEncryptedFile(mFileInfo);
            var otherInfo = Info.ExtractInfoFromEncryptedFile(otherFileInfo);
            if (thisInfo.MajorSyntaxVersion != otherInfo.MajorSyntaxVersion)
            {
                // If syntax versions are different, we can never patch.
                return false;
            }
            // Returns true only when this file ranks below the other, so an equal or older file is
            // refused.
            return (thisInfo.CompareTo(otherInfo) < 0);
        }
    }
}
