using System;
using System.Runtime.InteropServices;

namespace Intuit.Jalrato.Esd.Core.Specific.Native
{
    /// <summary>
    /// Parameters of FlashWindowEx.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct FLASHWINFO
    {
        /// <summary>
        /// Has to be set to the struct's marshalled size before FlashWindowEx is called.
        /// </summary>
        public uint cbSize;
        public IntPtr hwnd;
        public uint dwFlags;
        public uint uCount;
        /// <summary>
        /// Flash interval in milliseconds; zero uses the cursor blink rate.
        /// </summary>
        public uint dwTimeout;
    }

    public static class User32Constants
    {
        /// <summary>
        /// wParam 0 stops a window from redrawing while it changes; wParam 1 turns redrawing back
        /// on.
        /// </summary>
        public const uint WM_SETREDRAW = 0x000B;
        /// <summary>
        /// Returns the previous event mask of the rich edit control, which can be sent back to
        /// restore it.
        /// </summary>
        public const uint EM_SETEVENTMASK = 0x0445;
    }

    public static class User32NativeMethods
    {
        public const int SW_SHOW = 5;
        /// <summary>
        /// Rebooting through ExitWindowsEx needs the shutdown privilege enabled in the process
        /// token first.
        /// </summary>
        public const uint EWX_REBOOT = 0x00000002;
        public const uint EWX_RESTARTAPPS = 0x00000040;
        public const uint MF_BYCOMMAND = 0x00000000;
        /// <summary>
        /// The Close command of the system menu, addressed by id when passed with MF_BYCOMMAND.
        /// </summary>
        public const uint SC_CLOSE = 0xF060;
        /// <summary>
        /// Button message that shows or hides the elevation shield icon.
        /// </summary>
        public const uint BCM_SETSHIELD = 0x160C;

        [DllImport("user32.dll", EntryPoint = "IsWindow")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool NativeIsWindow(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "FlashWindowEx")]
        private static extern int NativeFlashWindowEx(ref FLASHWINFO pwfi);

        private static bool HasUser32
        {
            // Only Windows NT has user32; elsewhere the wrappers below fall back instead of
            // calling it.
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        /// <summary>
        /// Whether the handle names a window; where there is no user32, any handle but zero does.
        /// </summary>
        public static bool IsWindow(IntPtr hWnd)
        {
            return HasUser32 ? NativeIsWindow(hWnd) : hWnd != IntPtr.Zero;
        }

        /// <summary>
        /// Flashes the window's caption and taskbar button; where there is no user32 nothing
        /// flashes and the answer is zero.
        /// </summary>
        public static int FlashWindowEx(ref FLASHWINFO pwfi)
        {
            return HasUser32 ? NativeFlashWindowEx(ref pwfi) : 0;
        }

        /// <summary>
        /// These imports call user32 directly, with no platform check.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        /// <summary>
        /// Returns false on failure; SetLastError keeps the reason for Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ExitWindowsEx(uint uFlags, uint dwReason);

        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        private static extern IntPtr NativeSendMessage(HandleRef hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Sends a window message; where there is no user32 (WinForms under Mono draws its own
        /// windows) nothing is sent and the answer is zero.
        /// </summary>
        public static IntPtr SendMessage(HandleRef hWnd, uint msg, IntPtr wParam, IntPtr lParam)
        {
            return HasUser32 ? NativeSendMessage(hWnd, msg, wParam, lParam) : IntPtr.Zero;
        }

        [DllImport("user32.dll")]
        public static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll")]
        public static extern int EnableMenuItem(IntPtr hMenu, uint uIDEnableItem, uint uEnable);

        /// <summary>
        /// lpBitmapName may carry a resource id as an IntPtr; the bitmap is to be freed with
        /// DeleteObject.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr LoadBitmap(IntPtr hInstance, IntPtr lpBitmapName);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr LoadIcon(IntPtr hInstance, IntPtr lpIconName);
    }

    public static class Gdi32NativeMethods
    {
        /// <summary>
        /// Frees GDI handles such as bitmaps; false for an invalid handle or one still selected
        /// into a device context.
        /// </summary>
        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DeleteObject(IntPtr hObject);
    }

    public static class WinInetNativeMethods
    {
        [Flags]
        public enum InternetGetConnectedStateFlags
        {
            INTERNET_CONNECTION_MODEM = 0x01,
            INTERNET_CONNECTION_LAN = 0x02,
            INTERNET_CONNECTION_PROXY = 0x04,
            INTERNET_RAS_INSTALLED = 0x10,
            INTERNET_CONNECTION_OFFLINE = 0x20,
            INTERNET_CONNECTION_CONFIGURED = 0x40
        }

        /// <summary>
        /// dwReserved must be 0; the flags may combine, and OFFLINE can be set along with a
        /// connection type.
        /// </summary>
        [DllImport("wininet.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool InternetGetConnectedState(out InternetGetConnectedStateFlags lpdwFlags, int dwReserved);
    }

    public static class Advapi32NativeMethods
    {
        /// <summary>
        /// Name to look up with LookupPrivilegeValue before ExitWindowsEx can reboot.
        /// </summary>
        public const string SE_SHUTDOWN_NAME = "SeShutdownPrivilege";
        public const uint SE_PRIVILEGE_ENABLED = 0x00000002;

        [StructLayout(LayoutKind.Sequential)]
        public struct LUID
        {
            /// <summary>
            /// A 64-bit locally unique id split into its low and high halves.
            /// </summary>
            public uint LowPart;
            public int HighPart;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct LUID_AND_ATTRIBUTES
        {
            public LUID Luid;
            public uint Attributes;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct TOKEN_PRIVILEGES
        {
            public uint PrivilegeCount;
            /// <summary>
            /// Fixed at one entry, so PrivilegeCount has to be 1.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public LUID_AND_ATTRIBUTES[] Privileges;
        }

        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool LookupPrivilegeValue(string lpSystemName, string lpName, ref LUID lpLuid);

        /// <summary>
        /// No previous state is returned; true can still mean a privilege was not assigned, which
        /// GetLastWin32Error reports.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "AdjustTokenPrivileges", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool AdjustTokenPrivileges_NoPreviousState(IntPtr tokenHandle, [MarshalAs(UnmanagedType.Bool)] bool disableAllPrivileges, ref TOKEN_PRIVILEGES newState, uint bufferLength, IntPtr previousState, ref uint returnLength);
    }

    public static class NdfapiNativeMethods
    {
        /// <summary>
        /// The handle created here is to be closed with NdfCloseIncident after diagnosis; each call
        /// returns an HRESULT.
        /// </summary>
        [DllImport("ndfapi.dll")]
        public static extern int NdfCreateConnectivityIncident(ref IntPtr handle);

        [DllImport("ndfapi.dll")]
        public static extern int NdfExecuteDiagnosis(IntPtr handle, IntPtr hwnd);

        [DllImport("ndfapi.dll")]
        public static extern int NdfCloseIncident(IntPtr handle);
    }
}
