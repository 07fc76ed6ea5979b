/*
 * Keeps a table of locally cached files in the store that GlobalPersistenceManager hands out for
 * the global file directory, one row per local path with file size and signature fields. Every
 * method builds a SQL statement by concatenation and runs it through the shared
 * IPersistenceHelper. String values are quoted through SqlFormatter.FormatString, and numbers are
 * inlined as they are. AddFile deletes any row for the same path before inserting, so repeated
 * sequential adds of one path leave a single row. GetFiles finds every cached path whose
 * algorithm, key id, hash and size all match, so a caller can reuse a copy it already has.
 */
namespace Intuit.Jalrato.Esd.Client.DataAccess.Portable
{
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;

using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Core.Util;
using Intuit.Jalrato.Esd.Client.DataAccess.Specific.Utilities;
using Intuit.Jalrato.Esd.Client.DataAccess.Specific;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;

    public class CachedFileDataAccessor
    {
        private readonly IPersistenceHelper mPersistenceHelper;

        /// <summary>
        /// Resolves the helper once, at construction, for whatever the global file directory is at
        /// that moment; the instance keeps using it afterwards.
        /// </summary>
        public CachedFileDataAccessor()
        {
            string directory = ClientDirectoryUtilities.GetGlobalFileDirectory();
            mPersistenceHelper = GlobalPersistenceManager.Instance.GetPersistenceHelper(directory);
        }

        /// <summary>
        /// Deletes by exact path equality and returns whatever ExecuteNonQuery reports for the
        /// delete; a path that was never cached is not an error.
        /// </summary>
        public int RemoveFile(string localFilePath)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(localFilePath, "localFilePath");

            string commandText = "DELETE FROM CachedFile WHERE FilePath = " +
                                 SqlFormatter.FormatString(localFilePath) + ";";

            return mPersistenceHelper.ExecuteNonQuery(commandText);
        }

        /// <summary>
        /// Validation runs before anything is deleted, so a null signature or an empty path leaves
        /// the existing row untouched.
        /// </summary>
        public void AddFile(string localFilePath, FileReferenceData data)
        {
            ParamValidator.CheckIsNotNull(data, "data");
            ParamValidator.CheckIsNotNull(data.Signature, "signature");
            ParamValidator.CheckIsNotNullOrEmptyString(localFilePath, "localFilePath");

            // remove any local file we already know with the same name
            RemoveFile(localFilePath);

            // The FileName column comes from data.LocalPath and not from localFilePath, and
            // Path.GetFileName keeps only the last segment, so a LocalPath of dl\tmp\setup.exe
            // stores setup.exe whatever localFilePath is.
            string fileName = Path.GetFileName(data.LocalPath);

            string commandText =
                "INSERT INTO CachedFile(FileName, FilePath, FileSize, SignatureAlgorithm, SignatureKeyId, SignatureValue, SignatureHash) VALUES(" +
                    SqlFormatter.FormatString(fileName)                   + "," +
                    SqlFormatter.FormatString(localFilePath)              + "," +
                    data.FileSize                                         + "," +
                    SqlFormatter.FormatString(data.Signature.Algorithm)   + "," +
                    data.Signature.KeyId                                  + "," +
                    SqlFormatter.FormatString(data.Signature.Value)       + "," +
                    SqlFormatter.FormatString(data.Signature.Hash)        +
                ");";

            mPersistenceHelper.ExecuteNonQuery(commandText);
        }

        /// <summary>
        /// Matches on algorithm, key id, hash and size, but not on the signature Value column that
        /// AddFile also stores. Returns an empty list when nothing matches, and each row's first
        /// column is cast to string.
        /// </summary>
        public List<string> GetFiles(long fileSize, SignatureData data)
        {
            ParamValidator.CheckIsNotNull(data, "data");

            string commandText =
                "SELECT FilePath FROM CachedFile WHERE SignatureAlgorithm = " +
                    SqlFormatter.FormatString(data.Algorithm)   +
                " AND SignatureKeyId = "                        +
                    data.KeyId                                  +
                " AND SignatureHash = "                         +
                    SqlFormatter.FormatString(data.Hash)        +
                " AND FileSize = "                              +
                    fileSize                                    +
                ";";

            List<string> localPaths = new List<string>();

            List<object[]> resultsets = mPersistenceHelper.ExecuteNonTransactedReader(commandText);

            foreach (object[] row in resultsets)
            {
                localPaths.Add((string)row[0]);
            }

            return localPaths;
        }

        /// <summary>
        /// Returns true only when the helper gives a non-null value for the path query; the stored
        /// path text itself is not otherwise used.
        /// </summary>
        public bool Contains(string localFilePath)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(localFilePath, "localFilePath");

            string commandText = "SELECT FilePath FROM CachedFile WHERE FilePath = " +
                                 SqlFormatter.FormatString(localFilePath) + ";";

            String localPath = (String)mPersistenceHelper.ExecuteNonTransactedScalar(commandText);

            return (localPath != null);
        }
    }
}
