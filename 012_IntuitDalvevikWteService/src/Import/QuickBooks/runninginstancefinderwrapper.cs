using Interop.QBInstanceFinder;

namespace Intuit.Dalvevik.Wte.Service.Import.QuickBooks
{
  /// <summary>
  /// A wrapper for testing.  This class basically passes everything through to the underlying QBInstanceFinder.RunningInstanceFinder class
  /// </summary>
  public class RunningInstanceFinderWrapper : IRunningInstanceFinderWrapper
  {
    #region Private Members
    /// <summary>
    /// Set once in the constructor; every public method forwards to it unchanged, so its results
    /// and exceptions reach the caller as is.
    /// </summary>
    private readonly Interop.QBInstanceFinder.IRunningInstanceFinder myRunningInstanceFinder;
    #endregion

    #region Constructors
    /// <summary>
    /// This class is just a wrapper, so I need to pass in the IQBInstanceFinder
    /// </summary>
    /// <param name="runningInstanceFinder"></param>
    public RunningInstanceFinderWrapper(Interop.QBInstanceFinder.IRunningInstanceFinder runningInstanceFinder)
    {
      // No null check here, so a null finder fails only on the first forwarded call.
      myRunningInstanceFinder = runningInstanceFinder;
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// this method passes the request through.
    /// </summary>
    /// <returns>returns a QBInstance</returns>
    public IRunningInstanceInfo GetMatchingInstance(string fileName, FLAVORMATCHTYPE flavorMatch, VERSIONMATCHTYPE versionMatch, VERSIONTYPE versionType)
    {
      // Arguments pass through untouched; matching rules belong entirely to the COM finder.
      return myRunningInstanceFinder.GetMatchingInstance(fileName, flavorMatch, versionMatch, versionType);
    }

    /// <summary>
    /// Get an instance that has the passed in options
    /// </summary>
    /// <param name="flavor"></param>
    /// <param name="flavorMatch"></param>
    /// <param name="version"></param>
    /// <param name="versionMatch"></param>
    /// <param name="versionType"></param>
    /// <returns></returns>
    public IRunningInstanceInfo GetInstance(string flavor, FLAVORMATCHTYPE flavorMatch, short version, VERSIONMATCHTYPE versionMatch, VERSIONTYPE versionType)
    {
        // The short version and the match types go straight to the COM finder, so this wrapper
        // sets no range for them.
        return myRunningInstanceFinder.GetInstance(flavor, flavorMatch, version, versionMatch, versionType);
    }

    /// <summary>
    /// This method passes the request through.
    /// </summary>
    /// <returns>returns a QBInstance</returns>
    public IRunningInstanceInfo GetAnyInstance()
    {
      // Whatever the finder returns, including no instance, is handed back without change.
      return myRunningInstanceFinder.GetAnyInstance();
    }

    /// <summary>
    /// Gets any instance of major version and Returns a QBInstance.
    /// </summary>
    /// <param name="version"></param>
    /// <returns></returns>
    public IRunningInstanceInfo GetAnyInstanceOfMajorVersion(short version)
    {
        // Only the major version is passed; any minor-version choice is left to the finder.
        return myRunningInstanceFinder.GetAnyInstanceOfMajorVersion(version);
    }
    #endregion
  }
}
