using System;
using System.Reflection;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.Core.Specific.Native;
using System.IO;
using System.Management;
using System.Security.Principal;
using Microsoft.Win32;
using System.ComponentModel;

namespace Intuit.Jalrato.Esd.Client.Common.Utilities
{
    /// <summary>
    /// Provides access to utility methods for manipulating the OS.
    /// </summary>
    [CLSCompliant(false)]
    public static class OsUtilities
    {
        //--------------------------------------------------------------------------------
        //                Fields
        //--------------------------------------------------------------------------------

        /// <summary>
        /// <see cref="ClientLogger"/> for writing log messages.
        /// </summary>
        private static readonly ClientLogger sLogger = ClientLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        //--------------------------------------------------------------------------------
        //                User 32
        //--------------------------------------------------------------------------------

        /// <summary>
        /// Brings the window specified by the <see paramref="hWnd"/> into the foreground.
        /// If the window is minimized it will be restored.
        /// </summary>
        /// <param name="hWnd">The window handle of the window to bring into the foreground.</param>
        public static void BringWindowToForeground(IntPtr hWnd)
        {
            try
            {
                // A zero handle is ignored, and any failure is only logged as a warning, so
                // callers never see an exception from this method.
                if (hWnd != IntPtr.Zero)
                {
                    if (User32NativeMethods.GetForegroundWindow() != hWnd)
                    {
                        // The handle is passed with its lowest bit set rather than as given;
                        // ShowWindow below still uses the unmodified handle.
                        User32NativeMethods.SetForegroundWindow(new IntPtr((hWnd.ToInt64() | 0x1)));
                    }

                    // ShowWindow runs even when the window is already in the foreground, so a
                    // hidden window is made visible either way.
                    User32NativeMethods.ShowWindow(hWnd, User32NativeMethods.SW_SHOW);
                }
            }
            catch (Exception ex)
            {
                sLogger.Warning("Failed to bring the window to the foreground.", ex);
            }
        }

        //--------------------------------------------------------------------------------
        //                Get system info
        //--------------------------------------------------------------------------------

        /// <summary> 
        /// Returns the connection speed of the network adapter being used in Bytes/Second.
        /// </summary>
        /// <returns>Returns the connection speed of the network adapter being used in Bytes/Second.</returns>
        public static long NetworkSpeedInBytesPerSecond
        {
            get
            {
                try
                {
                    return NetworkUtilities.GetConnectionSpeedInBytesPerSecond();
                }
                catch (Exception exception)
                {
                    sLogger.Error("Failed to retrieve NetworkSpeedInBytesPerSecond", exception);
                    // A value of -1 means the speed could not be read; callers must test for it
                    // before using the value in arithmetic.
                    return -1;
                }
            }
        }

        /// <summary> 
        /// Returns the amount of installed RAM in GB.
        /// </summary>
        /// <returns>Returns the amount of installed RAM in GB.</returns>
        public static ulong PhysicalRamInGB
        {
            get
            {
                try
                {
                    // When the WMI class is absent, 0 is returned, the same value as a failed
                    // query, so 0 cannot be told apart from an error.
                    if (!WmiUtilities.DoesWmiClassExist("Win32_PhysicalMemory"))
                        return 0;

                    var query = new ObjectQuery("SELECT * FROM Win32_PhysicalMemory");
                    var searcher = new ManagementObjectSearcher(query);
                    var results = searcher.Get();

                    if (results == null)
                        return 0;

                    ulong ramInBytes = 0;
                    foreach (var dynamicObject in results)
                    {
                        // The capacities of all memory modules are summed in bytes; the cast
                        // assumes WMI boxes Capacity as a ulong, otherwise the cast throws and 0
                        // is returned.
                        ramInBytes += (ulong)dynamicObject["Capacity"];
                    }
                    // Integer division by 2^30 truncates, so two 4 GB modules (8589934592 bytes)
                    // give 8, while 1.5 GB of total RAM gives 1.
                    return ramInBytes / 1073741824;
                }
                catch (Exception exception)
                {
                    sLogger.Error("Failed to retrieve PhysicalRamInGB", exception);
                    return 0;
                }
            }
        }

        /// <summary> 
        /// Returns the type of the processor on the PC
        /// </summary>
        /// <returns>Returns the type of the processor on the PC</returns>
        public static string ProcessorType
        {
            get
            {
                try
                {
                    return WmiUtilities.QueryWmiText("Win32_Processor", "Manufacturer");
                }
                catch (Exception exception)
                {
                    sLogger.Error("Failed to retrieve ProcessorType", exception);
                    // On failure this returns "Unknown", while OSEdition returns "(Unknown OS
                    // Edition)" when its class is missing.
                    return "Unknown";
                }
            }
        }

        /// <summary>
        /// Returns the PCs current Windows Experience Index.  
        /// If the index cannot be determined, null is returned
        /// </summary>
        /// <remarks>
        /// Returns the PCs current Windows Experience Index.  
        /// If the index cannot be determined, null is returned
        /// </remarks>
        public static float? WindowsExperienceIndex
        {
            get
            {
                // If not running Windows Vista, then the PC has no Windows Experience Index
                if (Environment.OSVersion.Version.Major < 6) 
                    return null;

                try
                {
                    if (!WmiUtilities.DoesWmiClassExist("Win32_WinSAT"))
                        return null;
                        
                    ObjectQuery wql = new ObjectQuery("Select * From Win32_WinSAT");
                    ManagementObjectSearcher wqlFinder = new ManagementObjectSearcher(wql);
                    var results = wqlFinder.Get();

                    if (results == null)
                        return null;

                    // If the query yields no rows the loop never runs and 0 is returned, not null.
                    float result = 0;
                    // With several rows only the last one counts, because result is reseeded from
                    // each row's CPUScore.
                    foreach (var objects in results)
                    {
                        // The index is the lowest of the five sub-scores; CPUScore seeds the
                        // running minimum so the others can only lower it. For example, scores of
                        // 5.9, 7.1, 4.2, 6.0 and 5.5 give 4.2.
                        var cpuScore = (float)objects["CPUScore"];
                        result = cpuScore;

                        var memoryScore = (float)objects["MemoryScore"];
                        result = Math.Min(memoryScore, result);

                        var graphicScore = (float)objects["GraphicsScore"];
                        result = Math.Min(graphicScore, result);

                        var d3dScore = (float)objects["D3DScore"];
                        result = Math.Min(d3dScore, result);

                        var diskScore = (float)objects["DiskScore"];
                        result = Math.Min(diskScore, result);
                    }

                    return result;
                }
                catch (Exception exception)
                {
                    sLogger.Error("Failed to retrieve WindowsExperienceIndex", exception);
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns the locale of the PC
        /// </summary>
        /// <remarks>
        /// Returns the locale of the PC
        /// </remarks>
        public static string Locale
        {
            get
            {
                // The culture name follows the current thread, so a thread whose culture was
                // changed reports that culture rather than the machine's.
                return System.Threading.Thread.CurrentThread.CurrentCulture.ToString();
            }
        }

        /// <summary>
        /// Returns the current screen resolution in the form of "WidthxHeight".
        /// </summary>
        public static string ScreenResolution
        {
            get
            {
                // Only the primary screen is measured; a 1920 by 1080 display gives "1920x1080".
                var bounds = Screen.PrimaryScreen.Bounds;

                var height = bounds.Height;
                var width = bounds.Width;

                return (width + "x" + height);
            }
        }

        /// <summary>
        /// Returns the amount of hard disk space in GB.
        /// </summary>
        /// <returns>Returns the amount of hard disk space in GB.</returns>
        public static ulong DiskSpaceInGB
        {
            get
            {
                try
                {
                    var commonApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

                    ulong lpFreeBytesAvailable, lpTotalNumberOfBytes, lpTotalNumberOfFreeBytes;
                    // The disk measured is the one holding the common application data folder, not
                    // necessarily the system drive. The call's return value is not checked, so a
                    // failed call returns whatever the out values hold.
                    Kernel32NativeMethods.GetDiskFreeSpaceEx(commonApplicationData, out lpFreeBytesAvailable, out lpTotalNumberOfBytes, out lpTotalNumberOfFreeBytes);

                    // This is the total size of the volume, not the free space, truncated to whole
                    // gigabytes with 2^30 bytes each.
                    return lpTotalNumberOfBytes / 1073741824;
                }
                catch (Exception exception)
                {
                    sLogger.Error("Failed to retrieve DiskSpaceInGB", exception);
                    return 0;
                }
            }
        }

        /// <summary> 
        /// Returns a 'friendlier' version of the operating system.  i.e. "Windows Vista Home Premium"
        /// </summary>
        /// String containing the OS edition.
        public static string OSEdition
        {
            get
            {
                try
                {
                    if (!WmiUtilities.DoesWmiClassExist("Win32_OperatingSystem"))
                        return "(Unknown OS Edition)";

                    return WmiUtilities.QueryWmiText("Win32_OperatingSystem", "Caption");
                }
                catch (Exception exception)
                {
                    sLogger.Error("Failed to retrieve OSEdition", exception);
                    return "Unknown";
                }
            }
        }

        /// <summary> 
        /// Returns the address width of the processor, i.e. "64-bit".
        /// </summary>
        /// <returns>The address width followed by "-bit", or "Unknown" if it cannot be determined.</returns>
        public static string OSArchitecture
        {
            get
            {
                try
                {
                    // AddressWidth belongs to the processor, so the text reports processor width,
                    // for example "64-bit", not the bitness of the installed OS.
                    return WmiUtilities.QueryWmi("Win32_Processor", "AddressWidth") + "-bit";
                }
                catch (Exception exception)
                {
                    sLogger.Error("Failed to retrieve OSArchitecture", exception);
                    return "Unknown";
                }
            }
        }

        /// <summary>Gets a value indicating whether this app instance is running in a Windows service.</summary>
        /// <value>Returns <c>true</c> if the process is not running in user interactive mode; otherwise, <c>false</c>.</value>
        public static bool IsInWindowsService
        {
            get
            {
                // Any process without user interaction reports true, not only Windows services.
                return !Environment.UserInteractive;
            }
        }

        //--------------------------------------------------------------------------------
        //                System Methods
        //--------------------------------------------------------------------------------

        /// <summary>
        /// Restarts the PC with the given restart flags.
        /// </summary>
        /// <param name="restartApplicationsOnStartup"><c>True</c> to capture the current application data and restore upon restarting.</param>
        public static void RestartWindows(bool restartApplicationsOnStartup)
        {
            // The shutdown privilege has to be enabled on the token before ExitWindowsEx is
            // called; PrepareForWindowsRestart throws if that fails, so no restart is attempted.
            uint flags = PrepareForWindowsRestart(restartApplicationsOnStartup);

            // Planned shutdown for application maintenance
            const uint reason = 0x80040001;

            // Request a restart
            bool rebootSucceeded = User32NativeMethods.ExitWindowsEx(flags, reason);

            if (!rebootSucceeded)
            {
                // ExitWindowsEx only starts the shutdown, so a true result does not mean the
                // restart has finished; a false result becomes an exception built from the last
                // Win32 error.
                Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
            }
        }

        /// <summary>
        /// Prepares the environment for a Windows restart.
        /// Make adjustments for the required privilege
        /// </summary>
        /// <param name="restartApplicationsOnStartup">True to capture the data and genereate an 
        /// application list to have Windows restart them after the restart.  
        /// NOTE: This has no effect under Windows XP.</param>
        /// <returns>Flags that should be passed to <see cref="User32NativeMethods.ExitWindowsEx"/>.</returns>
        internal static uint PrepareForWindowsRestart(bool restartApplicationsOnStartup)
        {
            // Determine what systems privilege we need to increase
            Advapi32NativeMethods.LUID restartLuid = default(Advapi32NativeMethods.LUID);
            // A null system name looks the privilege up on the local machine.
            bool lookupSucceeded = Advapi32NativeMethods.LookupPrivilegeValue(null, Advapi32NativeMethods.SE_SHUTDOWN_NAME, ref restartLuid);

            if (!lookupSucceeded)
            {
                throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error(), "LookupPrivilegeValue failed");
            }

            // make adjustment for the required privilege
            var tokenPrivileges = new Advapi32NativeMethods.TOKEN_PRIVILEGES();
            tokenPrivileges.PrivilegeCount = 1;
            tokenPrivileges.Privileges = new Advapi32NativeMethods.LUID_AND_ATTRIBUTES[1];
            tokenPrivileges.Privileges[0].Luid = restartLuid;
            tokenPrivileges.Privileges[0].Attributes = Advapi32NativeMethods.SE_PRIVILEGE_ENABLED;
            // The token belongs to the current identity; when running while impersonating, it is
            // the impersonation token that gets adjusted.
            var tokenHandle = WindowsIdentity.GetCurrent().Token;

            if (tokenHandle == IntPtr.Zero)
            {
                throw new Exception("WindowsIdentity.GetCurrent().Token == IntPtr.Zero");
            }

            uint requiredSize = 0;
            // With no previous-state buffer, requiredSize is only passed through as required and
            // is not used afterwards.
            bool actionSucceeded = Advapi32NativeMethods.AdjustTokenPrivileges_NoPreviousState(tokenHandle, false, ref tokenPrivileges, 0, IntPtr.Zero, ref requiredSize);

            // A true result does not prove the privilege was granted; a token lacking it can still
            // succeed here, and ExitWindowsEx then fails.
            if (!actionSucceeded)
            {
                throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error(), "AdjustTokenPrivileges_NoPreviousState failed");
            }

            // restart flags
            uint restartFlags = User32NativeMethods.EWX_REBOOT;     // Shuts down the system and then restarts it

            // If we're running Windows Vista or later and the restartApplicationsOnStartup flag is true,
            // set the flag to tell windows to restart the apps that it found on shutdown
            if (restartApplicationsOnStartup && (Environment.OSVersion.Version.Major >= 6))
            {
                // Windows will restart your application
                restartFlags |= User32NativeMethods.EWX_RESTARTAPPS;
            }

            return restartFlags;
        }
        /// <summary>
        /// Indicates if the PC has a restart pending.  <c>True</c> indicates that a restart is pending; <c>False</c> that it is not.
        /// </summary>
        public static bool ComputerRestartPending
        {
            get
            {
                // OpenSubKey returns null if the key is absent, and the next line would then throw
                // NullReferenceException instead of returning false.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Session Manager", false))
                {
                    // Only pending file renames count; other sources of a pending restart are not
                    // checked.
                    return key.GetValue("PendingFileRenameOperations") != null;
                }
            }
        }

        /// <summary>
        /// Returns true if internet access from this machine will present UI to the user for a connection.
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// If the machine is already connected, no connection attempt and thus no UI is expected.
        /// If it is not connected, an attempt may present UI to the user.
        /// </remarks>
        public static bool WillConnectionAttemptDisplayUI()
        {
            WinInetNativeMethods.InternetGetConnectedStateFlags connectedStateFlags;
            bool conStat = SafeInternetGetConnectedState(out connectedStateFlags);
            // The result is the inverse of the connected state: any reported connection, including
            // the forced fallback, means no UI is expected.
            if (conStat)
            {
                return false;
            }

            return true;
        }

        private static bool SafeInternetGetConnectedState(out WinInetNativeMethods.InternetGetConnectedStateFlags connectedStateFlags)
        {
            try
            {
                return WinInetNativeMethods.InternetGetConnectedState(out connectedStateFlags, 0);
            }
            catch (AccessViolationException ex)
            {
                sLogger.Error("InternetGetConnectedState failed", ex);
                // After an access violation the state is treated as connected over LAN, so callers
                // assume connectivity rather than offline.
                connectedStateFlags = WinInetNativeMethods.InternetGetConnectedStateFlags.INTERNET_CONNECTION_LAN |
                    WinInetNativeMethods.InternetGetConnectedStateFlags.INTERNET_RAS_INSTALLED;
                return true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this machine is connected to the internet. This property best effort, and does not guarantee actual internet connection
        /// </summary>
        public static bool IsConnectedToInternet
        {
            get
            {
                WinInetNativeMethods.InternetGetConnectedStateFlags connectedStateFlags;
                bool isConnected = SafeInternetGetConnectedState(out connectedStateFlags);
                return isConnected;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this machine is connected to a LAN.
        /// </summary>
        public static bool IsConnectedToLan
        {
            get
            {
                WinInetNativeMethods.InternetGetConnectedStateFlags connectedStateFlags;
                bool isConnected = SafeInternetGetConnectedState(out connectedStateFlags);

                // If we don't appear to be connected, return false.
                if (!isConnected)
                {
                    return false;
                }

                // Check to see if we're connected via LAN or DIAL.
                return (connectedStateFlags & WinInetNativeMethods.InternetGetConnectedStateFlags.INTERNET_CONNECTION_LAN)
                       ==
                       WinInetNativeMethods.InternetGetConnectedStateFlags.INTERNET_CONNECTION_LAN;
            }
        }

        /// <summary>
        /// Minimizes the memory footprint of the client.
        /// </summary>
        /// <remarks>
        /// Minimizes the memory footprint of the client.
        /// </remarks>
        public static void MinimizeMemoryFootprint()
        {
            try
            {
                GC.Collect();
                // Finalizers that have run free their objects only on a later collection; trimming
                // the working set afterwards returns the freed pages to the OS.
                GC.WaitForPendingFinalizers();

                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    // Passing -1 for both sizes asks Windows to trim the working set as far as it
                    // can; pages come back by paging on next use.
                    Kernel32NativeMethods.SetProcessWorkingSetSize(Process.GetCurrentProcess().Handle, new IntPtr(-1), new IntPtr(-1));
                }
            }
            catch (Exception ex)
            {
                sLogger.Error("Failed to minimize memory footprint.", ex);
            }
        }

        public static bool IsNetworkDiagnosticsAvailable()
        {
            // Major version 6 or later is taken to have the diagnostics framework; earlier systems
            // need the standalone tool file.
            if (IsNetworkDiagnosticsFrameworkAvailable())
            {
                return true;
            }
            if (IsNetworkDiagnosticsForWindowsXpToolAvailable())
            {
                return true;
            }

            return false;
        }

        private static bool IsNetworkDiagnosticsFrameworkAvailable()
        {
            // Vista or Windows 7 have it.
            return Environment.OSVersion.Version.Major >= 6;
        }

        private static bool IsNetworkDiagnosticsForWindowsXpToolAvailable()
        {
            try
            {
                var compLprgFiles = Environment.ExpandEnvironmentVariables("%windir%");
                // The second segment contains no leading separator, so Path.Combine appends it
                // under the Windows directory.
                var xpNetDiagPath = Path.Combine(compLprgFiles, "network diagnostic\\xpnetdiag.exe");

                var xpNetDiagExists = File.Exists(xpNetDiagPath);
                return xpNetDiagExists;
            }
            catch (Exception ex)
            {
                sLogger.Warning(ex);
                return false;
            }
        }

        /// <summary>
        /// Should start connectivity diagnosis by executing the Network Connectivity Diagnostics tool.
        /// Handles both the Windows Vista / Windows 7 framework and the Windows XP tool.
        /// </summary>
        public static void OpenNetworkDiagnostics(IWin32Window owner)
        {
            if (IsNetworkDiagnosticsFrameworkAvailable())
            {
                OpenNetworkDiagnosticsFrameworkUI(owner);
            }
            else if (IsNetworkDiagnosticsForWindowsXpToolAvailable())
            {
                OpenNetworkDiagnosticsForWindowsXpTool(owner);
            }
        }

        private static void OpenNetworkDiagnosticsFrameworkUI(IWin32Window owner)
        {
            //http://msdn.microsoft.com/en-us/library/dd865487(VS.85).aspx
            var incidentHandle = IntPtr.Zero;
            int winSockErrorCode;
            try
            {
                // NdfCreateConnectivityIncident 
                winSockErrorCode = NdfapiNativeMethods.NdfCreateConnectivityIncident(ref incidentHandle);
                // A nonzero code means no incident was created, so the exception reaches the catch
                // block, which shows the user a message.
                if (winSockErrorCode != 0)
                {
                    // the extension did NOT trigger the diagnosis successfully
                    throw new Win32Exception(winSockErrorCode);
                }

                var ownerHandle = IntPtr.Zero;
                if (owner != null)
                {
                    ownerHandle = owner.Handle;
                }

                // Should start the Connectivity Diagnostics UI.
                winSockErrorCode = NdfapiNativeMethods.NdfExecuteDiagnosis(incidentHandle, ownerHandle);
                // A nonzero result after the diagnosis runs is only logged; the user sees no error
                // box.
                if (winSockErrorCode != 0)
                {
                    // Don't show the user an error message as in Windows 7 the Win32Exception contains the message "Addition troubleshooting is required."
                    sLogger.Info("NdfExecuteDiagnosis returned '" + winSockErrorCode + "'. Message: '" + (new Win32Exception(winSockErrorCode).Message) + "'");
                }
            }
            catch (Exception winSockException)
            {
                sLogger.Error(winSockException);
                MessageBoxRtl.Show(owner,
                               "An error occurred opening the Network Connectivity Diagnostics tool. Details: '" + winSockException.Message + "'",
                               "Error",
                               MessageBoxButtons.OK,
                               MessageBoxIcon.Error,
                               MessageBoxDefaultButton.Button1);
            }
            finally
            {
                // The handle is closed even when the diagnosis failed; a close failure is only
                // logged.
                if (incidentHandle != IntPtr.Zero)
                {
                    // Be sure the incident handle is closed.
                    winSockErrorCode = NdfapiNativeMethods.NdfCloseIncident(incidentHandle);
                    if (winSockErrorCode != 0)
                    {
                        sLogger.Error(new Win32Exception(winSockErrorCode));
                    }
                }
            }
        }

        private static void OpenNetworkDiagnosticsForWindowsXpTool(IWin32Window owner)
        {
            try
            {
                // Unless the xp network diag tool is set up as the EXE for 
                // a '*.diagcab' file, this is where it starts.  Only called under XP.
                var compLprgFiles = Environment.ExpandEnvironmentVariables("%windir%");
                var xpNetDiagPath = Path.Combine(compLprgFiles, "network diagnostic\\xpnetdiag.exe");

                // Process.Start throws when the file is absent, so the catch block shows the
                // message box instead.
                Process.Start(xpNetDiagPath);
            }
            catch (Exception ex)
            {
                sLogger.Error(ex);
                var errorMessage = "Unable to open the Network Diagnostics for Windows XP tool. See http://support.microsoft.com/kb/914440 for information on how to obtain this program.";

                MessageBoxRtl.Show(owner,
                               errorMessage,
                               "Network Diagnostics Tool Not Available",
                               MessageBoxButtons.OK,
                               MessageBoxIcon.Error,
                               MessageBoxDefaultButton.Button1);
            }
        }

        #region Everyone Builtin Group Acccount

        /// <summary>
        /// Retrieves the localized name of the "Everyone" builtin group account.
        /// </summary>
        /// <returns>
        /// The localized name of the "Everyone" builtin group acount; "Everyone" if error occurs.
        /// </returns>
        public static string GetLocalizedEveryoneAccountName()
        {
            // See http://windowssecurity.com/articles/Understanding-Name-SID-Translation.html
            // -- A SID does not depend on the localization of an OS family. 
            // So, SID based API can be used to refer an account named “Everyone” on an English OS or 
            // an account named “すべてのユーザー” on a Japanese OS. 
            // SetEntriesInAcl API can work regardless of the OS language setting.
            // To detect a localized account name, tools or programs only have to query a localized name 
            // from SID through LookupAccountSid API.
            try
            {
                // The Everyone group is found by its well-known SID, which does not depend on
                // language; translating it gives the localized name.
                var worldSid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                var worldNtAccount = (NTAccount)worldSid.Translate(typeof(NTAccount));
                return worldNtAccount.ToString();
            }
            catch (Exception ex)
            {
                sLogger.Error("Failed to get the localized name of the \"Everyone\" account.", ex);
                // On failure the English name is returned, which may not match the account name on
                // a localized system.
                return "Everyone";
            }
        }

        #endregion

        #region Button UAC Shield

        /// <summary>
        /// Adds the shield to a button
        /// </summary>
        /// <param name="ctrl">Button Control</param>
        /// <param name="showShield">whether to add the shield or not</param>
        public static void SetShield(Control ctrl, bool showShield)
        {
            if (Environment.OSVersion.Version.Major >= 6)
            {
                // BCM_SETSHIELD exists only on major version 6 or later, so earlier systems get no
                // call. Reading ctrl.Handle creates the control's handle if it doesn't exist yet.
                User32NativeMethods.SendMessage(new HandleRef(ctrl, ctrl.Handle), User32NativeMethods.BCM_SETSHIELD, IntPtr.Zero, new IntPtr(showShield ? 1 : 0));
            }
        }
        #endregion

        #region SHOW "CLOSE" BUTTON
        /// <summary>
        /// Show or hide Close button in the upper right corner.
        /// </summary>
        /// <param name="window">Window whose system menu will be used.</param>
        /// <param name="enabled">Enable or disable the Close button and Close menu item.</param>
        public static void EnableCloseButton(IWin32Window window, bool enabled)
        {
            try
            {
                // Window's System menu
                var hWndSystemMenu = User32NativeMethods.GetSystemMenu(window.Handle, false);
                if (hWndSystemMenu == IntPtr.Zero)
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error(), "Failed to get system menu.");
                }

                // Close menu item index
                const uint MfByCommand = User32NativeMethods.MF_BYCOMMAND;
                // Disabling both grays the Close item and disables the title bar Close button,
                // since the button follows the item's state.
                const uint MfGrayed = 0x1;

                var result = User32NativeMethods.EnableMenuItem(hWndSystemMenu, User32NativeMethods.SC_CLOSE, enabled ? MfByCommand : MfByCommand | MfGrayed);
                // EnableMenuItem returns -1 only when the menu item is not found; otherwise it
                // returns the item's previous state.
                if (result == -1)
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error(), "Failed to enable menu item.");
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed, so the close button may keep its old state
                // with nothing reported to the caller.
                sLogger.Error(ex);
            }
        }
        #endregion
    }
}
