namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Security
{
    /// <summary>
    /// CryptoAPI provider, algorithm and hash-parameter identifiers used by HashProvider.
    /// </summary>
    internal static class CryptoContstants
    {
        public const uint PROV_RSA_FULL = 1;
        public const uint CRYPT_VERIFYCONTEXT = 0xF0000000;
        public const uint CALG_MD5 = 0x00008003;
        public const uint CALG_SHA1 = 0x00008004;
        public const uint HP_HASHVAL = 0x0002;
        public const uint HP_HASHSIZE = 0x0004;
    }
}
