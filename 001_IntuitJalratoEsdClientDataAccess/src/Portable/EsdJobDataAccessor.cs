/*
 * Keeps EsdJob rows, each pairing a job id with a total size, through the mPersistenceHelper
 * inherited from JobResourceDataAccessor. Each method runs one SQL statement built with
 * SqlFormatter literals.
 */
using System;
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.Core.Util;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Client.DataAccess.Specific.Utilities;
using System.Data.Common;

namespace Intuit.Jalrato.Esd.Client.DataAccess.Portable
{
    public class EsdJobDataAccessor : JobResourceDataAccessor
    {
        /// <summary>
        /// Create a new EsdJobDataAccessor instance
        /// </summary>
        public EsdJobDataAccessor()
        {
        }

        public bool Exists(string esdJobId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(esdJobId, "esdJobId");

            string sql
                = "SELECT EsdJobId FROM EsdJob" +
                  " WHERE EsdJobId = " + SqlFormatter.FormatString(esdJobId) + ";";

            // The selected EsdJobId is cast to string, and a null scalar means no such job.
            var result = (string)this.mPersistenceHelper.ExecuteNonTransactedScalar(sql);

            return (result != null);
        }

        public long GetTotalSize(string esdJobId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(esdJobId, "esdJobId");

            string sql
                = "SELECT TotalSize FROM EsdJob" +
                  " WHERE EsdJobId = " + SqlFormatter.FormatString(esdJobId) + ";";

            var result = this.mPersistenceHelper.ExecuteNonTransactedScalar(sql);

            // An unknown id throws ArgumentOutOfRangeException, with the id passed as the
            // exception message.
            if (result == null)
            {
                throw new ArgumentOutOfRangeException("esdJobId", esdJobId);
            }

            // TotalSize must come back as a boxed long for this unboxing cast to work.
            return (long)result;
        }

        /// <summary>
        /// Add an ESD job object
        /// </summary>
        public void AddEsdJob(
            string esdJobId,
            long totalSize)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(esdJobId, "esdJobId");

            // No Exists check is made before inserting, and totalSize is appended as its default
            // string form.
            string sql =
                "INSERT INTO EsdJob(EsdJobId, TotalSize) " +
                " VALUES(" +
                SqlFormatter.FormatString(esdJobId) + "," +
                totalSize +
                ");";

            this.mPersistenceHelper.ExecuteNonQuery(sql);
        }

        /// <summary>
        /// Remove an ESD job object. This method does not remove the related files or
        /// directories
        /// </summary>
        public int RemoveEsdJob(string esdJobId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(esdJobId, "esdJobId");

            string sql =
                "DELETE FROM EsdJob WHERE EsdJobId = " +
                SqlFormatter.FormatString(esdJobId) + ";";

            // Returns the number of rows deleted, which is 0 when no job has this id.
            return this.mPersistenceHelper.ExecuteNonQuery(sql);
        }
    }
}
