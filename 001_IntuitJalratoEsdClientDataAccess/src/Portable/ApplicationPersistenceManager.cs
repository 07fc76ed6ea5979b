/*
 * Defines the per-application update-service database as a singleton subclass of
 * PersistenceManager. It supplies the database's file name, its schema version, the script that
 * builds the schema and the script that empties it. The install script creates every table first
 * and only then adds the foreign keys, so each constraint refers to a table that already exists.
 * Deletion rules are carried by those keys. Removing a DeliveryTarget row cascades to its
 * Application, Component and DeliveryPackage rows, and from there to their settings, usage, job
 * and per-activity log rows. The clear script deletes children before parents, so it does not
 * depend on those cascades.
 */
using System;

namespace Intuit.Jalrato.Esd.Client.DataAccess.Portable
{
    /// <summary>
    /// Only one instance exists: it is created during type initialization and reached through
    /// Instance. The private constructor keeps other code from making more.
    /// </summary>
    public class ApplicationPersistenceManager : PersistenceManager
    {
        #region Data

        /// <summary>
        /// This is the file name this store is kept under. GlobalPersistenceManager returns a
        /// different name for its job and cache tables, so the two sets of tables are never in the
        /// same file.
        /// </summary>
        protected override string DatabaseName
        {
            get { return "UpdateService.sdf"; }
        }

        /// <summary>
        /// For internal use only
        /// </summary>
        protected override string SchemaVersion
        {
            get
            {
                // The version is a fixed string. It is the only value in this class that names
                // which schema DB_INSTALL_COMMANDS builds, so keep the two in step when a table
                // definition changes.
                return "4.1.0";
            }
        }

        /// <summary>
        /// This is built once when the type is initialized, before any read of Instance, so every
        /// caller shares this object.
        /// </summary>
        private static readonly ApplicationPersistenceManager sInstance =
            new ApplicationPersistenceManager();

        /// <summary>
        /// This is one semicolon-separated script, and DeliveryTarget is its root. Each target row
        /// is unique on (Domain, ParentName, Name, Version). ParentName is NOT NULL with an
        /// empty-string default, so a target with no parent is keyed by ''. Application and
        /// Component each carry a UNIQUE DeliveryTargetId, making each of them one-to-one with its
        /// target. UXSettings.ApplicationId and ReporterSettings.ApplicationId are BIGINT
        /// references to Application.Id, not the NVARCHAR ApplicationId text column. UXSettings
        /// allows one row per (ApplicationId, Locale), while ReporterSettings allows one row per
        /// application.
        /// </summary>
        private const string DB_INSTALL_COMMANDS =
            "CREATE TABLE DeliveryTarget (" +
            "  Id BIGINT PRIMARY KEY IDENTITY (1,1)," +
            "  Domain NVARCHAR(16) NOT NULL," +
            "  ParentName NVARCHAR(32) NOT NULL DEFAULT ''," +
            "  Name NVARCHAR(40) NOT NULL," +
            "  Version NVARCHAR(16) NOT NULL," +
            "  RegistrationDateTime DATETIME NOT NULL," +
            "  Unregistered BIT NOT NULL DEFAULT 0," +
            "  LastServerCheck DATETIME," +
            "  LastAuthorPhaseHash NVARCHAR(32)," +
            "  LastTestPhaseHash NVARCHAR(32)," +
            "  LastVerifiedPhaseHash NVARCHAR(32)," +
            "  LastLivePhaseHash NVARCHAR(32)," +
            "  AuthorPhase BIT," +
            "  TestPhase BIT," +
            "  VerifiedPhase BIT," +
            "  LivePhase BIT," +
            "  UNIQUE(Domain, ParentName, Name, Version));" +

            "CREATE TABLE Application (" +
            "  Id BIGINT PRIMARY KEY IDENTITY (1,1)," +
            "  DeliveryTargetId BIGINT NOT NULL UNIQUE," +
            "  ApplicationId NVARCHAR(255) NOT NULL UNIQUE," +
            "  AutomaticUpdateSetting NVARCHAR(45)," +
            "  TimeOfDay NVARCHAR(4)," +
            "  Monday BIT NOT NULL DEFAULT 0," +
            "  Tuesday BIT NOT NULL DEFAULT 0," +
            "  Wednesday BIT NOT NULL DEFAULT 0," +
            "  Thursday BIT NOT NULL DEFAULT 0," +
            "  Friday BIT NOT NULL DEFAULT 0," +
            "  Saturday BIT NOT NULL DEFAULT 0," +
            "  Sunday BIT NOT NULL DEFAULT 0," +
            "  SharedDownloadsClient BIT NOT NULL DEFAULT 0," +
            "  SharedDownloadsServer BIT NOT NULL DEFAULT 0," +
            "  PermitDiagnosticDataUpload BIT NOT NULL DEFAULT 1," +
            "  RemindMeLaterDate DATETIME," +
            "  LastCheckForUpdatesReminder DATETIME NOT NULL," +
            "  MessageServer NVARCHAR(300)," +
            "  MetricsServer NVARCHAR(300)," +
            "  MessageLimit INT NOT NULL DEFAULT 100," +
            "  SharedDownloadsFeatureEnabled BIT NOT NULL DEFAULT 0," +
            "  LastUsedDateTime DATETIME NOT NULL," +
            "  InactiveIfNotUsedDays INTEGER NOT NULL DEFAULT 30," +
            "  InternetConnectionMethod NVARCHAR(45)," +
            "  IsMetricsSender BIT," +
            "  IsSendingEnabled BIT NOT NULL DEFAULT 0," +
            "  SamplePercent INT NOT NULL DEFAULT 0," +
            "  SendAllFailures BIT NOT NULL DEFAULT 0," +
            "  InstallLoggingMode NVARCHAR(45)," +
            "  ServerLoggingMode NVARCHAR(45));" +

            "CREATE TABLE Component (" +
            "  Id BIGINT PRIMARY KEY IDENTITY (1,1)," +
            "  DeliveryTargetId BIGINT NOT NULL UNIQUE," +
            "  ApplicationId NVARCHAR(255) NOT NULL," +
            "  ComponentId NVARCHAR(255) NOT NULL," +
            "  Enabled BIT NOT NULL DEFAULT 1," +
            "  AutomaticUpdateSetting NVARCHAR(45)," +
            "  UNIQUE(ApplicationId, ComponentId));" +

            "CREATE TABLE UXSettings (" +
            "  Id BIGINT PRIMARY KEY IDENTITY (1,1)," +
            "  ApplicationId BIGINT NOT NULL," +
            "  Locale NVARCHAR(25)," +
            "  AppIconLocation NVARCHAR(512)," +
            "  Theme NVARCHAR(45)," +
            "  BackgroundColor NVARCHAR(45)," +
            "  BackgroundImageLocation NVARCHAR(512)," +
            "  BackgroundImageLayout NVARCHAR(45)," +
            "  BannerImageLocation NVARCHAR(512)," +
            "  BaseFlatStyle NVARCHAR(45)," +
            "  BaseFontFamilyName NVARCHAR(255)," +
            "  BaseFontSizeInPoints NUMERIC(4,2)," +
            "  ForegroundColor NVARCHAR(45)," +
            "  RecommendedAutomaticUpdateSetting NVARCHAR(45)," +
            "  UpdateWebsiteUri NVARCHAR(300)," +
            "  UpdatesByMailSupported BIT NOT NULL DEFAULT 0," +
            "  PrivacyStatementUri NVARCHAR(300)," +
            "  CustomerSupportWebsiteUri NVARCHAR(300)," +
            "  CustomerSupportPhoneNumber NVARCHAR(45)," +
            "  UpdatesByMailPhoneNumber NVARCHAR(45)," +
            "  SupportedAutomaticUpdateSettings NVARCHAR(255)," +
            "  HighlightColor NVARCHAR(45)," +
            "  MaxDaysBetweenServerChecks INTEGER," +
            "  UNIQUE (ApplicationId, Locale)," +
            "  DisplayName NVARCHAR(60)," +
            "  ShortDisplayName NVARCHAR(30));" +

            "CREATE TABLE ReporterSettings (" +
            "  Id BIGINT PRIMARY KEY IDENTITY (1,1)," +
            "  ApplicationId BIGINT NOT NULL UNIQUE," +
            "  ProblemReporterDestination NVARCHAR(300)," +
            "  ProblemReporterAlternateDestination NVARCHAR(300)," +
            "  DiagnosticsReporterDestination NVARCHAR(300)," +
            "  DiagnosticsReporterAlternateDestination NVARCHAR(300)," +
            "  ProductName NVARCHAR(255)," +
            "  Version NVARCHAR(50));" +

            "CREATE TABLE DeliveryPackage (" +
            "  Id BIGINT PRIMARY KEY IDENTITY (1,1)," +
            "  InternalName NVARCHAR(64) NOT NULL," +
            "  Domain NVARCHAR(50) NOT NULL," +
            "  Deleted BIT NOT NULL DEFAULT 0," +
            "  Enabled BIT NOT NULL DEFAULT 1," +
            "  Xml NTEXT NOT NULL," +
            "  MajorVersion INTEGER NOT NULL," +
            "  MinorVersion INTEGER NOT NULL," +
            "  DisplayTitle NVARCHAR(255)," +
            "  DeliveryPackageType NVARCHAR(60) NOT NULL," +
            "  DeliveryTargetId BIGINT NOT NULL," +
            "  PublishingPhase NVARCHAR(45) NOT NULL," +
            "  PublishDateTime DATETIME NOT NULL," +
            "  ValidFromDateTime DATETIME," +
            "  ValidToDateTime DATETIME," +
            "  EndUserLicenseAgreementDeclined BIT," +
            "  RemindMeLaterDate DATETIME," +
            "  UniqueId NVARCHAR(512) NOT NULL," +    
            "  UNIQUE(UniqueId));" +

            "CREATE TABLE NotificationPackageUsage (" +
            "  Id BIGINT PRIMARY KEY IDENTITY (1,1)," +
            "  DeliveryPackageId BIGINT NOT NULL," +
            "  UserName NVARCHAR(255)," +
            "  UserFullName NVARCHAR(512)," +
            "  UserUniqueId NVARCHAR(512)," +
            "  LastReadDateTime DATETIME NOT NULL," +
            "  WasRead BIT NOT NULL DEFAULT 1," +
            "  Deleted BIT NOT NULL DEFAULT 0);" +

            "CREATE TABLE UpdatePackageUsage (" +
            "  Id BIGINT PRIMARY KEY IDENTITY (1,1)," +
            "  DeliveryPackageId BIGINT NOT NULL," +
            "  Hidden BIT NOT NULL DEFAULT 0);" +

            "CREATE TABLE DownloadJob (" +
            "  Id BIGINT PRIMARY KEY IDENTITY (1,1)," +
            "  DeliveryPackageId BIGINT NOT NULL," +
            "  JobId NVARCHAR(50) NOT NULL," +
            "  StartDateTime DATETIME," +
            "  FinishDateTime DATETIME," +
            "  UNIQUE(DeliveryPackageId));" +

            "CREATE TABLE ActivityLog (" +
            "  Id BIGINT PRIMARY KEY IDENTITY (1,1)," +
            "  DateTime DATETIME NOT NULL," +
            "  ActivityType NVARCHAR(45) NOT NULL," +
            "  StartDateTime DATETIME NOT NULL," +
            "  EndDateTime DATETIME NOT NULL," +
            "  ResultCode INTEGER," +
            "  ErrorMessage NVARCHAR(1000)," +
            "  ErrorDetails NTEXT," +
            "  SerializedError NTEXT," +
            "  ClientAssemblyVersion NVARCHAR(50)," +
            "  ClientFileVersion NVARCHAR(50)," +
            "  AutomaticUpdateSetting NVARCHAR(45)," +
            "  InstallScheduleDaysOfWeek NVARCHAR(100)," +
            "  InstallScheduleTimeOfDay NVARCHAR(45)," +
            "  OSVersion NVARCHAR(100)," +
            "  OSServicePack NVARCHAR(100)," +
            "  UserSolicited BIT NOT NULL DEFAULT 0," +
            "  MetricsStatus NVARCHAR(45)," +
            "  ApplicationId NVARCHAR(255)," +
            "  DeliveryTargetParentName NVARCHAR(100)," +
            "  DeliveryTargetName NVARCHAR(100)," +
            "  DeliveryTargetDomain NVARCHAR(100)," +
            "  DeliveryTargetVersion NVARCHAR(100)," +
            "  SharedDownloadsClient BIT NOT NULL," +
            "  SharedDownloadsServer BIT NOT NULL," +
            "  SharedDownloadsFeatureEnabled BIT NOT NULL," +
            "  IsMetricsSender BIT);" +

            "CREATE TABLE InstallActivityLog (" +
            "  Id BIGINT PRIMARY KEY IDENTITY (1,1)," +
            "  ActivityLogId BIGINT NOT NULL," +
            "  DeliveryPackageId BIGINT NOT NULL," +
            "  RequiredRestartType NVARCHAR(45) NOT NULL," +
            "  AcknowledgedByUser BIT NOT NULL DEFAULT 0," +
            "  FallbackMode BIT NOT NULL DEFAULT 0," +
            "  FallbackTrigger INTEGER);" +

            "CREATE TABLE DownloadActivityLog (" +
            "  Id BIGINT PRIMARY KEY IDENTITY (1,1)," +
            "  ActivityLogId BIGINT NOT NULL," +
            "  DeliveryPackageId BIGINT NOT NULL," +
            "  BytesTransferred BIGINT," +
            "  FailedFileUrl NVARCHAR(512)," +
            "  FailedFileLocalName NVARCHAR(512));" +

            "CREATE TABLE RegistrationActivityLog (" +
            "  Id BIGINT PRIMARY KEY IDENTITY (1,1)," +
            "  ActivityLogId BIGINT NOT NULL," +
            "  OSEdition NVARCHAR(255) NOT NULL," +
            "  OSArchitecture NVARCHAR(50) NOT NULL," +
            "  Locale NVARCHAR(255) NOT NULL," +
            "  ProcessorType NVARCHAR(100) NOT NULL," +
            "  ProcessorCount INTEGER NOT NULL," +
            "  PhysicalRamInMB BIGINT NOT NULL," +
            "  DiskSpaceInGB BIGINT NOT NULL," +
            "  NetworkSpeedInBytesPerSecond BIGINT NOT NULL," +
            "  ScreenResolution NVARCHAR(100) NOT NULL," +
            "  WindowsExperienceIndex FLOAT);" +

            "CREATE TABLE State (" +
            "  CheckingForUpdates BIT NOT NULL DEFAULT 0);" +
            "INSERT INTO State (CheckingForUpdates) VALUES (0);" +

            "ALTER TABLE [Application] ADD CONSTRAINT [Application.DeliveryTarget] FOREIGN KEY ([DeliveryTargetId])" +
            "    REFERENCES [DeliveryTarget]([Id]) ON DELETE CASCADE ON UPDATE CASCADE;" +

            "ALTER TABLE [Component] ADD CONSTRAINT [Component.DeliveryTarget] FOREIGN KEY ([DeliveryTargetId])" +
            "    REFERENCES [DeliveryTarget]([Id]) ON DELETE CASCADE ON UPDATE CASCADE;" +

            "ALTER TABLE [UXSettings] ADD CONSTRAINT [UXSettings.Application] FOREIGN KEY ([ApplicationId])" +
            "    REFERENCES [Application]([Id]) ON DELETE CASCADE ON UPDATE CASCADE;" +

            "ALTER TABLE [ReporterSettings] ADD CONSTRAINT [ReporterSettings.Application] FOREIGN KEY ([ApplicationId])" +
            "    REFERENCES [Application]([Id]) ON DELETE CASCADE ON UPDATE CASCADE;" +

            "ALTER TABLE [DeliveryPackage] ADD CONSTRAINT [DeliveryPackage.DeliveryTarget] FOREIGN KEY ([DeliveryTargetId])" +
            "    REFERENCES [DeliveryTarget]([Id]) ON DELETE CASCADE ON UPDATE CASCADE;" +

            "ALTER TABLE [NotificationPackageUsage] ADD CONSTRAINT [NotificationPackageUsage.DeliveryPackage] FOREIGN KEY ([DeliveryPackageId])" +
            "    REFERENCES [DeliveryPackage]([Id]) ON DELETE CASCADE ON UPDATE CASCADE;" +

            "ALTER TABLE [UpdatePackageUsage] ADD CONSTRAINT [UpdatePackageUsage.DeliveryPackage] FOREIGN KEY ([DeliveryPackageId])" +
            "    REFERENCES [DeliveryPackage]([Id]) ON DELETE CASCADE ON UPDATE CASCADE;" +

            "ALTER TABLE [DownloadJob] ADD CONSTRAINT [DownloadJob.DeliveryPackage] FOREIGN KEY ([DeliveryPackageId])" +
            "    REFERENCES [DeliveryPackage]([Id]) ON DELETE CASCADE ON UPDATE CASCADE;" +

            "ALTER TABLE [InstallActivityLog] ADD CONSTRAINT [InstallActivityLog.DeliveryPackage] FOREIGN KEY ([DeliveryPackageId])" +
            "    REFERENCES [DeliveryPackage]([Id]) ON DELETE CASCADE ON UPDATE CASCADE;" +

            "ALTER TABLE [InstallActivityLog] ADD CONSTRAINT [InstallActivityLog.ActivityLog] FOREIGN KEY ([ActivityLogId])" +
            "    REFERENCES [ActivityLog]([Id]) ON DELETE CASCADE ON UPDATE CASCADE;" +

            "ALTER TABLE [DownloadActivityLog] ADD CONSTRAINT [DownloadActivityLog.DeliveryPackage] FOREIGN KEY ([DeliveryPackageId])" +
            "    REFERENCES [DeliveryPackage]([Id]) ON DELETE CASCADE ON UPDATE CASCADE;" +

            "ALTER TABLE [DownloadActivityLog] ADD CONSTRAINT [DownloadActivityLog.ActivityLog] FOREIGN KEY ([ActivityLogId])" +
            "    REFERENCES [ActivityLog]([Id]) ON DELETE CASCADE ON UPDATE CASCADE;" +

            "ALTER TABLE [RegistrationActivityLog] ADD CONSTRAINT [RegistrationActivityLog.ActivityLog] FOREIGN KEY ([ActivityLogId])" +
            "    REFERENCES [ActivityLog]([Id]) ON DELETE CASCADE ON UPDATE CASCADE;";

        /// <summary>
        /// DownloadJob holds at most one row per DeliveryPackage. DeliveryPackage rows are unique
        /// on UniqueId alone, not on InternalName or version. ActivityLog has no foreign key to
        /// DeliveryTarget or Application. Instead it copies the target's domain, parent name, name
        /// and version as text, so its rows stay when a target is deleted. The Install, Download
        /// and Registration detail rows are removed along with their ActivityLog row or their
        /// DeliveryPackage. The State table is created with exactly one row, whose
        /// CheckingForUpdates is 0.
        /// </summary>
        protected override string InstallCommands
        {
            get
            {
                // The script is a compile-time constant, so every install of this store runs the
                // identical text.
                return DB_INSTALL_COMMANDS;
            }
        }

        /// <summary>
        /// The delete order runs from leaves to root. The three activity-detail tables go before
        /// ActivityLog, and the usage and job tables go before DeliveryPackage. UXSettings and
        /// ReporterSettings go before Application. Application, Component and DeliveryPackage all
        /// go before DeliveryTarget. Each DELETE therefore removes rows that no remaining foreign
        /// key still points at. State is not listed, so its single row survives a clear. A new
        /// table's DELETE belongs before the table it references.
        /// </summary>
        private const string DB_CLEAR_COMMANDS =
            "DELETE FROM InstallActivityLog;" +
            "DELETE FROM DownloadActivityLog;" +
            "DELETE FROM RegistrationActivityLog;" +
            "DELETE FROM ActivityLog;" +
            "DELETE FROM DownloadJob;" +
            "DELETE FROM UpdatePackageUsage;" +
            "DELETE FROM NotificationPackageUsage;" +
            "DELETE FROM DeliveryPackage;" +
            "DELETE FROM UXSettings;" +
            "DELETE FROM ReporterSettings;" +
            "DELETE FROM Component;" +
            "DELETE FROM Application;" +
            "DELETE FROM DeliveryTarget;";

        protected override string ClearCommands
        {
            get
            {
                // This only empties tables; the schema and the State row stay in place.
                return DB_CLEAR_COMMANDS;
            }
        }

        #endregion Data


        #region Ctors

        /// <summary>
        /// The constructor is private and empty; all behaviour comes from the overridden properties
        /// and the base class.
        /// </summary>
        private ApplicationPersistenceManager()
        {

        }

        #endregion Ctors

        #region Properties

        /// <summary>
        /// Returns the shared instance without calling any install or upgrade step. By contrast,
        /// GlobalPersistenceManager.Instance attempts one on every read.
        /// </summary>
        public static ApplicationPersistenceManager Instance
        {
            get
            {
                return sInstance;
            }
        }

        #endregion Properties
    }
}
