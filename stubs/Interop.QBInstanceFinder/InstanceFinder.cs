// Stand-in for the accounting product's COM instance finder: no accounting product is installed here, so no instance is ever found.
namespace Interop.QBInstanceFinder
{
    public enum FLAVORMATCHTYPE
    {
        fmExact,
        fmAny
    }

    public enum VERSIONMATCHTYPE
    {
        vmExact,
        vmAtLeast,
        vmAny
    }

    public enum VERSIONTYPE
    {
        vtMajor,
        vtMinor
    }

    /// <summary>
    /// A running copy of the accounting product.
    /// </summary>
    public interface IRunningInstanceInfo
    {
    }

    public interface IRunningInstanceFinder
    {
        IRunningInstanceInfo GetMatchingInstance(string fileName, FLAVORMATCHTYPE flavorMatch, VERSIONMATCHTYPE versionMatch, VERSIONTYPE versionType);
        IRunningInstanceInfo GetInstance(string flavor, FLAVORMATCHTYPE flavorMatch, short version, VERSIONMATCHTYPE versionMatch, VERSIONTYPE versionType);
        IRunningInstanceInfo GetAnyInstance();
        IRunningInstanceInfo GetAnyInstanceOfMajorVersion(short version);
    }

    public interface IInstalledInstanceFinder
    {
    }

    public interface IInstanceFinderUtil
    {
    }

    /// <summary>
    /// Every lookup in this stub ignores its arguments and returns null, so callers never find a
    /// running copy. The real finder reports a matching running copy when one exists.
    /// </summary>
    public class RunningInstanceFinderClass : IRunningInstanceFinder
    {
        public IRunningInstanceInfo GetMatchingInstance(string fileName, FLAVORMATCHTYPE flavorMatch, VERSIONMATCHTYPE versionMatch, VERSIONTYPE versionType)
        {
            return null;
        }

        public IRunningInstanceInfo GetInstance(string flavor, FLAVORMATCHTYPE flavorMatch, short version, VERSIONMATCHTYPE versionMatch, VERSIONTYPE versionType)
        {
            return null;
        }

        public IRunningInstanceInfo GetAnyInstance()
        {
            return null;
        }

        public IRunningInstanceInfo GetAnyInstanceOfMajorVersion(short version)
        {
            return null;
        }
    }

    public class InstalledInstanceFinderClass : IInstalledInstanceFinder
    {
    }

    public class InstanceFinderUtilClass : IInstanceFinderUtil
    {
    }
}
