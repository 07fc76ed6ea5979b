using ICSharpCode.SharpZipLib.Core;
namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Io.Zip.ThirdParty.Core
{
	/// <summary>
	/// A delegate invoked during <see cref="FileSystemScanner">file system scanning</see>
	/// to indicate a file failure.
	/// </summary>
	delegate void FileFailureDelegate(object sender, ScanFailureEventArgs e);
}
