/*
 * Lists the CSIDL ids passed as nFolder to SHGetSpecialFolderPath; the shell reads each member's
 * number directly, so the values must stay as they are.
 */
namespace Intuit.Dalvevik.Map.Win32.NativeDataType
{
    /// <summary>
    /// Shell folder ids (CSIDL values) for SHGetSpecialFolderPath.
    /// </summary>
    public enum ShellFolderId
    {
        Desktop = 0x0000,
        Programs = 0x0002,
        Personal = 0x0005,
        Startup = 0x0007,
        StartMenu = 0x000b,
        DesktopDirectory = 0x0010,
        AppData = 0x001a,
        LocalAppData = 0x001c,
        InternetCache = 0x0020,
        CommonAppData = 0x0023,
        Windows = 0x0024,
        System = 0x0025,
        ProgramFiles = 0x0026,
        CommonDocuments = 0x002e
    }
}
