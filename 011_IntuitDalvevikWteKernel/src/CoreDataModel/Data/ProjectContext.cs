/*
 * Project node that records the key of its runtime, a status, and an exception that callers can
 * attach.
 */
using System;

namespace Intuit.Dalvevik.Wte.Kernel.CoreDataModel.Data
{
    public class ProjectContext : ObjectContext
    {
        private ContextKey myRuntimeKey;
        public ContextKey RuntimeKey
        {
            get { return myRuntimeKey; }
            set { myRuntimeKey = value; }
        }
        private ProjectStatus myStatus;
        public ProjectStatus Status
        {
            get { return myStatus; }
            set { myStatus = value; }
        }
        private Exception myException;
        public Exception Exception
        {
            get { return myException; }
            set { myException = value; }
        }
    }
}
