/*
 * Runs SQL text against a SQLite database file and makes every call wait on a named system mutex
 * built from the database path, so callers sharing that path run one at a time. Each of the three
 * operations waits for the mutex, opens a fresh connection, runs the command, disposes the
 * connection and releases the mutex in a finally block. Non-queries run inside a transaction and
 * return the affected row count, while the scalar and reader forms run without one and turn DBNull
 * into null. SQLite errors with code Error, NotADb or CantOpen are rethrown as
 * PersistentStoreNotInstalledException, and any other SQLite error propagates unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;

using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Client.DataAccess.Portable;
using Intuit.Jalrato.Esd.Client.DataAccess.Portable.Exceptions;

namespace Intuit.Jalrato.Esd.Client.DataAccess.Specific
{
    /// <summary>
    ///     The SQLite implementation of the persistence helper interface.
    /// </summary>
    internal sealed class SQLitePersistenceHelper : IPersistenceHelper
    {
        #region CONSTANTS

        /// <summary>
        /// Milliseconds (60 seconds) passed to WaitOnMutex by all three operations before any
        /// database work starts.
        /// </summary>
        private const int DEFAULT_TIMEOUT_MILLIS = 60000;

        #endregion CONSTANTS

        #region FIELDS
        
        /// <summary>
        /// Built once in the constructor, so every call on the same path shares one mutex name; for
        /// example C:\data\esd.db becomes Global\C:_data_esd.db.
        /// </summary>
        private String mMutexName;
        private readonly string mDatabasePath;
        private readonly string mConnectionString;
        #endregion FIELDS

        #region CONSTRUCTORS

        /// <summary>
        ///     Constructs a new SQLite persistence helper.
        /// </summary>
        /// <param name="databasePath">
        ///     The file path where the SQLite database lives.
        /// </param>
        internal SQLitePersistenceHelper(string databasePath)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(
                databasePath, "databasePath");

            // Kept only so the not-installed exception can report which file failed.
            mDatabasePath = databasePath;
            mConnectionString = "Data Source=" + databasePath;

            // Backslashes become underscores so the only backslash left is the one after the
            // Global prefix.
            mMutexName = @"Global\" + databasePath.Replace('\\', '_');
        }

        #endregion CONSTRUCTORS

        #region IPersistenceHelper Implementation

        /// <summary>
        ///     Executes the specified command text via a non-query.
        /// </summary>
        /// <param name="commandText">The command text to be executed.</param>
        /// <returns>The number of rows affected.</returns>
        int IPersistenceHelper.ExecuteNonQuery(string commandText)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(commandText, "commandText");

            // WaitOnMutex sits outside the try, so the finally block releases the mutex only after
            // a wait that did not throw.
            using (NamedSystemMutex mutex = new NamedSystemMutex(mMutexName))
            {
                mutex.WaitOnMutex(DEFAULT_TIMEOUT_MILLIS);

                try
                {
                    int rows;

                    using (SQLiteConnection conn =
                        new SQLiteConnection(mConnectionString))
                    {
                        conn.Open();

                        // If ExecuteNonQuery throws, Commit is skipped and disposing the
                        // transaction rolls the statement back, so a failed statement leaves
                        // nothing applied.
                        using (SQLiteTransaction transaction =
                            conn.BeginTransaction())
                        {
                            using (SQLiteCommand command =
                                new SQLiteCommand(conn))
                            {
                                command.CommandText = commandText;
                                rows = command.ExecuteNonQuery();
                            }

                            // Commit must come before the connection's using block ends; otherwise
                            // disposal would discard the changes.
                            transaction.Commit();
                        }
                    }

                    // The count was captured inside the using blocks, so the connection is already
                    // closed when it is returned.
                    return rows;
                }
                catch (SQLiteException ex)
                {
                    // SQLiteErrorCode.Error is SQLite's generic code, so a malformed statement or
                    // a missing table also ends up as PersistentStoreNotInstalledException, not
                    // only an absent or corrupt file.
                    if (ex.ErrorCode == SQLiteErrorCode.Error ||
                        ex.ErrorCode == SQLiteErrorCode.NotADb ||
                        ex.ErrorCode == SQLiteErrorCode.CantOpen)
                    {
                        throw new PersistentStoreNotInstalledException(
                            mDatabasePath, ex);
                    }

                    // A bare throw keeps the original stack trace for codes that are not mapped.
                    throw;
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        ///     Executes a scalar retrieval on the specified non-transacted
        ///     SQL statement text.
        /// </summary>
        /// <param name="commandText">The command text to be executed.</param>
        /// <returns>The first column of the first row result.</returns>
        object IPersistenceHelper.ExecuteNonTransactedScalar(string commandText)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(commandText, "commandText");

            using (NamedSystemMutex mutex = new NamedSystemMutex(mMutexName))
            {
                mutex.WaitOnMutex(DEFAULT_TIMEOUT_MILLIS);

                try
                {
                    object obj;

                    using (SQLiteConnection conn =
                        new SQLiteConnection(mConnectionString))
                    {
                        conn.Open();
                        using (SQLiteCommand command =
                            new SQLiteCommand(commandText, conn))
                        {
                            // ExecuteScalar gives null when no row matches and DBNull when the
                            // matched column is NULL.
                            obj = command.ExecuteScalar();

                            // Mapping DBNull to null means callers such as GetOipJobId get null
                            // both for no row and for a NULL value, which AssociatedJobExists
                            // relies on.
                            if (obj == DBNull.Value)
                            {
                                obj = null;
                            }
                        }
                    }

                    return obj;
                }
                catch (SQLiteException ex)
                {
                    if (ex.ErrorCode == SQLiteErrorCode.Error ||
                        ex.ErrorCode == SQLiteErrorCode.NotADb ||
                        ex.ErrorCode == SQLiteErrorCode.CantOpen)
                    {
                        throw new PersistentStoreNotInstalledException(
                            mDatabasePath, ex);
                    }

                    throw;
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        ///     Executes a reader retrieval on the specified non-transacted
        ///     SQL statement text.
        /// </summary>
        /// <param name="commandText">The command text to be executed.</param>
        /// <returns>The rows of results.</returns>
        List<object[]> IPersistenceHelper.ExecuteNonTransactedReader(string commandText)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(commandText, "commandText");

            using (NamedSystemMutex mutex = new NamedSystemMutex(mMutexName))
            {
                mutex.WaitOnMutex(DEFAULT_TIMEOUT_MILLIS);

                try
                {
                    // Starts empty, so a query that matches nothing returns an empty list rather
                    // than null.
                    List<object[]> rows = new List<object[]>();

                    using (SQLiteConnection conn =
                        new SQLiteConnection(mConnectionString))
                    {
                        conn.Open();
                        using (SQLiteCommand command =
                            new SQLiteCommand(commandText, conn))
                        {
                            using (SQLiteDataReader reader =
                                command.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    // Each row gets its own array sized to the column count, so
                                    // added rows never share storage.
                                    object[] columns =
                                        new object[reader.FieldCount];

                                    for (int i = 0; i < columns.Length; i++)
                                    {
                                        // Each NULL column becomes null rather than DBNull,
                                        // matching how the scalar path reports NULL.
                                        columns[i] =
                                            (reader.IsDBNull(i)) ?
                                            null :
                                            reader.GetValue(i);
                                    }

                                    rows.Add(columns);
                                }
                            }
                        }
                    }

                    // All rows have been copied into memory, so the list stays valid after the
                    // reader and connection are disposed.
                    return rows;
                }
                catch (SQLiteException ex)
                {
                    if (ex.ErrorCode == SQLiteErrorCode.Error ||
                        ex.ErrorCode == SQLiteErrorCode.NotADb ||
                        ex.ErrorCode == SQLiteErrorCode.CantOpen)
                    {
                        throw new PersistentStoreNotInstalledException(
                            mDatabasePath, ex);
                    }

                    throw;
                }
                finally
                {
                    // The mutex is released whether the query succeeded, was mapped to the
                    // not-installed exception, or was rethrown.
                    mutex.ReleaseMutex();
                }
            }
        }

        #endregion IPersistenceHelper Implementation
    }
}
