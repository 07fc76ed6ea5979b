/*
 * Supplies the cryptographic objects the entitlement client needs. These are Rijndael transforms
 * built from a symmetric key and initialization vector stored in the assembly's resources, and RSA
 * objects loaded with the gateway public key, the client public key or the client key pair. Each
 * public entry point first demands code access security. Key material is read lazily from the
 * embedded resource set, cached in static fields under one lock, and reused for the life of the
 * process. The client key pair is itself stored encrypted, so loading it runs through Decrypt and
 * therefore needs the symmetric key and IV.
 */
using System;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Reflection;
using System.Resources;
using System.ServiceProcess;
using System.Text;
using System.Xml.Serialization;

using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Security
{
    /// <summary>
    /// Instances carry no state; the constructor only performs the security demand, and all the
    /// functionality is static.
    /// </summary>
    public sealed class CryptoManager
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CryptoManager()
        {
            CodeAccessSecurityCheck.DemandCodeAccessSecurity();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static ICryptoTransform GetDecryptor()
        {
            // Each call creates a fresh transform that the caller must dispose, as Decrypt does
            // with its using block.
            CodeAccessSecurityCheck.DemandCodeAccessSecurity();

            return CreateDecryptor();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static ICryptoTransform GetEncryptor()
        {
            CodeAccessSecurityCheck.DemandCodeAccessSecurity();

            return CreateEncryptor();
        }

        /// <summary>
        /// Allow library to check the gateway's container signature
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static RSA GetGatewaySignatureVerifier()
        {
            CodeAccessSecurityCheck.DemandCodeAccessSecurity();

            // The loop runs at most twice. The first CryptographicException triggers one repair
            // attempt and a retry, and a second one is rethrown. Exceptions of other types
            // propagate at once.
            bool fixed_CryptoServiceProvider = false;
            RSACryptoServiceProvider signer;

            while (true)
            {
                try
                {
                    signer = new RSACryptoServiceProvider(RSA_FORMAT_SIZE);
                    // Imports the gateway public key, so the returned object can verify signatures
                    // but cannot sign.
                    signer.FromXmlString(GetGatewayPublicKey());
                    return signer;
                }
                catch (CryptographicException)
                {
                    if (fixed_CryptoServiceProvider == false)
                    {
                        // CryptoAPI may have become corrupt(??), attempt to fix
                        FixCryptoServiceProvider();
                        fixed_CryptoServiceProvider = true;
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Allow library to check the client's container signature
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static RSA GetClientSignatureVerifier()
        {
            CodeAccessSecurityCheck.DemandCodeAccessSecurity();

            bool fixed_CryptoServiceProvider = false;
            RSACryptoServiceProvider signer;

            while (true)
            {
                try
                {
                    signer = new RSACryptoServiceProvider(RSA_FORMAT_SIZE);
                    // Follows the same retry pattern as the gateway verifier, but loads the client
                    // public key.
                    signer.FromXmlString(GetClientPublicKey());
                    return signer;
                }
                catch (CryptographicException)
                {
                    if (fixed_CryptoServiceProvider == false)
                    {
                        // CryptoAPI may have become corrupt(??), attempt to fix
                        FixCryptoServiceProvider();
                        fixed_CryptoServiceProvider = true;
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static RSA GetClientSigner()
        {
            CodeAccessSecurityCheck.DemandCodeAccessSecurity();

            bool fixed_CryptoServiceProvider = false;
            RSACryptoServiceProvider signer;
            
            while (true)
            {
                try
                {
                    signer = new RSACryptoServiceProvider(RSA_FORMAT_SIZE);
                    // Loads the full client key pair, so the returned object can sign. On first
                    // use this decrypts the stored key pair, which in turn derives the symmetric
                    // key.
                    signer.FromXmlString(GetAsymmetricKeyPair());
                    return signer;
                }
                catch (CryptographicException)
                {
                    if (fixed_CryptoServiceProvider == false)
                    {
                        // CryptoAPI may have become corrupt(??), attempt to fix
                        FixCryptoServiceProvider();
                        fixed_CryptoServiceProvider = true;
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// This repair is best-effort: exceptions raised inside the outer try are logged at Info
        /// level and swallowed, so the caller goes on to its retry.
        /// </summary>
        private static void FixCryptoServiceProvider()
        {
            mLog.Info("CryptoManager.FixCryptoServiceProvider");
            try
            {
                // If it's less than 5.0 (major), service is not supported.
                if (Environment.OSVersion.Version.Major < 5)
                {
                    return;
                }

                try
                {
                    // Starts the service if it is not running; ServiceController.Start returns
                    // without waiting for the Running state. Any failure here, including a missing
                    // service, is logged and ignored so that the registry step still runs.
                    ServiceController controller = new ServiceController(
                        CRYPTO_SERVICE_NAME);
                    if (controller.Status !=
                        ServiceControllerStatus.Running)
                    {
                        // Start cryptographic service
                        mLog.Info("Starting " + 
                            CRYPTO_SERVICE_NAME + " service...");
                        controller.Start();
                    }
                }
                catch (Exception e)
                {
                    mLog.Info(
                        "CryptoManager.FixCryptoServiceProvider: ", e);
                    // Do not stop on exception.
                }
                
                // Microsoft Bug(?) work around
                mLog.Info("Resetting " + 
                        APPDATA_REG_KEY_NAME + " key in registry...");
                // Update registry key
                WinApiAccess.AddAppDataRegKeyValue();
            }
            catch (Exception e)
            {
                // Do not stop on exception.
                mLog.Info("CryptoManager.FixCryptoServiceProvider: ", 
                    e);
            }
        }

        private static ICryptoTransform CreateDecryptor()
        {
            RijndaelManaged provider = new RijndaelManaged();
            // KeySize is in bits: SYMM_KEY_SIZE of 16 bytes times 8 gives 128, which must match
            // the length of GetSymmetricKey's result. Block size, mode and padding stay at
            // RijndaelManaged's defaults, and the encryptor and decryptor must agree on them.
            provider.KeySize = SYMM_KEY_SIZE * 8;
            return provider.CreateDecryptor(
                GetSymmetricKey(), GetInitVector());
        }

        private static ICryptoTransform CreateEncryptor()
        {
            RijndaelManaged provider = new RijndaelManaged();
            // Mirrors CreateDecryptor with the same cached key and IV, so data encrypted here
            // decrypts there.
            provider.KeySize = SYMM_KEY_SIZE * 8;
            return provider.CreateEncryptor(
                GetSymmetricKey(), GetInitVector());
        }

        private static string Decrypt(byte[] encrypted) 
        {
            byte[] decrypted = null;
            using (ICryptoTransform decryptor = GetDecryptor())
            using (MemoryStream ms = new MemoryStream(encrypted))
            using (CryptoStream cs = new CryptoStream(
                    ms, decryptor, CryptoStreamMode.Read))
            {
                // The output buffer is sized to the ciphertext length, which is never smaller than
                // the plaintext because padding only adds bytes.
                decrypted = new byte[encrypted.Length];

                cs.Read(decrypted, 0, decrypted.Length);
            }

            // The decrypted bytes are read back as ASCII, so the stored plaintext must be ASCII
            // text.
            ASCIIEncoding encoding = new ASCIIEncoding();
                return encoding.GetString(decrypted);
        }            

        /// <summary>
        /// Get the specified resource string
        /// </summary>
        /// <param name="name">name of the resource to get</param>
        /// <returns>a string reference to the specified resource</returns>
        private static string GetResourceString(string name)
        {
            // get the resource manager object
	        ResourceManager rm = new ResourceManager(
                KEYFILE, Assembly.GetExecutingAssembly());
            
	        // Return the requested string
	        return rm.GetString(name);
        }

        /// <summary>
        /// Returns the client's public key string.
        /// </summary>
        /// <returns></returns>
        private static string GetClientPublicKey()
        {
            // Lazily loads and caches the key string. All key getters share mSyncRoot, so
            // concurrent first calls load it only once; a null resource result is not kept and is
            // looked up again on the next call.
            lock (mSyncRoot)
            {
				if (mClientPubKey == null)
				{
					mClientPubKey = GetResourceString(EC_PUBLIC_KEY_NAME);
				}
				return mClientPubKey;
            }
        }

        /// <summary>
        /// Returns the gateway's public key string.
        /// </summary>
        private static string GetGatewayPublicKey()
        {
            lock (mSyncRoot)
            {
                if (mGatewayPubKey == null)
                {
					mGatewayPubKey = GetResourceString(GATEWAY_PUBLIC_KEY_NAME);
                }
                return mGatewayPubKey;
            }
        }

        /// <summary>
        /// Returns the client's public/private key pair string.
        /// </summary>
        private static string GetAsymmetricKeyPair()
        {
            lock (mSyncRoot)
            {
                // Decrypt reaches GetSymmetricKey and GetInitVector on the same thread while this
                // lock is held. Monitor locks are re-entrant, so this does not deadlock.
                if (mClientPrvKey == null)
                {
                    string ASKstring = "";

                    // The data is stored in the resource as several
                    // pieces which are concatenated together here
					ResourceManager rm = new ResourceManager(KEYFILE,
                        Assembly.GetExecutingAssembly());

		            // Reads SYMM_KEY_SIZE pieces, reusing the key length as the piece count, and
		            // takes them in table order rather than numeric order. For example, the first
		            // two names are "ASK String 0" and then "ASK String 8". The joined text is
		            // Base64 and decrypts to the key-pair XML that FromXmlString expects.
		            for (int i=0; i<SYMM_KEY_SIZE; i++)
		            {
                        string temp = rm.GetString(ASK_STRING_PREFIX + 
                            mBitReversalAddressing[i]);
                        ASKstring += temp;
                    }
					// The data is currently an ASCII string.
					// Convert this to bytes. decrypt to buff.
					byte[] bytebuff = Convert.FromBase64String(ASKstring);
					mClientPrvKey = Decrypt(bytebuff);
                }
                return mClientPrvKey;
            }
        }

        private static byte[] GetSymmetricKey()
        {
            lock (mSyncRoot)
            {
                if (mSymmetricKey == null)
                {
                    // The key is derived by Base64-decoding the stored string and reordering it
                    // with ByteJumble, then three times hashing with MESSAGE_DIGEST_ALGORITHM and
                    // reordering again. Changing the round count, the algorithm or the reordering
                    // yields a different key, and data encrypted with the old key can no longer be
                    // read.
                    string symmkeystring = GetResourceString(SYM_KEY_NAME);

                    byte[] b = Convert.FromBase64String(symmkeystring);
                    // ByteJumble needs at least 16 input bytes, so both the decoded string and
                    // each digest must be at least that long.
                    mSymmetricKey = ByteJumble(b);

                    // We derive the Symmetric key by running
                    // a message digest algorithm on it three times
                    using (HashProvider digester = new HashProvider(MESSAGE_DIGEST_ALGORITHM))
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            mSymmetricKey = digester.ComputeHash(mSymmetricKey);
                            mSymmetricKey = ByteJumble(mSymmetricKey);
                        }
                    }
                }
                return mSymmetricKey;
            }
        }

        private static byte[] GetInitVector()
        {
            lock (mSyncRoot)
            {
                if (mInitVector == null)
                {
                    // The IV is only decoded and reordered, with no hashing; it must hold at least
                    // 16 bytes for ByteJumble and must match the cipher's block size.
                    string syivstring = GetResourceString(SYM_INIT_VECTOR_NAME);

                    byte[] b = Convert.FromBase64String(syivstring);
                    mInitVector = ByteJumble(b);
                }
                return mInitVector;
            }
        }

        /// <summary>
        /// Places input[i] at result[mBitReversalAddressing[i]] for each of the 16 table entries;
        /// for example, input[1] lands in result[8] and input[2] in result[4]. The result keeps the
        /// input's length, and an input shorter than 16 bytes throws IndexOutOfRangeException.
        /// </summary>
        private static byte[] ByteJumble(byte[] input)
        {
            // takes a byte array and jumbles around the bytes
            // this is primarily used and reused for the various forms
            // of key information in the entitlement system
            byte[] result = new byte[input.Length];
            for (int i = 0; i < mBitReversalAddressing.Length; i++)
            {
                result[mBitReversalAddressing[i]] = input[i];
            }
            return result;
        }

        /// <summary>
        /// Symmetric key length in bytes. It also sets how many private-key resource pieces are
        /// read, and it equals the reorder table's length.
        /// </summary>
        private const int SYMM_KEY_SIZE = 16;
        /// <summary>
        /// Key size in bits passed to each RSACryptoServiceProvider before a key is imported into
        /// it.
        /// </summary>
        private const int RSA_FORMAT_SIZE = 384;
        /// <summary>
        /// Windows service that FixCryptoServiceProvider starts when it is not running.
        /// </summary>
        private const string CRYPTO_SERVICE_NAME = "ProtectedStorage";
        /// <summary>
        /// Used only in the log message written before the registry update.
        /// </summary>
        private const string APPDATA_REG_KEY_NAME = "AppData";
        /// <summary>
        /// Base name of the embedded resource set that holds every key string read here.
        /// </summary>
        private const string KEYFILE = "Intuit.Jalrato.Map.Features.EntitlementClient.Common.keys";
        private const string EC_PUBLIC_KEY_NAME = "EC Public Key";
        private const string GATEWAY_PUBLIC_KEY_NAME = "Gateway Public Key";
        private const string ASK_STRING_PREFIX = "ASK String ";
        private const string SYM_KEY_NAME = "SYK String";
        private const string SYM_INIT_VECTOR_NAME = "SYIV String";
        private const string MESSAGE_DIGEST_ALGORITHM = "MD5";

        private static readonly ILog mLog = LogManager.GetLogger(
            MethodInfo.GetCurrentMethod().DeclaringType);
        
        /// <summary>
        /// Gives the positions ByteJumble writes bytes to, and the order in which private-key
        /// pieces are read.
        /// </summary>
        private static int[] mBitReversalAddressing = new int[] { 0, 8, 4, 12, 2, 10, 6, 14, 1, 9, 5, 13, 3, 11, 7, 15 };
        /// <summary>
        /// These caches stay null until first use and are never cleared; all are read and written
        /// only under mSyncRoot.
        /// </summary>
        private static byte[] mSymmetricKey = null;
        private static byte[] mInitVector = null;
        private static string mGatewayPubKey = null;
        private static string mClientPubKey = null;
        private static string mClientPrvKey = null;
        private static object mSyncRoot = new object();
    }
}
