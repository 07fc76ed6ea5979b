/*
 * Contract for logging exceptions and informational entries, each with optional name-value pairs,
 * either synchronously or with a completion callback. Every log call returns a string, logging can
 * be switched on or off, and an error handler can be registered.
 */
using System;
using System.Net;
using Intuit.QuickBooks.POS.EDC.Common;

namespace Intuit.LORVIVIO.Common.AnalyticsLogging
{
    public interface IAnalyticsLogger
    {
        bool EnableAnalyticsLogging { get; set; }

        string LogException(Exception ex, params NameValuePair[] extraInfo);

        string LogExceptionAsync(Exception ex, Action<UploadDataCompletedEventArgs, string> handler, params NameValuePair[] extraInfo);

        string LogInfo(params NameValuePair[] extraInfo);

        string LogInfoAsync(Action<UploadDataCompletedEventArgs, string> handler, params NameValuePair[] extraInfo);

        void SetErrorHandler(Action<Exception> errorHandler);
    }
}
