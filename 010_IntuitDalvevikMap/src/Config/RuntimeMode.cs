using System;
using System.ComponentModel;
using System.Reflection;

namespace Intuit.Dalvevik.Map.Config
{
    /// <summary>
    /// Helper methods for determining the runtime mode of the application.
    /// </summary>
    [Localizable(false)]
    public static class RuntimeMode
    {
        /// <summary>
        /// Configuration holding the user's preferences.
        /// </summary>
        private const string WntaPreferencesConfig = "WntaPreferences";

        /// <summary>
        /// Configuration key to indicate the user's desire to run release debugging.
        /// </summary>
        private const string ReleaseDebuggingConfigKey = "TurboTax.App.ReleaseDebugging";

        /// <summary>
        /// Configuration key to indicate the user's desire to run data debugging.
        /// </summary>
        private const string TaxDebuggingConfigKey = "TurboTax.App.TaxDebugging";

        /// <summary>
        /// Discover if this is a debug build or a release build.
        /// </summary>
        /// <returns>True (debug) or False (release)</returns>
        public static bool IsDebugAssembly()
        {
            bool isDebug = false;
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            if (executingAssembly != null)
            {
                // Reads the attribute of the assembly containing this code, not the entry
                // assembly. A missing attribute counts as release.
                AssemblyConfigurationAttribute acAttr = Attribute.GetCustomAttribute(executingAssembly, typeof(AssemblyConfigurationAttribute)) as AssemblyConfigurationAttribute;
                if (acAttr != null)
                {
                    // Substring match without regard to case. Both "Debug" and "ReleaseDebug"
                    // count as debug.
                    isDebug = acAttr.Configuration.ToLower().Contains("debug");
                }
            }

            return isDebug;
        }

        /// <summary>
        /// Discover if this is a release build.
        /// </summary>
        /// <returns>True (release build) or False (debug build)</returns>
        public static bool IsReleaseAssembly()
        {
            return (IsDebugAssembly() == false);
        }

        /// <summary>
        /// Discover if this build is in a debug mode.
        /// </summary>
        /// <returns>True (debug) or False (release)</returns>
        public static bool IsInDebugMode()
        {
            // A debug build is always in debug mode. A release build is in debug mode only when
            // the release-debugging preference is true.
            return IsDebugAssembly() || IsInReleaseDebugMode();
        }

        /// <summary>
        /// Discover if this build is in a release mode.
        /// </summary>
        /// <returns>True (release) or False (debug)</returns>
        public static bool IsInReleaseMode()
        {
            return !IsInDebugMode();
        }

        /// <summary>
        /// Discover if this is an application that is release configured 
        /// and operating with debugging turned on.
        /// </summary>
        /// <returns>True (releasing debugging) or False (release)</returns>
        public static bool IsInReleaseDebugMode()
        {
            bool debugDefault = IsDebugAssembly();
            // The default follows the build kind. An absent preference gives false in release
            // builds and true in debug builds.
            return ConfigManager.GetBoolean(WntaPreferencesConfig, ReleaseDebuggingConfigKey, debugDefault);
        }


        /// <summary>
        /// Discover if this build is running in a debug mode for tax data.
        /// </summary>
        /// <returns>True (debug) or False (release)</returns>
        public static bool IsInTaxDebugMode()
        {
            bool debugDefault = IsDebugAssembly();
            // Independent of the release-debugging preference. Either can be on without the other.
            return ConfigManager.GetBoolean(WntaPreferencesConfig, TaxDebuggingConfigKey, debugDefault);
        }
    }
}
