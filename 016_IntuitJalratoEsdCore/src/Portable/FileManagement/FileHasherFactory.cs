using System;
using Intuit.Jalrato.Esd.Core.Specific.FileManagement;

namespace Intuit.Jalrato.Esd.Core.Portable.FileManagement
{
    /// <summary>
    /// Class that acts as a FileHasher factory, it creates an instance of the specified FileHasher.
    /// </summary>
    public class FileHasherFactory
    {
        private static readonly HashAlgorithmEnum sDefaultHashAlgorithm = HashAlgorithmEnum.SHA1;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileHasherFactory" /> class.
        /// </summary>
        private FileHasherFactory() { }

        /// <summary>
        /// Creates the file hasher.
        /// </summary>
        /// <param name="algorithm">The algorithm.</param>
        /// <returns></returns>
        public static IFileHasher CreateFileHasher(HashAlgorithmEnum algorithm)
        {
            // Values compare by reference. Only the two static instances exist, since the
            // constructor is private.
            if (algorithm == HashAlgorithmEnum.SHA1)
            {
                return new Intuit.Jalrato.Esd.Core.Specific.FileManagement.Sha1FileHasher();
            }
            if (algorithm == HashAlgorithmEnum.SHA256)
            {
                return new Intuit.Jalrato.Esd.Core.Specific.FileManagement.Sha256FileHasher();
            }
                 
            // Otherwise throw an 'unsupported' exception.
            throw new ArgumentOutOfRangeException(string.Format("Unsupported hash algorithm: '{0}'.", algorithm));
        }
    }

    /// <summary>
    /// Enumeration of hashing algorithm options.
    /// </summary>
    public sealed class HashAlgorithmEnum
    {
        /// <summary>
        /// Returned by ToString, so it shows in the unsupported-algorithm message.
        /// </summary>
        private string mName;

        private HashAlgorithmEnum(String name)
        {
            mName = name;
        }

        public override String ToString()
        {
            return mName;
        }

        /// <summary>
        /// SHA1 hash algorithm.
        /// </summary>
        public static HashAlgorithmEnum SHA1 = new HashAlgorithmEnum("SHA1");

        /// <summary>
        /// SHA256 hashing algorithm.
        /// </summary>
        public static HashAlgorithmEnum SHA256 = new HashAlgorithmEnum("SHA256");
    }
}
