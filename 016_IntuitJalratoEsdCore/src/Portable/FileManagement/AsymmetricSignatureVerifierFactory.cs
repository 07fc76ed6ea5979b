using System;
using Intuit.Jalrato.Esd.Core.Specific.FileManagement;

namespace Intuit.Jalrato.Esd.Core.Portable.FileManagement
{
	/// <summary>
	/// Verifies file and xml signatures made with one key pair of the public key store.
	/// </summary>
	public interface IAsymmetricSignatureVerifier
	{
		/// <summary>signature: base64 signature of the file's hash.</summary>
		bool VerifyFileSignature(string path, string signature);

		/// <summary>xml: a document carrying exactly one xmldsig Signature element.</summary>
		bool VerifyXmlSignature(string xml);
	}

	public static class AsymmetricSignatureVerifierFactory
	{
		/// <summary>
		/// keyId: id of the public key in the key store (the number after the colon of a KeyName such as "rsa:2").
		/// </summary>
		public static IAsymmetricSignatureVerifier CreateAsymmetricSignatureVerifier(SignatureAlgorithmEnum algorithm, int keyId)
		{
			if (algorithm == SignatureAlgorithmEnum.DSA)
			{
				return new DsaSha1AsymmetricSignatureVerifier(keyId);
			}

			if (algorithm == SignatureAlgorithmEnum.RSA)
			{
				return new RsaSha256AsymmetricSignatureVerifier(keyId);
			}

			throw new ArgumentOutOfRangeException(string.Format("Unsupported signature algorithm: '{0}'.", algorithm));
		}
	}

	/// <summary>
	/// Signature algorithms: DSA with SHA1 and RSA with SHA256.
	/// </summary>
	public sealed class SignatureAlgorithmEnum
	{
		private readonly string mName;

		private SignatureAlgorithmEnum(string name)
		{
			mName = name;
		}

		public override string ToString()
		{
			return mName;
		}

		public static readonly SignatureAlgorithmEnum DSA = new SignatureAlgorithmEnum("DSA");

		public static readonly SignatureAlgorithmEnum RSA = new SignatureAlgorithmEnum("RSA");

		public static SignatureAlgorithmEnum Parse(string name, bool ignoreCase)
		{
			var comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
			foreach (var algorithm in new[] { DSA, RSA })
			{
				if (string.Equals(algorithm.mName, name, comparison))
				{
					return algorithm;
				}
			}

			throw new ArgumentException("Unknown signature algorithm: '" + name + "'.", "name");
		}
	}
}
