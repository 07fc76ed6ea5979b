/*
 * Abstract lifecycle manager for a SQL Server CE store file. Subclasses supply the file name, the
 * expected schema version and the install and clear scripts. The class caches one
 * SqlServerCEPersistenceHelper per directory and decides whether the store needs installing,
 * reinstalling or upgrading. Status comes from the file's presence and size, then from the Version
 * row of a SchemaVersion table that installation writes after running the subclass script.
 * InstallOrUpgradePersistentStore ties these steps together; the other public methods let callers
 * check, clear or delete the store directly.
 */
namespace Intuit.Jalrato.Esd.Client.DataAccess.Portable
{
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Globalization;
using System.Reflection;

using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.Client.DataAccess.Specific;
using Intuit.Jalrato.Esd.Client.DataAccess.Specific.Utilities;
using Intuit.Jalrato.Esd.Core.Specific.Utilities;

    public abstract class PersistenceManager
    {
        private static readonly ClientLogger sLogger = ClientLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Each value maps to one branch of InstallOrUpgradePersistentStore. InstallationRequired
        /// means a missing or empty file, ReinstallationRequired means the version could not be
        /// read, UpgradeRequired means the stored version is lower than SchemaVersion, and Current
        /// means no work.
        /// </summary>
        public enum PersistentStoreInstallStatus
        {
            InstallationRequired = 0,
            UpgradeRequired,
            ReinstallationRequired,
            Current,
        }

        protected abstract string DatabaseName { get; }

        protected abstract string SchemaVersion { get; }

        protected abstract string InstallCommands { get; }

        protected abstract string ClearCommands { get; }

        /// <summary>
        /// Keyed by the directory string exactly as passed, so two spellings of the same folder get
        /// separate helpers.
        /// </summary>
        private Dictionary<string, IPersistenceHelper> mPersistenceHelpers = new Dictionary<string, IPersistenceHelper>();

        protected PersistenceManager()
        {

        }

        /// <summary>
        /// The check and the add both happen under the lock, so concurrent first calls for one
        /// directory create a single helper and later calls reuse it.
        /// </summary>
        public IPersistenceHelper GetPersistenceHelper(String directory)
        {
            lock(this)
            {
                if (!mPersistenceHelpers.ContainsKey(directory))
                {
                    mPersistenceHelpers.Add(directory, new SqlServerCEPersistenceHelper(Path.Combine(directory, DatabaseName)));
                }
            }

            return mPersistenceHelpers[directory];
        }

        /// <summary>
        /// A zero-length file counts as absent, so it leads to a fresh installation rather than a
        /// version query.
        /// </summary>
        public bool PersistentStoreExists(String directory)
        {
            FileInfo fileInfo = new FileInfo(Path.Combine(directory, DatabaseName));

            return ((fileInfo.Exists) && (fileInfo.Length > 0));
        }

        /// <summary>
        /// Any exception inside the try is logged and treated as needing reinstallation. That
        /// includes a missing SchemaVersion table and a version string that System.Version cannot
        /// parse in IsUpgradeRequired.
        /// </summary>
        public PersistentStoreInstallStatus GetPersistentStoreInstallStatus(String directory)
        {
            if (!PersistentStoreExists(directory))
            {
                return PersistentStoreInstallStatus.InstallationRequired;
            }

            string commandText = "SELECT Version FROM SchemaVersion;";

            IPersistenceHelper helper = GetPersistenceHelper(directory);

            try
            {
                string version = (string)helper.ExecuteNonTransactedScalar(commandText);

                // A null scalar, for example from a SchemaVersion table with no row, also forces
                // reinstallation instead of an upgrade.
                if (version == null)
                {
                    sLogger.Error("Unknown schema version. Requiring reinstallation.");

                    return PersistentStoreInstallStatus.ReinstallationRequired;
                }

                if (IsUpgradeRequired(version))
                {
                    return PersistentStoreInstallStatus.UpgradeRequired;
                }
            }
            catch(Exception ex)
            {
                sLogger.Error("Failed to get schema from " + directory, ex);

                return PersistentStoreInstallStatus.ReinstallationRequired;
            }

            return PersistentStoreInstallStatus.Current;
        }

        /// <summary>
        /// Uses System.Version, so components compare numerically. A stored 1.10 against an
        /// expected 1.9 needs no upgrade, while a stored 1.2 against an expected 1.10 does. A
        /// stored version above the expected one is reported as current.
        /// </summary>
        private bool IsUpgradeRequired(String version)
        {
            Version upgrade = new Version(SchemaVersion);
            Version current = new Version(version);

            bool isRequired = (current < upgrade);

            if (isRequired)
            {
                sLogger.Debug("Upgrade required. Expected schema version: " + upgrade.ToString() +", current schema version: " + current.ToString());
            }

            return isRequired;
        }

        /// <summary>
        /// Reinstallation deletes only the store file before installing again. An upgrade goes
        /// through UpgradePersistentStore, which removes the whole directory.
        /// </summary>
        public void InstallOrUpgradePersistentStore(String directory)
        {
            switch (GetPersistentStoreInstallStatus(directory))
            {
                case PersistentStoreInstallStatus.ReinstallationRequired:
                    {
                        UninstallPersistentStore(directory);

                        InstallPersistentStore(directory);

                        break;
                    }

                case PersistentStoreInstallStatus.InstallationRequired:
                    {
                        InstallPersistentStore(directory);

                        break;
                    }

                case PersistentStoreInstallStatus.UpgradeRequired:
                    {
                        UpgradePersistentStore(directory);

                        break;
                    }

                default:
                    {
                        // no work required
                        break;
                    }
            }
        }

        /// <summary>
        /// Splits the subclass ClearCommands with SqlFormatter.ParseCommandText and hands all the
        /// statements to the helper as one batch.
        /// </summary>
        public void ClearPersistentStore(String directory)
        {
            String[] commands = SqlFormatter.ParseCommandText(ClearCommands);

            IPersistenceHelper helper = GetPersistenceHelper(directory);
            
            helper.ExecuteNonQuery(commands);
        }

        /// <summary>
        /// Deletes only the store file and leaves the directory. Because PersistentStoreExists
        /// treats an empty file as absent, a zero-length file is left in place.
        /// </summary>
        public void UninstallPersistentStore(String directory)
        {
            if (PersistentStoreExists(directory))
            {
                File.Delete(Path.Combine(directory, DatabaseName));
            }
        }

        /// <summary>
        /// Order matters. The directory must exist before CreateDatabase, and the subclass script
        /// runs before the SchemaVersion table is created. A failure part way therefore leaves no
        /// version table, and the next status query falls into its catch.
        /// </summary>
        private void InstallPersistentStore(String directory)
        {
            DirectoryUtilities.CreateDirectoryIfMissing(directory, true);

            IPersistenceHelper helper = GetPersistenceHelper(directory);

            helper.CreateDatabase();

            string[] commands = SqlFormatter.ParseCommandText(InstallCommands);

            helper.ExecuteNonQuery(commands);

            InstallSchemaTable(helper);
        }

        /// <summary>
        /// Creates the SchemaVersion table and writes its single row with this class's
        /// SchemaVersion and the local current time; this is the row
        /// GetPersistentStoreInstallStatus reads back.
        /// </summary>
        private void InstallSchemaTable(IPersistenceHelper helper)
        {
            using (DbConnection connection = helper.OpenConnection())
            {
                using (DbTransaction transaction = connection.BeginTransaction())
                {
                    DbCommand command = connection.CreateCommand();

                    command.CommandText =
                        "CREATE TABLE SchemaVersion ( "           +
                        "    Version NVARCHAR(16) NOT NULL, "     +
                        "    LastUpdateDate DATETIME NOT NULL);";

                    helper.ExecuteNonQuery(command);

                    command.CommandText =
                        "INSERT INTO SchemaVersion (Version, LastUpdateDate) VALUES (" +
                            SqlFormatter.FormatString(SchemaVersion)                  + "," +
                            SqlFormatter.FormatDateTime(DateTime.Now)                 + ");";

                    helper.ExecuteNonQuery(command);
                }
            }
        }

        /// <summary>
        /// Upgrading is done by recursively deleting the entire directory, including any other
        /// files it holds, and then installing from scratch, so all stored data in that directory
        /// is lost.
        /// </summary>
        private void UpgradePersistentStore(String directory)
        {
            sLogger.Warning(string.Format(CultureInfo.InvariantCulture,
                "The persistent store '{0}' is out of date and upgrading has not been implemented. Deleting the persistent store directory...", Path.Combine(directory, DatabaseName)));
            Directory.Delete(directory, true);

            // attempt to install now
            InstallPersistentStore(directory);
        }
    }
}
