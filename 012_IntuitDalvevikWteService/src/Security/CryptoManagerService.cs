/*
 * Forwards each crypto call to an ICryptoManager looked up through Ioc. When the container has
 * none, it creates a ManagedFacade.CryptoManagerImpl and registers it, so later lookups resolve to
 * that same instance.
 */
namespace Intuit.Dalvevik.Wte.Service.Security
{
    using Intuit.Dalvevik.Map.Factory;

    public class CryptoManagerService : ICryptoManager
    {
        private static ICryptoManager myInstance = null;

        private static ICryptoManager Instance
        {
            get
            {
                // The field is overwritten by the lookup on every call, so a later registration in
                // Ioc takes effect on the next call.
                myInstance = Ioc.TryResolve<ICryptoManager>();

                if (myInstance == null)
                {
                    myInstance = new ManagedFacade.CryptoManagerImpl();
                    Ioc.Register<ICryptoManager>(myInstance);
                }

                return myInstance;
            }
        }

        public byte[] GetCryptoBytes(byte[] input, byte[] salt, int outputSize, int iteration)
        {
            // Each public method passes its arguments through unchanged and returns the resolved
            // implementation's result.
            return Instance.GetCryptoBytes(input, salt, outputSize, iteration);
        }

        public string IDPSEncryption(string plainText, string publicKey, int keyVersion)
        {


            return Instance.IDPSEncryption(plainText, publicKey, keyVersion);
        }

        public string RSA_OAEP_Encryption(string plainText, bool isPreprod)
        {
            return Instance.RSA_OAEP_Encryption(plainText, isPreprod);
        }

        public string GetRsaOaepPublicKey(bool isPreprod)
        {
            return Instance.GetRsaOaepPublicKey(isPreprod);   
        }

    }
}
