/*
 * Reads and writes rows of the CachedFileTransferJob table, which GlobalPersistenceManager's
 * install script creates, through the mPersistenceHelper inherited from JobResourceDataAccessor.
 * Each row is addressed by its EsdJobId. DownloadMode and TransferStatus are stored as their enum
 * names and parsed back case-insensitively, so a stored text that matches no member fails to
 * parse. AddJob creates a row in the Active state, the getters and setters then work on it by
 * EsdJobId, and GetHighestRankingActiveEsdJobId chooses which active job to serve next. Every
 * public method that takes an id checks it with ParamValidator before any SQL is built.
 */
using Intuit.Jalrato.Esd.Client.Common;
using Intuit.Jalrato.Esd.Core.Util;
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Client.DataAccess.Specific.Utilities;
using Intuit.Jalrato.Esd.Core.Portable.Logging;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Intuit.Jalrato.Esd.Client.DataAccess.Portable
{
    public class CachedFileTransferJobDataAccessor : JobResourceDataAccessor
    {
        #region Data

        private const string ISO_8601_DATE_TIME_FORMAT = "yyyy-MM-ddTHH:mm:sszzz";

        private static readonly ClientLogger sLogger = ClientLogger.GetInstance(
            MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Holds the executing assembly's version string. It is filled on the first read of
        /// CurrentVersion and shared by all instances.
        /// </summary>
        private static string mCurrentVersion;

        #endregion Data

        #region Ctors

        public CachedFileTransferJobDataAccessor()
        {
        }

        #endregion Ctors

        #region Methods

        /// <summary>
        /// Stores the mode as its enum name and the timeout as a bare integer. The row always
        /// starts as Active, which makes it a candidate for GetHighestRankingActiveEsdJobId.
        /// </summary>
        public void AddJob(string esdJobId, string applicationId, 
            string applicationPersistenceDirectory, int noProgressTimeoutInSeconds, 
            DownloadMode downloadMode)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(esdJobId, "esdJobId");
            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");
            ParamValidator.CheckIsNotNullOrEmptyString(applicationPersistenceDirectory,
                "applicationPersistenceDirectory");

            string sqlCommand =
                "INSERT INTO CachedFileTransferJob(EsdJobId, ApplicationId, ApplicationPersistenceDirectory, DownloadMode, NoProgressTimeout, TransferStatus) " +
                " VALUES(" +
                SqlFormatter.FormatString(esdJobId) + "," +
                SqlFormatter.FormatString(applicationId) + "," +
                SqlFormatter.FormatString(applicationPersistenceDirectory) + "," +
                SqlFormatter.FormatString(downloadMode.ToString()) + "," +
                noProgressTimeoutInSeconds + "," +
                SqlFormatter.FormatString(TransferStatus.Active.ToString()) +
                ");";

            mPersistenceHelper.ExecuteNonQuery(sqlCommand);
        }

        public bool AssociatedJobExists(string esdJobId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(esdJobId, "esdJobId");

            string sqlCommand =
                "SELECT EsdJobId FROM CachedFileTransferJob WHERE EsdJobId=" +
                SqlFormatter.FormatString(esdJobId) + ";";

            // The scalar is null when no row has this id; that null is the only signal of absence
            // here.
            var result = (string)mPersistenceHelper.ExecuteNonTransactedScalar(sqlCommand);
            return result != null;
        }

        public void RemoveJob(string esdJobId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(esdJobId, "esdJobId");

            string sqlCommand = "DELETE FROM CachedFileTransferJob WHERE EsdJobId=" +
                SqlFormatter.FormatString(esdJobId) + ";";

            mPersistenceHelper.ExecuteNonQuery(sqlCommand);
        }

        /// <summary>
        /// The version is read from the assembly by reflection on first use and afterwards served
        /// from mCurrentVersion.
        /// </summary>
        private static string CurrentVersion
        {
            get
            {
                if (mCurrentVersion == null)
                {
                    mCurrentVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                }

                return mCurrentVersion;
            }
        }

        /// <summary>
        /// Chooses among Active jobs in the priority order Foreground, High, Medium, Low. A row is
        /// skipped when the ApplicationDataAccessor for its directory reports a ClientVersion
        /// different from this assembly's version. A Foreground row is returned as soon as it is
        /// reached. For the other modes only the first row seen per mode is kept. Example: rows (A,
        /// Low), (B, High), (C, High), (D, Medium) fill the map with Low→A, High→B and Medium→D, so
        /// B is returned. With no eligible rows, or only modes outside these four, the result is
        /// null.
        /// </summary>
        public string GetHighestRankingActiveEsdJobId()
        {
            string sqlCommand =
                "SELECT EsdJobId, DownloadMode, ApplicationPersistenceDirectory FROM CachedFileTransferJob WHERE " +
                " TransferStatus = " + SqlFormatter.FormatString(TransferStatus.Active.ToString()) + ";";

            Dictionary<DownloadMode, string> highRankJobMap = new Dictionary<DownloadMode, string>();

            var result = mPersistenceHelper.ExecuteNonTransactedReader(sqlCommand);
            foreach (object[] entry in result)
            {
                // The column indexes follow the SELECT list: 0 is EsdJobId, 1 is DownloadMode and
                // 2 is ApplicationPersistenceDirectory.
                var applicationDir = (string)entry[2];
                ApplicationDataAccessor applicationDataAccessor = new ApplicationDataAccessor(applicationDir);
                
                // skip this job if it is not created in the the same client version as this
                if (CurrentVersion != applicationDataAccessor.ClientVersion)
                {
                    sLogger.Trace("Skipping job - versions don't match. MyVersion = " + CurrentVersion +
                        ". ClientVersion = " + applicationDataAccessor.ClientVersion);
                    continue;
                }

                var esdJobId = (string)entry[0];
                // The version check runs before this parse, so a skipped row's mode text is never
                // parsed.
                var downloadMode = (DownloadMode)Enum.Parse(typeof(DownloadMode), (string)entry[1], true);

                // if any P0, return immediately
                if (downloadMode == DownloadMode.Foreground)
                {
                    return esdJobId;
                }

                // add the active job if this download mode is not recorded
                if (!highRankJobMap.ContainsKey(downloadMode))
                {
                    highRankJobMap.Add(downloadMode, esdJobId);
                }
            }

            // return the next high download mode job
            if (highRankJobMap.ContainsKey(DownloadMode.High))
            {
                return highRankJobMap[DownloadMode.High];
            }

            if (highRankJobMap.ContainsKey(DownloadMode.Medium))
            {
                return highRankJobMap[DownloadMode.Medium];
            }

            if (highRankJobMap.ContainsKey(DownloadMode.Low))
            {
                return highRankJobMap[DownloadMode.Low];
            }

            // no job is found
            return null;
        }

        public string GetApplicationPersistenceDirectory(string esdJobId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(esdJobId, "esdJobId");

            string sqlCommand =
                "SELECT ApplicationPersistenceDirectory FROM CachedFileTransferJob WHERE EsdJobId = " +
                SqlFormatter.FormatString(esdJobId) + ";";

            // Returns null when no row has this EsdJobId.
            return (string)mPersistenceHelper.ExecuteNonTransactedScalar(sqlCommand);
        }

        public string GetApplicationId(string esdJobId) {
            ParamValidator.CheckIsNotNullOrEmptyString(esdJobId, "esdJobId");

            string sqlCommand =
                "SELECT ApplicationId FROM CachedFileTransferJob WHERE EsdJobId = " +
                SqlFormatter.FormatString(esdJobId) + ";";

            return (string)mPersistenceHelper.ExecuteNonTransactedScalar(sqlCommand);
        }


        public DownloadMode GetDownloadMode(string esdJobId) {
            ParamValidator.CheckIsNotNullOrEmptyString(esdJobId, "esdJobId");

            string sqlCommand =
                "SELECT DownloadMode FROM CachedFileTransferJob WHERE EsdJobId = " +
                SqlFormatter.FormatString(esdJobId) + ";";

            var mode = (string)mPersistenceHelper.ExecuteNonTransactedScalar(sqlCommand);
            // When no row matches, mode is null and Enum.Parse throws ArgumentNullException rather
            // than returning a default mode.
            return (DownloadMode)Enum.Parse(typeof(DownloadMode), mode, true);
        }

        public void UpdateDownloadMode(string esdJobId, DownloadMode downloadMode)  {
            ParamValidator.CheckIsNotNullOrEmptyString(esdJobId, "esdJobId");

            string sqlCommand =
                "UPDATE CachedFileTransferJob " + 
                " SET DownloadMode = " + SqlFormatter.FormatString(downloadMode.ToString()) + 
                " WHERE EsdJobId=" + SqlFormatter.FormatString(esdJobId) + ";";

            mPersistenceHelper.ExecuteNonQuery(sqlCommand);
        }

        public int GetNoProgressTimeoutInSeconds(string esdJobId) {
            ParamValidator.CheckIsNotNullOrEmptyString(esdJobId, "esdJobId");

            string sqlCommand =
                "SELECT NoProgressTimeout FROM CachedFileTransferJob WHERE EsdJobId = " +
                SqlFormatter.FormatString(esdJobId) + ";";

            // Unboxing a null scalar to int throws NullReferenceException, so an unknown id fails
            // here instead of yielding a number.
            return (int)mPersistenceHelper.ExecuteNonTransactedScalar(sqlCommand);
        }

        public void UpdateNoProgressTimeoutInSeconds(string esdJobId, int timeout) {
            ParamValidator.CheckIsNotNullOrEmptyString(esdJobId, "esdJobId");

            string sqlCommand =
                "UPDATE CachedFileTransferJob " + 
                " SET NoProgressTimeout = " + timeout +
                " WHERE EsdJobId=" + SqlFormatter.FormatString(esdJobId) + ";";

            mPersistenceHelper.ExecuteNonQuery(sqlCommand);
        }

        public void UpdateTransferStatus(string esdJobId, TransferStatus status)  {
            ParamValidator.CheckIsNotNullOrEmptyString(esdJobId, "esdJobId");

            string sqlCommand =
                "UPDATE CachedFileTransferJob " +
                " SET TransferStatus = " + SqlFormatter.FormatString(status.ToString()) +
                " WHERE EsdJobId=" + SqlFormatter.FormatString(esdJobId) + ";";

            mPersistenceHelper.ExecuteNonQuery(sqlCommand);
        }

        public TransferStatus GetTransferStatus(string esdJobId) {
            ParamValidator.CheckIsNotNullOrEmptyString(esdJobId, "esdJobId");

            string sqlCommand =
                "SELECT TransferStatus FROM CachedFileTransferJob WHERE EsdJobId = " +
                SqlFormatter.FormatString(esdJobId) + ";";

            var status = (string)mPersistenceHelper.ExecuteNonTransactedScalar(sqlCommand);
            // Unlike GetDownloadMode, a missing row maps to TransferStatus.Unknown instead of
            // throwing.
            return (status == null) ? TransferStatus.Unknown : (TransferStatus)Enum.Parse(typeof(TransferStatus), status, true);
        }

        public Exception GetJobError(string esdJobId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(esdJobId, "esdJobId");
            // Delegates to the base-class overload, passing this table's name so the shared error
            // handling targets CachedFileTransferJob rows.
            return GetJobError("CachedFileTransferJob", esdJobId);
        }

        public void UpdateError(string esdJobId, Exception ex)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(esdJobId, "esdJobId");
            UpdateError("CachedFileTransferJob", esdJobId, ex);
        }

        public void SetLastAccessTime(string esdJobId, DateTime? dateTime) {
            ParamValidator.CheckIsNotNullOrEmptyString(esdJobId, "esdJobId");

            string sqlCommand =
                "UPDATE CachedFileTransferJob " +
                " SET LastAccessTime = " + SqlFormatter.FormatNullableDateTime(dateTime) +
                " WHERE EsdJobId=" + SqlFormatter.FormatString(esdJobId) + ";";

            mPersistenceHelper.ExecuteNonQuery(sqlCommand);
        }

        public DateTime? GetLastAccessTime(string esdJobId) {
            ParamValidator.CheckIsNotNullOrEmptyString(esdJobId, "esdJobId");

            string sqlCommand =
                "SELECT LastAccessTime FROM CachedFileTransferJob WHERE EsdJobId = " +
                SqlFormatter.FormatString(esdJobId) + ";";

            var result = mPersistenceHelper.ExecuteNonTransactedScalar(sqlCommand);
            DateTime? dateTime = null;
            if (result != null)
            {
                // ToLocalTime treats a value whose Kind is Utc or Unspecified as UTC and shifts it
                // to local time. A value of Kind Local is returned unchanged, and a null result
                // stays null.
                dateTime = ((DateTime)result).ToLocalTime();
            }

            return dateTime;
        }

        #endregion Methods
    }
}
