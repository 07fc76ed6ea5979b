using System.Collections.Generic;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Service.Filing;
using Intuit.Dalvevik.Wte.Service.TaxDataModel;

namespace Intuit.Dalvevik.Wte.Service.EasyStep.ElectronicFiling
{
    /// <summary>
    /// The states chosen for electronic filing, and the queue of their interviews that run after
    /// the federal one.
    /// </summary>
    public static class ElectronicFilingStates
    {
        private static readonly Queue<string> myStatesToRun = new Queue<string>();
        private static bool myInitialized;

        /// <summary>
        /// Queues the interviews of the selected states; calling it again before the queue has
        /// run out changes nothing.
        /// </summary>
        public static void Initialize()
        {
            if (myInitialized)
                return;
            myStatesToRun.Clear();
            foreach (StateInfo state in SelectedStates)
                myStatesToRun.Enqueue(state.FormsetId);
            myInitialized = true;
        }

        public static bool AnySelectedEFStates
        {
            get { return SelectedStates.Count > 0; }
        }

        public static bool AnySelectedEFStatesExcludingAdditionalFiling
        {
            get { return SelectedStates.Exists(state => !state.IsAdditionalStateFiling); }
        }

        public static bool AnyInstalledStates
        {
            get
            {
                IElectronicFilingInterop interop = Ioc.TryResolve<IElectronicFilingInterop>();
                return interop != null && interop.InstalledStatesList != null && interop.InstalledStatesList.Count > 0;
            }
        }

        public static bool HasStatesToRun
        {
            get { return myStatesToRun.Count > 0; }
        }

        /// <summary>
        /// Starts the interview of the next queued state; false when no state is left, and then
        /// the next Initialize queues the selected states again.
        /// </summary>
        public static bool StartNextInterview()
        {
            IElectronicFilingInterop interop = Ioc.TryResolve<IElectronicFilingInterop>();
            if (interop == null || myStatesToRun.Count == 0)
            {
                myInitialized = false;
                return false;
            }
            interop.StartStateInterview(myStatesToRun.Dequeue());
            return true;
        }

        private static List<StateInfo> SelectedStates
        {
            get
            {
                IElectronicFilingInterop interop = Ioc.TryResolve<IElectronicFilingInterop>();
                return (interop != null ? interop.SelectedEFilingList : null) ?? new List<StateInfo>();
            }
        }
    }
}
