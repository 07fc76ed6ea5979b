/*
 * Contract for posting string data to a URI, either synchronously or with a callback that receives
 * the upload result and a string.
 */
using System;
using System.Net;

namespace Intuit.LORVIVIO.Common.AnalyticsLogging
{
    public interface IAnalyticsLogSender
    {
        void Post(Uri supportabilityUri, string data);

        void PostAsync(Uri supportabilityUri, string data, Action<UploadDataCompletedEventArgs, string> asyncCallCompletionHandler);
    }
}
