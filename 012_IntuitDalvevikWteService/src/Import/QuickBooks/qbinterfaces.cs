/*
 * Declares a factory for the QuickBooks COM instance-finder, utility and request-processor
 * objects, a wrapper contract for finding running instances, and the events a QuickBooks import
 * can raise. Because creation and lookup sit behind interfaces, an implementation that does not
 * use the COM classes can stand in for them.
 */
using Interop.QBInstanceFinder;
using Interop.QBXMLRP2;

namespace Intuit.Dalvevik.Wte.Service.Import.QuickBooks
{
    /// <summary>
    /// Instantiates the QB COM classes used for import.
    /// </summary>
    public interface IQBClassFactory
    {
        IInstalledInstanceFinder CreateInstalledInstanceFinder();
        IInstanceFinderUtil CreateInstanceFinderUtil();
        IRunningInstanceFinderWrapper CreateRunningInstanceFinderWrapper();
        IRequestProcessor4 CreateRequestProcessor();
    }

    /// <summary>
    /// Finds running instances of QuickBooks.
    /// </summary>
    public interface IRunningInstanceFinderWrapper
    {
        /// <summary>
        /// The last parameter has the same name as its type, VERSIONTYPE, which C# resolves by
        /// context.
        /// </summary>
        IRunningInstanceInfo GetMatchingInstance(string fileName, FLAVORMATCHTYPE flavorMatch, VERSIONMATCHTYPE versionMatch, VERSIONTYPE VERSIONTYPE);
        IRunningInstanceInfo GetInstance(string flavor, FLAVORMATCHTYPE flavorMatch, short version, VERSIONMATCHTYPE versionMatch, VERSIONTYPE VERSIONTYPE);
        IRunningInstanceInfo GetAnyInstance();
        /// <summary>
        /// Takes only a major version, as a short, and returns any running instance of that
        /// version.
        /// </summary>
        IRunningInstanceInfo GetAnyInstanceOfMajorVersion(short version);
    }

    /// <summary>
    /// Events raised during a QuickBooks import.
    /// </summary>
    public enum QBImportEventType
    {
        ImportStarted,
        ImportInitiated,
        ImportFailedToStart,
        ImportCompleted,
        TaxLineAssignmentRequiredUserInput,
        TaxLineAssignmentRequiredUserReview
    }
}
