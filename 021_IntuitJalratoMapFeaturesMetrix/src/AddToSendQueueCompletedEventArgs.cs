/*
 * Carries an asynchronous queue add's outcome: the exception, or null on success, plus the
 * operation id; never cancelled.
 */
using System;
using System.ComponentModel;

namespace Intuit.Jalrato.Map.Features.Metrix
{
    public class AddToSendQueueCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal AddToSendQueueCompletedEventArgs(Exception ex,
                                               object userState) : base(ex, false, userState) { }
    }//end[AddToSendQueueCompletedEventArgs]
}
