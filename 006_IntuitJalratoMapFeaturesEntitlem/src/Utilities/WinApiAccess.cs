/*
 * Wraps Win32 calls used by the client: detecting a Terminal Services session and its client name,
 * registering a Windows 9x service process, reading and changing the start type of one fixed
 * Windows service, and writing the AppData value under the current user's shell-folder key. Failed
 * native calls are turned into .NET exceptions built from the Win32 error. The session and service
 * methods release handles and buffers in finally blocks, in the reverse order of acquisition,
 * through small private helpers. Every method is static, so calls share no state.
 */
namespace Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities
{
    using System;
    using System.Runtime.InteropServices;
    using Microsoft.Win32;
    using System.ComponentModel;
    using System.Text;

    public class WinApiAccess
    {
        // constants
        private const string WINNT_EC_SERVICE_NAME = "Intuit Entitlement Service v8";
        /// <summary>
        /// Predefined handle value for HKEY_CURRENT_USER, passed to RegOpenKey as the root key;
        /// this class does not open or close it.
        /// </summary>
        private static UIntPtr HKEY_CURRENT_USER = (UIntPtr)0x80000001;
        private const int SM_REMOTESESSION = 0x1000;
        private const int ERROR_SUCCESS = 0;
        /// <summary>
        /// REG_EXPAND_SZ marks a string whose %VARIABLE% references are expanded when read, as
        /// needed for the %USERPROFILE% path written below.
        /// </summary>
        private const uint REG_EXPAND_SZ = 2;

        // window native methods
        [DllImport("Wtsapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool WTSQuerySessionInformation(
                        IntPtr hServer, uint sessionId, int wtsInfoClass,
                        out IntPtr ppBuffer, out uint pBytesReturned);

        [DllImport("wtsapi32.dll", SetLastError = true)]
        private static extern void WTSFreeMemory(IntPtr memory);

        /// <summary>
        /// Exported only by Windows 95/98/ME kernel32; on other systems binding fails at call time
        /// with EntryPointNotFoundException.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern uint RegisterServiceProcess(uint processId, uint type);

        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr OpenSCManager(string machineName, string databaseName, SCManagerAccess access);

        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr OpenService(IntPtr hSCManager, string serviceName, ServiceAccess desiredAccess);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern IntPtr LockServiceDatabase(IntPtr hSCManager);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool UnlockServiceDatabase(IntPtr hSCManager);

        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool ChangeServiceConfig(
            IntPtr hService, uint nServiceType, uint startType,
            uint nErrorControl, IntPtr lpBinaryPathName, IntPtr lpLoadOrderGroup,
            IntPtr lpdwTagId, IntPtr lpDependencies, IntPtr lpServiceStartName, IntPtr lpPassword,
            IntPtr lpDisplayName);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool CloseServiceHandle(IntPtr schService);

        /// <summary>
        /// http://msdn.microsoft.com/library/default.asp?url=/library/en-us/dllproc/base/queryserviceconfig.asp
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool QueryServiceConfig(IntPtr hService, IntPtr intPtrQueryConfig, uint cbBufSize, out uint pcbBytesNeeded);

        [DllImport("user32")]
        public static extern int GetSystemMetrics(int nIndex);

        [DllImport("advapi32", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int RegOpenKey(UIntPtr hKey, string lpSubKey, out IntPtr phkResult);

        /// <summary>
        /// The ANSI entry point matches the value bytes, which are built with ASCIIEncoding.
        /// </summary>
        [DllImport("advapi32", CharSet = CharSet.Ansi, SetLastError = true)] 
        private static extern int RegSetValueExA(IntPtr hKey, string valueName, uint reserved, uint type, byte[] value, uint valueSize);

        #region free native memory helper functions
        public delegate void FreeHandle(IntPtr handle);

        private static void CloseNativeServiceHandle(IntPtr handle)
        {
            CloseServiceHandle(handle);
        }

        private static void UnlockNativeServiceDatabase(IntPtr handle)
        {
            UnlockServiceDatabase(handle);
        }

        private static void WTSFreeNativeMemory(IntPtr handle)
        {
            WTSFreeMemory(handle);
        }

        private static void MarshalFreeMemory(IntPtr handle)
        {
            Marshal.FreeHGlobal(handle);
        }
        #endregion

        #region remote win32 API method calls
        /// <summary>
        /// Sequential layout mirrors QUERY_SERVICE_CONFIG so Marshal.PtrToStructure can copy the
        /// QueryServiceConfig buffer; being a class, an existing instance can be filled in place.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private class ServiceConfig
        {
            public uint dwServiceType;
            public uint dwStartType;
            public uint dwErrorControl;
            public string lpBinaryPathName;
            public string lpLoadOrderGroup;
            public uint dwTagID;
            public string lpDependencies;
            public string lpServiceStartName;
            public string lpDisplayName;
        };

        /// <summary>
        /// Values follow the WTS_INFO_CLASS order expected by WTSQuerySessionInformation; only
        /// WTSClientName is requested here.
        /// </summary>
        private enum WTSInfoClass
        {
            WTSInitialProgram = 0,
            WTSApplicationName = 1,
            WTSWorkingDirectory = 2,
            WTSOEMId = 3,
            WTSSessionId = 4,
            WTSUserName = 5,
            WTSWinStationName = 6,
            WTSDomainName = 7,
            WTSConnectState = 8,
            WTSClientBuildNumber = 9,
            WTSClientName = 10,
            WTSClientDirectory = 11,
            WTSClientProductId = 12,
            WTSClientHardwareId = 13,
            WTSClientAddress = 14,
            WTSClientDisplay = 15,
            WTSClientProtocolType = 16
        }

        /// <summary>
        /// http://msdn.microsoft.com/library/default.asp?url=/library/en-us/shellcc/platform/shell/reference/functions/getsystemmetrics.asp
        /// This API is not available in Win98/ME
        /// </summary>
        /// <returns>false - local session/true - remote session</returns>
        public static bool IsRemoteSession()
        {
            // Versions below 5, before Windows 2000, are treated as local without calling
            // GetSystemMetrics.
            if (Environment.OSVersion.Version.Major < 5)
            {
                return false;
            }

            // A nonzero SM_REMOTESESSION result means the process runs in a remote session.
            int nSetupInProgress = GetSystemMetrics(SM_REMOTESESSION);
            if (nSetupInProgress != 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// http://msdn.microsoft.com/workshop/networking/trans/reg_svc_vxd.asp
        /// This function is exported from Kernel32 in Win95/98/ME only.
        /// </summary>
        /// <param name="bRegister"></param>
        public static void Register9xService(bool bRegister)
        {
            // Passes 1 to register and 0 to unregister; a zero return means failure and becomes an
            // exception built from the last Win32 error.
            if (RegisterServiceProcess(0, bRegister ? (uint)1 : (uint)0) == 0)
            {
                Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
            }
        }

        /// <summary>
        /// Return remote machine name, only on WinXP
        /// http://msdn.microsoft.com/library/default.asp?
        /// url=/library/en-us/termserv/termserv/wtsclientname.asp
        /// </summary>
        /// <returns></returns>
        public static string GetRemoteMachineName()
        {
            IntPtr buffer = IntPtr.Zero;
            uint bytesRead = 0;

            // A local session has no remote client, so an empty string is returned without
            // querying.
            if (!IsRemoteSession())
            {
                return "";
            }

            // A zero server handle addresses the local server.
            IntPtr _WTS_CURRENT_SERVER_HANDLE = IntPtr.Zero;
            if (!WTSQuerySessionInformation(_WTS_CURRENT_SERVER_HANDLE,
                uint.MaxValue /*_WTS_CURRENT_SESSION*/, (int)WTSInfoClass.WTSClientName,
                out buffer, out bytesRead))
            {
                Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
            }
            // A successful call that returns no buffer also yields an empty string.
            if (buffer == IntPtr.Zero)
            {
                return "";
            }

            try
            {
                return Marshal.PtrToStringAuto(buffer);
            }
            finally
            {
                // The buffer belongs to WTS and must be released with WTSFreeMemory, even if the
                // string conversion throws.
                WTSFreeNativeMemory(buffer);
            }
        }

        #region Service Start Type
        /// <summary>
        /// The long and short names are aliases with the same values, so either can be passed.
        /// </summary>
        public enum NTEntitlementServiceStartupType
        {
            NT_ENTITLEMENT_SERVICE_STARTUP_TYPE_AUTO = 0,
            NT_ENTITLEMENT_SERVICE_STARTUP_TYPE_MANUAL = 1,
            NT_ENTITLEMENT_SERVICE_STARTUP_TYPE_DISABLED = 2,
            Automatic = NT_ENTITLEMENT_SERVICE_STARTUP_TYPE_AUTO,
            Manual = NT_ENTITLEMENT_SERVICE_STARTUP_TYPE_MANUAL,
            Disabled = NT_ENTITLEMENT_SERVICE_STARTUP_TYPE_DISABLED
        }

        [Flags]
        private enum SCManagerAccess : uint
        {
            STANDARD_RIGHTS_REQUIRED = 0xf0000,
            SC_MANAGER_CONNECT = 0x00001,
            SC_MANAGER_CREATE_SERVICE = 0x00002,
            SC_MANAGER_ENUMERATE_SERVICE = 0x00004,
            SC_MANAGER_LOCK = 0x00008,
            SC_MANAGER_QUERY_LOCK_STATUS = 0x00010,
            SC_MANAGER_MODIFY_BOOT_CONFIG = 0x00020,
            /// <summary>
            /// All access equals STANDARD_RIGHTS_REQUIRED plus the six manager bits: 0xf0000 | 0x3f
            /// = 0xf003f.
            /// </summary>
            SC_MANAGER_ALL_ACCESS = 0xf003f
        }

        [Flags]
        private enum ServiceAccess : uint
        {
            STANDARD_RIGHTS_REQUIRED = 0xf0000,
            SERVICE_QUERY_CONFIG = 0x00001,
            SERVICE_CHANGE_CONFIG = 0x00002,
            SERVICE_QUERY_STATUS = 0x00004,
            SERVICE_ENUMERATE_DEPENDENTS = 0x00008,
            SERVICE_START = 0x00010,
            SERVICE_STOP = 0x00020,
            SERVICE_PAUSE_CONTINUE = 0x00040,
            SERVICE_INTERROGATE = 0x00080,
            SERVICE_USER_DEFINED_CONTROL = 0x00100,
            /// <summary>
            /// OR of the standard rights and all nine service bits: 0xf0000 | 0x1ff = 0xf01ff.
            /// </summary>
            SERVICE_ALL_ACCESS = (STANDARD_RIGHTS_REQUIRED | SERVICE_QUERY_CONFIG | 
                                 SERVICE_CHANGE_CONFIG | SERVICE_QUERY_STATUS |
                                 SERVICE_ENUMERATE_DEPENDENTS | SERVICE_START |
                                 SERVICE_STOP | SERVICE_PAUSE_CONTINUE | 
                                 SERVICE_INTERROGATE | SERVICE_USER_DEFINED_CONTROL)
        }
        /// <summary>
        /// Win32 start type values; boot and system start have no public counterpart and are
        /// rejected when read.
        /// </summary>
        private enum ServiceStart : uint
        {
            SERVICE_BOOT_START = 0x00000000,
            SERVICE_SYSTEM_START = 0x00000001,
            SERVICE_AUTO_START = 0x00000002,
            SERVICE_DEMAND_START = 0x00000003,
            SERVICE_DISABLED = 0x00000004
        }

        public static void ChangeNTEntitlementServiceStartupType(NTEntitlementServiceStartupType startupType)
        {
            IntPtr scmHandle = IntPtr.Zero;
            IntPtr lockHandle = IntPtr.Zero;
            IntPtr serviceHandle = IntPtr.Zero;

            // Full manager access includes SC_MANAGER_LOCK, which LockServiceDatabase below
            // requires.
            scmHandle = OpenSCManager(null, null, SCManagerAccess.SC_MANAGER_ALL_ACCESS);
            if (scmHandle == IntPtr.Zero)
            {
                // A failure here throws before the try, so a zero handle is not passed to
                // CloseServiceHandle.
                Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
            }

            try
            {
                // Locking the database stops the service control manager from starting services
                // while the configuration changes.
                lockHandle = LockServiceDatabase(scmHandle);
                if (lockHandle == IntPtr.Zero)
                {
                    Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
                }

                try
                {
                    serviceHandle = OpenService(scmHandle, WINNT_EC_SERVICE_NAME, ServiceAccess.SERVICE_ALL_ACCESS);
                    if (serviceHandle == IntPtr.Zero)
                    {
                        Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
                    }

                    try
                    {
                        // set up service config
                        ServiceStart serviceStart = ServiceStart.SERVICE_AUTO_START;
                        // Maps the public type to the Win32 value: Automatic becomes
                        // SERVICE_AUTO_START (2), Manual SERVICE_DEMAND_START (3), Disabled
                        // SERVICE_DISABLED (4).
                        switch (startupType)
                        {
                            case NTEntitlementServiceStartupType.NT_ENTITLEMENT_SERVICE_STARTUP_TYPE_AUTO:
                                serviceStart = ServiceStart.SERVICE_AUTO_START;
                                break;

                            case NTEntitlementServiceStartupType.NT_ENTITLEMENT_SERVICE_STARTUP_TYPE_MANUAL:
                                serviceStart = ServiceStart.SERVICE_DEMAND_START;
                                break;

                            case NTEntitlementServiceStartupType.NT_ENTITLEMENT_SERVICE_STARTUP_TYPE_DISABLED:
                                serviceStart = ServiceStart.SERVICE_DISABLED;
                                break;

                            default:
                                // Reached only for values outside the enum, such as one cast from
                                // 7; Enum.GetName then returns null, so the message ends after the
                                // colon.
                                throw new ApplicationException("Unknow service start type: " +
                                                               Enum.GetName(
                                                                   typeof(
                                                                       NTEntitlementServiceStartupType),
                                                                   startupType));
                        }

                        // SERVICE_NO_CHANGE and the zero pointers leave every setting except the
                        // start type as it is.
                        const uint Service_NO_CHANGE = 0xffffffff; // from SDK
                        if (!ChangeServiceConfig(
                                serviceHandle,
                                Service_NO_CHANGE,   // service type
                                (uint)serviceStart,  // start type
                                Service_NO_CHANGE,   // error control
                                IntPtr.Zero,         // binary path
                                IntPtr.Zero,         // load order group
                                IntPtr.Zero,         // tag
                                IntPtr.Zero,         // dependencies
                                IntPtr.Zero,         // service start name
                                IntPtr.Zero,         // password
                                IntPtr.Zero))        // display name
                        {
                            Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
                        }
                    }
                    finally
                    {
                        // Releases run in reverse order of acquisition: service handle, then the
                        // database lock, then the manager handle.
                        CloseNativeServiceHandle(serviceHandle);
                    }
                }
                finally
                {
                    UnlockNativeServiceDatabase(lockHandle);
                }
            }
            finally
            {
                CloseNativeServiceHandle(scmHandle);
            }
        }

        public static NTEntitlementServiceStartupType GetCurrentNTEntitlementServiceStartupType()
        {
            // Initial value only; each path that does not throw assigns it from the queried start
            // type.
            NTEntitlementServiceStartupType currentStartupType =
                NTEntitlementServiceStartupType.NT_ENTITLEMENT_SERVICE_STARTUP_TYPE_AUTO;

            IntPtr scmHandle = IntPtr.Zero;
            scmHandle = OpenSCManager(null, null, SCManagerAccess.SC_MANAGER_ALL_ACCESS);
            if (scmHandle == IntPtr.Zero)
            {
                Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
            }

            try
            {
                IntPtr serviceHandle = IntPtr.Zero;
                serviceHandle = OpenService(scmHandle, WINNT_EC_SERVICE_NAME, ServiceAccess.SERVICE_ALL_ACCESS);
                if (serviceHandle == IntPtr.Zero)
                {
                    Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
                }

                try
                {
                    ServiceConfig serviceConfig = new ServiceConfig();
                    uint bytesNeeded = 0;

                    // The first pass, with no buffer, only asks for the size; it is expected to
                    // fail with ERROR_INSUFFICIENT_BUFFER and report bytesNeeded.
                    bool bFirstPass = QueryServiceConfig(serviceHandle, IntPtr.Zero, 0, out bytesNeeded);
                    int nError = Marshal.GetLastWin32Error();
                    if (!bFirstPass && nError != 122 /* 122 == ERROR_INSUFFICIENT_BUFFER */)
                    {
                        // 6 == ERROR_INVALID_HANDLE
                        Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
                    }

                    // Allocates exactly the reported size; the second call fills it with the fixed
                    // fields plus the strings they point to.
                    IntPtr pQueryConfig = Marshal.AllocHGlobal((int)bytesNeeded);
                    if (!QueryServiceConfig(serviceHandle, pQueryConfig, bytesNeeded, out bytesNeeded))
                    {
                        Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
                    }

                    try
                    {
                        // Copies the fixed fields and turns the string pointers inside the buffer
                        // into managed strings.
                        Marshal.PtrToStructure(
                            pQueryConfig, serviceConfig);

                        // For example, a start type of 3 maps to Manual; boot (0) or system (1)
                        // start falls to the default and throws.
                        switch ((ServiceStart)serviceConfig.dwStartType)
                        {
                            case ServiceStart.SERVICE_AUTO_START:
                                currentStartupType =
                                    NTEntitlementServiceStartupType.NT_ENTITLEMENT_SERVICE_STARTUP_TYPE_AUTO;
                                break;

                            case ServiceStart.SERVICE_DEMAND_START:
                                currentStartupType =
                                    NTEntitlementServiceStartupType.NT_ENTITLEMENT_SERVICE_STARTUP_TYPE_MANUAL;
                                break;

                            case ServiceStart.SERVICE_DISABLED:
                                currentStartupType =
                                    NTEntitlementServiceStartupType.NT_ENTITLEMENT_SERVICE_STARTUP_TYPE_DISABLED;
                                break;

                            default:
                                throw new ApplicationException("Unknow service start type: " +
                                                                Enum.GetName(
                                                                    typeof(ServiceStart),
                                                                    (ServiceStart)serviceConfig.dwStartType));
                        }
                    }
                    finally
                    {
                        // The buffer came from AllocHGlobal, so FreeHGlobal is the matching
                        // release.
                        MarshalFreeMemory(pQueryConfig);
                    }
                }
                finally
                {
                    CloseNativeServiceHandle(serviceHandle);
                }
            }
            finally
            {
                CloseNativeServiceHandle(scmHandle);
            }

            return currentStartupType;
        }
        #endregion

        /// <summary>
        /// Sets the current user's AppData shell folder to %USERPROFILE%\Application Data as an
        /// expandable string.
        /// </summary>
        public static void AddAppDataRegKeyValue()
        {
            IntPtr pKey = IntPtr.Zero;
            int rv;

            // needs Admnin ot Power User privilege on Win2k/XP
            rv = RegOpenKey(HKEY_CURRENT_USER,
                    @"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\User Shell Folders",
                    out pKey);
            // RegOpenKey returns its error code directly instead of setting the last error, so rv
            // feeds the exception.
            if (rv != ERROR_SUCCESS)
            {
                throw new System.ComponentModel.Win32Exception(rv, "Failed to open registry key.");
            }

            // REG_EXPAND_SZ must be ASCII string
            ASCIIEncoding encoding = new ASCIIEncoding();
            // The value is written as raw bytes, so the terminating null is added by hand: 30
            // characters plus the null give 31 bytes, and nSize counts them all.
            byte[] szAppData = encoding.GetBytes(@"%USERPROFILE%\Application Data" + '\0');
            uint nSize = (uint)szAppData.GetLength(0);

            rv = RegSetValueExA(
                    pKey,
                    "AppData", 
                    0, 
                    REG_EXPAND_SZ,  
                    szAppData,  
                    nSize);
            // As with RegOpenKey, the returned code, not the last error, describes the failure.
            if (rv != ERROR_SUCCESS)
            {
                throw new Win32Exception(rv, "Failed to set value for registry key.");
            }
        }
        #endregion
    }
}
