/*
 * Reads and writes per-target and per-application settings in the directory's database: the last
 * server check time, per-phase server hashes, package enable state, and metrics and logging
 * options. An application reaches its DeliveryTarget through Application.DeliveryTargetId, so the
 * LastServerCheck methods first look up that id and then read or update the target row on the same
 * command. Channel-based methods split a '~'-separated channel name with the nested DeliveryTarget
 * class and match rows on domain, parent name, name and version. Phase names are spliced into
 * column names, so CheckPhaseName limits them to letters first. The Application getters and
 * setters each run a single statement through the persistence helper.
 */
using System;
using System.Data.Common;
using System.Globalization;

using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.Core.Util;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Client.DataAccess.Portable.Exceptions;
using Intuit.Jalrato.Esd.Client.DataAccess.Specific.Utilities;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.Core.Portable.Xml;

namespace Intuit.Jalrato.Esd.Client.DataAccess.Portable
{
    /// <summary>
    /// Every public method is independent; the only instance state is the directory and the
    /// persistence helper set in the constructor.
    /// </summary>
    public class DeliveryTargetBaseDataAccessor
    {
        #region Class Fields

        private readonly static ClientLogger sLogger =
            ClientLogger.GetInstance(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Instance Fields

        protected readonly string mDirectory;
        /// <summary>
        /// Obtained from ApplicationPersistenceManager for mDirectory when the object is built; all
        /// SQL in the class runs through it.
        /// </summary>
        protected readonly IPersistenceHelper mPersistenceHelper;

        #endregion

        public DeliveryTargetBaseDataAccessor(string directory)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(directory, "directory");

            this.mDirectory = directory;
            this.mPersistenceHelper =
                ApplicationPersistenceManager.Instance.GetPersistenceHelper(directory);
        }

        /// <summary>
        /// Reads in two steps, application to target Id and then that target's LastServerCheck, on
        /// one command whose text is replaced between the two runs.
        /// </summary>
        public DateTime? GetLastServerCheck(string applicationId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

            using (DbConnection connection = this.mPersistenceHelper.OpenConnection())
            using (DbTransaction transaction = connection.BeginTransaction())
            {
                // Get the delivery target ID

                DbCommand command = connection.CreateCommand();

                command.CommandText =
                    "SELECT DeliveryTargetId FROM Application" +
                    " WHERE ApplicationId = " +
                    SqlFormatter.FormatString(applicationId) +
                    ";";

                object deliveryTargetIdResult = command.ExecuteScalar();

                command.CommandText =
                    "SELECT LastServerCheck FROM DeliveryTarget" +
                    " WHERE Id = " +
                    deliveryTargetIdResult.ToString() +
                    ";";

                object lastServerCheckResult = command.ExecuteScalar();
                // A NULL column means no check has been recorded and gives null; otherwise
                // ToLocalTime converts the value, treating a value with an Unspecified kind as
                // UTC.
                if (lastServerCheckResult == DBNull.Value)
                {
                    return null;
                }
                else
                {
                    return ((DateTime)lastServerCheckResult).ToLocalTime();
                }
            }
        }

        /// <summary>
        /// Uses the same two-step lookup as GetLastServerCheck, but ends with an UPDATE of the
        /// target row instead of a read.
        /// </summary>
        public void SetLastServerCheck(string applicationId, DateTime lastServerCheck)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

            using (DbConnection connection = this.mPersistenceHelper.OpenConnection())
            using (DbTransaction transaction = connection.BeginTransaction())
            {
                // Get the delivery target ID

                DbCommand command = connection.CreateCommand();

                command.CommandText =
                    "SELECT DeliveryTargetId FROM Application" +
                    " WHERE ApplicationId = " +
                    SqlFormatter.FormatString(applicationId) +
                    ";";

                object deliveryTargetIdResult = command.ExecuteScalar();

                // Update LastServerCheck

                command.CommandText =
                    "UPDATE DeliveryTarget" +
                    " SET LastServerCheck = " +
                    SqlFormatter.FormatDateTime(lastServerCheck) +
                    " WHERE Id = " +
                    deliveryTargetIdResult +
                    ";";

                // lastServerCheck is formatted exactly as passed in, and GetLastServerCheck
                // applies ToLocalTime when it reads the value back; the affected-row count is not
                // checked.
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Reads the Last&lt;phase&gt;PhaseHash column of the target named by channelName; for
        /// example, phase "Live" reads LastLivePhaseHash.
        /// </summary>
        public string GetLastServerHash(string channelName, string phase)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(channelName, "channelName");
            ParamValidator.CheckIsNotNullOrEmptyString(phase, "phase");
            // phase becomes part of a column name rather than a quoted literal, so it must consist
            // of letters only.
            CheckPhaseName(phase);

            // FromChannelName needs at least five '~'-separated parts, such as "d~p~n~1.0~win";
            // fewer parts make its array indexing throw IndexOutOfRangeException.
            DeliveryTarget deliveryTarget = DeliveryTarget.FromChannelName(channelName);

            string sql =
                "SELECT Last" + phase + "PhaseHash" +
                " FROM DeliveryTarget " +
                " WHERE Domain = " +
                SqlFormatter.FormatString(deliveryTarget.Domain) +
                "    AND ParentName = " +
                SqlFormatter.FormatNonNullableString(deliveryTarget.ParentName) +
                "    AND Name = " +
                SqlFormatter.FormatString(deliveryTarget.Name) +
                "    AND Version = " +
                SqlFormatter.FormatString(deliveryTarget.Version) +
                ";";

            return (string)mPersistenceHelper.ExecuteNonTransactedScalar(sql);
        }

        /// <summary>
        /// A null phase writes the hash into all four phase columns, a named phase writes one
        /// column, and the call throws unless exactly one target row is updated.
        /// </summary>
        public void SetLastServerHash(string channelName, string phase, string lastServerHash)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(channelName, "channelName");
            // Unlike the getter, a null phase is allowed here and selects the branch that sets all
            // four phase columns; only an empty string is rejected.
            if (phase == string.Empty)
            {
                throw new ArgumentOutOfRangeException("phase");
            }

            // An empty hash is rejected; a null hash is not checked here and is passed on to
            // FormatString.
            if (lastServerHash == string.Empty)
            {
                throw new ArgumentOutOfRangeException("lastServerHash");
            }

            DeliveryTarget deliveryTarget = DeliveryTarget.FromChannelName(channelName);

            string sql =
                "UPDATE DeliveryTarget";

            if (phase != null)
            {
                // The letters-only check runs only for a non-null phase, because the other branch
                // uses fixed column names.
                CheckPhaseName(phase);

                sql +=
                    "  SET Last" + phase + "PhaseHash = " +
                    SqlFormatter.FormatString(lastServerHash);
            }
            else
            {
                // A null phase writes the same hash to the Author, Test, Verified and Live phase
                // columns in one statement.
                sql +=
                    "  SET LastAuthorPhaseHash = " +
                    SqlFormatter.FormatString(lastServerHash) + "," +
                    "    LastTestPhaseHash = " +
                    SqlFormatter.FormatString(lastServerHash) + "," +
                    "    LastVerifiedPhaseHash = " +
                    SqlFormatter.FormatString(lastServerHash) + "," +
                    "    LastLivePhaseHash = " +
                    SqlFormatter.FormatString(lastServerHash);
            }

            sql +=
                "  WHERE Domain = " +
                SqlFormatter.FormatString(deliveryTarget.Domain) +
                "    AND ParentName = " +
                SqlFormatter.FormatNonNullableString(deliveryTarget.ParentName) +
                "    AND Name = " +
                SqlFormatter.FormatString(deliveryTarget.Name) +
                "    AND Version = " +
                SqlFormatter.FormatString(deliveryTarget.Version) +
                ";";

            // Exactly one DeliveryTarget row must match the channel's four key parts; zero or
            // several matches raise ArgumentException naming the channel.
            if (mPersistenceHelper.ExecuteNonQuery(sql) != 1)
            {
                throw new ArgumentException(
                    "Channel " + channelName + " not found.",
                    "channelName");
            }
        }

        /// <summary>
        /// Sets Enabled to false on every package of the channel's target whose PublishingPhase
        /// equals phase; here phase is a quoted literal, so CheckPhaseName is not needed.
        /// </summary>
        public void DisableAllDeliveryPackages(string channelName, string phase)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(channelName, "channelName");
            ParamValidator.CheckIsNotNullOrEmptyString(phase, "phase");

            DeliveryTarget deliveryTarget = DeliveryTarget.FromChannelName(channelName);

            using (DbConnection connection = this.mPersistenceHelper.OpenConnection())
            using (DbTransaction transaction = connection.BeginTransaction())
            {
                // Look up the delivery target and publishing phase

                DbCommand command = connection.CreateCommand();

                command.CommandText =
                    "SELECT Id FROM DeliveryTarget" +
                    " WHERE Domain = " +
                    SqlFormatter.FormatString(deliveryTarget.Domain) +
                    " AND ParentName = " +
                    SqlFormatter.FormatNonNullableString(deliveryTarget.ParentName) +
                    " AND Name = " +
                    SqlFormatter.FormatString(deliveryTarget.Name) +
                    " AND Version = " +
                    SqlFormatter.FormatString(deliveryTarget.Version) +
                    ";";

                // The Id from this lookup is spliced, as text, into the WHERE clause of the UPDATE
                // that follows on the same command.
                object deliveryTargetIdResult = command.ExecuteScalar();

                // Work it

                command.CommandText =
                    "UPDATE DeliveryPackage" +
                    " SET Enabled = " + SqlFormatter.FormatBoolean(false) +
                    " WHERE DeliveryTargetId = " + deliveryTargetIdResult.ToString() +
                    " AND PublishingPhase = " + SqlFormatter.FormatString(phase) +
                    ";";

                // The affected-row count is not checked, so a phase with no packages changes
                // nothing and raises no error.
                command.ExecuteNonQuery();
            }
        }

        #region IsMetricsSender

        /// <summary>
        /// Casts the scalar to bool?, so a null scalar result becomes null instead of throwing.
        /// </summary>
        public bool? GetIsMetricsSender(string applicationId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

            string sql = "SELECT IsMetricsSender" +
                " FROM Application " +
                " WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + ";";

            return (bool?)mPersistenceHelper.ExecuteNonTransactedScalar(sql);
        }

        /// <summary>
        /// The value goes through FormatNullableBoolean rather than FormatBoolean, and the
        /// affected-row count is ignored, so an unknown applicationId changes nothing without an
        /// error.
        /// </summary>
        public void SetIsMetricsSender(string applicationId, bool? isMetricsSender)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

            string sql = "UPDATE Application " +
                " SET IsMetricsSender = " + SqlFormatter.FormatNullableBoolean(isMetricsSender) +
                "  WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + ";";
            mPersistenceHelper.ExecuteNonQuery(sql);
        }
        #endregion

        public ServerLoggingMode GetServerLoggingMode(string applicationId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

            string sql = "SELECT ServerLoggingMode" +
                " FROM Application " +
                " WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + ";";

            // A null result, whether from no row or no value, falls back to ServerLoggingMode.Off.
            string result = (string)mPersistenceHelper.ExecuteNonTransactedScalar(sql);

            if (result != null)
            {
                // ignoreCase is true, so stored text that differs from a member name only in
                // letter case still parses; text that matches no member makes Enum.Parse throw
                // ArgumentException.
                return (ServerLoggingMode)Enum.Parse(typeof(ServerLoggingMode), result, true);
            }
            else
            {
                return ServerLoggingMode.Off;
            }
        }

        public void SetServerLoggingMode(string applicationId, ServerLoggingMode mode)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

            // mode.ToString() stores the member name, which is the form GetServerLoggingMode
            // parses back.
            string sql =
                "UPDATE Application " +
                " SET ServerLoggingMode = " + SqlFormatter.FormatString(mode.ToString()) +
                "  WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + ";";

            mPersistenceHelper.ExecuteNonQuery(sql);
        }

        public bool GetIsSendingEnabled(string applicationId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

            string sql = "SELECT IsSendingEnabled" +
                " FROM Application " +
                " WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + ";";

            // Unboxed straight to bool with no fallback, so a null scalar (for example, an unknown
            // applicationId) makes the cast throw NullReferenceException.
            return (bool)mPersistenceHelper.ExecuteNonTransactedScalar(sql);
        }

        public void SetIsSendingEnabled(string applicationId, bool isSendingEnabled)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

            string sql = "UPDATE Application " +
                " SET IsSendingEnabled = " + SqlFormatter.FormatBoolean(isSendingEnabled) +
                "  WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + ";";
            mPersistenceHelper.ExecuteNonQuery(sql);
        }

        public int GetSamplePercent(string applicationId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

            string sql = "SELECT SamplePercent" +
                " FROM Application " +
                " WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + ";";
            // The stored value must come back as a boxed int for this unboxing cast to work; a
            // null scalar throws.
            return (int)mPersistenceHelper.ExecuteNonTransactedScalar(sql);
        }

        public void SetSamplePercent(string applicationId, int samplePercent)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

            // Formatted with the invariant culture so the number text does not depend on the
            // current culture; no range check is made, so any int is written.
            string sql = "UPDATE Application " +
                " SET SamplePercent = " + samplePercent.ToString(CultureInfo.InvariantCulture) +
                "  WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + ";";
            mPersistenceHelper.ExecuteNonQuery(sql);
        }

        public bool GetSendAllFailures(string applicationId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

            string sql = "SELECT SendAllFailures" +
                " FROM Application " +
                " WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + ";";
            // Same unboxing rule as GetIsSendingEnabled: a null scalar throws instead of giving
            // false.
            return (bool)mPersistenceHelper.ExecuteNonTransactedScalar(sql);
        }

        public void SetSendAllFailures(string applicationId, bool sendAllFailures)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(applicationId, "applicationId");

            string sql = "UPDATE Application " +
                " SET SendAllFailures = " + SqlFormatter.FormatBoolean(sendAllFailures) +
                "  WHERE ApplicationId = " + SqlFormatter.FormatString(applicationId) + ";";
            mPersistenceHelper.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// Throws for any non-letter, so "Live" passes and "Live;" or "Live Phase" fail;
        /// char.IsLetter also accepts non-ASCII letters, and an empty string passes, so callers
        /// reject empty input first.
        /// </summary>
        private static void CheckPhaseName(string phase)
        {
            foreach (char c in phase)
            {
                if (!char.IsLetter(c))
                {
                    throw new ArgumentOutOfRangeException("phase");
                }
            }
        }

        #region Inner Types

        /// <summary>
        /// Holds the parts of a channel name; the queries in this class match on Domain,
        /// ParentName, Name and Version.
        /// </summary>
        private class DeliveryTarget
        {
            private const char SEPARATOR = '~';

            public string Domain { get; set; }
            public string ParentName { get; set; }
            public string Name { get; set; }
            public string Version { get; set; }
            /// <summary>
            /// Parsed from the fifth part but not used by any query in this class.
            /// </summary>
            public string Platform { get; set; }

            public static DeliveryTarget FromChannelName(string channelName)
            {
                // Split keeps empty entries, so "d~~n~1~p" gives an empty ParentName; parts after
                // the fifth are ignored.
                string[] parts = channelName.Split(SEPARATOR);

                return new DeliveryTarget()
                {
                    Domain = parts[0],
                    ParentName = parts[1],
                    Name = parts[2],
                    Version = parts[3],
                    Platform = parts[4]
                };
            }
        }

        #endregion
    }
}
