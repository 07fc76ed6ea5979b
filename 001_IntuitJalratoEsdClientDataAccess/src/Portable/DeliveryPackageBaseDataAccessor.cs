/*
 * Stores and reads delivery packages in a per-directory SQL Server Compact database, through the
 * persistence helper the constructor gets for that directory. Each package belongs to a
 * DeliveryTarget row, found by its domain, parent name, name and version. AddDeliveryPackage looks
 * up that row before it inserts, and GetDeliveryPackages looks up one row per requested target to
 * build its filter. A package is stored as serialized XML next to a few copied columns, and reads
 * rebuild packages from the Xml column. The remaining methods set or read a package's Enabled flag
 * by UniqueId, or bulk-update ActivityLog metrics columns. All SQL is built as text, with
 * SqlFormatter producing the literals.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.Text;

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
    /// Every method works against the database reached through mPersistenceHelper, and nothing else
    /// is shared between calls.
    /// </summary>
    public class DeliveryPackageBaseDataAccessor
    {
        // Class Fields
        private static readonly ClientLogger sLogger =
            ClientLogger.GetInstance(
                System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        // Instance Fields

        protected readonly string mDirectory;
        /// <summary>
        /// Obtained once, in the constructor, from ApplicationPersistenceManager for mDirectory;
        /// every query and update in the class goes through it.
        /// </summary>
        protected readonly IPersistenceHelper mPersistenceHelper;

        public DeliveryPackageBaseDataAccessor(string directory)
        {
            // A null or empty directory is rejected before a persistence helper is requested for
            // it.
            ParamValidator.CheckIsNotNullOrEmptyString(directory, "directory");

            this.mDirectory = directory;
            this.mPersistenceHelper =
                ApplicationPersistenceManager.Instance.GetPersistenceHelper(directory);
        }

        public void AddDeliveryPackage(
            DeliveryPackageData deliveryPackage)
        {
            ParamValidator.CheckIsNotNull(deliveryPackage, "deliveryPackage");

            // Only the Text of the first display title is stored; a null or empty DisplayTitle
            // array, or a null first entry, leaves the column value null.
            string displayTitle = null;

            if (deliveryPackage.DisplayTitle != null &&
                deliveryPackage.DisplayTitle.Length > 0 &&
                deliveryPackage.DisplayTitle[0] != null)
            {
                displayTitle = deliveryPackage.DisplayTitle[0].Text;
            }

            // One connection serves both the target lookup and the insert, and it is disposed when
            // the block exits, including when an exception is thrown.
            using (DbConnection connection = this.mPersistenceHelper.OpenConnection())
            {
                // Get delivery target ID

                DbCommand command = connection.CreateCommand();

                // The four target fields together pick one DeliveryTarget row; ParentName goes
                // through FormatNonNullableString, while the other three use FormatString.
                command.CommandText =
                    "SELECT Id FROM DeliveryTarget " +
                    " WHERE Domain = " + SqlFormatter.FormatString(deliveryPackage.DeliveryTarget.Domain) +
                    " AND ParentName = " + SqlFormatter.FormatNonNullableString(deliveryPackage.DeliveryTarget.ParentName) +
                    " AND Name = " + SqlFormatter.FormatString(deliveryPackage.DeliveryTarget.Name) +
                    " AND Version = " + SqlFormatter.FormatString(deliveryPackage.DeliveryTarget.Version) + ";";

                // ExecuteScalar returns the first column of the first row, or null when no target
                // row matches.
                object deliveryTargetIdResult = command.ExecuteScalar();

                if (deliveryTargetIdResult == null)
                {
                    // A package cannot be stored without its target, so a missing target stops the
                    // insert, and the exception carries all four key fields.
                    throw new DeliveryTargetNotFoundException(
                        deliveryPackage.DeliveryTarget.Domain,
                        deliveryPackage.DeliveryTarget.ParentName,
                        deliveryPackage.DeliveryTarget.Name,
                        deliveryPackage.DeliveryTarget.Version);
                }

                // Do an insertion

                command.CommandText =
                    "INSERT INTO DeliveryPackage (" +
                    "Xml, InternalName, Domain, MajorVersion, MinorVersion, DisplayTitle, DeliveryPackageType, DeliveryTargetId, PublishingPhase, PublishDateTime, ValidFromDateTime, ValidToDateTime, UniqueId)" +
                    " VALUES (" +
                    SqlFormatter.FormatString(XmlSerializer.ToXml(deliveryPackage)) + "," +
                    SqlFormatter.FormatString(deliveryPackage.InternalName) + "," +
                    SqlFormatter.FormatString(deliveryPackage.Domain) + "," +
                    deliveryPackage.MajorVersion + "," +
                    deliveryPackage.MinorVersion + "," +
                    SqlFormatter.FormatString(displayTitle) + "," +
                    SqlFormatter.FormatString(deliveryPackage.DeliveryPackageType) + "," +
                    deliveryTargetIdResult + "," +
                    SqlFormatter.FormatString(deliveryPackage.PublishingPhase) + "," +
                    SqlFormatter.FormatIso8601DateTimeString(deliveryPackage.PublishDateTime) + "," +
                    SqlFormatter.FormatIso8601DateTimeString(deliveryPackage.ValidFromDateTime) + "," +
                    SqlFormatter.FormatIso8601DateTimeString(deliveryPackage.ValidToDateTime) + "," +
                    SqlFormatter.FormatString(deliveryPackage.GetUniqueId()) + ")" +
                    ";";

                // The insert reuses the same command, now holding the whole package serialized to
                // XML plus copied columns for filtering and sorting; the looked-up target Id,
                // MajorVersion and MinorVersion are spliced in as plain numbers.
                try
                {
                    command.ExecuteNonQuery();
                }
                catch (SqlCeException ex)
                {
                    // A failure whose message names the UQ__DeliveryPackage constraint is treated
                    // as the same package already being stored, so it is logged and the method
                    // returns normally.
                    if (ex.Message.Contains("UQ__DeliveryPackage"))
                    {
                        sLogger.Info(
                            "Ignoring insertion failure of same Delivery Package");
                    }
                    else
                    {
                        // Any other SQL CE error is rethrown with its original stack trace.
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the enabled, non-hidden packages of the given targets, or of all targets when
        /// the array is null.
        /// </summary>
        public DeliveryPackageData[] GetDeliveryPackages(DeliveryTargetData[] deliveryTargets)
        {
            // With ?., a null array gives null, which is not equal to 0, so null passes this check
            // and means no target filter; only a zero-length array throws.
            if (deliveryTargets?.Length == 0)
            {
                throw new ArgumentOutOfRangeException(nameof(deliveryTargets),
                    "DeliveryTargets array can't be empty");
            }

            var deliveryPackages = new List<DeliveryPackageData>();

            // The target lookups and the main query all run on one connection inside one
            // transaction.
            using (DbConnection connection = this.mPersistenceHelper.OpenConnection())
            using (DbTransaction transaction = connection.BeginTransaction())
            {
                // For each delivery target, get the ID

                DbCommand command = connection.CreateCommand();

                // The LEFT OUTER JOIN keeps packages that have no UpdatePackageUsage row; for
                // those packages, upu.Hidden comes back as DBNull.
                command.CommandText = "SELECT dp.Xml, upu.Hidden, dp.Enabled FROM DeliveryPackage dp"
                                      + " LEFT OUTER JOIN UpdatePackageUsage upu ON dp.Id = upu.DeliveryPackageId";
                if (deliveryTargets != null)
                {
                    List<string> deliveryTargetIds = new List<string>();

                    foreach (DeliveryTargetData deliveryTarget in deliveryTargets)
                    {
                        DbCommand deliveryTargetIdCommand = connection.CreateCommand();

                        deliveryTargetIdCommand.CommandText =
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

                        object deliveryTargetIdResult = deliveryTargetIdCommand.ExecuteScalar();

                        // Each target Id is turned into text so it can be spliced into the WHERE
                        // clause below.
                        deliveryTargetIds.Add(deliveryTargetIdResult.ToString());
                    }

                    StringBuilder sb = new StringBuilder();

                    // Builds an OR chain; for target Ids 3 and 7, the clause becomes WHERE
                    // (dp.DeliveryTargetId = 3 OR dp.DeliveryTargetId = 7).
                    foreach (string deliveryTargetId in deliveryTargetIds)
                    {
                        if (sb.Length > 0)
                        {
                            sb.Append(" OR ");
                        }

                        sb.Append("dp.DeliveryTargetId = " + deliveryTargetId);
                    }

                    command.CommandText += " WHERE (" + sb.ToString() + ")";
                }

                // Sort and find

                command.CommandText +=
                    " ORDER BY dp.Domain, dp.InternalName, dp.MajorVersion DESC, dp.MinorVersion DESC;";

                // Rows arrive sorted by domain and internal name, with the highest major and minor
                // version first inside each group, and the returned array keeps this order.
                DbDataReader reader = command.ExecuteReader();

                while (reader.Read())
                {
                    // only return if enabled package.
                    if ((bool)reader[2])
                    {
                        // only return non update packages
                        var hiddenValue = reader[1];
                        // Rows are kept when Enabled is true and Hidden is either DBNull (no usage
                        // row) or false; a true Hidden value skips the row.
                        if (hiddenValue.GetType() == typeof(DBNull) || (!(bool)hiddenValue))
                        {
                            string xml = (string)reader[0];
                            // FromXml fills a new DeliveryPackageData from the stored XML, so the
                            // returned objects are rebuilt from the Xml column, not from the
                            // copied columns.
                            deliveryPackages.Add((DeliveryPackageData)XmlSerializer.FromXml(new DeliveryPackageData(), xml));
                        }
                    }
                }

                // An empty result is logged as an error, but it is still returned as an empty
                // array rather than thrown.
                if (deliveryPackages.Count == 0)
                {
                    sLogger.Error("Failed to get delivery package.");
                }
            }

            return deliveryPackages.ToArray();
        }

        /// <summary>
        /// Returns true when any DeliveryPackage row has this UniqueId; the selected Id value
        /// itself is never used.
        /// </summary>
        public bool DeliveryPackageExists(string uniqueId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(uniqueId, "uniqueId");

            // Confirm existence
            string commandText = "SELECT Id FROM DeliveryPackage " +
                          " WHERE UniqueId = " + SqlFormatter.FormatString(uniqueId) + ";";

            // A null scalar result is read as no matching package.
            return (this.mPersistenceHelper.ExecuteNonTransactedScalar(commandText) != null);
        }

        public void SetDeliveryPackageEnabled(string uniqueId, bool enabled)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(uniqueId, "uniqueId");

            string sql = "UPDATE DeliveryPackage" +
                " SET Enabled = " + SqlFormatter.FormatBoolean(enabled) +
                " WHERE UniqueId = " + SqlFormatter.FormatString(uniqueId) + ";";

            // Exactly one row must change; zero rows (unknown UniqueId) or more than one both
            // raise ArgumentException.
            if (this.mPersistenceHelper.ExecuteNonQuery(sql) != 1)
            {
                throw new ArgumentException(
                    "Delivery package " + uniqueId + " not found.", "uniqueId");
            }
        }

        public bool GetDeliveryPackageEnabled(string uniqueId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(uniqueId, "uniqueId");

            string sql = "SELECT Enabled " +
                " FROM DeliveryPackage " +
                " WHERE UniqueId = " + SqlFormatter.FormatString(uniqueId) + ";";

            object result = mPersistenceHelper.ExecuteNonTransactedScalar(sql);

            if (result != null)
            {
                // Enabled is unboxed straight to bool; a null result means no such package and
                // leads to the exception below.
                return (bool)result;
            }
            else
            {
                throw new ArgumentException(
                    "Delivery package " + uniqueId + " not found.", "uniqueId");
            }
        }

        /// <summary>
        /// Moves every ActivityLog row marked Ignored back to Unsent, across the whole table,
        /// storing the enum member names as strings.
        /// </summary>
        public void ResetIgnoredActivities()
        {
            string sql = "UPDATE ActivityLog " +
                " SET MetricsStatus = " + SqlFormatter.FormatString(MetricsStatus.Unsent.ToString()) +
                "  WHERE MetricsStatus = " + SqlFormatter.FormatString(MetricsStatus.Ignored.ToString());

            mPersistenceHelper.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// Only rows whose IsMetricsSender is NULL are filled in; rows that already hold a value
        /// are left as they are.
        /// </summary>
        public void UpdateNullMetricsSenderActivities(bool isMetricsSender)
        {
            string sql = "UPDATE ActivityLog " +
                " SET IsMetricsSender = " + SqlFormatter.FormatBoolean(isMetricsSender) +
                "  WHERE IsMetricsSender IS NULL ";

            mPersistenceHelper.ExecuteNonQuery(sql);
        }
    }
}
