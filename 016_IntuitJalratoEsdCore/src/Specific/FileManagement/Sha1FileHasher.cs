using Intuit.Jalrato.Esd.Core.Portable.FileManagement;
using System;
using System.IO;
using System.Security.Cryptography;

namespace Intuit.Jalrato.Esd.Core.Specific.FileManagement
{
	internal class Sha1FileHasher : IFileHasher
	{
		internal Sha1FileHasher()
		{
		}

		string IFileHasher.HashFile(string path)
		{
			// The result is the 20-byte SHA-1 digest as 28 Base64 characters.
			return Convert.ToBase64String(((IFileHasher) this).HashFileAsBytes(path));
		}

		byte[] IFileHasher.HashFileAsBytes(string path)
		{
			// A missing or locked file throws here.
			using (FileStream fs = File.OpenRead(path))
			{
				using (SHA1 sha1 = SHA1.Create())
				{
					return sha1.ComputeHash(fs);
				}
			}
		}
	}
}
