using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Security;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities
{
    /// <summary>
    /// Summary description for Encryption.
    /// </summary>
    public sealed class Encryption
    {
        /// <summary>
        /// One lock for the whole process serialises every encryption through CryptoManager.
        /// </summary>
        private static object mSyncRoot = new Object();

        /// <summary>
        /// Decrypt a file and return its data in a String.
        /// </summary>
        /// <param name="fileInfo">Represents the file to decrypt.</param>
        /// <returns>Returns decrypted string of file.</returns>
        public static String DecryptFile(FileInfo fileInfo){
            byte[] data = DecryptFileIntoArray(fileInfo);
            // Trailing NUL characters are trimmed because the buffer is sized to the ciphertext
            // length, which is at least the plaintext length. The unused tail stays zero.
            String decrypttedFile=System.Text.Encoding.UTF8.GetString(data);
            char[] delimiter = { '\0' };
            return decrypttedFile.TrimEnd(delimiter);

        }

        /// <summary>
        /// Decrypts a file and returns its hashcode.
        /// </summary>
        /// <param name="fileInfo">Represents the file to decrypt.</param>
        /// <param name="hashCode">Hashcode of decrypted file.</param>
        /// <returns>String decrypted file.</returns>
        public static String DecryptFile(FileInfo fileInfo, out string hashCode) {
            byte[] data = DecryptFileIntoArray(fileInfo);

            // The MD5 hash is taken over the decrypted bytes before NULs are trimmed, so any zero
            // tail in the buffer is part of the hash.
            byte[] decrytpedHashCode = Intuit.Jalrato.Map.Features.EntitlementClient.Common.Security.HashProvider.ComputeHash(data, "MD5");
            hashCode = Convert.ToBase64String(decrytpedHashCode);

            String decrypttedFile=System.Text.Encoding.UTF8.GetString(data);
            char[] delimiter = { '\0' };
            return decrypttedFile.TrimEnd(delimiter);
        }

        /// <summary>
        /// Decrypts a file into a byte array.
        /// </summary>
        /// <param name="fileInfo">Represents the file to decrypt.</param>
        /// <returns>Returns a byte array.</returns>
        private static byte[] DecryptFileIntoArray(FileInfo fileInfo)
        {
            byte[] data = null;

            // FileShare.ReadWrite lets the file be read while other handles have it open for
            // writing.
            using (FileStream inFile = new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (ICryptoTransform Decryptor = CryptoManager.GetDecryptor())
                {
                    using (CryptoStream cryptSource = new CryptoStream(inFile, Decryptor, CryptoStreamMode.Read))
                    {
                        if (inFile.Length <= System.Int32.MaxValue)
                        {
                            // The plaintext never exceeds the ciphertext length, so this buffer
                            // can hold the whole result.
                            data = new Byte[inFile.Length]; // Size the buffer to the length of the encrypted file.
                            int offset = 0, read;
                            while (offset < data.Length && (read = cryptSource.Read(data, offset, data.Length - offset)) > 0) // Return the decrypted bytes in the new data byte array read in from the encrypted file
                                offset += read;
                        }
                        else
                        {
                            using (MemoryStream partitionLicenseFileMemoryStream = new MemoryStream())
                            {
                                byte[] localStreamByteArray = new byte[4096];
                                int i = 0;
                                while (true)
                                {
                                    Array.Clear(localStreamByteArray, 0, localStreamByteArray.Length);

                                    if ((i = cryptSource.Read(localStreamByteArray, 0, localStreamByteArray.Length)) == 0)
                                        break;
                                    else
                                        partitionLicenseFileMemoryStream.Write(localStreamByteArray, 0, i);
                                }

                                data = partitionLicenseFileMemoryStream.ToArray();
                            }
                        }
                    }
                }
            }
            return data;
        }

        /// <summary>
        /// Encrypts a String and places it in an output file.
        /// </summary>
        /// <param name="data">String to encrypt.</param>
        /// <param name="outFileInfo">Represents the file to become the encrypted string.</param>
        public static void EncryptDataIntoFile(String data, FileInfo outFileInfo)
        {
            byte [] outData = EncryptData(data);

            // FileMode.Create truncates any existing file, so a failure partway through leaves a
            // partial file.
            using (FileStream outFileStream = new FileStream(outFileInfo.FullName, FileMode.Create))
            {
                using (BinaryWriter binaryWriter = new BinaryWriter(outFileStream))
                {
                    binaryWriter.Write(outData);
                }
            }
        }

        /// <summary>
        /// Encrypts a String into a data array.
        /// </summary>
        /// <param name="data">String to encrypt.</param>
        /// <returns>Returns a byte array of encrypted data.</returns>
        private static byte[] EncryptData(String data) {
            // We need to make sure that other calls to CryptoManager.GetEncryptor() and EncryptData() don't take place before this is complete.
            // If they do take place, other threads will get a modified version of the encryptor (new IV) than the one that is intended for. This is true for LC.EncryptedFile task for the 2 configuration
            // files DB and OpsConfig xml. This lock is not present and the saved file will not correspond to what is expected. This is extremely important at the stage of the entitlement requests encryption,
            // units encryption, etc., that this lock is in place.
            lock (mSyncRoot) 
            {
                byte[] outData;

                using (ICryptoTransform Encryptor = CryptoManager.GetEncryptor())
                {
                    using (MemoryStream outMemoryStream = new MemoryStream())
                    {
                        using (CryptoStream cryptStream = new CryptoStream(outMemoryStream, Encryptor, CryptoStreamMode.Write))
                        {
                            // encode the data
                            byte[] btData = Encoding.UTF8.GetBytes(data);
                            cryptStream.Write(btData, 0, btData.Length);
                            // FlushFinalBlock writes the padded last block. Without it, ToArray
                            // would miss the final bytes and decryption would fail.
                            cryptStream.FlushFinalBlock();
                        
                            outData = outMemoryStream.ToArray();
                        }
                    }
                }

                return outData;
            }
        }
    }
}
