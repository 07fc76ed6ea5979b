/*
 * Result record for a persistence operation on one container key, exposing its status, message and
 * exception as public fields. A new result starts as Completed, with Message and InnerException
 * null. Code that reports a failure must set OperationResult to Aborted or Started itself, and
 * fill in the details.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Intuit.Dalvevik.Wte.Kernel.Persistence.Data {
    #region PersistenceOperationResult

    public class PersistenceOperationResult {

        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
        public string ContainerKey;

        public enum Status {
            Aborted,
            Started,
            Completed
        }

        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
        public PersistenceOperationResult.Status OperationResult;

        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
        public string Message;

        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields")]
        public Exception InnerException;

        public PersistenceOperationResult(string containerKey) {
            ContainerKey = containerKey;
            OperationResult = Status.Completed;
        }
    }
    #endregion
}
