/*
 * Computes and caches the folders the client uses: a common folder and its Server subfolder under
 * Common Program Files, a data folder under the all-users application data folder, and a manifest
 * location that callers must set before reading it. Each folder path is built once, on first
 * request, and kept in a static field for later calls.
 */
using System;
using System.IO;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities
{
    public class DirectoryUtilities
    {
        private static string mCommonDirectoryLocation = null;
        private static string mCommonServerDirectoryLocation = null;
        private static string mDataDirectoryLocation = null;
        private static string mManifestFileLocation = null;

        private DirectoryUtilities()
        {
        }

        /// <summary>
        /// This method returns the location of a file in the data directory
        /// </summary>
        public static FileInfo GetDataFileLocation(string file)
        {
            string loc = Path.Combine(GetDataDirectoryLocation(), file);
            return new FileInfo(loc);
        }

        /// <summary>
        /// Resolves against the data directory exactly as GetDataFileLocation does, so both return
        /// the same path for the same name.
        /// </summary>
        public static FileInfo GetConfigFileLocation(string file)
        {
            string loc = Path.Combine(GetDataDirectoryLocation(), file);
            return new FileInfo(loc);
        }

        public static string GetCommonDirectoryLocation()
        {
            if (mCommonDirectoryLocation == null)
            {
                string commonProgramFiles = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
                mCommonDirectoryLocation = Path.Combine(commonProgramFiles, @"Intuit\" + ConfigurationUtilities.GetEntitlementClientFolderName());
            }
            return mCommonDirectoryLocation;
        }

        public static string GetCommonServerDirectoryLocation()
        {
            if (mCommonServerDirectoryLocation == null)
            {
                string commonProgramFiles = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
                // With a folder name of X, the result is the Common Program Files folder followed
                // by Intuit\X\Server.
                mCommonServerDirectoryLocation = Path.Combine(commonProgramFiles, @"Intuit\" + ConfigurationUtilities.GetEntitlementClientFolderName() + @"\Server");
            }

            return mCommonServerDirectoryLocation;
        }

        /// <summary>
        /// This method returns the location of the data directory
        ///  which is used by the common data and dialog logic components.
        /// </summary>
        public static string GetDataDirectoryLocation()
        {
            if (mDataDirectoryLocation == null)
            {
                // Special code for win98
                OperatingSystem os = Environment.OSVersion;
                // Platform Win32Windows with version 4.10 identifies Windows 98; there the data
                // folder is built from the windir variable instead of the special folder lookup.
                if (os.Platform == PlatformID.Win32Windows &&
                    os.Version.Major == 4 && os.Version.Minor == 10)
                {

                    string windows = Environment.GetEnvironmentVariable("windir");

                    if (windows == null)
                    {
                        // Without windir no path can be formed, so the call fails and nothing is
                        // cached.
                        throw new ApplicationException("Failed to get the 'windir' environment variable value");
                    }

                    mDataDirectoryLocation = Path.Combine(windows, @"All Users\Application Data\Intuit\" + ConfigurationUtilities.GetEntitlementClientFolderName());

                }
                else
                {

                    string commonAppData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                    mDataDirectoryLocation = Path.Combine(commonAppData, @"Intuit\" + ConfigurationUtilities.GetEntitlementClientFolderName());
                }
            }
            return mDataDirectoryLocation;
        }

        /// <summary>
        /// Throws DataFilePathNotSetException until SetManifestFileLocation has run; a new FileInfo
        /// is created from the stored string on each call.
        /// </summary>
        public static FileInfo GetManifestFileLocation()
        {
            if (mManifestFileLocation == null)
            {
                throw new DataFilePathNotSetException("Manifest file location hasn't been set");
            }
            return new FileInfo(mManifestFileLocation);
        }

        public static string GetManifestDirectoryLocation()
        {
            if (mManifestFileLocation == null)
            {
                throw new DataFilePathNotSetException("Manifest file location hasn't been set");
            }

            FileInfo manifestFileInfo = new FileInfo(mManifestFileLocation);
            // DirectoryName is the folder that contains the stored path, so a location of
            // "...\Data\manifest.dat" yields "...\Data".
            return manifestFileInfo.DirectoryName;

        }

        /// <summary>
        /// The string is not checked. The latest call wins for every later caller in the process,
        /// including Manifest instances, which read the location on each file access.
        /// </summary>
        public static void SetManifestFileLocation(string location)
        {
            mManifestFileLocation = location;
        }

    }
}
