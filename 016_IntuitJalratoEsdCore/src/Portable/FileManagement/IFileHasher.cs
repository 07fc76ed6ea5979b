namespace Intuit.Jalrato.Esd.Core.Portable.FileManagement
{
	/// <summary>
	/// Hashes a file's content; HashFile gives the hash in base64.
	/// </summary>
	public interface IFileHasher
	{
		string HashFile(string path);

		byte[] HashFileAsBytes(string path);
	}
}
