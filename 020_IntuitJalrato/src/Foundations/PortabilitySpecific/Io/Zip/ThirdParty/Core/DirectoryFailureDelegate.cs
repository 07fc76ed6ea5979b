using ICSharpCode.SharpZipLib.Core;
namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Io.Zip.ThirdParty.Core
{
	/// <summary>
	/// A delegate invoked during <see cref="FileSystemScanner">file system scanning</see>
	/// to indicate a directory failure.
	/// </summary>
	delegate void DirectoryFailureDelegate(object sender, ScanFailureEventArgs e);
}
