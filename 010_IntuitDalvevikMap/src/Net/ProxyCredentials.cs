/*
 * Keeps one set of proxy credentials per user. Save serializes a user name and plain-text password
 * to XML, encrypts the bytes with DPAPI for the current user and writes them to a file in the
 * user's isolated storage for this assembly. Load reverses each step. NetworkCredential reads the
 * file anew on every access, and Delete removes it.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net;
using System.Security;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace Intuit.Dalvevik.Map.Net
{
    public static class ProxyCredentials
    {
        /// <summary>
        /// Nothing here catches exceptions, so serialization, encryption or storage failures reach
        /// the caller. FileMode.Create replaces any earlier file.
        /// </summary>
        public static void Save(string userName, SecureString password)
        {
            Credentials credentials = new Credentials
            {
                UserName = userName,
                Password = SecureStringHandler.ConvertSecureStringToString(password),
            };
            MemoryStream memoryStream = new MemoryStream();
            using (memoryStream)
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Credentials));
                serializer.Serialize(memoryStream, credentials);

                // Null entropy and CurrentUser scope must match the Unprotect call in Load, and
                // data saved by one Windows user cannot be decrypted by another.
                byte[] encryptedCredentials = ProtectedData.Protect(memoryStream.ToArray(), null, DataProtectionScope.CurrentUser);

                IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForAssembly();
                using (storage)
                {
                    IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream(kProxyCredentialsFileName, FileMode.Create, storage);
                    using (fileStream)
                    {
                        fileStream.Write(encryptedCredentials, 0, encryptedCredentials.Length);
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns null when the file is absent or empty, when nothing could be read, or when
        /// decryption or deserialization throws, for example for a file written by a different
        /// user.
        /// </summary>
        static Credentials Load()
        {
            try
            {
                IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForAssembly();
                using (storage)
                {
                    // The file name is used as a search pattern; an empty result means no
                    // credentials are stored.
                    if (storage.GetFileNames(kProxyCredentialsFileName).Length == 0)
                    {
                        return null;
                    }

                    IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream(kProxyCredentialsFileName, FileMode.Open, storage);
                    using (fileStream)
                    {
                        int length = (int)fileStream.Length;
                        if (length == 0)
                        {
                            return null;
                        }

                        byte[] encryptedCredentials = new byte[length];
                        // The whole file is read with a single call sized from its length.
                        int read = fileStream.Read(encryptedCredentials, 0, encryptedCredentials.Length);
                        if (read <= 0)
                        {
                            Logger.Instance().Error("ProxyCredentials::Load - Unable to read credentials file");
                            return null;
                        }
                        MemoryStream memoryStream = new MemoryStream(ProtectedData.Unprotect(encryptedCredentials, null, DataProtectionScope.CurrentUser));
                        XmlSerializer serializer = new XmlSerializer(typeof(Credentials));
                        return (Credentials)serializer.Deserialize(memoryStream);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Instance().Error("ProxyCredentials::Load - Error loading credentials");
                Logger.Instance().Error(e);
                return null;
            }
        }

        public static void Delete()
        {
            IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForAssembly();
            using (storage)
            {
                if (storage.GetFileNames(kProxyCredentialsFileName).Length == 0)
                {
                    return;
                }

                storage.DeleteFile(kProxyCredentialsFileName);
            }
        }
        
        /// <summary>
        /// Each get performs a full load and decrypt; null means no usable stored credentials.
        /// </summary>
        public static NetworkCredential NetworkCredential
        {
            get
            {
                Credentials credentials = Load();
                if (credentials == null)
                {
                    return null;
                }
                return new NetworkCredential
                {
                    UserName = credentials.UserName,
                    Password = credentials.Password,
                };
            }
        }

        /// <summary>
        /// XmlSerializer needs the public parameterless constructor and the public read-write
        /// properties used here.
        /// </summary>
        [Serializable]
        public sealed class Credentials
        {
            public Credentials() { }
            public string UserName { get; set; }
            public string Password { get; set; }
        }

        private const string kProxyCredentialsFileName = "ProxyCredentials";
    }
}
