using System.Collections.ObjectModel;

namespace Intuit.Jalrato.Map.Features.Metrix
{
    /// <summary>
    /// The result from an attempt by Metrix to process transaction ids in queue.
    /// </summary>
    public class ProcessMetrixResult
    {
        private System.Collections.ObjectModel.Collection<int> mTransactionIds;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessMetrixResult"/> class.
        /// </summary>
        /// <param name="transactionIds">The ids of the transactions in metrix queue.</param>
        internal ProcessMetrixResult(System.Collections.ObjectModel.Collection<int> transactionIds)
        {
            // The collection is stored as given, not copied, so later changes by the caller show
            // through; passing null leaves TransactionIds null.
            TransactionIds = transactionIds;
        }

        /// <summary>
        /// Gets the ids of the transactions in metrix queue.
        /// </summary>
        public Collection<int> TransactionIds
        {
            get
            {
                return mTransactionIds;
            }

            internal set
            {
                mTransactionIds = value;
            }
        }
    }
}
