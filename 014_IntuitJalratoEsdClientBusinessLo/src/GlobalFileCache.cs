/*
 * Finds stored files by size and signature and serves byte ranges from them. FindFile asks the
 * cached-file data accessor for candidates of the given size, then returns the first existing one
 * whose signature verifies. GetBytes and IsPresent key a static reader table by file name, size
 * and signature value. They reuse a reader while it stays valid and otherwise look the file up
 * again under the shared lock. GetBytes drops a reader after a short read and cuts the table back
 * to the current reader once it holds more than ten entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.Core.Util;
using Intuit.Jalrato.Esd.Client.Common.Utilities;
using Intuit.Jalrato.Esd.Client.DataAccess.Portable;
using Intuit.Jalrato.Esd.Core.Portable.Definitions;
using Intuit.Jalrato.Esd.Core.Portable.FileManagement;
using Intuit.Jalrato.Esd.Core.Portable.Logging;
using Intuit.Jalrato.Esd.Core.Specific.Logging;

namespace Intuit.Jalrato.Esd.Client.BusinessLogic.Specific
{
    public class GlobalFileCache
    {
        private static ClientLogger sLog = ClientLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);
        private string mGlobalPersistentStoreDirectory;
        /// <summary>
        /// Static, so every instance shares these readers, and mSyncRoot is static too, so it
        /// serialises callers across all instances.
        /// </summary>
        private static Dictionary<string, CachedFileReader> mCachedFileReaders = new Dictionary<string, CachedFileReader>();

        private static object mSyncRoot = new object();
        public GlobalFileCache()
        {
            mGlobalPersistentStoreDirectory = ClientDirectoryUtilities.GetGlobalFileDirectory().ToString();
        }

        public string FindFile(FileReferenceData data)
        {
            ParamValidator.CheckIsNotNull(data, "data");
            ValidateFileReference(data);

            // Only the file name part of LocalPath is passed on, and it is used only for logging;
            // candidates come from size and signature alone.
            string fileName = Path.GetFileName(data.LocalPath);

            return FindFile(fileName, data.FileSize, data.Signature);
        }

        public string FindFile(string fileName, long fileSize, SignatureData data)
        {
            ParamValidator.CheckIsNotNullOrEmptyString(fileName, "fileName");
            ParamValidator.CheckIsNotNull(data, "data");
            ValidateSignature(data);

            CachedFileDataAccessor dataAccessor = new CachedFileDataAccessor(); // ESD
            List<String> files = dataAccessor.GetFiles(fileSize, data);
            string file = FindMatchingFile(files, data);
            if (file != null)
            {
                sLog.Debug("Found " + file + " via exact signature match");
            }
            else
            {
                sLog.Debug("Failed to find " + fileName);
            }
            return file;
        }

        private string FindMatchingFile(List<String> files, SignatureData signatureToVerifyAgainst)
        {
            // One verifier is built from the signature's algorithm name, parsed ignoring case, and
            // its key id, then reused for every candidate.
            IAsymmetricSignatureVerifier signatureVerifier =
                AsymmetricSignatureVerifierFactory.CreateAsymmetricSignatureVerifier(
                    SignatureAlgorithmEnum.Parse(signatureToVerifyAgainst.Algorithm, true),
                    signatureToVerifyAgainst.KeyId);

            foreach (string file in files)
            {
                // Candidates missing on disk are skipped and the first that verifies wins, so the
                // accessor's list order decides among several matches.
                if (File.Exists(file))
                {
                    bool verified = signatureVerifier.VerifyFileSignature(file, signatureToVerifyAgainst.Value);
                    if (verified)
                    {
                        return file;
                    }
                }
            }
            return null;
        }

        private static void ValidateFileReference(FileReferenceData request)
        {
            ParamValidator.CheckIsNotNull(request, "request");
            // FileSize must exceed 0, and the signature must have every string field set and a
            // KeyId above 0.
            ParamValidator.CheckIsGreaterThan(request.FileSize, 0, "FileSize");
            ValidateSignature(request.Signature);
        }

        private static void ValidateSignature(SignatureData signature)
        {
            ParamValidator.CheckIsNotNull(signature, "Signature");
            ParamValidator.CheckIsNotNullOrEmptyString(signature.Algorithm, "Algorithm");
            ParamValidator.CheckIsNotNullOrEmptyString(signature.Value, "Value");
            ParamValidator.CheckIsNotNullOrEmptyString(signature.Hash, "Hash");
            ParamValidator.CheckIsGreaterThan(signature.KeyId, 0, "KeyId");
        }

        internal bool IsPresent(FileReferenceData request)
        {
            ValidateFileReference(request);

            string key = GenerateKey(request);

            // May create and store a reader as a side effect, so a true result leaves a reader
            // cached for later GetBytes calls.
            CachedFileReader cachedFileReader = GetFileReader(request, key);
            
            return (cachedFileReader != null);
        }

        /// <summary>
        /// A stored reader is replaced when it is missing or no longer valid; if no matching file
        /// is found, the stale reader is dropped and null is returned.
        /// </summary>
        private CachedFileReader GetFileReader(FileReferenceData request, string key)
        {
            CachedFileReader cachedFileReader;
            lock (mSyncRoot)
            {
                mCachedFileReaders.TryGetValue(key, out cachedFileReader);
                if (cachedFileReader == null || !cachedFileReader.IsValid())
                {
                    // FindFile runs inside the lock, so a slow signature check holds up every
                    // other caller on any instance.
                    string filename = FindFile(request);
                    if (filename != null)
                    {
                        cachedFileReader = new CachedFileReader(filename);
                        mCachedFileReaders[key] = cachedFileReader;
                    }
                    else
                    {
                        cachedFileReader = null;
                        mCachedFileReaders.Remove(key);
                    }
                }
            }
            return cachedFileReader;
        }

        public byte[] GetBytes(FileReferenceData request, int index, int amountToRead)
        {
            try
            {
                sLog.Method(MethodBase.GetCurrentMethod(), request, index, amountToRead);

                ValidateFileReference(request);
                // index must be 0 or more and amountToRead at least 1.
                ParamValidator.CheckIsGreaterThan(index, -1, "index");
                ParamValidator.CheckIsGreaterThan(amountToRead, 0, "amountToRead");

                string key = GenerateKey(request);

                CachedFileReader cachedFileReader = GetFileReader(request, key);
                if (cachedFileReader == null)
                {
                    sLog.Warning("No fileReader obtained - returning null");
                    return null;
                }

                byte[] bytesFromFile = cachedFileReader.GetBytes(index, amountToRead);

                // if the # of bytes is not equal to the amount read,
                // then the filesystem may have changed, and we should re-attempt to read the file.
                if (bytesFromFile.Length < amountToRead)
                {
                    // Removing the key makes the next call look the file up again; this caller
                    // still gets the short result.
                    lock (mSyncRoot)
                    {
                        mCachedFileReaders.Remove(key);
                    }
                }
                else if (mCachedFileReaders.Keys.Count > 10)
                {
                    // if the count of file readers exceeds 10, lets trash them...
                    // they do have locks associated with them, that I don't think
                    // will work well when you have 2 open files, instead of just 1.
                    lock (mSyncRoot)
                    {
                        // Example: with 11 keys, all are cleared and only the current key is added
                        // back, leaving one.
                        mCachedFileReaders.Clear();
                        mCachedFileReaders.Add(key, cachedFileReader);
                    }
                }

                return bytesFromFile;
            }

            catch (Exception e)
            {
                sLog.Error("GetBytes error", e);
                // Rethrown after logging, keeping the original stack.
                throw;
            }
        }

        private static string GenerateKey(FileReferenceData request)
        {
            string fileName = Path.GetFileName(request.LocalPath);
            // Example: a LocalPath ending in a.bin with size 42 and signature value S gives
            // "a.bin_42_S"; the same name in another folder maps to the same key.
            return fileName + "_" + request.FileSize + "_" + request.Signature.Value;
        }
    }
}
