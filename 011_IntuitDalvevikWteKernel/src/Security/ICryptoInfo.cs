/*
 * Cryptographic settings: key and IV bytes, password data and a hash count. It also creates
 * encryptor and decryptor transforms.
 */
namespace Intuit.Dalvevik.Wte.Kernel.Security
{
   using System.Diagnostics.CodeAnalysis;
   using System.Security.Cryptography;

	public interface ICryptoInfo
	{
      byte[] GetEncryptionKey();
      byte[] GetEncryptionIV();

		IPasswordData PasswordInfo { get; set; }
		int NumberOfHashes { get; set; }

      ICryptoTransform CreateDecryptor();
      ICryptoTransform CreateEncryptor();   
	}
}
