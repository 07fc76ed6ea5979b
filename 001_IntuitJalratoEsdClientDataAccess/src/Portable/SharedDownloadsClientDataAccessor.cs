/*
 * Tracks the application ids registered as shared-downloads clients in a single-column table of
 * the global store. AddClient checks Exists first, so adding the same id again in sequence leaves
 * one row. RemoveClient deletes by id, and GetClientApplicationIds lists every id in whatever
 * order the database returns them.
 */
namespace Intuit.Jalrato.Esd.Client.DataAccess.Portable
{
using System;
using System.Collections.Generic;
using System.Data.Common;

using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Core.Util;
using Intuit.Jalrato.Esd.Client.DataAccess.Specific.Utilities;
using Intuit.Jalrato.Esd.Client.DataAccess.Specific;

    public class SharedDownloadsClientDataAccessor
    {
        private readonly IPersistenceHelper mPersistenceHelper;

        public SharedDownloadsClientDataAccessor()
        {
            string directory = ClientDirectoryUtilities.GetGlobalFileDirectory();
            mPersistenceHelper = GlobalPersistenceManager.Instance.GetPersistenceHelper(directory);
        }

        /// <summary>
        /// Uses exact SQL equality on the id; whether letter case matters is left to the database
        /// collation.
        /// </summary>
        public bool Exists(string applicationId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

            string commandText = "SELECT ApplicationId FROM SharedDownloadsClient WHERE ApplicationId = " +
                                 SqlFormatter.FormatString(applicationId) + ";";

            string id = (string)mPersistenceHelper.ExecuteNonTransactedScalar(commandText);

            return (id != null);
        }

        public void AddClient(string applicationId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

            if (!Exists(applicationId))
            {
                string commandText = "INSERT INTO SharedDownloadsClient(ApplicationId)  VALUES(" +
                                     SqlFormatter.FormatString(applicationId) + ");";

                mPersistenceHelper.ExecuteNonQuery(commandText);
            }
        }

        /// <summary>
        /// Removing an id that is not registered is not an error; the delete just matches no rows.
        /// </summary>
        public void RemoveClient(string applicationId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

            string commandText =
                "DELETE FROM SharedDownloadsClient WHERE ApplicationId=" + SqlFormatter.FormatString(applicationId) +
                ";";

            mPersistenceHelper.ExecuteNonQuery(commandText);
        }

        /// <summary>
        /// Returns an empty list when no clients are registered, and casts each row's single column
        /// to string.
        /// </summary>
        public List<String> GetClientApplicationIds()
        {
            string commandText = "SELECT ApplicationId FROM SharedDownloadsClient ;";

            List<object[]> resultsets = mPersistenceHelper.ExecuteNonTransactedReader(commandText);

            List<String> applicationIds = new List<String>();

            foreach (object[] row in resultsets)
            {
                applicationIds.Add((string)row[0]);
            }

            return applicationIds;
        }
    }
}
