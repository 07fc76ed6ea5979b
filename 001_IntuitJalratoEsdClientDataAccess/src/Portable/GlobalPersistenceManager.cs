/*
 * Defines the store named Global.sdf as a singleton PersistenceManager. It holds the cached-file,
 * transfer-job and shared-downloads tables, plus a name/value Settings table seeded at install.
 * Instance runs the inherited install-or-upgrade step against the global file directory on every
 * access. It returns the singleton even when that step fails, which is only logged. The tables
 * here have no foreign keys between them; job rows relate only through their EsdJobId text.
 */
using Intuit.Jalrato.Esd.Client.Common;
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using System;
using System.Reflection;
using System.Text;

namespace Intuit.Jalrato.Esd.Client.DataAccess.Portable
{
    public class GlobalPersistenceManager : PersistenceManager
    {
        #region Data

        private static readonly ClientLogger sLog =
            ClientLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        private static readonly GlobalPersistenceManager sInstance = new GlobalPersistenceManager();

        protected override string DatabaseName
        {
            get { return "Global.sdf"; }
        }

        /// <summary>
        /// For internal use only
        /// </summary>
        protected override string SchemaVersion
        {
            get
            {
                return "4.3";
            }
        }

        protected override string InstallCommands
        {
            get
            {
                // The script is rebuilt on each read, so the GUID in the MetricsSource setting
                // differs every time it is produced. The Settings inserts come after all CREATE
                // TABLE statements because they need the Settings table to exist.
                string sql =
                    "CREATE TABLE CachedFile (" +
                    "  Id BIGINT PRIMARY KEY IDENTITY (1,1)," +

                    "  SignatureValue NVARCHAR(350) NOT NULL," +
                    "  SignatureAlgorithm NVARCHAR(50) NOT NULL," +
                    "  SignatureKeyId INTEGER NOT NULL," +
                    "  SignatureHash NVARCHAR(100) NOT NULL," +

                    "  FilePath NVARCHAR(512) NOT NULL," +
                    "  FileName NVARCHAR(512) NOT NULL," +
                    "  FileSize BIGINT NOT NULL);" +

                    "CREATE TABLE CachedFileTransferJob (" +
                    "  Id BIGINT PRIMARY KEY IDENTITY (1,1)," +

                    "  EsdJobId NVARCHAR(50) NOT NULL," +
                    "  ApplicationId NVARCHAR(50) NOT NULL," +
                    "  ApplicationPersistenceDirectory NVARCHAR(512) NOT NULL," +
                    "  DownloadMode NVARCHAR(45) NOT NULL," +
                    "  NoProgressTimeout INTEGER NOT NULL," +
                    "  TransferStatus NVARCHAR(45) NOT NULL," +
                    "  SerializedError NTEXT," +
                    "  LastAccessTime DATETIME);" +

                    "CREATE TABLE EsdJobResource (" +
                    "  Id BIGINT PRIMARY KEY IDENTITY (1,1)," +

                    "  EsdJobId NVARCHAR(50) NOT NULL," +
                    "  FileResourceXml NTEXT NOT NULL," +
                    "  TempFilePath NVARCHAR(512) );" +

                    "CREATE TABLE EsdJob (" +
                    "  Id BIGINT PRIMARY KEY IDENTITY (1,1)," +

                    "  EsdJobId NVARCHAR(50) NOT NULL," +
                    "  TotalSize BIGINT NOT NULL);" +

                    "CREATE TABLE BitsJob (" +
                    "  Id BIGINT PRIMARY KEY IDENTITY (1,1)," +

                    "  EsdJobId NVARCHAR(50) NOT NULL," +
                    "  BitsJobId NVARCHAR(50) NOT NULL, "+
                    "  TransferStatus NVARCHAR(45) NOT NULL," +
                    "  SerializedError NTEXT);" +

                    "CREATE TABLE OipJob (" +
                    "  Id BIGINT PRIMARY KEY IDENTITY (1,1)," +

                    "  EsdJobId NVARCHAR(50) NOT NULL," +
                    "  OipJobId NVARCHAR(50) NOT NULL," +
                    "  TransferStatus NVARCHAR(45) NOT NULL," +
                    "  SerializedError NTEXT);" +

                    "CREATE TABLE SharedDownloadsClient (" +
                    "  Id BIGINT PRIMARY KEY IDENTITY (1,1)," +

                    "  ApplicationId NVARCHAR(50) NOT NULL);" +

                    "CREATE TABLE SharedDownloadsServer (" +
                    "  Id INTEGER PRIMARY KEY IDENTITY (1,1)," +

                    "  ApplicationId NVARCHAR(50) NOT NULL);" +

                    "CREATE TABLE Settings (" +
                    "  Id BIGINT PRIMARY KEY IDENTITY (1,1)," +
                    "  Name NVARCHAR(100) NOT NULL," +
                    "  Value NTEXT );" +
                    GetSharedDownloadSettings();

                return sql;
            }
        }


        protected override string ClearCommands
        {
            get
            {
                // Settings is not emptied, so the seeded defaults and the MetricsSource value
                // survive a clear. With no foreign keys among these tables, the order of the
                // DELETEs is not constrained.
                string sql =
                    "DELETE FROM CachedFile;" +
                    "DELETE FROM CachedFileTransferJob;" +
                    "DELETE FROM EsdJobResource;" +
                    "DELETE FROM EsdJob;" +
                    "DELETE FROM BitsJob;" +
                    "DELETE FROM OipJob;" +
                    "DELETE FROM SharedDownloadsClient;" +
                    "DELETE FROM SharedDownloadsServer;";

                return sql;
            }
        }

        /// <summary>
        /// Every value, numeric ones included, is written as text into the NTEXT Value column, so
        /// readers must parse it. MetricsSource gets a freshly generated GUID in its default
        /// hyphenated format.
        /// </summary>
        private string GetSharedDownloadSettings()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("INSERT INTO Settings (Name, Value) VALUES('SharedDownloadsTimeToLive', '1');");
            sb.Append("INSERT INTO Settings (Name, Value) VALUES('SharedDownloadsUdpGroupAddress', '233.1.10.210');");
            sb.Append("INSERT INTO Settings (Name, Value) VALUES('SharedDownloadsServerUdpPort', '54437');");
            sb.Append("INSERT INTO Settings (Name, Value) VALUES('SharedDownloadsServerTcpPort', '54437');");
            sb.Append("INSERT INTO Settings (Name, Value) VALUES('ForegroundTransferRate_BytesPerSec', '0');");
            sb.Append("INSERT INTO Settings (Name, Value) VALUES('InstallRate_BytesPerSec', '36000');");
            sb.Append("INSERT INTO Settings (Name, Value) VALUES('InstallCount', '0');");
            sb.Append("INSERT INTO Settings (Name, Value) VALUES('MetricsSource', '"+Guid.NewGuid().ToString()+"');");
            return sb.ToString();
        }

        #endregion Data


        #region Ctors

        private GlobalPersistenceManager()
        {
        }

        #endregion Ctors


        #region Properties

        public static GlobalPersistenceManager Instance
        {
            get
            {
                // The attempt runs on every read of Instance, not only the first. Its bool result
                // is discarded, so callers receive the instance whether or not installation
                // succeeded.
                sInstance.TryInstallOrUpgradePersistentStore();
                return sInstance;
            }
        }

        #endregion Properties

        /// <summary>
        /// Resolves the global file directory and passes it to the inherited
        /// InstallOrUpgradePersistentStore. Any exception from either step is logged and turned
        /// into false instead of propagating.
        /// </summary>
        private bool TryInstallOrUpgradePersistentStore() {
            try
            {
                string globalDir = ClientDirectoryUtilities.GetGlobalFileDirectory().ToString();
                InstallOrUpgradePersistentStore(globalDir);
                return true;
            }
            catch (Exception e) {
                sLog.Error("Error attempting to install global persistence store", e);
                return false;
            }
        }
    }
}
