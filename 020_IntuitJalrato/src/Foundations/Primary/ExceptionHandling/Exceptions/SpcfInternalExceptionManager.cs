/*
 * Handles and logs failures that arise inside the exception handling system itself, using static
 * settings and methods shared across the process. Initialize reads three boolean flags from
 * configuration. HandleInternalException reports a failure to the shared profiler, logs it, and
 * returns ThrowInternalExceptions so that the caller decides whether to rethrow. The logging
 * methods fall back to SystemWriteError when the logger fails. SpcfDomConfigurator checks
 * AbortConfigurationOnError before calling HandleInternalException.
 */
using System;
using Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Profiling;
using Intuit.Jalrato.Foundations.Primary.Logging;
using Intuit.Jalrato.Foundations.Primary.Config;
using Intuit.Jalrato.Foundations.Portability;

namespace Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Exceptions {
    /// <summary> 
    /// This class defines a built-in logging and handling functionality for exceptions that occur within the exception handling system itself.
    /// </summary>
    internal class SpcfInternalExceptionManager {
        public SpcfInternalExceptionManager() {
        }

        private static System.String sPlatformSpecificInternalConfigStr = "PlatformSpecificInternalExceptionHandlingXml";

        public static System.String PlatformSpecificInternalConfigStr {
            get {
                return sPlatformSpecificInternalConfigStr;
            }
        }

        private static System.String sInternalDebugConfigStr = "SPCFExceptionHandlingInternalDebugging";

        public static System.String InternalDebugConfigStr {
            get {
                return sInternalDebugConfigStr;
            }
        }

        private static System.String sThrowInternalExceptionsConfigStr = "SPCFExceptionHandlingThrowInternalExceptions";

        public static System.String ThrowInternalExceptionsConfigStr {
            get {
                return sThrowInternalExceptionsConfigStr;
            }
        }

        private static System.String sAbortConfigurationOnErrorConfigStr = "SPCFExceptionHandlingAbortConfigurationOnError";

        public static System.String AbortConfigurationOnErrorConfigStr {
            get {
                return sAbortConfigurationOnErrorConfigStr;
            }
        }

        /// <summary>
        /// These defaults hold until Initialize or a setter changes them: internal failures are
        /// logged rather than rethrown, and configuration aborts on error.
        /// </summary>
        private static bool sThrowInternalExceptions = false;
        private static bool sAbortConfigurationOnError = true;

        /// <summary>
        /// When false, Log writes nothing at all, not even through the error stream fallback.
        /// </summary>
        private static bool sInternalDebugging = true;
        /// <summary>
        /// A single profiler shared by all callers and created with the class;
        /// HandleInternalException reports each internal failure to it.
        /// </summary>
        private static Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Profiling.SpcfProfiler sProfiler = new Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Profiling.SpcfProfiler();

        public static bool ThrowInternalExceptions {
            get {
                return sThrowInternalExceptions;
            }
            set {
                sThrowInternalExceptions = value;
            }
        }

        public static bool AbortConfigurationOnError {
            get {
                return sAbortConfigurationOnError;
            }
            set {
                sAbortConfigurationOnError = value;
            }
        }

        public static bool InternalDebugging {
            get {
                return sInternalDebugging;
            }
            set {
                sInternalDebugging = value;
            }
        }

        public static Intuit.Jalrato.Foundations.Primary.ExceptionHandling.Profiling.SpcfProfiler Profiler {
            get {
                return sProfiler;
            }
        }

        /// <summary>
        /// Each flag changes only if its key is present, so an absent key keeps the current value.
        /// The keys are read in order, so if reading the third key fails, the first two flags are
        /// already updated and the rethrow decision uses the newly read ThrowInternalExceptions.
        /// </summary>
        public static void Initialize(Intuit.Jalrato.Foundations.Primary.Config.ISpcfImmutableConfiguration config) {
            try {
                if (config.ContainsKey(InternalDebugConfigStr)) {
                    sInternalDebugging = config.GetBoolean(InternalDebugConfigStr);
                }
                if (config.ContainsKey(ThrowInternalExceptionsConfigStr)) {
                    sThrowInternalExceptions = config.GetBoolean(ThrowInternalExceptionsConfigStr);
                }
                if (config.ContainsKey(AbortConfigurationOnErrorConfigStr)) {
                    sAbortConfigurationOnError = config.GetBoolean(AbortConfigurationOnErrorConfigStr);
                }
            } catch (System.Exception e) {
                bool doThrow = HandleInternalException(e);
                if (doThrow) {
                    // Rethrows the configuration read failure itself; otherwise Initialize returns
                    // normally, keeping any flags set before the failure.
                    throw ;
                }
            }
        }

        public static bool HandleInternalException(System.Exception internalEx) {
            return HandleInternalException("An internal exception occurred within the exception handling system.", internalEx);
        }

        /// <summary>
        /// Profiler failures are logged and swallowed so they cannot hide the original failure,
        /// which is logged next in every case.
        /// </summary>
        public static bool HandleInternalException(System.String message, System.Exception internalEx) {
            try {
                Profiler.ExceptionOccurred(internalEx);
            } catch (System.Exception e) {
                LogError("Attached profiling threw an exception.", e);
            }

            LogError(message, internalEx);

            // Returns the flag instead of throwing; Initialize and
            // SpcfExceptionFilters.ShouldHandle rethrow only when it is true.
            return ThrowInternalExceptions;
        }

        public static void LogError(System.Object toLog, System.Exception internalEx) {
            Log(Intuit.Jalrato.Foundations.Primary.Logging.SpcfLevel.Error, toLog, internalEx);
        }

        public static void LogWarn(System.Object toLog, System.Exception internalEx) {
            Log(Intuit.Jalrato.Foundations.Primary.Logging.SpcfLevel.Warn, toLog, internalEx);
        }

        /// <summary>
        /// Returns quietly when InternalDebugging is false. If the logger fails, three items are
        /// written to the error stream, each with a prefix: the logger's own exception, then toLog
        /// when it is not null, then internalEx when it is not null. Failures during those writes
        /// are also caught, so logging raises no exception to its callers.
        /// </summary>
        public static void Log(Intuit.Jalrato.Foundations.Primary.Logging.SpcfLevel level, System.Object toLog, System.Exception internalEx) {
            try {
                if (!InternalDebugging) {
                    return ;
                }
                Intuit.Jalrato.Foundations.Primary.Logging.SpcfLogger logger = Intuit.Jalrato.Foundations.Primary.Logging.SpcfLogManager.Logger;
                logger.Log(level, toLog, internalEx);
            } catch (System.Exception e) {
                try {
                    Intuit.Jalrato.Foundations.Portability.SpcfSystem.SystemWriteError("SpcfExceptionHandling: " + e.ToString());
                    if (toLog != null) {
                        Intuit.Jalrato.Foundations.Portability.SpcfSystem.SystemWriteError("SpcfExceptionHandling: " + toLog.ToString());
                    }
                    if (internalEx != null) {
                        Intuit.Jalrato.Foundations.Portability.SpcfSystem.SystemWriteError("SpcfExceptionHandling: " + internalEx.ToString());
                    }

                } catch (System.Exception) {
                }
            }
        }

        public static void DefaultLogError(System.Object toLog) {
            Defaultlog(Intuit.Jalrato.Foundations.Primary.Logging.SpcfLevel.Error, toLog);
        }

        public static void DefaultlogWarn(System.Object toLog) {
            Defaultlog(Intuit.Jalrato.Foundations.Primary.Logging.SpcfLevel.Warn, toLog);
        }

        /// <summary>
        /// Logs without checking InternalDebugging. Only if the logger fails is its exception
        /// passed to Log, and there InternalDebugging does apply.
        /// </summary>
        public static void Defaultlog(Intuit.Jalrato.Foundations.Primary.Logging.SpcfLevel level, System.Object toLog) {
            try {
                Intuit.Jalrato.Foundations.Primary.Logging.SpcfLogger logger = Intuit.Jalrato.Foundations.Primary.Logging.SpcfLogManager.Logger;
                logger.Log(level, toLog);
            } catch (System.Exception e) {
                Log(level, toLog, e);
            }
        }
    }
}
