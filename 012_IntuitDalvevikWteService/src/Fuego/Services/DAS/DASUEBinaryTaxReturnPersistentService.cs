/*
 * Keeps the Data string of the DASUETaxReturnPersistentService singleton in an encrypted file
 * named after its entity key. LoadData sets the key, clears Data and, if the file exists, decrypts
 * it into Data. SaveData encrypts Data back to the same path through a temporary file. Both find
 * the file with GetFilePath, so SaveData writes under whatever key the last LoadData set.
 */
using System;
using System.IO;
using System.Text;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Persistence;

namespace Intuit.Dalvevik.Wte.Service.Fuego.Services.DAS
{
    /// <summary>
    /// Provide services for loading and storing binary tax return data used by the WeFile service.
    /// </summary>
    public class DASUEBinaryTaxReturnPersistentService
    {
        private AESEncryptionProvider myAESEncryptionProvider = null;

        /// <summary>
        /// Defaut constructor
        /// </summary>
        public DASUEBinaryTaxReturnPersistentService()
        {
            // The same provider decrypts in LoadData and encrypts in SaveData.
            myAESEncryptionProvider = new AESEncryptionProvider(Encoding.UTF8.GetBytes("<ENCRYPTION_SALT>"),
                Encoding.UTF8.GetBytes("<PASSWORD_PHRASE>"));
        }

        /// <summary>
        /// Load data
        /// </summary>
        /// <param name="entityKey"></param>
        /// <param name="isTaxMLFile"></param>
        public void LoadData(string entityKey, bool isTaxMLFile)
        {
            try
            {
                // An empty key or a TaxML file returns early, leaving the previous EntityKey and
                // Data untouched.
                if (string.IsNullOrEmpty(entityKey) || isTaxMLFile)
                {
                    return;
                }

                // Braces are stripped, so a key of {AB-12} names the file AB-12.ue.
                DASUETaxReturnPersistentService.Instance.EntityKey = entityKey.Replace("{", "").Replace("}", "");
                // Data is cleared before reading, so a missing file or a failed decrypt leaves it
                // empty instead of holding the previous return.
                DASUETaxReturnPersistentService.Instance.Data = string.Empty;

                string filePath = GetFilePath();

                if (File.Exists(filePath))
                {
                    var decryptedByteArray = myAESEncryptionProvider.Decrypt(File.ReadAllBytes(filePath));
                    DASUETaxReturnPersistentService.Instance.Data = Encoding.UTF8.GetString(decryptedByteArray, 0, decryptedByteArray.Length);                    
                }
            }
            catch (Exception e)
            {
                Logger.Instance().Error(e);
            }          
        }

        /// <summary>
        /// Save data
        /// </summary>
        public void SaveData()
        {
            try
            {
                // Empty Data writes nothing and leaves any existing file in place.
                if (!string.IsNullOrEmpty(DASUETaxReturnPersistentService.Instance.Data))
                {
                    string filePath = GetFilePath();
                    var encryptedByteArray = myAESEncryptionProvider.Encrypt(Encoding.UTF8.GetBytes(DASUETaxReturnPersistentService.Instance.Data));
                    string tempPath = filePath + ".tmp";
                    File.WriteAllBytes(tempPath, encryptedByteArray);

                    if (File.Exists(filePath))
                    {
                        // The old file is deleted only after the new data is fully written.
                        File.Delete(filePath);
                    }

                    // File.Move throws if the target exists, which is why the old file has to be
                    // deleted first.
                    File.Move(tempPath, filePath);
                }
            }
            catch (Exception e)
            {
                Logger.Instance().Error(e);
            }
        }

        /// <summary>
        /// Get the file path to dasue.
        /// </summary>
        /// <returns>The file path</returns>
        internal string GetFilePath()
        {
            // The key is appended with no separator, so the configured directory must end in one;
            // an unset EntityKey (empty by default) gives a file named just .ue.
            string dir = ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration).GetString("Fuego.Services.DAS.UE.FilePath");
            // PATH/<entity key>.ue
            string path = dir + DASUETaxReturnPersistentService.Instance.EntityKey + ".ue";

            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            return path;
        }     
    }
}
