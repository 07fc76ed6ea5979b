/*
 * Event data tying an IPersistenceService to a container key string and a ContainerContext. The
 * constructor fills all three through the property setters, and each setter stays public. Every
 * handler of an event receives the same args object, so a value one handler replaces is what later
 * handlers read. Nothing checks that containerKey and containerContext refer to the same
 * container.
 */
using System;
using Intuit.Dalvevik.Wte.Kernel.Persistence.Data;

namespace Intuit.Dalvevik.Wte.Kernel.Persistence {
    #region PersistenceEventArgs

    public class PersistenceEventArgs : EventArgs {

        private string myContainerKey;

        private IPersistenceService myService;

        private ContainerContext myContainerContext;

        public PersistenceEventArgs(IPersistenceService theService, string containerKey, ContainerContext containerContext) {
            Service = theService;
            ContainerKey = containerKey;
            ContainerContext = containerContext;
        }

        public string ContainerKey {
            get {
                return myContainerKey;
            }
            set {
                myContainerKey = value;
            }
        }

        public IPersistenceService Service {
            get {
                return myService;
            }
            set {
                myService = value;
            }
        }

        public ContainerContext ContainerContext {
            get {
                return myContainerContext;
            }
            set {
                myContainerContext = value;
            }
        }
    }
    #endregion
}
