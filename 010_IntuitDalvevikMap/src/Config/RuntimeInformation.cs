/*
 * Reports the highest .NET Framework version among 2.0, 3.0 and 3.5 by reading install flags under
 * HKEY_LOCAL_MACHINE, and derives WPF support from that result. A process-wide static switch can
 * force WPF support off. Nothing is cached, so every property read queries the registry again.
 */
using Microsoft.Win32;

namespace Intuit.Dalvevik.Map.Config
{
    public static class RuntimeInformation
    {
        private static bool myForceWpfSupportOff = false;

        public static DotNetVersion HighestInstalledVersion
        {
            get
            {
                // Starting value, returned when neither registry check succeeds; 2.0 itself is
                // never checked in the registry.
                DotNetVersion returnVersion = DotNetVersion.DotNet20;
           
                Logger.Instance().Trace("Checking for .Net 3.0");
                //Test for 3.0
                using (RegistryKey dotNet30Key =
                    Registry.LocalMachine.OpenSubKey(
                        @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v3.0\Setup"))
                {
                    Logger.Instance().Trace("Pulled 3.0 registry key");
                    if (dotNet30Key != null)
                    {
                        Logger.Instance().Trace("3.0 key is not null");
                        // GetValue returns the default 0 when the value is absent, so a missing
                        // flag counts as not installed.
                        object oValue = dotNet30Key.GetValue("InstallSuccess", 0);
                        Logger.Instance().Trace("Pulled 3.0 successValue");
                        int successValue = (int)oValue;
                        if (successValue == 1)
                        {
                            Logger.Instance().Trace(".Net 3.0 is installed");
                            returnVersion = DotNetVersion.DotNet30;
                        }
                    }
                }
                // The 3.5 check runs after the 3.0 check, so its result overwrites; with both
                // flags equal to 1 the result is DotNet35.
                Logger.Instance().Trace("Checking for .Net 3.5");
                //Test for 3.5
                using (RegistryKey dotNet35Key =
                    Registry.LocalMachine.OpenSubKey(
                        @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v3.5"))
                {
                    Logger.Instance().Trace("Pulled 3.5 registry key");
                    if (dotNet35Key != null)
                    {
                        Logger.Instance().Trace("3.5 key is not null");
                        object oValue = dotNet35Key.GetValue("Install", 0);
                        Logger.Instance().Trace("Pulled 3.5 successValue");
                        int successValue = (int)oValue;
                        if (successValue == 1)
                        {
                            Logger.Instance().Trace(".Net 3.5 is installed");
                            returnVersion = DotNetVersion.DotNet35;
                        }
                    }
                }
                return returnVersion;
            }
        }

        public static bool WpfSupported
        {
            get
            {
                // Checked before the registry, so forcing support off skips the registry reads
                // entirely.
                if (RuntimeInformation.ForceWpfSupportOff)
                {
                    return false;
                }

                // Example: a 3.0 install with no 3.5 key yields DotNet30, and this returns true;
                // only DotNet20 gives false.
                DotNetVersion ver = RuntimeInformation.HighestInstalledVersion;
                switch (ver)
                {
                    case DotNetVersion.DotNet30:
                        return true;

                    case DotNetVersion.DotNet35:
                        return true;

                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Static and process-wide: setting it affects every later WpfSupported read, including the
        /// "wpf" evaluation in EvaluatingStrategy.
        /// </summary>
        public static bool ForceWpfSupportOff
        {
            get
            {
                return myForceWpfSupportOff;
            }
            set
            {
                myForceWpfSupportOff = value;
            }
        }
    }
}
