using System;
using System.ComponentModel;

namespace Intuit.Jalrato.Map.Features.Metrix
{
    /// <summary>
    /// Provides information about an asynchronous Metrix worker operation.
    /// </summary>
    public class MetrixWorkerCompletedEventArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MetrixWorkerCompletedEventArgs"/> class.
        /// </summary>
        /// <param name="ex">Any error that occurred during execution of an aync operation.</param>
        /// <param name="canceled">Indicates whether the asynchronous task was canceled or not.</param>
        /// <param name="state">Any user specific state to associate with the result.</param>
        public MetrixWorkerCompletedEventArgs(Exception ex, bool canceled, Object state) :
            base(ex, canceled, state)
        {
        }
    }
}
