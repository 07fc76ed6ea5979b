using System;
using System.Data.SqlServerCe;
using System.Globalization;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using Intuit.Jalrato.Map.Features.Metrix.Models;
using Intuit.Jalrato.Map.Features.Metrix.Properties;
using Intuit.Jalrato.Map.Features.Metrix.Tracing;

namespace Intuit.Jalrato.Map.Features.Metrix.Persistence
{
    /// <summary>
    /// Represents an isolated message queue that is managing the storage of 
    /// of Metrix events on the local system persisted in a SQL Server Compact database (*.sdf).
    /// </summary>
    internal class SqlServerCompactMessageQueue : MessageQueueBase
    {
        /// <summary>
        /// The file format for naming the Metrix database.
        /// </summary>
        /// <remarks>
        /// Parameters:
        ///    0. Intuit application configuration id
        ///    1. Database schema version
        /// </remarks>
        private static string DATABASE_NAME_FORMAT = "Metrix_{0}_{1}.sdf";

        /// <summary>
        /// The file format for a Entities Connection String.
        /// </summary>
        /// <remarks>
        /// Parameters:
        ///    0. Provider connection string
        /// </remarks>
        private static string ENTITIES_CONNECTION_STRING_FORMAT =
            "metadata=res://*/Models.Metrix.csdl|res://*/Models.Metrix.ssdl|res://*/Models.Metrix.msl;provider=System.Data.SqlServerCe.4.0;provider connection string=\"{0}\"";

        /// <summary>
        /// The file format for the Provider Connection String.
        /// </summary>
        /// <remarks>
        /// Parameters:
        ///    0. Database file path.
        /// </remarks>
        private static string PROVIDER_CONNECTION_STRING_FORMAT = "Data Source={0}";

        /// <summary>
        /// The application configuration id pertaining to this persistence 
        /// store of Metrix events.
        /// </summary>
        private int mApplicationConfigurationId;

        /// <summary>
        /// Initializes a new instance of the <see cref="SqlServerCompactMessageQueue"/> class
        /// that represents an isolated message queue managing the persistence of 
        /// Metrix events on the local system in a SQL Server Compact database.
        /// </summary>
        /// <param name="applicationConfigurationId">The application configuration id  
        /// pertaining to this persistence store of Metrix events.</param>
        internal SqlServerCompactMessageQueue(int applicationConfigurationId)
        {
            // Stores live in the version-specific data folder, so each version keeps its own
            // files.
            PersistentStoreDirectoryPath = MetrixConfiguration.Current.VersionSpecificLocalDataFolder;

            // One file per application configuration id and schema version, e.g. id 42 with schema
            // version 3 gives "Metrix_42_3.sdf"; a new schema version leads Create to build a new
            // file instead of changing the old one.
            string databaseName =
                string.Format(CultureInfo.InvariantCulture, DATABASE_NAME_FORMAT,
                              applicationConfigurationId, MessageQueueSchemaVersion);

            PersistentStoreFilePath = Path.Combine(PersistentStoreDirectoryPath, databaseName);

            ConnectionString = string.Format(CultureInfo.InvariantCulture, PROVIDER_CONNECTION_STRING_FORMAT,
                                             PersistentStoreFilePath);

            // The provider string is embedded in double quotes, so the file path must not itself
            // contain a double quote.
            EntitiesConnectionString = string.Format(CultureInfo.InvariantCulture, ENTITIES_CONNECTION_STRING_FORMAT,
                                             ConnectionString); 
 
            mApplicationConfigurationId = applicationConfigurationId;
        }

        private string[] DatabaseCreationScriptCommands
        {
            get
            {
                // The embedded script is read and split again on every access; passing true lets a
                // byte order mark choose the encoding.
                using (var reader = new StreamReader(new MemoryStream(Resources.CreateMetrixDatabase), true))
                {
                    string text = reader.ReadToEnd().Trim();

                    // The split is case-sensitive and matches "GO" anywhere in the text, not only
                    // on a line of its own, so the script must not use that upper-case sequence
                    // inside a statement. Empty pieces are dropped.
                    return text.Split(new string[] { "GO" }, StringSplitOptions.RemoveEmptyEntries);
                }
            }
        }

        private string PersistentStoreDirectoryPath { get; set; }

        private string PersistentStoreFilePath { get; set; }

        private string ConnectionString { get; set; }

        private string EntitiesConnectionString { get; set; }

        /// <summary>
        /// Gets an <see cref="MetrixEntities"/> value that represents the metrix entities
        /// for this persistence store of Metrix events.
        /// </summary>
        internal override MetrixEntities MetrixEntitiesObjectContext
        {
            // Each access builds a new context; the caller owns it and must dispose it, as Create
            // does.
            get { return new MetrixEntities(EntitiesConnectionString); }
        }

        /// <summary>
        /// Gets the file size (Megabytes) of the metrix event queue.
        /// </summary>
        internal override long MetrixQueueFileSize
        {
            get
            {
                if (File.Exists(PersistentStoreFilePath))
                {
                    // Integer division truncates: 1,572,864 bytes reports 1, and any file under
                    // 1,048,576 bytes reports 0.
                    var datastoreFileInfo = new FileInfo(PersistentStoreFilePath);

                    // convert bytes to Megabytes
                    return datastoreFileInfo.Length / (1024 * 1024);
                }

                // A missing file throws rather than reporting zero.
                throw new FileNotFoundException("Unable to locate application datastore file.");
            }
        }

        /// <summary>
        /// Creates a new Metrix events database file if one does not exist at 
        /// the application configuration id and message schema version.
        /// </summary>
        protected override void Create()
        {

            //// if the database does not exist, create storage for it
            if (File.Exists(PersistentStoreFilePath) == false)
            {
                // An existing file is taken as complete and nothing below is re-run, which is why
                // any failure deletes the file. Everyone and LocalSystem get Modify rights
                // inherited by subfolders and files, so processes under other accounts can write
                // the database.
                var directorySecurity = new DirectorySecurity();

                directorySecurity.AddAccessRule(
                    GetFileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null)));

                directorySecurity.AddAccessRule(
                    GetFileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null)));

                // The access rules apply only if the directory is created here; an existing
                // directory keeps its permissions.
                Directory.CreateDirectory(PersistentStoreDirectoryPath, directorySecurity);

                try
                {
                //// 1. Create the database file
                using (var engine = new SqlCeEngine(ConnectionString))
                {
                    // Produces an empty database file; tables come from the script in the next
                    // step.
                    engine.CreateDatabase();
                }


                //// 2. Create the database
                using (var connection = new SqlCeConnection(ConnectionString))
                {
                    connection.Open();

                    // Running every script batch in one transaction keeps the schema
                    // all-or-nothing.
                    using (var transaction = connection.BeginTransaction())
                    {
                        foreach (string commandText in DatabaseCreationScriptCommands)
                        {
                            using (var command = new SqlCeCommand(commandText, connection, transaction))
                            {
                                command.ExecuteNonQuery();
                            }
                        }

                        transaction.Commit();
                    }
                }

                //// 3. Create metrix client configuration
                using (MetrixEntities metrixEntitiesObjectContext = MetrixEntitiesObjectContext)
                {
                    // A new queue starts with sending enabled and no configuration check failures.
                    metrixEntitiesObjectContext.AddToMetrixClientConfigurations(
                        new MetrixClientConfiguration
                        {
                            ApplicationConfigurationId = mApplicationConfigurationId,
                            NumberOfConsecutiveConfigCheckFailures = 0,
                            IsMetrixSendingEnabled = true
                        });

                    metrixEntitiesObjectContext.SaveChanges();
                }

                //// 4. Create registered applications at each source.

                //// a) metrix client profile
                using (MetrixClientProfileEntities metrixClientProfileEntitiesObjectContext =
                    MetrixClientProfileBase.GetClientProfile().MetrixClientProfileEntitiesObjectContext)
                {
                    // This row is written to the shared client profile database, which Delete
                    // below does not touch.
                    metrixClientProfileEntitiesObjectContext.AddToRegisteredApplicationConfigurations(
                        new RegisteredApplicationConfiguration
                            {
                                ApplicationConfigurationId = mApplicationConfigurationId
                            });

                    metrixClientProfileEntitiesObjectContext.SaveChanges();
                }
                }
                catch
                {
                    // Removing the file makes the next Create start from scratch; the original
                    // exception still reaches the caller.
                    Delete();
                    throw;
                }
            }
        }

        /// <summary>
        /// Deletes the application data store.
        /// </summary>
        internal override void Delete()
        {
            // Only the database file is removed; the directory and its permissions remain.
            if (File.Exists(PersistentStoreFilePath))
            {
                File.Delete(PersistentStoreFilePath);
            }
        }

        /// <summary>
        /// Gets a <see cref="FileSystemAccessRule"/> for the specified identity reference.
        /// </summary>
        /// <param name="identityReference">The identity reference.</param>
        /// <returns>A File System access rule with modify rights for the specified identity reference.</returns>
        private static FileSystemAccessRule
            GetFileSystemAccessRule(IdentityReference identityReference)
        {
            return new FileSystemAccessRule(identityReference, FileSystemRights.Modify | FileSystemRights.Synchronize,
                InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None,
                AccessControlType.Allow);
        }
    }
}
