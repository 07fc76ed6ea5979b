using System;
using System.IO;

using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities
{
    #region General Class

    /// <summary>
    /// The class is for functions and non-intermediary objects that are unique across Entitlement Systems.
    /// </summary>
    public sealed class General
    {
        #region Private Member Variables

        /// <summary>
        /// Mutex names keep only the last 240 characters of the converted path, so long paths still
        /// yield a valid name.
        /// </summary>
        private static readonly int mMaxSize = 240;
        private static readonly String mGlobal = "Global\\";

        #endregion

        #region Constructor

        /// <summary>
        /// Private constructor.
        /// </summary>
        private General()
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Is OS Windows XP or Higher.
        /// </summary>
        public static bool IsOSWindowsXPOrGreater() {
            Version ver = Environment.OSVersion.Version;
             
            // Version 5.1 and above counts as XP or later; 5.0 does not.
            return (ver.Major > 5 || (ver.Major == 5 && ver.Minor >= 1));
        }
 
        /// <summary>
        /// Is OS Windows 2000 or Higher.
        /// </summary>
        public static bool IsOSWindows2000OrGreater()
        {
            return (Environment.OSVersion.Version.Major >= 5);
        }

        /// <summary>
        /// Locks the mutex on the file location without retrying.
        /// </summary>
        /// <param name="fileInfo">The file which the mutex should lock.</param>
        /// <returns>Returns the current <see cref="MutexWrapper" /> instance.</returns>
        public static MutexWrapper GetLockedMutexOnFile(FileInfo fileInfo)
        {
            return GetLockedMutexOnFile(fileInfo, 0);
        }

        /// <summary>
        /// Converts the file name to a mutex file name.
        /// </summary>
        /// <param name="fileName">The file name to convert.</param>
        /// <returns>Returns the converted file name.</returns>
        public static String GetMutexFileName(String fileName) {
            // Backslashes are replaced because Windows treats a backslash in a mutex name as a
            // namespace separator. For example, "C:\data\lic.dat" becomes "C:_data_lic.dat", and
            // then "Global\C:_data_lic.dat".
            string filename = fileName.Replace("\\", "_");
            if (filename.Length > mMaxSize) {
                // The tail is kept rather than the head, because the end of a path holds the file
                // name that tells paths apart.
                filename = filename.Substring(filename.Length - mMaxSize, mMaxSize);
            }

            // The Global prefix puts the mutex in the session-wide namespace, so processes in
            // different sessions contend for the same lock.
            if (IsOSWindows2000OrGreater()) {
                filename = mGlobal + filename;
            }

            return filename;
        }


        /// <summary>
        /// Locks the mutex on the file location with retries.
        /// </summary>
        /// <param name="fileInfo">The file which the mutex should lock.</param>
        /// <param name="maxRetryCount">The amount of times to retry acquiring the mutex.</param>
        /// <returns>Returns the current <see cref="MutexWrapper" /> instance.</returns>
        public static MutexWrapper GetLockedMutexOnFile(FileInfo fileInfo, int maxRetryCount)
        {
            // The same path always maps to the same name, so every process that locks this file
            // shares one mutex.
            String filename = GetMutexFileName(fileInfo.FullName);

            return GetLockedMutexOnString(filename, maxRetryCount);
        }

        /// <summary>
        /// Locks the mutex on the file location with retries.
        /// </summary>
        /// <param name="fileName">The file path which the mutex should lock.</param>
        /// <param name="maxRetryCount">The amount of times to retry acquiring the mutex.</param>
        /// <returns>Returns the current <see cref="MutexWrapper" /> instance.</returns>
        public static MutexWrapper GetLockedMutexOnFile(String fileName, int maxRetryCount)
        {
            String filename = GetMutexFileName(fileName);

            return GetLockedMutexOnString(filename, maxRetryCount);
        }

        /// <summary>
        /// Locks the mutex on the string with retries.
        /// </summary>
        /// <param name="mutexName">The name which the mutex should lock.</param>
        /// <param name="maxRetryCount">The amount of times to retry acquiring the mutex.</param>
        /// <returns>Returns the current <see cref="MutexWrapper" /> instance.</returns>
        public static MutexWrapper GetLockedMutexOnString(String mutexName, int maxRetryCount)
        {
			ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

            int retryCount = 0;

            // The prefix is added only when it is absent, so names that went through
            // GetMutexFileName are not prefixed twice.
            if (!mutexName.StartsWith(mGlobal) && IsOSWindows2000OrGreater()) {
                mutexName = "Global\\" + mutexName;
            }

            // There are at most maxRetryCount + 1 attempts, each waiting up to 20 seconds. A count
            // of 0 means a single attempt, after which the last exception is rethrown.
            while (true) { 
                try
                {
                    return GetLockedMutexOnString(mutexName);
                }
                catch (Exception e)
                {
                    if (retryCount < maxRetryCount)
                    {
                        logger.Warning("Failed to acquire mutex lock. Retrying.", e);
                        ++retryCount;
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

       
        /// <summary>
        /// Locks the mutex on the string.
        /// </summary>
        /// <param name="mutexName">The name which the mutex should lock.</param>
        /// <returns>Returns the current <see cref="MutexWrapper" /> instance.</returns>
        public static MutexWrapper GetLockedMutexOnString(String mutexName)
        {
            MutexWrapper mutex = null;

            try
            {
                mutex = new MutexWrapper(false, mutexName);
                // A timeout is turned into FailedToAcquireMutexException, so callers never get
                // back a mutex they do not hold.
                if (!mutex.WaitOne(20000 /* 20 seconds */, true))
                {
                    throw new FailedToAcquireMutexException("Failed to acquire mutex: '" + mutexName + "'");
                }

                return mutex;
            }
            catch
            {
                // The handle is closed on any failure before rethrowing, so a failed acquire
                // leaves no open handle.
                if (mutex != null)
                    mutex.Close();
                throw;
            }
        }

        /// <summary>
        /// Get an entry from <see cref="Intuit.Jalrato.Map.Features.EntitlementClient.Common.CommonStrings" />.
        /// </summary>
        /// <param name="entryName">The name of the entry to retrieve.</param>
        /// <returns>Returns the entry corresponding to the key in entryName if it exists; otherwise it returns null.</returns>
        public static String GetCommonStringsEntry(String entryName)
        {
            System.Resources.ResourceManager commonStrings = new System.Resources.ResourceManager("Intuit.Jalrato.Map.Features.EntitlementClient.Common.CommonStrings", System.Reflection.Assembly.GetExecutingAssembly());

            if (commonStrings != null)
                return commonStrings.GetString(entryName);
            else
                return null;
        }

        /// <summary>
        /// Determine whether versions match for Major and Minor.
        /// </summary>
        /// <param name="versionOne">The first version.</param>
        /// <param name="versionTwo">The second version.</param>
        /// <returns>True or False</returns>
        public static bool IsMajorMinorVersionSame(Version versionOne, Version versionTwo)
        {
            // Build and revision are ignored, so 2.3.1 and 2.3.9 compare as the same.
            if (versionOne.Major != versionTwo.Major)
                return false;

            if (versionOne.Minor != versionTwo.Minor)
                return false;

            return true;
        }
 
        #endregion
    }

    #endregion
}
