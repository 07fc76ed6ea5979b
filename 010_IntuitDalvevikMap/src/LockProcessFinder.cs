/*
 * Asks the Windows Restart Manager which processes have a given file open and turns their ids into
 * Process objects. GetProcessesLockingFile opens a session under a fresh random key and registers
 * the one file. It then calls RmGetList twice, first with no buffer to learn the count and then
 * with a buffer of that size. Once the session has started it is ended in a finally block, and
 * every failure path gives an empty list rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Intuit.Dalvevik.Map
{
    /// <summary>
    /// Finds the processes that hold a file open, through the Windows Restart Manager. Where the
    /// Restart Manager is not there (not Windows), the list is empty.
    /// </summary>
    public class LockProcessFinder
    {
        /// <summary>
        /// The Win32 result meaning the buffer passed was too small; the first RmGetList call
        /// expects it.
        /// </summary>
        private const int ERROR_MORE_DATA = 234;
        private const int CCH_RM_MAX_APP_NAME = 255;
        private const int CCH_RM_MAX_SVC_NAME = 63;

        [StructLayout(LayoutKind.Sequential)]
        private struct RM_UNIQUE_PROCESS
        {
            public int dwProcessId;
            public System.Runtime.InteropServices.ComTypes.FILETIME ProcessStartTime;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct RM_PROCESS_INFO
        {
            public RM_UNIQUE_PROCESS Process;
            /// <summary>
            /// Each name length plus one leaves room for the terminating null character in the
            /// fixed-size string field.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CCH_RM_MAX_APP_NAME + 1)]
            public string strAppName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CCH_RM_MAX_SVC_NAME + 1)]
            public string strServiceShortName;
            public int ApplicationType;
            public uint AppStatus;
            public uint TSSessionId;
            [MarshalAs(UnmanagedType.Bool)]
            public bool bRestartable;
        }

        [DllImport("rstrtmgr.dll", CharSet = CharSet.Unicode)]
        private static extern int RmStartSession(out uint pSessionHandle, int dwSessionFlags, string strSessionKey);

        [DllImport("rstrtmgr.dll")]
        private static extern int RmEndSession(uint pSessionHandle);

        [DllImport("rstrtmgr.dll", CharSet = CharSet.Unicode)]
        private static extern int RmRegisterResources(uint pSessionHandle, uint nFiles, string[] rgsFilenames, uint nApplications, RM_UNIQUE_PROCESS[] rgApplications, uint nServices, string[] rgsServiceNames);

        [DllImport("rstrtmgr.dll")]
        private static extern int RmGetList(uint dwSessionHandle, out uint pnProcInfoNeeded, ref uint pnProcInfo, [In, Out] RM_PROCESS_INFO[] rgAffectedApps, ref uint lpdwRebootReasons);

        public List<Process> GetProcessesLockingFile(string filePath)
        {
            List<Process> processes = new List<Process>();
            uint handle;
            try
            {
                // A fresh GUID as session key keeps concurrent calls from sharing a session; any
                // nonzero result means no session exists, so there is nothing to end.
                if (RmStartSession(out handle, 0, Guid.NewGuid().ToString()) != 0)
                {
                    return processes;
                }
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
                // On systems without the Restart Manager, rstrtmgr.dll or its entry point is
                // missing, and that shows up as one of these two exceptions.
                return processes;
            }

            try
            {
                if (RmRegisterResources(handle, 1, new string[] { filePath }, 0, null, 0, null) != 0)
                {
                    return processes;
                }

                uint needed;
                uint count = 0;
                uint reasons = 0;
                // With count 0 and a null buffer, a result of 0 means no process holds the file,
                // and the list stays empty.
                int result = RmGetList(handle, out needed, ref count, null, ref reasons);
                if (result == ERROR_MORE_DATA)
                {
                    RM_PROCESS_INFO[] infos = new RM_PROCESS_INFO[needed];
                    count = needed;
                    // On success, count is rewritten to the number of entries actually filled, and
                    // that number bounds the loop below.
                    if (RmGetList(handle, out needed, ref count, infos, ref reasons) == 0)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            try
                            {
                                processes.Add(Process.GetProcessById(infos[i].Process.dwProcessId));
                            }
                            catch (ArgumentException)
                            {
                                // The process ended in the meantime.
                            }
                        }
                    }
                }
            }
            finally
            {
                // Runs on every path after the session started, including the early return when
                // registration fails.
                RmEndSession(handle);
            }

            return processes;
        }
    }
}
