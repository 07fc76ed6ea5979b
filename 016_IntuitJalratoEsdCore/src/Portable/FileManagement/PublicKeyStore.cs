using System.Collections.Generic;

namespace Intuit.Jalrato.Esd.Core.Portable.FileManagement
{
    /// <summary>
    /// Holds public keys as XML text by integer id. Only id 1, a DSA key, is defined.
    /// </summary>
    public sealed class PublicKeyStore
    {
        /// <summary>
        /// Dictionary of public keys.
        /// </summary>
        private static readonly Dictionary<int, string> sPublicKeys;

        #region Static Initializer
        /// <summary>
        /// static initializer sets up the dictionary too store public keys.
        /// </summary>
        static PublicKeyStore()
        {
            sPublicKeys = new Dictionary<int, string>();

            sPublicKeys.Add(1, "<DSAKeyValue><P>p5Fbkvoz/av589MsX1/pIoTbKJRfGtMXkkvX+lljNpt8APGjYDgfQhX5mzNzh0spVvRDgNwWKO71g76sjv7Zw43gTGdG7QPuLMzhV/+dCYi0WOtcXyPszcBLyqgys9MxnhyRKD/Ay9ZlbaiRVKM6tjMwUJ0hpCUH4fdBAtmh08c=</P><Q>9NvbOIDQV906ZdTXIoMj9sQXUT8=</Q><G>J5B2hpyq8D3QHBKf0zxNMzD5A+WkjwQ3tLIxJtFD3YQwzMDOO4UOPUdasiKa6pNx8W2sgaQL/4t5iwlWaK2i6o8JnLs+Ns7boHZYOOnRZpsnUxJ6z1Ij6RC0H6RbHOhSz+p0BKI4zjKCIo2cqAX57uJNGh2TnQ9c+08pt9wpkSo=</G><Y>j8xWPlTn69hoV5fS+HdwhRXRHqkeEa9m+sYIsPnxecPYHGbTcGzCXmsCg/1DqH9mnMgg65jfJfxNAV+DorHoANqXvkOFzQFYzG0hMf5E4S3nAVgou+FNDrXehs80xLtVE7Y1m6q2o0h9tWzFEonKxIjWjfv/+O0QZD+kjDAYC7A=</Y></DSAKeyValue>");
        }
        #endregion

        /// <summary>
        /// Gets the key specified by Id.
        /// </summary>
        /// <param name="keyId"></param>
        /// <returns></returns>
        public static string GetKeyAsXml(int keyId)
        {
           // An unknown id throws KeyNotFoundException instead of returning null.
           return sPublicKeys[keyId];
        }
    }
}
