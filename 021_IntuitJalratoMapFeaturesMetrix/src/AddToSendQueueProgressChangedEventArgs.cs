/*
 * Reports asynchronous queue-add progress; the worker posts it at 0 and then 100 percent, with the
 * operation id.
 */
using System.ComponentModel;

namespace Intuit.Jalrato.Map.Features.Metrix
{
    public class AddToSendQueueProgressChangedEventArgs : ProgressChangedEventArgs
    {
        public AddToSendQueueProgressChangedEventArgs(int progressPercentage, object userState) : base(progressPercentage, userState){}
    }//end[AddToSendQueueProgressChangedEventArgs]
}
