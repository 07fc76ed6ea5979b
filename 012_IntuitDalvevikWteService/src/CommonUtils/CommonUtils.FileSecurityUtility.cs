using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Intuit.Dalvevik.Wte.Service.CommonUtils
{
    public static partial class CommonUtils
    {
        /// <summary>
        /// Keeps a small state file encrypted for the current Windows user (data protection API); the
        /// key text, when given, is the extra entropy both calls must agree on.
        /// </summary>
        public static class FileSecurityUtility
        {
            /// <summary>
            /// The text of the file, or an empty string when the file does not exist.
            /// </summary>
            public static string DecryptAndLoadFile(string fileName, string key = "")
            {
                if (!File.Exists(fileName))
                {
                    return string.Empty;
                }

                byte[] data = ProtectedData.Unprotect(File.ReadAllBytes(fileName), Entropy(key), DataProtectionScope.CurrentUser);
                return Encoding.UTF8.GetString(data);
            }

            public static void EncryptAndSaveFile(string fileName, string key, string content)
            {
                byte[] data = ProtectedData.Protect(Encoding.UTF8.GetBytes(content), Entropy(key), DataProtectionScope.CurrentUser);
                File.WriteAllBytes(fileName, data);
            }

            private static byte[] Entropy(string key)
            {
                return string.IsNullOrEmpty(key) ? null : Encoding.UTF8.GetBytes(key);
            }
        }
    }
}
