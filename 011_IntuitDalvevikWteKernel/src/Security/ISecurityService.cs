/*
 * Encrypts and decrypts either byte arrays or memory streams under a CryptoContext; all four
 * members return a byte array.
 */
namespace Intuit.Dalvevik.Wte.Kernel.Security
{
   using System.Diagnostics.CodeAnalysis;
   using System.IO;
   using System.Security;

	public interface ISecurityService
	{
		byte[] Encrypt(byte[] input, CryptoContext cryptoInfo);
		byte[] Decrypt(byte[] input, CryptoContext cryptoInfo);
		byte[] Encrypt(MemoryStream inStream, CryptoContext cryptoInfo);
		byte[] Decrypt(MemoryStream inStream, CryptoContext cryptoInfo);
	}
}
