// Stand-in for the point-of-sale host's VersionManager: the host's version, which names its data folders.
namespace Intuit.QuickBooks.POS.EDC.Common
{
    public static class VersionManager
    {
        private static string _currentVersion = "19.0";

        public static string CurrentVersion
        {
            get { return _currentVersion; }
            set { _currentVersion = value; }
        }
    }
}
