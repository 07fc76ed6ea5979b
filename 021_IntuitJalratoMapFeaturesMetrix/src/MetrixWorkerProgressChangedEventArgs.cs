using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Intuit.Jalrato.Map.Features.Metrix
{
    /// <summary>
    /// Provides progress information about an asynchronous Metrix worker operation.
    /// </summary>
    public class MetrixWorkerProgressChangedEventArgs : ProgressChangedEventArgs
    {
        /// <summary>
        /// The setter never stores null, so ProcessingResult always gives consumers a result, at
        /// worst one with an empty id list.
        /// </summary>
        private ProcessMetrixResult mProcessingResult;

        /// <summary>
        /// The result of processing the events in the Metrix queue.
        /// </summary>
        public ProcessMetrixResult ProcessingResult 
        {
            get
            {
                if (this.mProcessingResult == null)
                {
                    // Fallback for a result not yet assigned, so callers can read TransactionIds
                    // without checking for null first.
                    this.mProcessingResult = new ProcessMetrixResult(new Collection<int>());
                }

                return this.mProcessingResult;
            }

            private set
            { 
                // A null result from the worker is swapped for an empty one, so a progress report
                // with no processing data yields zero transaction ids.
                if (value == null)
                {
                    this.mProcessingResult = new ProcessMetrixResult(new Collection<int>());
                }
                else
                {
                    this.mProcessingResult = value;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MetrixWorkerProgressChangedEventArgs"/> class.
        /// </summary>
        /// <param name="progressPercentage">The percentage, from 0 to 100, of the background operation that is complete. </param>
        /// <param name="userState">The unique identifier for the asynchronous task.</param>
        /// <param name="processResult">The results of an attempt to process all events in the metrix queue.</param>
        public MetrixWorkerProgressChangedEventArgs(int progressPercentage, Object userState, ProcessMetrixResult processResult) : 
            base(progressPercentage, userState)
        {
            ProcessingResult = processResult;
        }
    }
}
