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
    /// Represents the metrix client profile that is managing the persistence 
    /// of the client profile meta data on the local system in a 
    /// SQL Server Compact database.
    /// </summary>
    internal class SqlServerCompactMetrixClientProfile : MetrixClientProfileBase
    {
        /// <summary>
        /// The file format for naming the Metrix Client Profile database.
        /// </summary>
        /// <remarks>
        /// Parameters:
        ///    0. Metrix Client Profile schema version
        /// </remarks>
        private static string DATABASE_NAME_FORMAT = "MetrixClientProfile_{0}.sdf";

        /// <summary>
        /// The file format for a Entities Connection String.
        /// </summary>
        /// <remarks>
        /// Parameters:
        ///    0. Provider connection string
        /// </remarks>
        private static string ENTITIES_CONNECTION_STRING_FORMAT =
            "metadata=res://*/Models.MetrixClientProfile.csdl|res://*/Models.MetrixClientProfile.ssdl|res://*/Models.MetrixClientProfile.msl;provider=System.Data.SqlServerCe.4.0;provider connection string=\"{0}\"";

        /// <summary>
        /// The file format for the Provider Connection String.
        /// </summary>
        /// <remarks>
        /// Parameters:
        ///    0. Database file path.
        /// </remarks>
        private static string PROVIDER_CONNECTION_STRING_FORMAT = "data source={0}";

        /// <summary>
        /// Initializes a new instance of the <see cref="SqlServerCompactMetrixClientProfile"/> class.
        /// </summary>
        internal SqlServerCompactMetrixClientProfile()
        {
            // The name depends only on the profile schema version, not on any application id, e.g.
            // version 2 gives "MetrixClientProfile_2.sdf".
            PersistentStoreDirectoryPath = MetrixConfiguration.Current.VersionSpecificLocalDataFolder;

            string databaseName =
                string.Format(CultureInfo.InvariantCulture, DATABASE_NAME_FORMAT, MetrixClientProfileSchemaVersion);

            PersistentStoreFilePath = Path.Combine(PersistentStoreDirectoryPath, databaseName);

            // The entity string embeds this in double quotes, so the path must not contain a
            // double quote.
            ConnectionString = string.Format(CultureInfo.InvariantCulture, PROVIDER_CONNECTION_STRING_FORMAT,
                                             PersistentStoreFilePath);

            // prepare the entity model's connection string
            EntitiesConfiguration =
                string.Format(
                    CultureInfo.InvariantCulture, ENTITIES_CONNECTION_STRING_FORMAT, ConnectionString);
        }

        private string[] DatabaseCreationScriptCommands
        {
            get
            {
                // The embedded script is re-read on every access; true lets a byte order mark
                // choose the encoding.
                using (var reader = new StreamReader(new MemoryStream(Resources.CreateMetrixClientProfileDatabase), true))
                {
                    string text = reader.ReadToEnd().Trim();

                    // Case-sensitive split on "GO" anywhere in the text, so the script must not
                    // contain that upper-case sequence except as a batch separator.
                    return text.Split(new string[] {"GO"}, StringSplitOptions.RemoveEmptyEntries);
                }
            }
        }

        private string PersistentStoreDirectoryPath { get; set; }

        private string PersistentStoreFilePath { get; set; }

        private string ConnectionString { get; set; }

        /// <summary>
        /// Gets an <see cref="string"/> value that represents the entity model configuration.
        /// </summary>
        internal string EntitiesConfiguration { get; private set; }

        /// <summary>
        /// Gets an <see cref="MetrixClientProfileEntities"/> value that represents the metrix client profile
        /// entities for this persistence store of Metrix events.
        /// </summary>
        internal override MetrixClientProfileEntities MetrixClientProfileEntitiesObjectContext
        {
            // A new context is built on every access; the caller disposes it.
            get { return new MetrixClientProfileEntities(EntitiesConfiguration); }
        }

        /// <summary>
        /// Creates a new Metrix client profile database file if one does not exist at 
        /// the application configuration id and message schema version.
        /// </summary>
        protected override void Create()
        {
            //// if the database does not exist, create storage for it
            if (File.Exists(PersistentStoreFilePath) == false)
            {
                // Skipped entirely once the file exists, so a partly built file would never be
                // finished; the catch below deletes it for that reason. Everyone and LocalSystem
                // get inherited Modify rights so other accounts can use the same profile database.
                var directorySecurity = new DirectorySecurity();

                directorySecurity.AddAccessRule(
                    GetFileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null)));

                directorySecurity.AddAccessRule(
                    GetFileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null)));

                // The access rules take effect only when the directory is created here.
                Directory.CreateDirectory(PersistentStoreDirectoryPath, directorySecurity);

                try
                {
                //// 1. Create the file
                using (var engine = new SqlCeEngine(ConnectionString))
                {
                    engine.CreateDatabase();
                }

                //// 2. Create the database
                using (var connection = new SqlCeConnection(ConnectionString))
                {
                    connection.Open();

                    // One transaction keeps the script all-or-nothing.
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

                //// 3. Create the client profile table
                using (MetrixClientProfileEntities metrixClientProfileEntitiesObjectContext =
                    MetrixClientProfileEntitiesObjectContext)
                {
                    //// create initial metrix client profile
                    Guid clientProfileGuid = Guid.NewGuid();
                    // A random GUID is made only when the file is first created, so deleting the
                    // file gives this machine a new Metrix source value.
                    MetrixTraceSource.Instance.Info("Metrix Source created: '" + clientProfileGuid.ToString() + "'.");

                    metrixClientProfileEntitiesObjectContext.AddToClientProfiles(
                        new ClientProfile
                        {
                            MetrixSource = clientProfileGuid.ToString(),
                            IsMetrixSendingEnabled = true
                        });

                    metrixClientProfileEntitiesObjectContext.SaveChanges();
                }
                }
                catch
                {
                    // Deleting the file lets the next Create retry from scratch; the exception is
                    // rethrown.
                    Delete();
                    throw;
                }
            }
        }

        /// <summary>
        /// Deletes the client profile data store.
        /// </summary>
        internal override void Delete()
        {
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
                                            InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                                            PropagationFlags.None,
                                            AccessControlType.Allow);
        }
    }
}
