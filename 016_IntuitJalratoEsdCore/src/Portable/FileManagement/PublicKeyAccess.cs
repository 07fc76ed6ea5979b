/*
 * Parses an XML public-key store, held as a string resource, once when the shared instance is
 * first created, and hands out DSA or RSA key objects by integer id through the indexer. A lookup
 * that misses the cache runs an XPath query for the KeyValue element of the PublicKey with that
 * id. The algorithm type is picked by searching the element text for "DSAKeyValue" or
 * "RSAKeyValue", and FromXmlString imports it. If that throws a CryptographicException, the key is
 * built again with the machine key store flag. Ids with no match give null and are not cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.XPath;
using System.IO;
using System.Reflection;
using Intuit.Jalrato.Esd.Core.Properties;
using Intuit.Jalrato.Esd.Core.Specific.Logging;


namespace Intuit.Jalrato.Esd.Core.Portable.FileManagement
{
    public class PublicKeyAccess
    {
        #region Singleton
        /// <summary>
        /// Created lazily by GetInstance; later calls get the same object, so the resource is
        /// parsed only by the first call.
        /// </summary>
        private static PublicKeyAccess sInstance;

        /// <summary>
        /// Returns singleton instance of the pblic key store.
        /// </summary>
        /// <returns></returns>
        public static PublicKeyAccess GetInstance()
        {
            if (sInstance == null)
            {
                sInstance = new PublicKeyAccess();
            }
            return sInstance;
        }
        #endregion
        
        // Logger object.
        private static readonly DotNetLogger sLogger = DotNetLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        private XPathDocument mPathDoc;
        private XPathNavigator mNavigator;
        private string pathExpressionFormat = "/PublicKeyStore/PublicKey[@id={0}]/KeyValue";

        /// <summary>
        /// Initialized dictionary acting as cache.
        /// </summary>
        private Dictionary<int, AsymmetricAlgorithm> mKeyList = new Dictionary<int, AsymmetricAlgorithm>();

        /// <summary>
        /// Opens itself by opening public key store.
        /// </summary>
        private PublicKeyAccess()
        {
            // The navigator built from this document serves every later lookup.
            StringReader reader = new StringReader(Resources.PublicKeys);
            mPathDoc = new XPathDocument(reader);
            mNavigator = mPathDoc.CreateNavigator();
        }

        /// <summary>
        /// Get's the specified key from the key store.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public AsymmetricAlgorithm this[int index]
        {
            get
            {
                // If we already retrived the specified key, use the instance from the key list instead of opening the store file.
                if (!mKeyList.ContainsKey(index))
                {
                    // Only a non-null key is stored, so an unknown id is queried again on each
                    // access.
                    AsymmetricAlgorithm newKey = GetKeyForFirstTime(index);
                    if (newKey != null)
                    {
                        mKeyList.Add(index, newKey);
                    }
                    else { return null; }
                }
                return mKeyList[index];
            }
        }

        private AsymmetricAlgorithm GetKeyForFirstTime(int index)
        {
            // Select can return several nodes; only the first match is used.
            XPathNodeIterator pathExpression = mNavigator.Select(string.Format(pathExpressionFormat, index));
            
            // First element select key from store
            if (pathExpression.MoveNext())
            {
                try
                {
                    AsymmetricAlgorithm key = null;
                    key = GetAlgorithm(pathExpression.Current.Value);
                    // The same element text is used both to pick the algorithm type and as the key
                    // material to import.
                    key.FromXmlString(pathExpression.Current.Value);
                    return key;                    
                }
                catch (CryptographicException ce)
                {
                    sLogger.Error(ce);
                    sLogger.Info("Recreating key with CspProviderFlags.UseMachineKeyStore in response to exception");
                    // The second attempt puts the key container in the machine-level store rather
                    // than the user's, and it has no catch of its own.
                    CspParameters cspParams = new CspParameters();
                    cspParams.Flags |= CspProviderFlags.UseMachineKeyStore;

                    AsymmetricAlgorithm key = GetAlgorithm(pathExpression.Current.Value, cspParameters:cspParams);
                    
                    key.FromXmlString(pathExpression.Current.Value);

                    return key;
                }
            }
            // Reached when no PublicKey element carries the requested id.
            return null;
        }
        private AsymmetricAlgorithm GetAlgorithm(string value, CspParameters cspParameters = null)
        {
            AsymmetricAlgorithm key = null;
            // DSA is tested first, so text holding both markers becomes a DSA key; text holding
            // neither gives null.
            if (value.Contains("DSAKeyValue"))
            {
                // If key is DSA Key
                key = cspParameters == null ? new DSACryptoServiceProvider() : new DSACryptoServiceProvider(cspParameters);
            }
            else if (value.Contains("RSAKeyValue"))
            {
                // If key is RSA Key
                key = cspParameters == null ? new RSACryptoServiceProvider() : new RSACryptoServiceProvider(cspParameters);
            }
            return key;
        }
    }
}
