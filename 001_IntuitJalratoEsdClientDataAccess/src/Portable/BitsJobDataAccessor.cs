using System;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Core.Util;
using Intuit.Jalrato.Esd.Client.DataAccess.Specific.Utilities;

namespace Intuit.Jalrato.Esd.Client.DataAccess.Portable
{
    /// <summary>
    /// Provices access to the BITS job data.
    /// </summary>
    public class BitsJobDataAccessor: JobResourceDataAccessor
    {
        #region Public Methods

        /// <summary>
        /// Constructs the accessor.
        /// </summary>
        public BitsJobDataAccessor()
        {
        }

        /// <summary>
        /// Determines whether an associated bits job exists.
        /// </summary>
        /// <param name="esdJobId">ESD job ID.</param>
        /// <returns>True if the BITS job exist. Otherwise, false.</returns>
        public bool AssociatedJobExists(string esdJobId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(esdJobId, "esdJobId");

            // A job counts as existing if a row exists with a non-NULL BitsJobId.
            var jobId = this.GetBitsJobId(esdJobId);
            return jobId != null;
        }

        /// <summary>
        /// Returns the BITS job ID associated with the specified ESD job.
        /// </summary>
        /// <param name="esdJobId">ESD job ID.</param>
        /// <returns>BITS job ID.</returns>
        public string GetBitsJobId(string esdJobId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(esdJobId, "esdJobId");

            var commandText = "SELECT BitsJobId FROM BitsJob WHERE EsdJobId = " + SqlFormatter.FormatString(esdJobId) + ";";
            // Returns null when there is no row. If several rows match, the first value is
            // returned.
            var bitsJobId = (string) mPersistenceHelper.ExecuteNonTransactedScalar(commandText);

            return bitsJobId;
        }

        /// <summary>
        /// Adds a BITS job to the table.
        /// </summary>
        /// <param name="esdJobId">ESD job ID.</param>
        /// <param name="bitsJobId">BITS job ID.</param>
        public void AddBitsJob(string esdJobId, string bitsJobId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(esdJobId, "esdJobId");
            ParamValidator.CheckIsNotNullOrEmptyString(bitsJobId, "bitsJobId");

            var commandText = "INSERT INTO BitsJob("
                + "EsdJobId, "
                + "BitsJobId, "
                + "TransferStatus) "
                + "VALUES("
                + SqlFormatter.FormatString(esdJobId) + ","
                + SqlFormatter.FormatString(bitsJobId) + ","
                + SqlFormatter.FormatString(TransferStatus.Active.ToString())
                + ");";

            mPersistenceHelper.ExecuteNonQuery(commandText);
        }

        /// <summary>
        /// Removes associated bits job for the specified ESD job.
        /// </summary>
        /// <param name="esdJobId">ESD job ID.</param>
        /// <returns>The number of BITS jobs removed.</returns>
        public int RemoveBitsJob(string esdJobId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(esdJobId, "esdJobId");

            var commandText = "DELETE FROM BitsJob WHERE EsdJobId = " + SqlFormatter.FormatString(esdJobId) + ";";
            // The row count is returned, so 0 means no row existed.
            return mPersistenceHelper.ExecuteNonQuery(commandText);
        }

        /// <summary>
        /// Returns the job error for a specific esd job.
        /// </summary>
        /// <param name="esdJobId">ESD job id.</param>
        /// <returns>
        /// Job error or null if no job and/or error exists.
        /// </returns>
        public Exception GetJobError(string esdJobId)
        {
            // This defers to the shared base-class helpers, keyed on the table name.
            return this.GetJobError("BitsJob", esdJobId);
        }

        /// <summary>
        /// Updates the job error for a specific esd job.
        /// </summary>
        /// <param name="esdJobId">ESD job id.</param>
        /// <param name="ex">Job error or null to clear.</param>
        public void UpdateError(string esdJobId, Exception ex)
        {
            this.UpdateError("BitsJob", esdJobId, ex);
        }

        /// <summary>
        /// Updates the transfer status of the job.
        /// </summary>
        /// <param name="esdJobId">ESD job ID.</param>
        /// <param name="status">The transfer status.</param>
        public void UpdateTransferStatus(string esdJobId, TransferStatus status)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(esdJobId, "esdJobId");

            // The enum name is stored so that GetTransferStatus can parse it back.
            var commandText = "UPDATE BitsJob SET TransferStatus = "
                           + SqlFormatter.FormatString(status.ToString())
                           + " WHERE EsdJobId=" + SqlFormatter.FormatString(esdJobId) + ";";

            mPersistenceHelper.ExecuteNonQuery(commandText);
        }

        /// <summary>
        /// Retreives the transfer status of the job.
        /// </summary>
        /// <param name="esdJobId">ESD job ID.</param>
        /// <returns>Transfer status.</returns>
        public TransferStatus GetTransferStatus(string esdJobId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(esdJobId, "esdJobId");
            var commandText = "SELECT TransferStatus FROM BitsJob WHERE EsdJobId = " + SqlFormatter.FormatString(esdJobId) + ";";
            var transferStatus = (string)mPersistenceHelper.ExecuteNonTransactedScalar(commandText);

            // Enum.Parse throws if no row exists, because the value is then null, or if the text
            // is not a TransferStatus name. Matching ignores case.
            return (TransferStatus)Enum.Parse(typeof(TransferStatus), transferStatus, true);
        }


        #endregion
    }
}
