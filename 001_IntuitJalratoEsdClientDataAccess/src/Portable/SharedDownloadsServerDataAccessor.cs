using System.Collections.Generic;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Core.Util;
using Intuit.Jalrato.Esd.Client.DataAccess.Specific.Utilities;

namespace Intuit.Jalrato.Esd.Client.DataAccess.Portable
{
    /// <summary>
    /// Provices access to the shared downloads server applications.
    /// </summary>
    public class SharedDownloadsServerDataAccessor
    {
        #region Public Methods

        /// <summary>
        /// Constructs the accessor.
        /// </summary>
        public SharedDownloadsServerDataAccessor()
        {
            string directory = ClientDirectoryUtilities.GetGlobalFileDirectory();
            mPersistenceHelper = GlobalPersistenceManager.Instance.GetPersistenceHelper(directory);
        }

        /// <summary>
        /// Determines whether a the specified application id is in the sharing list.
        /// </summary>
        /// <param name="applicationId">ApplicationId.</param>
        /// <returns>True if the application exists. Otherwise, false.</returns>
        public bool Exists(string applicationId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

            var commandText = "SELECT ApplicationId FROM SharedDownloadsServer WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + ";";
            var id = (string)mPersistenceHelper.ExecuteNonTransactedScalar(commandText);

            return id != null;
        }

        /// <summary>
        /// Adds the application as a shared downloads server.
        /// </summary>
        public void AddServer(string applicationId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

            // Check-then-insert runs as two separate connections, so two concurrent callers can
            // both pass the check.
            if (Exists(applicationId))
            {
                // Already exists
                return;
            }

            var commandText = "INSERT INTO SharedDownloadsServer("
                + "ApplicationId) "
                + "VALUES("
                + SqlFormatter.FormatString(applicationId)
                + ");";

            mPersistenceHelper.ExecuteNonQuery(commandText);
        }

        /// <summary>
        /// Removes the application as a shared downloads server.
        /// </summary>
        public void RemoveServer(string applicationId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

            var commandText = "DELETE FROM SharedDownloadsServer WHERE ApplicationId=" + SqlFormatter.FormatString(applicationId) + ";";
            mPersistenceHelper.ExecuteNonQuery(commandText);
        }

        /// <summary>
        /// Returns a list of server application ids.
        /// </summary>
        /// <returns>List of ids.</returns>
        public List<string> GetServerApplicationIds()
        {
            var commandText = "SELECT ApplicationId FROM SharedDownloadsServer ;";
            var file = mPersistenceHelper.ExecuteNonTransactedReader(commandText);

            var ids = new List<string>();
            foreach (var item in file)
            {
                // A NULL ApplicationId would be added as null.
                ids.Add((string)item[0]);
            }

            return ids;
        }

        #endregion

        #region Fields

        private readonly IPersistenceHelper mPersistenceHelper;

        #endregion
    }
}
