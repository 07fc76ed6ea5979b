using System;
using System.Reflection;

using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging
{
    /// <summary>
    /// Methods for logging our application.
    /// This interface mimicks the common interface to <see cref="Logging"/>,
    /// so it can be easily moved to that library in the future if desired.
    /// </summary>
	public interface ILog
	{
        /// <summary>
        /// Log that the program is terminating.
        /// </summary>
        /// <param name="message">Message to log.</param>
        void Fatal(string message);

        /// <summary>
        /// Log that the program is terminating.
        /// </summary>
        /// <param name="e">Exception to log.</param>
        void Fatal(Exception e);

        /// <summary>
        /// Log that the program is terminating.
        /// </summary>
        /// <param name="message">Message to log.</param>
        /// <param name="e">Exception to log.</param>
        void Fatal(string message, Exception e);

        /// <summary>
        /// Log exception that occured.
        /// </summary>
        /// <param name="message">Message to log.</param>
        void Error(string message);

        /// <summary>
        /// Log exception that occured.
        /// </summary>
        /// <param name="e">Exception to log.</param>
        void Error(Exception e);

        /// <summary>
        /// Log exception that occured.
        /// </summary>
        /// <param name="message">Message to log.</param>
        /// <param name="e">Exception to log.</param>
        void Error(string message, Exception e);        

        /// <summary>
        /// Log warning that occured.
        /// </summary>
        /// <param name="message">Message to log.</param>
        void Warning(string message);

        /// <summary>
        /// Log warning that occured.
        /// </summary>
        /// <param name="e">Exception to log.</param>
        void Warning(Exception e);

        /// <summary>
        /// Log warning that occured.
        /// </summary>
        /// <param name="message">Message to log.</param>
        /// <param name="e">Exception to log.</param>
        void Warning(string message, Exception e);

        /// <summary>
        /// Log some information.
        /// </summary>
        /// <param name="message">Message to log.</param>
        void Info(string message);

        /// <summary>
        /// Log some information.
        /// </summary>
        /// <param name="e">Exception to log.</param>
        void Info(Exception e);

        /// <summary>
        /// Log some information.
        /// </summary>
        /// <param name="message">Message to log.</param>
        /// <param name="e">Exception to log.</param>
        void Info(string message, Exception e);

        /// <summary>
        /// Log a report.
        /// </summary>
        /// <param name="message">Message to log.</param>
        void Report(string message);
        
        /// <summary>
        /// Log some information.
        /// </summary>
        /// <param name="message">Message to log.</param>
        void Debug(string message);

        /// <summary>
        /// Log some information.
        /// </summary>
        /// <param name="e">Exception to log.</param>
        void Debug(Exception e);

        /// <summary>
        /// Log some information.
        /// </summary>
        /// <param name="message">Message to log.</param>
        /// <param name="e">Exception to log.</param>
        void Debug(string message, Exception e);

        /// <summary>
        /// Check if debug level is enabled, so we don't go out and 
        /// call context if we don't need to.
        /// </summary>
        bool DebugIsEnabled { get; }

        /// <summary>
        /// Check if info level is enabled, so we don't go out and 
        /// call context if we don't need to.
        /// </summary>
        bool InfoIsEnabled { get; }

        /// <summary>
        /// Check if warning level is enabled, so we don't go out and 
        /// call context if we don't need to.
        /// </summary>
        bool WarningIsEnabled { get; }

        /// <summary>
        /// Check if error level is enabled, so we don't go out and 
        /// call context if we don't need to.
        /// </summary>
        bool ErrorIsEnabled { get; }

        /// <summary>
        /// Check if fatal level is enabled, so we don't go out and 
        /// call context if we don't need to.
        /// </summary>
        bool FatalIsEnabled { get; }

        /// <summary>
        /// Check if report level is enabled, so we don't go out and 
        /// call context if we don't need to.
        /// </summary>
        bool ReportIsEnabled { get; }

        /// <summary>
        /// Logs a call to the method described by methodBase, preceded by prefix. Because of
        /// params, callers pass argument values inline. With none, implementations receive an empty
        /// array. A single null argument binds to the array itself, so the array is null rather
        /// than holding one null. A single object[] argument is taken as the whole list, not as one
        /// value.
        /// </summary>
        void Method(string prefix, MethodBase methodBase,
            params Object[] parameterValues); 
	}
}
