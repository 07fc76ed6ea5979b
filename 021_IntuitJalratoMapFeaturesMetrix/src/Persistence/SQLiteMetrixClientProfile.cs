using System;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

using Intuit.Jalrato.Map.Features.Metrix.Tracing;


namespace Intuit.Jalrato.Map.Features.Metrix.Persistence
{
    // The SQLiteMetrixClientProfile class contains the attributes and
    // behaviors of an SQLite data object that persists Metrix client
    // profile information for the METRiX API.
    internal class SQLiteMetrixClientProfile : MetrixClientProfileBase
    {
        #region Class Members

        private static string SQLITE_DB_NAME_FORMAT =
            "MetrixClientProfile_{0}.db3";
        private static string ENTITIES_CONFIGURATION_FORMAT =
            "metadata=res://*/MetrixClientProfileEntities.csdl" +
            "|res://*/MetrixClientProfileEntities.ssdl" +
            "|res://*/MetrixClientProfileEntities.msl;provider=" +
            "System.Data.SQLiteV1.0.61.0" +
            ";provider connection string=\"{0}\"";
        private static string SQLITE_CONNECTION_STRINGFORMAT =
            "data source={0}";

        // The SQLITE_INSTALL_COMMANDS string represents a batch of
        // sqlite statements to create the database tables.
        private static string SQLITE_INSTALL_COMMANDS =
            " CREATE TABLE " +
            "ClientProfile " +
            "(ClientProfileId INTEGER PRIMARY KEY AUTOINCREMENT, " +
            "MetrixSource GUID NOT NULL, " +
            "NetworkUtcDateTime DATETIME, " +
            "LocalUtcDateTime DATETIME, " +
            "IsMetrixSendingEnabled BIT NOT NULL); " +
            "CREATE TABLE " +
            "RegisteredApplicationConfiguration " +
            "(RegisteredApplicationConfiguration INTEGER PRIMARY KEY AUTOINCREMENT, " +
            "ApplicationConfigurationId INTEGER NOT NULL);";

        #endregion


        #region Constructors

        internal SQLiteMetrixClientProfile()
        {
            PersistentStoreDirectoryPath =
                MetrixConfiguration.Current.
                    VersionSpecificLocalDataFolder;

            string databaseFileName =
                string.Format(
                    CultureInfo.InvariantCulture,
                    SQLITE_DB_NAME_FORMAT,
                    MetrixClientProfileSchemaVersion);

            PersistentStoreFilePath =
                Path.Combine(
                    PersistentStoreDirectoryPath,
                    databaseFileName);

            ConnectionString =
                string.Format(
                    CultureInfo.InvariantCulture,
                    SQLITE_CONNECTION_STRINGFORMAT,
                    PersistentStoreFilePath);

            EntitiesConfiguration =
                string.Format(
                    CultureInfo.InvariantCulture,
                    ENTITIES_CONFIGURATION_FORMAT,
                    ConnectionString);
        }

        #endregion


        #region Class Properties

        // The PersistentStoreDirectoryPath contains the fully
        // qualified name of the directory that holds cache files.
        private string PersistentStoreDirectoryPath
        {
            get;
            set;
        }


        // The PersistentStoreFilePath contains the fully
        // qualified name of the file that holds SQLite client profile
        // data.
        private string PersistentStoreFilePath
        {
            get;
            set;
        }


        // The ConnectionString property contains a string that
        // describes the SQLite database connection.
        private string ConnectionString
        {
            get;
            set;
        }


        // The EntitiesConfiguration property contains a string that
        // contains the database connection information, which
        // includes things like the database type and version
        // as well as the URI of the database itself.  These entities
        // settings are required to allow entity framework to work with
        // database providers other than the default SqlClient (which
        // requires Microsoft SQL Server).
        internal string EntitiesConfiguration
        {
            get;
            private set;
        }
        #endregion


        #region Class Methods

        // The MetrixClientProfileEntitiesObjectContext property returns
        // a new Entity Framework data object for the database.
        internal override MetrixClientProfileEntities MetrixClientProfileEntitiesObjectContext
        {
            get
            {
                return new MetrixClientProfileEntities(EntitiesConfiguration);
            }
        }
        
        // The Create method creates a database file if it does not
        // already exist.
        protected override void Create()
        {
            if (!File.Exists(PersistentStoreFilePath))
            {
                // Create the directory that contains the Metrix data
                // files (if it doesn't already exist).
                //
                // NOTE: An empty security settings object is passed
                // as a parameter to construct a blank file security
                // access control list for this directory.
                DirectorySecurity directorySecurity =
                        new DirectorySecurity();

                // Add a new rule that allows any process to have full
                // control over this directory and its contents.
                directorySecurity.AddAccessRule(
                    GetFileSystemAccessRule(
                        new SecurityIdentifier(
                            WellKnownSidType.WorldSid,
                            null)));

                // Add a new rule that allows the LocalSystem to
                // have full control over this directory and its
                // contents.
                directorySecurity.AddAccessRule(
                    GetFileSystemAccessRule(
                        new SecurityIdentifier(
                            WellKnownSidType.LocalSystemSid,
                            null)));

                Directory.CreateDirectory(
                    PersistentStoreDirectoryPath,
                    directorySecurity);

                // Open a new file (an SQLite database) and close it
                // so that it can be opened by the entity framework
                // SQLite provider.
                File.Create(PersistentStoreFilePath).Close();

                // Create the database tables.
                using (SQLiteConnection sqliteConnection = new SQLiteConnection(ConnectionString))
                {
                    sqliteConnection.Open();

                    using (SQLiteTransaction transaction = sqliteConnection.BeginTransaction())
                    {
                        using (var sqliteCommand = new SQLiteCommand(sqliteConnection))
                        {
                            sqliteCommand.CommandText = SQLITE_INSTALL_COMMANDS;
                            sqliteCommand.ExecuteNonQuery();
                        }

                        transaction.Commit();
                    }
                }

                using (MetrixClientProfileEntities metrixClientProfileEntitesObjectContext =
                    MetrixClientProfileEntitiesObjectContext)
                {
                    Guid metrixSource = Guid.NewGuid();
                    MetrixTraceSource.Instance.Info("Metrix Source created: '" + metrixSource.ToString() + "'.");

                    metrixClientProfileEntitesObjectContext.AddToClientProfile(
                        new ClientProfile()
                        {
                            MetrixSource = metrixSource,
                            IsMetrixSendingEnabled = true
                        });

                    metrixClientProfileEntitesObjectContext.SaveChanges();
                }
            }
        }


        internal override void Delete()
        {
            // If the database file exists, delete it.  If it doesn't
            // exist, do nothing.
            if (File.Exists(PersistentStoreFilePath))
            {
                File.Delete(PersistentStoreFilePath);
            }
        }


        // The GetFileSystemAccessRule method returns a new access rule
        // for the file system based on the provided identity
        // reference.
        private static FileSystemAccessRule GetFileSystemAccessRule(
            IdentityReference identityReference)
        {
            return new FileSystemAccessRule(
                        identityReference,
                        FileSystemRights.FullControl,
                        InheritanceFlags.ContainerInherit |
                            InheritanceFlags.ObjectInherit,
                        PropagationFlags.None,
                        AccessControlType.Allow);
        }

        #endregion
    }
}
