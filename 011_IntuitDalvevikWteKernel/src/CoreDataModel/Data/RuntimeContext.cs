/*
 * Runtime node that records a status and an exception that callers can attach.
 */
using System;

namespace Intuit.Dalvevik.Wte.Kernel.CoreDataModel.Data
{
    public class RuntimeContext : ObjectContext
    {
        private RuntimeStatus myStatus;
        public RuntimeStatus Status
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
