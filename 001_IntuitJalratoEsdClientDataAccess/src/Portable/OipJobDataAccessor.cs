using System;

using Intuit.Jalrato.Esd.Client.DataAccess.Specific;
using Intuit.Jalrato.Esd.Core.Util;
using Intuit.Jalrato.Esd.Client.DataAccess.Specific.Utilities;

using Intuit.Jalrato.Esd.Client.Common.Utilities;

namespace Intuit.Jalrato.Esd.Client.DataAccess.Portable
{
    /// <summary>
    /// Responsible for the CRUD operations for dealing with OIP jobs.
    /// </summary>
    public class OipJobDataAccessor : JobResourceDataAccessor
    {
        #region CONSTRUCTORS

        /// <summary>
        ///     Constructs an OipJobDataAccessor.
        /// </summary>
        public OipJobDataAccessor()
        {
            // no-op
        }

        #endregion CONSTRUCTORS

        #region PUBLIC

        /// <summary>
        /// Determines whether or not the associated oip job exists.
        /// </summary>
        /// <param name="esdJobId">The ESD job id.</param>
        /// <returns>True if the oid job exists.</returns>
        public bool AssociatedJobExists(string esdJobId)
        {
        	// Empty ids are rejected before any lookup, so an empty string never reaches the
        	// query.
        	ParamValidator.CheckIsNotNullOrEmptyString(
                esdJobId, "esdJobId");

        	// Existence is inferred from the scalar lookup. Both a missing row and a NULL OipJobId
        	// come back as null, and both read as "no associated job".
        	string oipJobId = GetOipJobId(esdJobId);

        	return (oipJobId != null);
        }

        /// <summary>
        /// Get the OIP Job Id given the job Id.
        /// </summary>
        /// <param name="esdJobId">The ESD job id.</param>
        /// <returns>The associated OIP Job Id.</returns>
        public string GetOipJobId(string esdJobId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(
                esdJobId, "esdJobId");

            // The id is passed through SqlFormatter before it is concatenated into the statement
            // text. Every query in this class builds its key this way, so they all match on the
            // same formatted value.
            String sql =
                "SELECT OipJobId FROM OipJob WHERE EsdJobId=" +
                SqlFormatter.FormatString(esdJobId) + ";";

            // The helper turns DBNull into null. A missing row also yields null from
            // ExecuteScalar, so callers get null in both cases.
            String oipJobId =
                (String) mPersistenceHelper.ExecuteNonTransactedScalar(sql);

            return oipJobId;
        }

        /// <summary>
        /// Adds a new OIP job.
        /// </summary>
        /// <param name="esdJobId">The ESD job id.</param>
        /// <param name="oipJobId">The OIP job id.</param>
        public void AddOipJob(string esdJobId, string oipJobId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(
                esdJobId, "esdJobId");
            ParamValidator.CheckIsNotNullOrEmptyString(
                oipJobId, "oipJobId");

            // Every new record starts in the Active transfer state. The status is stored as the
            // enum name, which GetTransferStatus later parses back.
            string sql =
                "INSERT INTO OipJob(EsdJobId, OipJobId, TransferStatus) " +
                " VALUES(" +
                SqlFormatter.FormatString(esdJobId) + "," +
                SqlFormatter.FormatString(oipJobId) + "," +
                SqlFormatter.FormatString(TransferStatus.Active.ToString()) +
                ");";

            // Runs inside the helper's transaction, so the row is only persisted if the insert
            // succeeds.
            mPersistenceHelper.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// Deletes an OIP job.
        /// </summary>
        /// <param name="esdJobId">The ESD job id.</param>
        public int RemoveOipJob(
                string esdJobId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(
                esdJobId, "esdJobId");

            String sql =
                "DELETE FROM OipJob WHERE EsdJobId = " +
                SqlFormatter.FormatString(esdJobId) + ";";

            // Returns the number of rows deleted. This is 0 when no record exists for the id, and
            // no exception is raised in that case.
            return mPersistenceHelper.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// Gets the last known error returned by the OIP Job Action.
        /// </summary>
        /// <param name="esdJobId">The ESD Job id.</param>
        /// <returns>Null if there is no error, otherwise the exception reported.</returns>
        public new Exception GetJobError(string esdJobId)
        {
            // The table name selects which job table the inherited error lookup reads.
            return GetJobError("OipJob", esdJobId);
        }

        /// <summary>
        /// Update the OIP Job with an error.
        /// </summary>
        /// <param name="esdJobId">The ESD Job id.</param>
        /// <param name="ex">The exception data to be stored.</param>
        public void UpdateError(string esdJobId, Exception ex)
        {
            // Stores the error against the same table that GetJobError(string) reads.
            UpdateError("OipJob", esdJobId, ex);
        }

        /// <summary>
        /// Updates the tranfer status of the OIP job.
        /// </summary>
        /// <param name="esdJobId">The ESD Job Id.</param>
        /// <param name="status">The transfer status.</param>
        public void UpdateTransferStatus(string esdJobId, TransferStatus status)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(esdJobId, "esdJobId");

            // The status is written as its enum name. If no row matches the id, nothing changes
            // and nothing signals it.
            string sql =
                "UPDATE OipJob " +
                " SET TransferStatus = " +
                SqlFormatter.FormatString(status.ToString()) +
                " WHERE EsdJobId=" +
                SqlFormatter.FormatString(esdJobId) + ";";

            // The row count is discarded, so a missing record is not reported to the caller.
            mPersistenceHelper.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// Gets the transfer status of the OIP job.
        /// </summary>
        /// <param name="esdJobId">The ESD job id.</param>
        /// <returns>The Transfer status.</returns>
        public TransferStatus GetTransferStatus(string esdJobId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(esdJobId, "esdJobId");

            String sql =
                "SELECT TransferStatus FROM OipJob WHERE EsdJobId=" +
                SqlFormatter.FormatString(esdJobId) + ";";

            // A record must exist for the id. With no row the string is null and Enum.Parse
            // throws.
            String transferStatusString =
                (String) mPersistenceHelper.ExecuteNonTransactedScalar(sql);

            // The parse ignores case, so the stored name only needs to match an enum member
            // without regard to case.
            return (TransferStatus)Enum.Parse(
                typeof(TransferStatus), transferStatusString, true);
        }


        #endregion PUBLIC
    }
}
