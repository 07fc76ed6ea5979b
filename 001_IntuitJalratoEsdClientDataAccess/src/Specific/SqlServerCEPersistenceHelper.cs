/*
 * Implements the persistence helper over a SQL Server Compact database file, found through the
 * path given at construction. The string-based methods each open their own connection through
 * OpenWithRetries, run one command or one transaction, and dispose the connection before
 * returning. The DbCommand overloads instead run on a command the caller has already built and
 * connected. Every method maps DBNull to null and logs any SqlCeException before rethrowing it,
 * except that the invalid-store native errors become PersistentStoreNotInstalledException carrying
 * the database path. A static constructor hooks assembly resolution so the SqlServerCe assemblies
 * can be loaded from a fixed folder on disk.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlServerCe;
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.Core.Util;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Client.DataAccess.Portable;
using Intuit.Jalrato.Esd.Client.DataAccess.Portable.Exceptions;

namespace Intuit.Jalrato.Esd.Client.DataAccess.Specific
{
    /// <summary>
    /// SqlCE persistence helper.
    /// </summary>
    public class SqlServerCEPersistenceHelper : IPersistenceHelper
    {
        /// <summary>
        /// Shared by all instances. It records each failed open attempt as a warning and each
        /// failed command as an error before the exception leaves this class.
        /// </summary>
        private static readonly ClientLogger sLogger = ClientLogger.GetInstance(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The runtime calls this once, before the first instance is built or any static member is
        /// used. The resolve handler is therefore subscribed before any instance method that
        /// touches SqlCe types can run.
        /// </summary>
        static SqlServerCEPersistenceHelper()
        {
            RegisterSqlServerCompactEditionAssemblyResolver();         
        }

        /// <summary>
        /// Registers the assembly resolver for SQLCE DLLs.
        /// </summary>
        /// <remarks>
        /// This is required to resolve to the SQLCE DLLs installed on disk without adding a reference to the SQLCE DLLs to the project.
        /// </remarks>
        private static void RegisterSqlServerCompactEditionAssemblyResolver()
        {
            // AssemblyResolve is raised only when normal probing cannot find an assembly. Because
            // the static constructor runs once, the handler is added once per AppDomain.
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;   
        }

        /// <summary>
        /// Resolves the SQLCE assemblies from the establised SQLCE installation path.
        /// </summary>
        /// <remarks>
        /// This is required to resolve to the SQLCE DLLs installed on disk without adding a reference to the SQLCE DLLs to the project.
        /// </remarks>
        private static System.Reflection.Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // The match is on the exact full display name. Any other name, including a different
            // version or key token, falls through to null.
            if (args.Name == "System.Data.SqlServerCe.Entity, Version=4.0.0.1, Culture=neutral, PublicKeyToken=89845dcd8080cc91")
            {
                // The folder is built by plain concatenation onto the common program files path.
                // LoadFile then loads from that exact path, so resolution fails with an exception
                // if the DLL is not there.
                var assemblyPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles) + @"\Intuit\Database Providers\SQL Server Compact Edition 4.0\", "System.Data.SqlServerCe.Entity.dll");
                return System.Reflection.Assembly.LoadFile(assemblyPath);
            }
            else if (args.Name == "System.Data.SqlServerCe, Version=4.0.0.1, Culture=neutral, PublicKeyToken=89845dcd8080cc91")
            {
                var assemblyPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles) + @"\Intuit\Database Providers\SQL Server Compact Edition 4.0\", "System.Data.SqlServerCe.dll");
                return System.Reflection.Assembly.LoadFile(assemblyPath);
            }
            else
            {
                // Returning null tells the runtime this handler cannot supply the assembly,
                // leaving other handlers or the normal load failure to decide.
                return null;
            }
        }

        /// <summary>
        /// Kept apart from the connection string so CreateDatabase can delete the file and the
        /// translated exceptions can report which store failed.
        /// </summary>
        private readonly string mDatabasePath;
        /// <summary>
        /// For a path of store.sdf this holds "Data Source=store.sdf".
        /// </summary>
        private readonly string mConnectionString;

        internal SqlServerCEPersistenceHelper(string databasePath)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(databasePath, "databasePath");

            mDatabasePath = databasePath;
            mConnectionString = string.Format("Data Source={0}", databasePath);
        }

        #region IPersistenceHelper

        /// <summary>
        /// File.Delete does nothing when the file is absent, so this always leaves a new empty
        /// database, replacing any existing file and its data.
        /// </summary>
        void IPersistenceHelper.CreateDatabase()
        {
            System.IO.File.Delete(mDatabasePath);
            var engine = new SqlCeEngine(mConnectionString);
            using (engine)
            {
                engine.CreateDatabase();
            }
        }

        /// <summary>
        /// Opens once, with no retry loop. The caller owns the open connection and must dispose it.
        /// </summary>
        DbConnection IPersistenceHelper.OpenConnection()
        {
            var conn = new SqlCeConnection(mConnectionString);
            conn.Open();

            return conn;
        }

        /// <summary>
        /// Attempts to open a connection a database connection with a few retries.
        /// </summary>
        /// <param name="connection">Connection</param>
        /// <remarks>
        /// See #7673 for details. It turns out, the reason for this transient failure
        /// during stress testing of S node "resurrection". The error reads "An I/O procssing error has occurred for a file".
        /// I have no idea why this is happening in my case (multithreading? network file system - eg, Z:? Remote desktop?), 
        /// but it seems to occur on a first operation after a repair operation (I'm bashing nodes in the cluster constantly 
        /// during stress testing). The file it's talking about is the database file. I'm suspecting, and my gut says, that
        /// it's the SqlServerCE driver's way of saying "this database file is already being accessed by someone, retry later".
        /// SQLCE driver has no built-in retry logic, nor any other way of handling this odd behavior from SQLCE SDK.
        /// </remarks>
        void OpenWithRetries(SqlCeConnection connection)
        {
            // Counts failed attempts. With the limit of 4 below, a connection gets at most five
            // open attempts, separated by four one-second pauses, before the last SqlCeException
            // is rethrown.
            var retries = 0;

            while (true)
            {
                try
                {
                    connection.Open();
                    break;
                }
                catch (SqlCeException ex)
                {
                    // A warning is logged for every failed attempt, even one that a later retry
                    // recovers from.
                    sLogger.Warning(ex);

                    if (retries < 4)
                    {
                        sLogger.Info("Pausing " + 1 + " seconds before retrying...");
                        System.Threading.Thread.Sleep(1000);
                        ++retries;
                        continue;
                    }
                    else
                    {
                        // A bare throw keeps the original stack. The calling method's catch then
                        // logs it as an error and may translate it.
                        throw; // Giving up.
                    }
                }
            }
        }

        /// <summary>
        /// Runs one statement outside any explicit transaction and returns the affected-row count
        /// reported by the provider. The connection is closed by the using block before the count
        /// is returned.
        /// </summary>
        int IPersistenceHelper.ExecuteNonQuery(string commandText)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(commandText, "commandText");

            try
            {
                int result = 0;
                using (var conn = new SqlCeConnection(mConnectionString))
                {
                    OpenWithRetries(conn);
                    using (var cmd = new SqlCeCommand(commandText, conn))
                    {
                        result = cmd.ExecuteNonQuery();
                    }
                }

                return result;
            }
            catch (SqlCeException ex)
            {
                sLogger.Error(ex);

                // Only the native errors listed in SqlServerCEErrors become
                // PersistentStoreNotInstalledException. Every other SqlCeException is rethrown
                // unchanged.
                if (IsPersistentStoreInvalidOrNotInstalled(ex))
                {
                    throw new PersistentStoreNotInstalledException(mDatabasePath, ex);
                }

                throw;
            }
        }

        /// <summary>
        /// All statements run in one transaction on one connection. If any statement throws, Commit
        /// is never reached and disposing the transaction rolls it back. The return value is the
        /// sum of the affected rows: two updates touching 2 and 3 rows return 5.
        /// </summary>
        int IPersistenceHelper.ExecuteNonQuery(string[] commandTextList)
        {
            try
            {
                int result = 0;
                using (var conn = new SqlCeConnection(mConnectionString))
                {
                    OpenWithRetries(conn);
                    using (var trans = conn.BeginTransaction())
                    {
                        foreach (var commandText in commandTextList)
                        {
                            using (var cmd = new SqlCeCommand(commandText, conn, trans))
                            {
                                result += cmd.ExecuteNonQuery();
                            }
                        }

                        trans.Commit();
                    }
                }

                return result;
            }
            catch (SqlCeException ex)
            {
                sLogger.Error(ex);

                if (IsPersistentStoreInvalidOrNotInstalled(ex))
                {
                    throw new PersistentStoreNotInstalledException(mDatabasePath, ex);
                }

                throw;
            }
        }

        /// <summary>
        /// Uses the caller's command as it stands, with its connection and any transaction. Nothing
        /// is opened or disposed here, so the caller must have opened the connection.
        /// </summary>
        int IPersistenceHelper.ExecuteNonQuery(DbCommand command)
        {
            try
            {
                return command.ExecuteNonQuery();
            }
            catch (SqlCeException ex)
            {
                sLogger.Error(ex);

                if (IsPersistentStoreInvalidOrNotInstalled(ex))
                {
                    throw new PersistentStoreNotInstalledException(mDatabasePath, ex);
                }

                throw;
            }
        }

        /// <summary>
        /// ExecuteScalar yields the first column of the first row, or null when there are no rows.
        /// Because DBNull is also mapped to null, callers cannot tell a missing row from a NULL
        /// column. The accessors rely on this when they cast to string and test for null.
        /// </summary>
        object IPersistenceHelper.ExecuteNonTransactedScalar(string commandText)
        {
            try
            {
                object result;

                using (var conn = new SqlCeConnection(mConnectionString))
                {
                    OpenWithRetries(conn);
                    using (var cmd = new SqlCeCommand(commandText, conn))
                    {
                        result = cmd.ExecuteScalar();
                        if (result == DBNull.Value)
                        {
                            result = null;
                        }
                    }
                }

                return result;
            }
            catch (SqlCeException ex)
            {
                sLogger.Error(ex);

                if (IsPersistentStoreInvalidOrNotInstalled(ex))
                {
                    throw new PersistentStoreNotInstalledException(mDatabasePath, ex);
                }

                throw;
            }
        }

        /// <summary>
        /// Same null mapping as the string overload, but on the caller's command and connection.
        /// </summary>
        object IPersistenceHelper.ExecuteScalar(DbCommand command)
        {
            try
            {
                object result = command.ExecuteScalar();
                if (result == DBNull.Value)
                {
                    result = null;
                }

                return result;
            }
            catch (SqlCeException ex)
            {
                sLogger.Error(ex);

                if (IsPersistentStoreInvalidOrNotInstalled(ex))
                {
                    throw new PersistentStoreNotInstalledException(mDatabasePath, ex);
                }

                throw;
            }
        }

        /// <summary>
        /// Every row is copied into arrays before the reader and connection are disposed. Callers
        /// can therefore iterate the list after this method has returned.
        /// </summary>
        List<object[]> IPersistenceHelper.ExecuteNonTransactedReader(string commandText)
        {
            try
            {
                var items = new List<object[]>();
                using (var conn = new SqlCeConnection(mConnectionString))
                {
                    OpenWithRetries(conn);
                    using (var cmd = new SqlCeCommand(commandText, conn))
                    {
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // There is one slot per selected column, in select order. "SELECT
                                // Id FROM ..." gives one-element arrays that callers read as
                                // item[0].
                                var item = new object[reader.FieldCount];
                                for (var i = 0; i < item.Length; i++)
                                {
                                    // NULL columns become null here, matching the scalar methods'
                                    // DBNull handling.
                                    item[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                                }

                                items.Add(item);
                            }
                        }
                    }
                }

                return items;
            }
            catch (SqlCeException ex)
            {
                sLogger.Error(ex);

                if (IsPersistentStoreInvalidOrNotInstalled(ex))
                {
                    throw new PersistentStoreNotInstalledException(mDatabasePath, ex);
                }

                throw;
            }
        }

        List<object[]> IPersistenceHelper.ExecuteReader(DbCommand command)
        {
            try
            {
                var items = new List<object[]>();
                // The cast requires the command to come from the SqlCe provider. Rows are copied
                // the same way as in ExecuteNonTransactedReader.
                using (var reader = (SqlCeDataReader) command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var item = new object[reader.FieldCount];
                        for (var i = 0; i < item.Length; i++)
                        {
                            item[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                        }

                        items.Add(item);
                    }
                }

                return items;
            }
            catch (SqlCeException ex)
            {
                sLogger.Error(ex);

                if (IsPersistentStoreInvalidOrNotInstalled(ex))
                {
                    throw new PersistentStoreNotInstalledException(mDatabasePath, ex);
                }

                throw;
            }
        }

        #endregion

        /// <summary>
        /// Native error numbers reported by SQL Server Compact through SqlCeException.NativeError,
        /// named as this class treats them.
        /// </summary>
        private enum SqlServerCEErrors
        {
            InvalidPath = 25009,
            InvalidFilename = 25010,
            InvalidDatabase = 25011,
            DatabaseCorrupted = 25017,
            DatabaseNotFound = 25046
        }

        /// <summary>
        /// Returns true only when NativeError equals one of the five SqlServerCEErrors values.
        /// </summary>
        private bool IsPersistentStoreInvalidOrNotInstalled(SqlCeException ex)
        {
            if (ex.NativeError == (int) SqlServerCEErrors.InvalidDatabase ||
                ex.NativeError == (int) SqlServerCEErrors.InvalidFilename ||
                ex.NativeError == (int) SqlServerCEErrors.InvalidPath ||
                ex.NativeError == (int) SqlServerCEErrors.DatabaseCorrupted ||
                ex.NativeError == (int) SqlServerCEErrors.DatabaseNotFound)
            {
                return true;
            }

            return false;
        }
    }
}
