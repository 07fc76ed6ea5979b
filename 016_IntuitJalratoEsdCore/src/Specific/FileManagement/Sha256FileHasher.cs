/*
 * Computes a file's SHA-256 digest, either as raw bytes or as the Base64 string of those same
 * bytes.
 */
using Intuit.Jalrato.Esd.Core.Portable.FileManagement;
using Intuit.Jalrato.Esd.Core.Portable.Logging;
using Intuit.Jalrato.Esd.Core.Specific.Logging;
using Intuit.Jalrato.Esd.Core.Util;
using System;
using System.IO;
using System.Security.Cryptography;

namespace Intuit.Jalrato.Esd.Core.Specific.FileManagement
{
	internal class Sha256FileHasher : IFileHasher
	{
		#region - Non-public members -

		internal Sha256FileHasher()
		{
			// No implementation.
		}

		#endregion

		#region - IFileHasher implementation -

		string IFileHasher.HashFile(string path)
		{
			return Convert.ToBase64String(((IFileHasher) this).HashFileAsBytes(path));
		}
		
		byte[] IFileHasher.HashFileAsBytes(string path)
		{
			// The file stream and the hash object are disposed on return or on any exception. The
			// exception, for example for a missing file, propagates to the caller.
			using (FileStream fs = File.OpenRead(path))
			{
				using (SHA256 sha256 = new SHA256Cng())	// Use CNG and not CryptoAPI.
				{
					return sha256.ComputeHash(fs);
				}
			}
		}

		#endregion
	}
}
