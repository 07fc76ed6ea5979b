/*
 * Event data that carries a project ContextKey. The key is given at construction and can still be
 * replaced through the public setter. With no parameterless constructor, the code raising the
 * event must pass a key, which may be null.
 */
using System;
using Intuit.Dalvevik.Wte.Kernel.CoreDataModel.Data;

namespace Intuit.Dalvevik.Wte.Kernel.ContentAggregation {
    #region SessionEventArgs

    public class SessionEventArgs : EventArgs {

        private ContextKey myProjectKey;

        public ContextKey ProjectKey {
            get {
                return myProjectKey;
            }
            set {
                myProjectKey = value;
            }
        }

        public SessionEventArgs(ContextKey projectKey) {
            ProjectKey = projectKey;
        }
    }
    #endregion
}
