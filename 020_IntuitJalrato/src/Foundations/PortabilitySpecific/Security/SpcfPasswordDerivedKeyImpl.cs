/*
 * Supplies password-based key derivation: an 8-byte salt from the cryptographic random generator,
 * and a key from Rfc2898DeriveBytes of keySize / 8 bytes, so a keySize of 256 bits gives 32 bytes.
 */
using System.Security.Cryptography;
using Intuit.Jalrato.Foundations.Portability.Security;

namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Security
{
	class SpcfPasswordDerivedKeyImpl : SpcfPasswordDerivedKey
	{
		protected override byte[] GenerateSalt()
		{
			RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
			byte[] salt = new byte[8];
			rng.GetBytes(salt);
			return salt;
		}

		protected override byte[] GenerateKey(string password, byte[] salt, int iterationCount, int keySize, string prf)
		{
			Rfc2898DeriveBytes rfc = new Rfc2898DeriveBytes(password, salt, iterationCount);
			byte[] key = rfc.GetBytes(keySize / 8);
			return key;
		}
	}
}
