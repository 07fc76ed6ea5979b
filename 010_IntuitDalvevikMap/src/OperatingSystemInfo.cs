/*
 * Runs one WMI query for Win32_OperatingSystem in the static constructor and caches the caption,
 * version and service-pack numbers in a single shared instance reached through Instance. The
 * defaults 0.0 and "Unknown" are set first, so a failure or an empty result leaves them in place.
 * Exceptions are logged, not thrown. The setters are private, so the values never change after
 * construction.
 */
using System;
using System.ComponentModel;
using System.Management;

namespace Intuit.Dalvevik.Map
{
    [Localizable(false)]
    internal class OperatingSystemInfo
    {
        private static readonly OperatingSystemInfo _osInfo;

        static OperatingSystemInfo()
        {
            _osInfo = new OperatingSystemInfo();

            try
            {
                _osInfo.Version = new Version();

                _osInfo.OSName = "Unknown";

                using (var searcher = new ManagementObjectSearcher(new SelectQuery("Select * from Win32_OperatingSystem")))
                {
                    // If several rows come back, each one overwrites the previous values, so the
                    // last row wins.
                    foreach (ManagementObject os in searcher.Get())
                    {
                        string strOsName = os["Caption"].ToString();

                        if (os["CSDVersion"] != null)
                        {
                            // Appended directly, with no separator between the caption and
                            // CSDVersion.
                            strOsName += os["CSDVersion"].ToString();
                        }

                        _osInfo.OSName = strOsName;

                        if (os["Version"] != null)
                        {
                            string strVersion = os["Version"].ToString();
                            // Version(string) needs two to four numeric parts, so "6.1.7601"
                            // parses to 6.1.7601. A malformed value throws into the catch, which
                            // keeps the name already set for this row.
                            _osInfo.Version = new Version(strVersion);
                        }

                        if (os["ServicePackMajorVersion"] != null)
                        {
                            _osInfo.SPMajor = Convert.ToInt32(os["ServicePackMajorVersion"]);
                        }

                        if (os["ServicePackMinorVersion"] != null)
                        {
                            _osInfo.SPMinor = Convert.ToInt32(os["ServicePackMinorVersion"]);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The error is logged only, leaving any values assigned before the failure.
                Logger.Instance().Error(string.Format("OperatingSystemInfo Failed with Exception: {0}", e));
            }
        }

        public Version Version { get; private set; }
        public string OSName { get; private set; }
        public int SPMajor { get; private set; }
        public int SPMinor { get; private set; }

        public static OperatingSystemInfo Instance
        {
            get { return _osInfo; }
        }
    }
}
