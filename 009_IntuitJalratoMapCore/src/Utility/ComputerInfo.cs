/*
 * Gathers facts about the local machine, such as OS edition, service pack, processor, memory,
 * screen, free disk space, installer and .NET versions, and the Windows Experience Index. Most
 * values come from WMI queries made through WmiUtilities; the rest come from the registry, native
 * GDI and kernel calls, and the framework. Every getter catches any exception, logs it to
 * CoreTraceSource and falls back to null or the text "Unknown", so callers can read them without
 * guarding. Some values are cached in fields on first read: OS edition, service pack,
 * architecture, processor type and speed, vendor, model and the experience index. The other
 * properties query again on each read.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Management;
using System.Threading;
using System.Windows.Forms;
using Intuit.Jalrato.Map.Core.Native;
using Intuit.Jalrato.Map.Core.Tracing;
using Microsoft.Win32;

namespace Intuit.Jalrato.Map.Core.Utility
{
    /// <summary>
    /// Retrieves diagnostic information about the local computer.
    /// </summary>
    [CLSCompliant(false)]
    public class ComputerInfo
    {
        #region Private Members

        /// <summary>
        /// A non-null string here marks the value as read; the getter also stores its fallback
        /// text, so a failed lookup is not retried.
        /// </summary>
        string mOSEdition;
        Version mOSServicePackVersion;
        /// <summary>
        /// A separate flag is needed because null is a legitimate cached result for the service
        /// pack version, so null alone cannot mark it as read.
        /// </summary>
        bool mOSServicePackVersionRetrieved;
        string mOSArchitecture;
        string mProcessorType;
        /// <summary>
        /// Nullable so that null can mean not yet read; a failed read leaves it null, and the next
        /// call queries again.
        /// </summary>
        float? mProcessorSpeedInGHz;
        string mComputerVendor;
        string mComputerModelName;
        /// <summary>
        /// Built lazily by its getter, because its constructor runs the WinSAT query at once.
        /// </summary>
        WindowsExperienceIndex mWindowsExperienceIndex;

        #endregion

        #region Public Methods

        /// <summary>
        /// retrieves os edition generically with WMI and error trapping
        /// </summary>
        public string OSEdition
        {
            get
            {
                if (mOSEdition != null)
                {
                    return mOSEdition;
                }

                try
                {
                    // Checking the class first lets a system without Win32_OperatingSystem get a
                    // placeholder instead of a query error.
                    if (WmiUtilities.DoesWmiClassExist("Win32_OperatingSystem"))
                        mOSEdition = WmiUtilities.QueryWmiText("Win32_OperatingSystem", "Caption");
                    else
                        mOSEdition = "(Unknown OS Edition)";
                }
                catch (Exception e)
                {
                    CoreTraceSource.Instance.Error("Failed to retrieve OSEdition", e);
                    // This differs from the placeholder text above, so a report shows whether the
                    // class was missing or the query threw.
                    mOSEdition = "Unknown";
                }

                return mOSEdition;
            }
        }

        /// <summary>
        /// retrieves service pack version
        /// </summary>
        public Version OSServicePackVersion
        {
            get
            {
                // Returns the stored result even when it is null, which stands for no service pack
                // or a failed read.
                if (mOSServicePackVersionRetrieved)
                {
                    return mOSServicePackVersion;
                }

                try
                {
                    ushort major = 0;
                    ushort minor = 0;
                    if (WmiUtilities.DoesWmiClassExist("Win32_OperatingSystem"))
                    {
                        // The cast needs WMI to return a boxed ushort; any other type or a null
                        // value throws, and the catch below leaves the version null.
                        major = (ushort)WmiUtilities.QueryWmi("Win32_OperatingSystem", "ServicePackMajorVersion");
                        minor = (ushort)WmiUtilities.QueryWmi("Win32_OperatingSystem", "ServicePackMinorVersion");
                    }

                    // A version of 0.0 counts as no service pack: major 3 and minor 0 give 3.0,
                    // while 0 and 0 leave the result null.
                    if ((0 != major) || (0 != minor))
                    {
                        mOSServicePackVersion = new Version(major, minor);
                    }
                }
                catch (Exception e)
                {
                    CoreTraceSource.Instance.Error("Failed to retrieve OSServicePackVersion", e);
                }
                // Also set after a caught failure, so the error is logged once and later reads
                // return null without querying.
                mOSServicePackVersionRetrieved = true;
                return mOSServicePackVersion;
            }
        }

        /// <summary>
        /// retrieves os architecture 32 bit or 64 bit
        /// </summary>
        public string OSArchitecture
        {
            get
            {
                if (mOSArchitecture != null)
                {
                    return mOSArchitecture;
                }

                try
                {
                    // QueryWmi reads only the first Win32_Processor instance; an AddressWidth of
                    // 64 yields "64-bit".
                    mOSArchitecture = WmiUtilities.QueryWmi("Win32_Processor", "AddressWidth") + "-bit";
                }
                catch (Exception e)
                {
                    CoreTraceSource.Instance.Error("Failed to retrieve OSArchitecture", e);
                    mOSArchitecture = "Unknown";
                }

                return mOSArchitecture;
            }
        }

        /// <summary>
        /// processor type such as AMD or Intel
        /// </summary>
        public string ProcessorType
        {
            get
            {
                if (mProcessorType != null)
                {
                    return mProcessorType;
                }

                try
                {
                    // Like the architecture, this comes from the first processor instance only.
                    mProcessorType = WmiUtilities.QueryWmiText("Win32_Processor", "Manufacturer");
                }
                catch (Exception e)
                {
                    CoreTraceSource.Instance.Error("Failed to retrieve ProcessorType", e);
                    mProcessorType = "Unknown";
                }

                return mProcessorType;
            }
        }

        /// <summary>
        /// current clock speed of the processor in GHz
        /// </summary>
        public float? ProcessorSpeedInGHz
        {
            get
            {
                if (mProcessorSpeedInGHz != null)
                {
                    return mProcessorSpeedInGHz;
                }

                try
                {
                    // CurrentClockSpeed is in MHz, so 2400 gives 2400 / 1000 = 2.4 GHz. A null
                    // result makes the unboxing cast throw, and the catch handles it.
                    uint processorClockSpeedMHz = (uint)WmiUtilities.QueryWmi("Win32_Processor", "CurrentClockSpeed");
                    mProcessorSpeedInGHz = (float)processorClockSpeedMHz / 1000.0f;
                }
                catch (Exception e)
                {
                    CoreTraceSource.Instance.Error("Failed to retrieve ProcessorSpeedInGHz", e);

                    // Returns without caching, so the next read tries the query again.
                    return null;
                }

                //return a copy
                return (float)mProcessorSpeedInGHz;
            }

        }

        /// <summary>
        /// number of logical processors
        /// </summary>
        public int ProcessorCount
        {
            get
            {
                // The runtime supplies the logical processor count directly, so nothing is cached
                // or logged here.
                return Environment.ProcessorCount;
            }
        }

        /// <summary>
        /// amount of ram installed
        /// </summary>
        public ulong? PhysicalRamInMB
        {
            get
            {
                // Not cached: each read queries and sums all memory modules again.
                ulong? physicalRamInMB;
                try
                {
                    // An absent class gives null without anything being logged.
                    if (!WmiUtilities.DoesWmiClassExist("Win32_PhysicalMemory"))
                        return null;

                    // Get the amount of RAM
                    WqlObjectQuery WmiObjectInstanceQuery = new WqlObjectQuery("SELECT * FROM Win32_PhysicalMemory");
                    ManagementObjectSearcher searchRAM = new ManagementObjectSearcher(WmiObjectInstanceQuery);
                    ManagementObjectCollection waRam = searchRAM.Get();

                    if (waRam == null)
                    {
                        return null;
                    }

                    // For example, two 4 GiB modules sum to 8589934592 bytes; divided by 1048576
                    // that gives 8192 MB. Integer division drops any remainder under 1 MB.
                    ulong totalRamInBytes = 0L;
                    foreach (ManagementObject moRam in waRam)
                    {
                        // Capacity is per module in bytes; the unboxing cast needs a boxed ulong,
                        // and anything else throws into the catch, which returns null.
                        totalRamInBytes += (ulong)moRam["Capacity"];
                    }

                    //Convert to MB
                    physicalRamInMB = totalRamInBytes / (1024 * 1024); //1K = 1024  1M = 1024 * 1024
                }
                catch (Exception e)
                {
                    CoreTraceSource.Instance.Error("Failed to retrieve PhysicalRamInMB", e);
                    return null;
                }

                return physicalRamInMB;
            }
        }

        /// <summary>
        /// determines who manufactured the PC
        /// </summary>
        public string ComputerVendor
        {
            get
            {
                if (mComputerVendor != null)
                {
                    return mComputerVendor;
                }

                try
                {
                    // The vendor follows the same class check and placeholder pattern as the OS
                    // edition.
                    if (WmiUtilities.DoesWmiClassExist("Win32_ComputerSystemProduct"))
                        mComputerVendor =
                            WmiUtilities.QueryWmiText("Win32_ComputerSystemProduct", "Vendor");
                    else
                        mComputerVendor = "(Unknown Computer Vendor)";
                }
                catch (Exception e)
                {
                    CoreTraceSource.Instance.Error("Failed to retrieve ComputerVendor", e);
                    // "Unknown" marks a thrown query, distinct from the missing-class placeholder.
                    mComputerVendor = "Unknown";
                }

                return mComputerVendor;
            }
        }

        /// <summary>
        /// determines the pc model name
        /// </summary>
        public string ComputerModelName
        {
            get
            {
                if (mComputerModelName != null)
                {
                    return mComputerModelName;
                }

                try
                {
                    // Reads the Name property of the same class that supplies the vendor.
                    if (WmiUtilities.DoesWmiClassExist("Win32_ComputerSystemProduct"))
                        mComputerModelName =
                            WmiUtilities.QueryWmiText("Win32_ComputerSystemProduct", "Name");
                    else
                        mComputerModelName = "(Unknown Computer Model Name)";
                }
                catch (Exception e)
                {
                    CoreTraceSource.Instance.Error("Failed to retrieve ComputerModelName", e);
                    mComputerModelName = "Unknown";
                }

                return mComputerModelName;
            }
        }

        /// <summary>
        /// windows experience index scores of this pc
        /// </summary>
        public WindowsExperienceIndex WindowsExperienceIndex
        {
            get
            {
                // Created on first read and then kept, so the scores reflect the moment of that
                // first read.
                if (mWindowsExperienceIndex == null)
                    mWindowsExperienceIndex = new WindowsExperienceIndex();

                return mWindowsExperienceIndex;
            }
        }

        public string Locale
        {
            get
            {
                // Uses the calling thread's culture, for example "en-US", read fresh each time, so
                // a thread whose culture was changed reports the changed value.
                return System.Threading.Thread.CurrentThread.CurrentCulture.ToString();
            }
        }

        /// <summary>
        /// resolution of the primary screen in the format widthxheight, e.g. 1024x768
        /// </summary>
        public string ScreenResolution
        {
            get
            {
                // Bounds covers the whole primary screen, including any taskbar; a 1920 by 1080
                // screen returns "1920x1080".
                Rectangle bounds = Screen.PrimaryScreen.Bounds;
                int height = bounds.Height;
                int width = bounds.Width;

                return width + "x" + height;
            }
        }

        /// <summary>
        /// determine the horizontal pixel density of the screen
        /// </summary>
        public int? ScreenDotsPerInch
        {
            get
            {
                IntPtr hDC = IntPtr.Zero;

                try
                {
                    // GetDC with a zero window handle gets a device context for the whole screen.
                    // A zero result is failure and becomes a Win32Exception built from the last
                    // error, which the catch below logs.
                    hDC = User32NativeMethods.GetDC(IntPtr.Zero);
                    if (hDC == IntPtr.Zero)
                    {
                        throw new Win32Exception();
                    }

                    // LOGPIXELSX is the logical horizontal pixels per inch, for example 96 at 100%
                    // scaling; only this horizontal value is returned.
                    int ppiX = Gdi32NativeMethods.GetDeviceCaps(hDC, Gdi32NativeMethods.IndexOfDeviceCapabilities.LOGPIXELSX);
                    int ppiY = Gdi32NativeMethods.GetDeviceCaps(hDC, Gdi32NativeMethods.IndexOfDeviceCapabilities.LOGPIXELSY);

                    return ppiX;
                }
                catch (Exception e)
                {
                    CoreTraceSource.Instance.Error("Failed to retrieve ScreenDotsPerInch", e);
                    return null;
                }
                finally
                {
                    // The finally releases the context on both the success and the error path; it
                    // is skipped when GetDC failed, since there is nothing to release.
                    if (hDC != IntPtr.Zero)
                    {
                        User32NativeMethods.ReleaseDC(IntPtr.Zero, hDC);
                    }
                }
            }
        }

        /// <summary>
        /// free disk space available on the drive holding the common application data folder
        /// </summary>
        public double? FreeDiskSpaceInGB
        {
            get
            {
                try
                {
                    // The volume measured is the one holding the common application data folder,
                    // not necessarily the one the program runs from.
                    string sDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

                    ulong FreeBytesAvailable;
                    ulong TotalNumberOfBytes;
                    ulong TotalNumberOfFreeBytes;

                    Kernel32NativeMethods.GetDiskFreeSpaceEx(sDir, out FreeBytesAvailable, out TotalNumberOfBytes, out TotalNumberOfFreeBytes);
                    // FreeBytesAvailable is the space open to the calling user, divided by 1024^3
                    // and rounded to two places. For example, 1610612736 bytes gives 1.5 and
                    // 53687091200 gives 50.
                    return Math.Round(FreeBytesAvailable / (double)(1024 * 1024 * 1024), 2);
                }
                catch (Exception e)
                {
                    CoreTraceSource.Instance.Error("Failed to retrieve DiskSpaceInGB", e);
                    return null;
                }
            }
        }

        /// <summary>
        /// file version of the windows installer (msi.dll)
        /// </summary>
        public Version WindowsInstallerVersion
        {
            get
            {
                try
                {
                    string sysDir = Environment.GetFolderPath(Environment.SpecialFolder.System);
                    string msiPath = Path.Combine(sysDir, "msi.dll");

                    if (!File.Exists(msiPath))
                    {
                        // A missing file is logged without an exception and returns null.
                        CoreTraceSource.Instance.Error("Failed to retrieve WindowsInstallerVersion");
                        return null;
                    }

                    // The numeric parts are used because the version text can carry trailing
                    // words; a file without a version resource gives null.
                    FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(msiPath);
                    return versionInfo.FileVersion == null ? null : new Version(versionInfo.FileMajorPart, versionInfo.FileMinorPart, versionInfo.FileBuildPart, versionInfo.FilePrivatePart);
                }
                catch (Exception e)
                {
                    CoreTraceSource.Instance.Error("Failed to retrieve WindowsInstallerVersion", e);
                    return null;
                }
            }
        }

        /// <summary>
        /// installed .NET 4 client version including its service level
        /// </summary>
        public string DotNet4Version
        {
            get
            {
                try
                {
                    // The key is opened read-only, and the using block closes it on every return
                    // path; a missing key returns null.
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Client", false))
                    {
                        if (key == null)
                            return null;

                        string service_pack = null;

                        object version = key.GetValue("Version");
                        if (version == null)
                            return null;
                        
                        service_pack = version.ToString();

                        object service_level = key.GetValue("Servicing");
                        // Servicing must be stored as a DWORD for the int cast to succeed. Version
                        // "4.0.30319" with Servicing 1 gives "4.0.30319 SP 1"; a value of 0 or a
                        // missing value leaves just the version.
                        if (service_level != null && (int)service_level > 0)
                            service_pack += " SP " + service_level;

                        return service_pack;
                    }
                }
                catch (Exception e)
                {
                    CoreTraceSource.Instance.Error("Failed to retrieve DotNet4Version", e);
                    return null;
                }
            }
        }

        /// <summary>
        /// media center identity read from the registry
        /// </summary>
        public string MediaCenterIdentity
        {
            get
            {
                try
                {
                    // A missing key or Ident value returns null without logging; any value that is
                    // present is returned as text through ToString.
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Media Center", false))
                    {
                        if (key == null)
                            return null;

                        object result = key.GetValue("Ident");
                        if (result == null)
                            return null;

                        return result.ToString();
                    }
                }
                catch (Exception e)
                {
                    CoreTraceSource.Instance.Error("Failed to retrieve MediaCenterIdentity", e);
                    return null;
                }
            }
        }

        #endregion
    }
}
