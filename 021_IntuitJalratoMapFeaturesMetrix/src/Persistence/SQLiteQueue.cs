/*
 * Provides a SQLite-backed message queue whose database file is keyed by an application
 * configuration id and the queue schema version. The constructor derives, in order, the file path,
 * the SQLite connection string and the entity-model connection string that embeds it. Create
 * builds the file, the directory and both tables only when the file is absent, then seeds one
 * configuration row and records the id in the profile store. The object-context property hands out
 * a fresh context on every read, and Delete removes only the database file.
 */
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Intuit.Jalrato.Map.Features.Metrix.Persistence
{
    internal class SQLiteQueue : MessageQueueBase
    {
        /// <summary>
        /// Filled with the application configuration id and then the schema version, so id 7 under
        /// schema version 3 gives "Metrix_7_3.db3" and each schema version gets its own file.
        /// </summary>
        private static string SQLITE_DB_NAME_FORMAT = "Metrix_{0}_{1}.db3";

        /// <summary>
        /// Entity-model connection string: {0} receives the full SQLite connection string, which
        /// sits inside the escaped quotes of the provider connection string part.
        /// </summary>
        private static string ENTITIES_CONFIGURATION_FORMAT =
            "metadata=res://*/MetrixClientEntities.csdl"
            + "|res://*/MetrixClientEntities.ssdl"
            + "|res://*/MetrixClientEntities.msl"
            + ";provider=System.Data.SQLiteV1.0.61.0"
            + ";provider connection string=\"{0}\"";

        private static string SQLITE_CONNECTION_STRINGFORMAT = @"data source={0}";

        /// <summary>
        /// Script run once by Create inside a single transaction, creating the queue table and the
        /// per-application configuration table.
        /// </summary>
        private static string SQLITE_INSTALL_COMMANDS =
                        " CREATE TABLE QueueItem (" +
                            "QueueItemId INTEGER PRIMARY KEY AUTOINCREMENT, " +
                            "CreateDate DATETIME NOT NULL, " +
                            "ProcessedDate DATETIME, " +
                            "Processed bit, " +
                            "Content ntext NOT NULL, " +
                            "AssemblyQualifiedContentType ntext NOT NULL, " +
                            "NumberOfConsecutiveFailedProcessAttempts INTEGER NOT NULL" +
                            ");" +
                            "CREATE TABLE MetrixClientConfiguration (" +
                            "MetrixClientConfigurationId INTEGER PRIMARY KEY AUTOINCREMENT, " +
                            "ApplicationConfigurationId INTEGER NOT NULL, " +
                            "ThrottlingPercentageTimes1000 INTEGER, " +
                            "IsMetrixSender BIT, " +
                            "LastTimeValuesRetrievedFromService DATETIME, " +
                            "LastTimeRemoteValuesWereUpdated DATETIME, " +
                            "NumberOfConsecutiveConfigCheckFailures INTEGER NOT NULL, " +
                            "IsMetrixSendingEnabled BIT NOT NULL, " +
                            "EndpointName NTEXT, " +
                            "EndpointProtocol NTEXT, " +
                            "QuickBaseEndpointAppId NTEXT, " +
                            "QuickBaseEndpointUserTicket NTEXT, " +
                            "QuickBaseEndpointAppToken NTEXT, " +
                            "SoapWebServiceEndpointUrl NTEXT, " +
                            "SoapWebServiceSoapProtocolVersion NTEXT, " +
                            "MaxBatchSize INTEGER NOT NULL" +
                            ");";

        /// <summary>
        /// Kept so Create can write it into the seeded configuration row and the profile
        /// registration.
        /// </summary>
        private int mApplicationConfigurationId;

        /// <summary>
        /// The steps run in dependency order: the file path needs the directory, the connection
        /// string needs the file path, and the entities configuration needs the connection string.
        /// </summary>
        internal SQLiteQueue(int applicationConfigurationId)
        {
            PersistentStoreDirectoryPath = MetrixConfiguration.Current.VersionSpecificLocalDataFolder;

            string queueFileName = string.Format(CultureInfo.InvariantCulture, SQLITE_DB_NAME_FORMAT, applicationConfigurationId, MessageQueueSchemaVersion);

            this.PersistentStoreFilePath = Path.Combine(this.PersistentStoreDirectoryPath, queueFileName);

            this.ConnectionString = string.Format(CultureInfo.InvariantCulture, SQLITE_CONNECTION_STRINGFORMAT, this.PersistentStoreFilePath);

            this.EntitiesConfiguration = string.Format(CultureInfo.InvariantCulture, ENTITIES_CONFIGURATION_FORMAT, this.ConnectionString);

            this.mApplicationConfigurationId = applicationConfigurationId;
        }

        private string PersistentStoreDirectoryPath { get; set; }

        private string PersistentStoreFilePath { get; set; }

        private string ConnectionString { get; set; }

        private string EntitiesConfiguration { get; set; }

        /// <summary>
        /// Each read builds a new context from the stored configuration, so callers own it and
        /// should dispose it, as Create does with using blocks.
        /// </summary>
        internal override MetrixClientEntities MetrixClientEntitesObjectContext
        {
            get
            {
                return new MetrixClientEntities(this.EntitiesConfiguration);
            }
        }

        /// <summary>
        /// Integer division truncates to whole megabytes, so a 1.5 MB file reports 1 and anything
        /// under 1 MB reports 0; a missing file throws instead of returning 0.
        /// </summary>
        internal override long MetrixQueueFileSize
        {
            get
            {
                if (File.Exists(this.PersistentStoreFilePath))
                {
                    FileInfo persistentStoreFileInfo = new FileInfo(this.PersistentStoreFilePath);
                    return persistentStoreFileInfo.Length / (1024 * 1024);//size in mega bytes
                }
                else { throw new FileNotFoundException("Unable to locate application datastore file."); }
            }
        }

        /// <summary>
        /// Does nothing when the file already exists, so an existing database is neither checked
        /// nor altered.
        /// </summary>
        protected override void Create()
        {
            if (!File.Exists(this.PersistentStoreFilePath))
            {
                DirectorySecurity directorySecurity = new DirectorySecurity();
                directorySecurity.AddAccessRule(GetFileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null)));
                directorySecurity.AddAccessRule(GetFileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null)));

                Directory.CreateDirectory(this.PersistentStoreDirectoryPath, directorySecurity);
                // The returned stream is closed at once so the empty file is not held open while
                // SQLite opens its own connection.
                File.Create(this.PersistentStoreFilePath).Close();

                using (SQLiteConnection connection = new SQLiteConnection(this.ConnectionString))
                {
                    connection.Open();
                    // The tables are created in one transaction, so either both exist after Commit
                    // or neither does.
                    using (SQLiteTransaction transaction = connection.BeginTransaction())
                    {
                        using (SQLiteCommand command = new SQLiteCommand(connection))
                        {
                            command.CommandText = SQLITE_INSTALL_COMMANDS;
                            command.ExecuteNonQuery();
                        }
                        transaction.Commit();
                    }
                }

                // Seeds the single configuration row for this id; columns not set here keep
                // whatever values the entity supplies.
                using (var db = this.MetrixClientEntitesObjectContext)
                {
                    db.AddToMetrixClientConfiguration(new MetrixClientConfiguration()
                    {
                        ApplicationConfigurationId = mApplicationConfigurationId,
                        NumberOfConsecutiveConfigCheckFailures = 0,
                        IsMetrixSendingEnabled = true
                    });

                    db.SaveChanges();
                }

                // Records this id in the SQLite profile store, which is separate from this queue's
                // own file.
                using (var profileDb = MetrixClientProfileBase.GetMessageQueue(PersistenceImplementation.SQLite).MetrixClientProfileEntitesObjectContext)
                {
                    profileDb.AddToRegisteredApplicationConfiguration(new RegisteredApplicationConfiguration()
                    {
                        ApplicationConfigurationId = this.mApplicationConfigurationId
                    });

                    profileDb.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Missing files are ignored; the directory created by Create is left in place.
        /// </summary>
        internal override void Delete()
        {
            if (File.Exists(this.PersistentStoreFilePath))
            {
                File.Delete(this.PersistentStoreFilePath);
            }
        }

        /// <summary>
        /// The inheritance flags pass the rule down to subfolders and files created inside the
        /// directory.
        /// </summary>
        private static FileSystemAccessRule GetFileSystemAccessRule(IdentityReference identityReference)
        {
            return new FileSystemAccessRule(identityReference,
                FileSystemRights.FullControl,
                InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                PropagationFlags.None,
                AccessControlType.Allow);
        }
    }
}
