using System.IO;
using System.IO.Compression;

namespace Intuit.Jalrato.Esd.Core.Specific.Utilities
{
	public static class CompressionUtilities
	{
		/// <summary>
		/// Writes the gzip file's content to decompressedFileName, replacing any file there.
		/// </summary>
		public static void DecompressGZipFile(string gzipFileName, string decompressedFileName)
		{
			using (var input = File.OpenRead(gzipFileName))
			using (var gzip = new GZipStream(input, CompressionMode.Decompress))
			using (var output = File.Create(decompressedFileName))
			{
				gzip.CopyTo(output);
			}
		}
	}
}
