/*
 * Hashes byte arrays with either the Windows CryptoAPI or a managed HashAlgorithm. The static flag
 * mUsingNativeCryptoHashFunctions picks the path in the constructor, in ComputeHash and in
 * Dispose, so setup, hashing and cleanup always use the same path. One instance can hash many
 * inputs, and each instance should be disposed to release its native context.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Security.Cryptography;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Security
{
  using System;
  using System.Security;
  using System.Runtime.InteropServices;
  using System.ComponentModel;
  using System.Security.Cryptography;

  /// <summary>
  /// Computes a hash for a given algorithm, using native crypto or a .Net algorithm
  /// </summary>
  class HashProvider: IDisposable
  {
    #region static Initialization

    /// <summary>
    /// Chooses between native and managed hashing for every instance. Because it is static
    /// readonly, the choice is fixed for the process.
    /// </summary>
    static readonly bool mUsingNativeCryptoHashFunctions;

    #endregion // End static Initialization

    #region Declaration

    private HashAlgorithm mDotNetHashProvider;
    private string mHashAlgorithmName;
    /// <summary>
    /// CryptoAPI algorithm id; it is set only on the native path.
    /// </summary>
    private uint mHashAlgorithmId;

    #endregion // End Declaration

    #region Constructors
    public HashProvider(string algorithmName)
    {
      // Upper-casing the name makes "sha1" and "SHA1" equal, both for the native check and for the
      // name given to HashAlgorithm.Create.
      mHashAlgorithmName = algorithmName.ToUpper();

      if (mUsingNativeCryptoHashFunctions)
        CreateNativeCryptoHashProvider();
      else
        CreateDotNetHashProvider();
    }
    #endregion

    #region Managed Code

    void CreateDotNetHashProvider()
    {
      // HashAlgorithm.Create returns null for a name it does not recognize.
      mDotNetHashProvider = HashAlgorithm.Create(mHashAlgorithmName);
    }

    void CreateNativeCryptoHashProvider()
    {
      // The native path accepts only MD5 and SHA1; any other name throws NotSupportedException
      // before a context is acquired.
      if (mHashAlgorithmName == "MD5")
        mHashAlgorithmId = CryptoContstants.CALG_MD5;
      else if (mHashAlgorithmName == "SHA1")
        mHashAlgorithmId = CryptoContstants.CALG_SHA1;
      else
        throw new System.NotSupportedException("Unsupported algorithm: '" + mHashAlgorithmName + "'");

      // CRYPT_VERIFYCONTEXT acquires a context with no key container, which is enough for hashing.
      // That is why the container and provider names are null.
      bool success = HashProvider.CryptAcquireContext(ref mNativeCryptoProvider, null, null, (uint)CryptoContstants.PROV_RSA_FULL, (uint)CryptoContstants.CRYPT_VERIFYCONTEXT);

      if (!success)
        throw new Win32Exception(Marshal.GetLastWin32Error(), "Failed in CryptAcquireContext");
    }

    void DestroyDotNetHashProvider()
    {
      if (mDotNetHashProvider != null)
        mDotNetHashProvider.Clear();
    }

    void DestroyNativeCryptoHashProvider()
    {
      // A zero handle means no context was acquired, so there is nothing to release.
      if (mNativeCryptoProvider != IntPtr.Zero)
      {
        bool success = CryptReleaseContext(mNativeCryptoProvider, 0);

        if (!success)
          throw new Win32Exception(Marshal.GetLastWin32Error(), "Failed in CryptReleaseContext");
      }
    }
    #endregion

    #region Public Member Functions

    /// <summary>
    /// Computes hash and returns the result
    /// </summary>
    /// <param name="input">Input for which we need a hash</param>
    /// <returns>returns an array of bytes, the hash value</returns>
    public byte[] ComputeHash(byte[] input)
    {
      if (mUsingNativeCryptoHashFunctions)
        return ComputeHashUsingNativeCrypto(input);

      return ComputeHashUsingDotNet(input);
    }

    /// <summary>
    /// Computes hash of the given input using the given algorithm and returns the result.
    /// </summary>
    /// <param name="input">The bytes for which to a hash.</param>
    /// <param name="algorithm">hash algorithm - MD5/SHA1</param>
    /// <returns>returns an array of bytes, the hash value</returns>
    public static byte[] ComputeHash(byte[] input, string algorithm)
    {
      // Convenience overload that creates a provider for the named algorithm, hashes once and then
      // disposes the provider, so no native context is left open.
      using(HashProvider newProvider = new HashProvider (algorithm))
      {
        return newProvider.ComputeHash (input);
      }
    }

    byte[] ComputeHashUsingDotNet(byte[] input)
    {
      return mDotNetHashProvider.ComputeHash(input);
    }

    /// <summary>
    /// Each call creates its own CryptoAPI hash object and destroys it in the finally block, so
    /// repeated calls on one instance do not share hash state.
    /// </summary>
    byte[] ComputeHashUsingNativeCrypto(byte[] input)
    {
      IntPtr hHash = IntPtr.Zero;
      bool success;

      try
      {
        success = CryptCreateHash (mNativeCryptoProvider,
          mHashAlgorithmId,
          IntPtr.Zero,
          0,
          ref hHash);

        if (!success)
          throw new Win32Exception(Marshal.GetLastWin32Error(), "Failed in CryptCreateHash");

        success = CryptHashData(hHash,
          input,
          (uint)input.Length,
          0);

        if (!success)
          throw new Win32Exception(Marshal.GetLastWin32Error(), "Failed in CryptHashData");

        uint hashLength = 0;
        // On input, dataLen tells CryptGetHashParam that the output buffer is one 4-byte uint.
        uint dataLen = sizeof(uint);

        // This first query reads only the hash size (HP_HASHSIZE), for example 20 bytes for SHA1
        // or 16 for MD5. The size is used to allocate the buffer for the value.
        success = CryptGetHashParamNumber (hHash, 
          CryptoContstants.HP_HASHSIZE, 
          ref hashLength, 
          ref dataLen, 
          0);

        if (!success)
          throw new Win32Exception(Marshal.GetLastWin32Error(), "Failed in CryptGetHashParamNumber");

        byte[] ret = new byte[(int)hashLength];

        // hashLength goes in as the buffer size, and CryptGetHashParam writes back the number of
        // bytes it filled.
        success = CryptGetHashParam (hHash, 
          CryptoContstants.HP_HASHVAL, 
          ret,
          ref hashLength,  
          0);

        if (!success)
          throw new Win32Exception(Marshal.GetLastWin32Error(), "Failed in CryptGetHashParam");
      
        return ret;
      }
      finally
      {
        // Cleanup also runs when an earlier step throws, but it only runs if CryptCreateHash
        // produced a handle.
        if (hHash != IntPtr.Zero)
        {
          success = CryptDestroyHash (hHash);

          if (!success)
            throw new Win32Exception(Marshal.GetLastWin32Error(), "Failed in CryptDestroyHash");
        }
      }
    }
    #endregion

    #region Native Crypto Imports

    [DllImport("advapi32.dll", CharSet=CharSet.Auto, SetLastError=true)]
    static extern bool CryptAcquireContext (ref IntPtr hProv, 
      string pszContainer, 
      string pszProvider, 
      uint dwProvType, 
      uint dwFlags);

    [DllImport("advapi32.dll", CharSet=CharSet.Auto, SetLastError=true)]
    static extern bool CryptReleaseContext (IntPtr hProv, uint dwFlags);

    [DllImport("advapi32.dll", CharSet=CharSet.Auto, SetLastError=true)]
    static extern bool CryptCreateHash (IntPtr hProv, 
      uint Algid, 
      IntPtr hKey,
      uint dwFlags, 
      ref IntPtr hHash);

    [DllImport("advapi32.dll", CharSet=CharSet.Auto, SetLastError=true)]
    static extern bool CryptDestroyHash (IntPtr hHash);

    [DllImport("advapi32.dll", CharSet=CharSet.Auto, SetLastError=true)]
    static extern bool CryptHashData (IntPtr hHash, 
      byte[] pbData, 
      uint dwDataLen, 
      uint dwFlags);


    [DllImport("advapi32.dll", CharSet=CharSet.Auto, SetLastError=true)]
    static extern bool CryptGetHashParam (IntPtr hHash, 
      uint dwParam, 
      byte[] pbData,
      ref uint dwDataLen,  
      uint dwFlags);

    /// <summary>
    /// Binds the same CryptGetHashParam entry point with a ref uint, so that numeric parameters
    /// such as HP_HASHSIZE are read straight into a number instead of a byte array.
    /// </summary>
    [DllImport("advapi32.dll", EntryPoint="CryptGetHashParam", CharSet=CharSet.Auto, SetLastError=true)]
    static extern bool CryptGetHashParamNumber (IntPtr hHash, 
      uint dwParam, 
      ref uint number,
      ref uint dwDataLen,  uint  dwFlags);

    #endregion

    #region IDisposable Members
    /// <summary>
    /// Runs only the cleanup for the path that the constructor set up: it releases the native
    /// context, or clears the managed algorithm's state.
    /// </summary>
    public void Dispose()
    {
      if (mUsingNativeCryptoHashFunctions)
        DestroyNativeCryptoHashProvider();
      else
        DestroyDotNetHashProvider();
    }
    #endregion

    /// <summary>
    /// Crypto Provider handle
    /// </summary>
    IntPtr  mNativeCryptoProvider = IntPtr.Zero;
  }
}
