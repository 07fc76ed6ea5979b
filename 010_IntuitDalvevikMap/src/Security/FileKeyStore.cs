using System.Linq;
using System.IO;


namespace Intuit.Dalvevik.Map.Security {
    /// <summary>
    /// Use this class to persist keys at any location specified. Pass AppKeyFile to uniquely identify the key.    /// </summary>
    /// <example>
    /// <code>
    /// FileKeyStore keyStore = new FileKeyStore();
    /// keyStore.RootPath = "c:\temp";
    /// keyStore.StoreKey("key1.key", new byte[] {1, 2, 3 });
    /// byte[] storedKey = keyStore.GetKey("key1.key");
    /// keyStore.DeleteKey("key1.key");
    /// </code>
    /// </example>     
    public class FileKeyStore : IKeyStore {

        /// <summary>
        /// Set this property to define the root path (Ex: C:\MyKeys) where the key file should be stored. If not defined Execution Path will be used.
        /// </summary>
        public string RootPath { get; set; }

        private string GetKeyFilePath(string keyName) {
            // A null or empty RootPath delegates the path to PathFinder.
            if (string.IsNullOrEmpty(RootPath)) {
                return PathFinder.GetCompleteExecutionPath(keyName);
            }
            else {
                // If keyName is a rooted path, Path.Combine ignores RootPath.
                return Path.Combine(RootPath, keyName);
            }
        }

        /// <summary>
        /// Stores a key against the specified key name
        /// </summary>
        /// <param name="keyName">Key Name of the key. Uniquely identifies the key</param>
        /// <param name="key">the actual key</param>
        public void StoreKey(string keyName, byte[] key) {
            // An existing key file with the same name is overwritten.
            File.WriteAllBytes(GetKeyFilePath(keyName), key);
        }

        /// <summary>
        /// Retreives the key given the key name
        /// </summary>
        /// <param name="keyName">Key Name of the key. Uniquely identifies the key</param>
        /// <returns>the actual key</returns>
        public byte[] GetKey(string keyName) {
            // A missing key file throws FileNotFoundException.
            return File.ReadAllBytes(GetKeyFilePath(keyName));
        }

        /// <summary>
        /// Deletes the Key and it's values from the key store
        /// </summary>
        /// <param name="keyName">Key Name of the key. Uniquely identifies the key</param>
        public void DeleteKey(string keyName) {
            // Deleting a key whose file does not exist does not throw.
            File.Delete(GetKeyFilePath(keyName));
        }
    }
}
