using Interop.QBInstanceFinder;
using Interop.QBXMLRP2;

namespace Intuit.Dalvevik.Wte.Service.Import.QuickBooks
{
    /// <summary>
    /// QBClassFactory is a basic instantiator for commonly used flavors of QB COM classes
    /// </summary>
    public class QBClassFactory: IQBClassFactory
    {
        /// <summary>
        /// Common method to instantiate an installed instance finder class
        /// </summary>
        /// <returns>Interop.QBInstanceFinder.InstallInstanceFinder</returns>
        public IInstalledInstanceFinder CreateInstalledInstanceFinder()
        {
            // Each call returns a new COM object, so callers own it and must not expect a shared
            // instance across calls.
            return new InstalledInstanceFinderClass();
        }

        //*******************************************************************************
        /// <summary>
        /// Common method to instantiate an Instance util.
        /// </summary>
        /// <returns>Interop.QBInstanceFinder.InstanceFinderUtil</returns>
        public IInstanceFinderUtil CreateInstanceFinderUtil()
        {
            // A new InstanceFinderUtil per call, with no caching between calls.
            return new InstanceFinderUtilClass();
        }

        //*******************************************************************************
        /// <summary>
        /// Common method to instantiate a RunningInstanceFinderWrapper class.
        /// </summary>
        /// <returns>RunningInstanceFinderWrapper</returns>
        public IRunningInstanceFinderWrapper CreateRunningInstanceFinderWrapper()
        {
            // The running-instance finder is wrapped so callers depend on
            // IRunningInstanceFinderWrapper, which a test double can replace.
            return new RunningInstanceFinderWrapper(new RunningInstanceFinderClass());
        }

        /// <summary>
        /// Common method to instantiate a RequestProcessor class.
        /// </summary>
        /// <returns>RequestProcessor</returns>
        public IRequestProcessor4 CreateRequestProcessor()
        {
            // The concrete class is RequestProcessor2Class, but callers see only
            // IRequestProcessor4.
            return new RequestProcessor2Class();
        }
    }
}
