using ICSharpCode.SharpZipLib.Core;
namespace Intuit.Jalrato.Foundations.PortabilitySpecific.Io.Zip.ThirdParty.Core
{
    /// <summary>
    /// A general processing delegate.
    /// </summary>
    delegate void ProcessDirectoryDelegate(object Sender, DirectoryEventArgs e);
}
