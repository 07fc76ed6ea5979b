/*
 * Exposes operating-system facts as static members. Version checks, the OS name and the
 * service-pack numbers all come from the one cached OperatingSystemInfo instance, while the memory
 * figures are queried fresh from GlobalMemoryStatusEx on every access. Every version predicate
 * compares Major and Minor of that single cached Version, so each one reflects whatever
 * OperatingSystemInfo's static constructor found. If that lookup failed or returned no rows,
 * Version stays 0.0; IsXP is then true and the other version checks are false.
 */
using System;
using Intuit.Dalvevik.Map.Win32;
using Intuit.Dalvevik.Map.Win32.NativeTypes;

namespace Intuit.Dalvevik.Map
{
    public static class OSInfo
    {
        public const string MinOSVersionNotToBeRetired = "6.2";

        public static bool IsXP
        {
            // Also true for the 0.0 default version, so a failed lookup counts as XP here.
            get { return myOSInfo.Version.Major <= 5; }
        }

        public static string VersionString
        {
            get { return myOSInfo.Version.ToString(); }
        }

        public static bool IsVista
        {
            get { return myOSInfo.Version.Major == 6 && myOSInfo.Version.Minor == 0; }
        }

        public static bool IsWin7
        {
            get { return myOSInfo.Version.Major == 6 && myOSInfo.Version.Minor == 1; }
        }

        public static bool IsWin8
        {
            get { return myOSInfo.Version.Major == 6 && myOSInfo.Version.Minor == 2; }
        }

        public static bool IsWin8dot1
        {
            get { return myOSInfo.Version.Major == 6 && myOSInfo.Version.Minor == 3; }
        }

        public static bool IsWin10
        {
            // Any minor version counts, since only Major is compared.
            get { return myOSInfo.Version.Major == 10; }
        }

        public static string WindowsVersion
        {
            get { return myOSInfo.OSName; }
        }

        public static int SPMajor
        {
            get { return myOSInfo.SPMajor; }
        }

        public static int SPMinor
        {
            get { return myOSInfo.SPMinor; }
        }

        public static Version Version
        {
            get { return myOSInfo.Version; }
        }

        /// <summary>
        /// Returns false only when IsXP holds, so every other version, including unlisted later
        /// ones, counts as supported.
        /// </summary>
        public static bool IsSupportedOs()
        {
            bool isOsSupported = true;

            if (IsXP)
            {
                isOsSupported = false;
            }

            return isOsSupported;
        }

        /// <summary>
        /// True only for exactly 6.2; 6.3 and 10.x both return false.
        /// </summary>
        public static bool IsOSSetToBeRetired()
        {
            bool isOSSetToBeRetired = false;

            if (IsWin8)
            {
                isOSSetToBeRetired = true;
            }

            return isOSSetToBeRetired;
        }

        public static ulong PhysicalMemory
        {
            get
            {
                // A new MEMORYSTATUSEX is filled on each read, so values reflect the moment of the
                // call.
                MEMORYSTATUSEX memStat = new MEMORYSTATUSEX();
                NativeMethods.GlobalMemoryStatusEx(memStat);
                return memStat.ullTotalPhys;
            }
        }

        public static ulong AvailableMemory
        {
            get
            {
                // ullAvailPhys is the currently free physical memory in bytes, so unlike
                // PhysicalMemory it can differ between reads.
                MEMORYSTATUSEX memStat = new MEMORYSTATUSEX();
                NativeMethods.GlobalMemoryStatusEx(memStat);
                return memStat.ullAvailPhys;
            }
        }

        /// <summary>
        /// Set when OSInfo is first used; reading Instance triggers OperatingSystemInfo's static
        /// constructor, and with it the WMI query, if it has not already run.
        /// </summary>
        private static OperatingSystemInfo myOSInfo = OperatingSystemInfo.Instance;
    }
}
