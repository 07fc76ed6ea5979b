using System.Collections.Generic;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Core.Util;
using Intuit.Jalrato.Esd.Client.DataAccess.Portable.Exceptions;
using Intuit.Jalrato.Esd.Client.DataAccess.Specific.Utilities;
using Intuit.Jalrato.Esd.Core.Portable.Xml;

namespace Intuit.Jalrato.Esd.Client.DataAccess.Portable
{
    /// <summary>
    /// Provides access to data related to files that are part of an ESD job.
    /// </summary>
    public class EsdJobResourceDataAccessor
    {
        /// <summary>
        /// Constructs the accessor.
        /// </summary>
        public EsdJobResourceDataAccessor()
        {
            string directory = ClientDirectoryUtilities.GetGlobalFileDirectory();
            // All instances use the global store, shared across applications.
            mPersistenceHelper = GlobalPersistenceManager.Instance.GetPersistenceHelper(directory);
        }

        /// <summary>
        /// Adds a file to the job.
        /// </summary>
        /// <param name="esdJobId">ESD job ID.</param>
        /// <param name="resource">File resource.</param>
        public void AddFile(string esdJobId, FileResource resource)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(esdJobId, "esdJobId");
            ParamValidator.CheckIsNotNull(resource, "resource");

            var commandText = "INSERT INTO EsdJobResource("
                + "EsdJobId, "
                + "FileResourceXml) "
                + "VALUES("
                + SqlFormatter.FormatString(esdJobId) + ","
                + SqlFormatter.FormatString(XmlSerializer.ToXml(resource))
                + ");";

            mPersistenceHelper.ExecuteNonQuery(commandText);
        }

        /// <summary>
        /// Returns the temporary file path for the file.
        /// </summary>
        /// <param name="id">ID number for the file.</param>
        /// <returns>Temporary path.</returns>
        public string GetTempPath(long id)
        {
            var commandText = "SELECT TempFilePath FROM EsdJobResource WHERE Id = " + id + ";";
            // Returns null both when the row is missing and when no temp path is set.
            var path = (string)mPersistenceHelper.ExecuteNonTransactedScalar(commandText);

            return path;
        }

        /// <summary>
        /// Updates the temporary file path for the file.
        /// </summary>
        /// <param name="id">ID number for the file.</param>
        /// <param name="tempPath">Temporary path.</param>
        public void UpdateTempPath(long id, string tempPath)
        {
            var commandText = "UPDATE EsdJobResource "
                             + " SET TempFilePath = " + SqlFormatter.FormatString(tempPath) + " "
                             + " WHERE Id=" + id + ";";

            mPersistenceHelper.ExecuteNonQuery(commandText);
        }

        /// <summary>
        /// Returns the file resource for the file.
        /// </summary>
        /// <param name="id">ID number for the file.</param>
        /// <returns>File resource.</returns>
        public FileResource GetFileResource(long id)
        {
            var commandText = "SELECT FileResourceXml FROM EsdJobResource WHERE Id = " + id + ";";
            var xml = (string)mPersistenceHelper.ExecuteNonTransactedScalar(commandText);
            if (xml == null)
            {
                // A NULL XML value also leads here, as if the ID did not exist.
                throw new UnknownIdException(id);
            }

            var serializable = new FileResource();
            return (FileResource) XmlSerializer.FromXml(serializable, xml);
        }

        /// <summary>
        /// Returns all IDs that are part of the specified ESD job.
        /// </summary>
        /// <param name="esdJobId">ESD job ID.</param>
        /// <returns>List of file IDs.</returns>
        public List<long> GetFiles(string esdJobId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(esdJobId, "esdJobId");

            var commandText = "SELECT Id FROM EsdJobResource WHERE EsdJobId = " + SqlFormatter.FormatString(esdJobId) + ";";
            var file = mPersistenceHelper.ExecuteNonTransactedReader(commandText);
            
            var ids = new List<long>();
            foreach (var item in file)
            {
                // The direct cast to long assumes the Id column is bigint. A narrower integer type
                // would throw InvalidCastException.
                ids.Add((long) item[0]);
            }

            return ids;
        }

        /// <summary>
        /// Remove all files associated to the job.
        /// </summary>
        /// <param name="esdJobId">esdJobId</param>
        public void RemoveAllResourcesForJob(string esdJobId)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(esdJobId, "esdJobId");

            var commandText = "DELETE FROM EsdJobResource WHERE EsdJobId=" + SqlFormatter.FormatString(esdJobId) + ";";
            mPersistenceHelper.ExecuteNonQuery(commandText);
        }

        #region Fields

        private readonly IPersistenceHelper mPersistenceHelper;

        #endregion
    }
}
