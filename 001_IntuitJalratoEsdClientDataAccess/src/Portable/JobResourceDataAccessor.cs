/*
 * Base for accessors that keep one error per job in a SerializedError column, found by EsdJobId.
 * Writing binary-serializes the exception, Base64-encodes it and updates the row, and reading
 * reverses those steps. The subclass supplies the table name on each call; it is spliced into the
 * SQL as is, while the job id is quoted through SqlFormatter. Serialization and deserialization
 * failures are logged and turn into a null value instead of an exception.
 */
namespace Intuit.Jalrato.Esd.Client.DataAccess.Portable
{
using System;
using System.Data.Common;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Globalization;
using System.Reflection;

using Intuit.Jalrato.Esd.Client.Common.Exceptions;
using Intuit.Jalrato.Esd.Core.Util;
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Client.DataAccess.Specific;
using Intuit.Jalrato.Esd.Client.DataAccess.Specific.Utilities;


    public class JobResourceDataAccessor
    {
        private static readonly ClientLogger sLogger =
            ClientLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Protected so that subclasses can run their own statements against the same store.
        /// </summary>
        protected readonly IPersistenceHelper mPersistenceHelper;

        public JobResourceDataAccessor()
        {
            string directory = ClientDirectoryUtilities.GetGlobalFileDirectory();
            mPersistenceHelper = GlobalPersistenceManager.Instance.GetPersistenceHelper(directory);
        }
        /// <summary>
        /// Returns null both when the scalar query yields null and when the stored text cannot be
        /// turned back into an exception, so the caller gets the same result for either case.
        /// </summary>
        protected Exception GetJobError(string tableName, string esdJobId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(tableName, "tableName");
            ParamValidator.CheckIsNotNullOrEmptyString(esdJobId, "esdJobId");

            string commandText =
                "SELECT SerializedError FROM " + tableName + " WHERE EsdJobId = " +
                    SqlFormatter.FormatString(esdJobId)                         +
                ";";

            String errorString = (String)mPersistenceHelper.ExecuteNonTransactedScalar(commandText);

            if (errorString == null)
            {
                return null;
            }

            return GetDeserializedError(errorString);
        }

        /// <summary>
        /// A null ex sends null to SqlFormatter.FormatString. A serialization failure does too,
        /// because GetSerializedError then returns null. An unknown job id simply updates no rows.
        /// </summary>
        protected void UpdateError(string tableName, string esdJobId, Exception ex)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(tableName, "tableName");
            ParamValidator.CheckIsNotNullOrEmptyString(esdJobId, "esdJobId");

            string commandText =
                "UPDATE "                     + tableName  +
                "  SET SerializedError = "    +
                    SqlFormatter.FormatString(ex != null ? GetSerializedError(ex) : null) +
                " WHERE EsdJobId="            + SqlFormatter.FormatString(esdJobId) + ";";

            mPersistenceHelper.ExecuteNonQuery(commandText);
        }

        /// <summary>
        /// Writes the exception graph, including any inner exceptions, to memory. The bytes are
        /// Base64-encoded so they fit a text column. Returns null on failure after logging the
        /// exception's string form.
        /// </summary>
        protected static string GetSerializedError(Exception ex)
        {
            String s = null;

            try
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    BinaryFormatter formatter = new BinaryFormatter();

                    formatter.Serialize(stream, ex);

                    s = Convert.ToBase64String(stream.ToArray());
                }
            }
            catch (Exception ex2)
            {
                sLogger.Error(
                    String.Format(CultureInfo.InvariantCulture, "Failed to serialize '{0}'.", ex), ex2);
            }

            return s;
        }

        /// <summary>
        /// Inverse of GetSerializedError. Malformed Base64, a payload that no longer deserializes,
        /// or one that is not an Exception are all caught, logged with the input text, and yield
        /// null.
        /// </summary>
        protected static Exception GetDeserializedError(string s)
        {
            Exception ex = null;

            try
            {
                using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(s)))
                {
                    BinaryFormatter formatter = new BinaryFormatter();

                    ex = (Exception)formatter.Deserialize(stream);
                }
            }
            catch (Exception ex2)
            {
                sLogger.Error(
                    String.Format(CultureInfo.InvariantCulture, "Failed to deserialize '{0}'.", s), ex2);
            }

            return ex;
        }



    }
}
