/*
 * Numbers the folder locations that can be resolved: values below 1000 match the
 * Environment.SpecialFolder numbers, so a shared value can be cast between the two enums, and
 * three values above that cover folders relative to the running program.
 */
namespace Intuit.Dalvevik.Map
{
    /// <summary>
    /// The folders PathFinder resolves: every Environment.SpecialFolder name with the same number,
    /// and the folders of the running application and assembly.
    /// </summary>
    public enum CwteSpecialFolder
    {
        /// <summary>
        /// MyDocuments and Personal share 5, so turning 5 into text gives one of those two names,
        /// never both.
        /// </summary>
        Desktop = 0, Programs = 2, MyDocuments = 5, Personal = 5, Favorites = 6, Startup = 7, Recent = 8, SendTo = 9,
        StartMenu = 11, MyMusic = 13, MyVideos = 14, DesktopDirectory = 16, MyComputer = 17, NetworkShortcuts = 19,
        Fonts = 20, Templates = 21, CommonStartMenu = 22, CommonPrograms = 23, CommonStartup = 24,
        CommonDesktopDirectory = 25, ApplicationData = 26, PrinterShortcuts = 27, LocalApplicationData = 28,
        InternetCache = 32, Cookies = 33, History = 34, CommonApplicationData = 35, Windows = 36, System = 37,
        ProgramFiles = 38, MyPictures = 39, UserProfile = 40, SystemX86 = 41, ProgramFilesX86 = 42,
        CommonProgramFiles = 43, CommonProgramFilesX86 = 44, CommonTemplates = 45, CommonDocuments = 46,
        CommonAdminTools = 47, AdminTools = 48, CommonMusic = 53, CommonPictures = 54, CommonVideos = 55,
        Resources = 56, LocalizedResources = 57, CommonOemLinks = 58, CDBurning = 59,
        /// <summary>
        /// These start at 1000, above every platform folder number listed here, so they never
        /// collide with a cast SpecialFolder value.
        /// </summary>
        ExecutingApplication = 1000,
        ExecutingAssembly = 1001,
        LocalCommonApplicationData = 1002
    }
}
