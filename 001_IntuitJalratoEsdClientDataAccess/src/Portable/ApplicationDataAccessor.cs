using System.IO;
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.Core.Util;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Client.DataAccess.Specific.Utilities;

namespace Intuit.Jalrato.Esd.Client.DataAccess.Portable
{
    /// <summary>
    /// Provices access to application data.
    /// </summary>
    public class ApplicationDataAccessor
    {
        #region Public Methods

        /// <summary>
        /// Constructs the accessor.
        /// </summary>
        public ApplicationDataAccessor(string directory)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(directory, "directory");
            mDirectory = directory;
            // The helper comes from the manager keyed by directory, so each application directory
            // has its own store.
            mPersistenceHelper = ApplicationPersistenceManager.Instance.GetPersistenceHelper(directory);
        }

        /// <summary>
        /// Retrieves or sets the client version.
        /// </summary>
        public string ClientVersion
        {
            get
            {
                var path = Path.Combine(mDirectory, "ClientVersion.txt");
                // A missing file means no version was recorded, and null is returned.
                if (!File.Exists(path))
                {
                    return null;
                }

                return File.ReadAllText(path);
            }

            set
            {
                var path = Path.Combine(mDirectory, "ClientVersion.txt");
                // This overwrites the whole file and creates it if needed. The directory must
                // already exist.
                File.WriteAllText(path, value);
            }
        }

        /// <summary>
        /// Gets whether this application runs as a shared downloads client.
        /// </summary>
        /// <param name="applicationId">The application id.</param>
        /// <returns>Whether this application runs as a shared downloads client</returns>
        public bool GetSharedDownloadsClient(string applicationId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

            var commandText = "SELECT SharedDownloadsClient FROM Application "
                              + " WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + ";";
            // The unboxing cast throws NullReferenceException when the application row is missing
            // or the column is NULL.
            return (bool)mPersistenceHelper.ExecuteNonTransactedScalar(commandText);
        }


        /// <summary>
        /// Sets whether this application runs as a shared downloads client.
        /// </summary>
        /// <param name="applicationId">The application id.</param>
        /// <param name="sharedDownloadsClient">Whether this application runs as a shared downloads client</param>
        public void SetSharedDownloadsClient(string applicationId, bool sharedDownloadsClient)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

            var commandText = "UPDATE Application "
                              + " SET SharedDownloadsClient = " + SqlFormatter.FormatBoolean(sharedDownloadsClient) + " "
                              + " WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + ";";
            // This affects nothing if the application row does not exist yet. No row is inserted.
            mPersistenceHelper.ExecuteNonQuery(commandText);
        }

        /// <summary>
        /// Gets whether this application runs as a shared downloads server.
        /// </summary>
        /// <param name="applicationId">The application id.</param>
        /// <returns>Whether this application runs as a shared downloads server</returns>
        public bool GetSharedDownloadsServer(string applicationId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

            var commandText = "SELECT SharedDownloadsServer FROM Application "
                              + " WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + ";";
            // As in GetSharedDownloadsClient, a missing row or NULL value throws on the cast.
            return (bool)mPersistenceHelper.ExecuteNonTransactedScalar(commandText);
        }


        /// <summary>
        /// Sets whether this application runs as a shared downloads server.
        /// </summary>
        /// <param name="applicationId">The application id.</param>
        /// <param name="sharedDownloadsServer">Whether this application runs as a shared downloads server</param>
        public void SetSharedDownloadsServer(string applicationId, bool sharedDownloadsServer)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

            var commandText = "UPDATE Application "
                              + " SET SharedDownloadsServer = " + SqlFormatter.FormatBoolean(sharedDownloadsServer) + " "
                              + " WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + ";";
            mPersistenceHelper.ExecuteNonQuery(commandText);
        }

        #endregion

        #region Fields

        private static readonly ClientLogger sLogger = ClientLogger.GetInstance(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private readonly string mDirectory;
        private readonly IPersistenceHelper mPersistenceHelper;

        #endregion
    }
}
