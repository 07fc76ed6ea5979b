using System;
using System.IO;

namespace Intuit.Jalrato.Esd.Client.Common.Utilities
{
    /// <summary>
    /// The folders of the update client: under the shared application data folder,
    /// Intuit\Common\Update Service holds the data of all versions; its v5 folder holds the log
    /// files, the global store and one folder per application id.
    /// </summary>
    public static class ClientDirectoryUtilities
    {
        private const string ApplicationsFolder = "Applications";

        /// <summary>
        /// The shared application data folder under which the client keeps its data; a setting, so
        /// that tests and examples keep theirs apart.
        /// </summary>
        public static string CommonApplicationDataDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

        public static string GetAppDataVersionIndependentDirectory()
        {
            return Path.Combine(CommonApplicationDataDirectory, Path.Combine("Intuit", Path.Combine("Common", "Update Service")));
        }

        private static string GetVersionDirectory()
        {
            return Path.Combine(GetAppDataVersionIndependentDirectory(), "v5");
        }

        public static string GetLogFileDirectory()
        {
            return Path.Combine(GetVersionDirectory(), "Log");
        }

        public static string GetGlobalFileDirectory()
        {
            return Path.Combine(GetVersionDirectory(), "Global");
        }

        public static string GetUpdateServiceProgramFilesDirectory()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), Path.Combine("Intuit", "Update Service"));
        }

        /// <summary>
        /// The data folder of an application (it need not exist yet).
        /// </summary>
        public static string GetApplicationDataDirectory(string applicationId)
        {
            return Path.Combine(Path.Combine(GetVersionDirectory(), ApplicationsFolder), applicationId);
        }

        /// <summary>
        /// The data folder of an application, or null when it doesn't exist.
        /// </summary>
        public static string FindApplicationDataDirectory(string applicationId)
        {
            string directory = GetApplicationDataDirectory(applicationId);
            return Directory.Exists(directory) ? directory : null;
        }

        /// <summary>
        /// The application id of an application data folder: the folder's name.
        /// </summary>
        public static string GetApplicationIdFromApplicationDirectory(string applicationDirectory)
        {
            return new DirectoryInfo(applicationDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)).Name;
        }
    }
}
