using System;
using System.Reflection;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Threading;

using Microsoft.Win32;

using Intuit.Jalrato.Map.Features.EntitlementClient.Common;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.ExceptionHandling;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.RemoteInterfaces;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Logging;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Utilities;
using Intuit.Jalrato.Map.Features.EntitlementClient.Common.Remoting;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.EntitlementServerAccess;
using Intuit.Jalrato.Map.Features.EntitlementClient.Api.Logging;

namespace Intuit.Jalrato.Map.Features.EntitlementClient.Api.EntitlementServerAdmin
{
    /// <summary>
    /// Provides methods for controlling the local Entitlement service.
    /// In addition, the AdminManager can be used to define a connection
    /// to primary server (using the EntitlementServerConnectionSpecifier)
    /// allowing access to the EntitlementServerSessionEnumerator and the KeyPartitionManager.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(false)]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public sealed class AdminManager : IAdminManager
    {
        /// <summary>
        /// Constructs the AdminManager.
        /// </summary>
        internal AdminManager()
        {
            try
            {
                mLog.Method("ECAPI", MethodBase.GetCurrentMethod());
            }
            catch (Exception e)
            {
                mLog.Error(e);
                throw;
            }
        }
        /// <summary>
        /// Scans every installed service and compares names with a case-sensitive ordinal match, so
        /// a name that differs only in case is treated as not installed. Returns null when nothing
        /// matches, and each caller turns that into EntitlementNotInstalledException.
        /// </summary>
        private ServiceController GetServiceController(string serviceName)
        {
            ServiceController[] services = ServiceController.GetServices();
            foreach (ServiceController sc in services)
            {
                if (sc.ServiceName.Equals(serviceName))
                {
                    return sc;
                }
            }

            return null;
        }

        /// <summary>
        /// Start the Entitlement Service.
        /// </summary>
        /// <remarks>
        /// This method will cause the Entitlement Service to start, if it is not already running.
        /// </remarks>
        public void StartEntitlementService()
        {
            try
            {
                mLog.Method("ECAPI", MethodBase.GetCurrentMethod());
                // NT-family systems use the Service Control Manager. Win32Windows systems have no
                // SCM, so a standalone executable is run as a pseudo-service instead. Any other
                // platform falls through both branches and returns without doing anything.
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    String serviceName = ConfigurationUtilities.GetEntitlementClientServiceName();
                    ServiceController serviceController = GetServiceController(serviceName);
                    if (null == serviceController)
                    {
                        throw new EntitlementNotInstalledException("The Entitlement service isn't installed");
                    }
                    mLog.Info("Service status: " + serviceController.Status.ToString());
                    // Only Running counts as "nothing to do". StartPending, Paused and every other
                    // state go on to call Start.
                    if (serviceController.Status.Equals(ServiceControllerStatus.Running))
                    {
                        mLog.Info("Entitlement service is already running.  There's nothing to do.");
                        return;
                    }
                    mLog.Info("Start the service.");
                    // One InvalidOperationException from Start is tolerated and Start is called
                    // exactly once more. A second failure propagates to the outer catch, where it
                    // is logged and rethrown.
                    try
                    {
                        serviceController.Start();
                    }
                    catch (InvalidOperationException exception)
                    {
                        mLog.Error("Received the InvalidOperationException after trying to start the service.  Will try again.\n", exception);
                        serviceController.Start();
                    }
                    // WaitForStatus throws System.ServiceProcess.TimeoutException after 10
                    // seconds, so that path leaves through the outer catch. The status check below
                    // runs only when the wait itself returned.
                    serviceController.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 10));
                    mLog.Info("Service status: " + serviceController.Status.ToString());
                    if (!serviceController.Status.Equals(ServiceControllerStatus.Running))
                    {
                        throw new FailedToStartEntitlementServiceException("Failed to start Entitlement service");
                    }
                    mLog.Info("Service has been started and is running.");
                }
                else if (Environment.OSVersion.Platform == PlatformID.Win32Windows)
                {
                    // The process is matched by name without the ".exe" extension, because
                    // Process.GetProcessesByName expects it that way. Any running instance with
                    // that name counts as already started.
                    if (Process.GetProcessesByName(PSEUDO_SERVICE_PROCESS_NAME).Length < 1)
                    {
                        // The executable is launched from the common server directory, and the
                        // process is not waited on. This method can therefore return before the
                        // pseudo-service is actually ready.
                        Process.Start(DirectoryUtilities.GetCommonServerDirectoryLocation() + "\\" + PSEUDO_SERVICE_EXE_NAME);
                    }
                    else
                    {
                        mLog.Info("Entitlement service process is already running.  There's nothing to do.");
                    }
                }
            }
            catch (Exception e)
            {
                mLog.Error("Error after trying to start service", e);
                throw;
            }
        }
        /// <summary>
        /// Stop the Entitlement Service.
        /// </summary>
        /// <remarks>
        /// This method will cause the Entitlement Service to stop, if it is not already stopped.
        /// </remarks>
        public void StopEntitlementService()
        {
            try
            {
                mLog.Method("ECAPI", MethodBase.GetCurrentMethod());
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    String serviceName = ConfigurationUtilities.GetEntitlementClientServiceName();
                    ServiceController serviceController = GetServiceController(serviceName);
                    if (null == serviceController)
                    {
                        throw new EntitlementNotInstalledException("The Entitlement service isn't installed");
                    }
                    mLog.Info("Service status: " + serviceController.Status.ToString());
                    // Only Stopped counts as "nothing to do". A service in StopPending still gets
                    // another Stop call followed by the 10-second wait.
                    if (serviceController.Status.Equals(ServiceControllerStatus.Stopped))
                    {
                        mLog.Info("Entitlement service is already stopped.  There's nothing to do.");
                        return;
                    }
                    mLog.Debug("Stop the service.");
                    serviceController.Stop();
                    serviceController.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, 10));
                    mLog.Info("Service status: " + serviceController.Status.ToString());
                    if (!serviceController.Status.Equals(ServiceControllerStatus.Stopped))
                    {
                        throw new FailedToStopEntitlementServiceException("Failed to stop Entitlement service");
                    }
                    mLog.Info("Service has stopped.");
                }
                else if (Environment.OSVersion.Platform == PlatformID.Win32Windows)
                {
                    // The pseudo-service is found by its window title, which must equal the
                    // configured service name. When no window matches, the code still continues to
                    // the process wait-and-kill loop below.
                    IntPtr hWindow = FindWindow(null, ConfigurationUtilities.GetEntitlementClientServiceName());
                    if (!hWindow.Equals(IntPtr.Zero))
                    {
                        // Close the pseudo-service window.  This will cause the pseudo-service to terminate.
                        if (!PostMessage(hWindow, WM_CLOSE, UIntPtr.Zero, IntPtr.Zero))
                        {
                            throw new FailedToStopEntitlementServiceException("Failed to close Entitlement pseudo service window.");
                        }
                    }
                    else
                    {
                        mLog.Info("Entitlement pseudo service window is not found.  There's nothing to do.");
                    }

                    // Wait for the service process to exit.  If it has not exited within 10 seconds, kill it.
                    int waitTimeMS = 0;
                    // The loop polls 11 times, at 0, 1000 and so on up to 10000 ms, and sleeps 1
                    // second after each miss. In the worst case that is about 11 seconds, and
                    // waitTimeMS ends at 11000 on timeout.
                    bool waitSucceeded = false;
                    Process[] processes = null;
                    for ( ; waitTimeMS <= 10000 ; waitTimeMS += 1000)
                    {
                        processes = Process.GetProcessesByName(PSEUDO_SERVICE_PROCESS_NAME);
                        if (processes.Length < 1)
                        {
                            waitSucceeded = true;
                            break;
                        }
                        Thread.Sleep(1000);
                    }
                    mLog.Info("Waited " + waitTimeMS + " ms for the process to stop.");
                    if (!waitSucceeded)
                    {
                        mLog.Info("Failed to close Entitlement pseudo service.  Force terminate it now.");
                        // processes holds the snapshot from the last poll, so any instance started
                        // after that poll is not killed.
                        foreach (Process p in processes)
                        {
                            p.Kill();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                mLog.Error("Error after trying to stop service", e);
                throw;
            }
        }
        /// <summary>
        /// Get the status of the Entitlement Service.
        /// </summary>
        /// <value>
        /// The value of the Status property indicates whether the Entitlement Service is Stopped(1), StartPending(2), StopPending(3),
        /// Running(4), ContinuePending(5), PausePending(6) or Paused(7).
        /// </value>
        /// <remarks>
        /// The value of the Status property indicates whether the Entitlement Service is Stopped, StartPending, StopPending,
        /// Running, ContinuePending, PausePending or Paused.
        /// </remarks>
        public EntitlementServiceStatus ServiceStatus
        {
            get
            {
                // This getter has no platform check. If the service is not installed,
                // EntitlementNotInstalledException is logged and thrown.
                ServiceController serviceController = GetServiceController(ConfigurationUtilities.GetEntitlementClientServiceName());
                if (null == serviceController)
                {
                    EntitlementNotInstalledException notInstalled = new EntitlementNotInstalledException("The Entitlement service isn't installed");
                    mLog.Error(notInstalled);
                    throw notInstalled;
                }
                EntitlementServiceStatus serviceStatus;
                try
                {
                    // This relies on EntitlementServiceStatus sharing the numeric values of
                    // ServiceControllerStatus, 1 through 7. Enum.ToObject does not validate its
                    // input, so an unmatched value is normally cast through unchanged rather than
                    // landing in the catch.
                    serviceStatus = (EntitlementServiceStatus)Enum.ToObject(typeof(EntitlementServiceStatus), (int)serviceController.Status);
                }
                catch (Exception exception)
                {
                    mLog.Error("FIX THIS: No enum value in EntitlementServiceStatus matching: " +  serviceController.Status, exception);
                    return EntitlementServiceStatus.Unknown;
                }
                return serviceStatus;
            }
        }
        /// <summary>
        /// Get/set the Entitlement Service startup type.
        /// </summary>
        /// <value>
        /// The value of the StartupType property indicates whether Entitlement service will start automatically, manually or not.
        /// </value>
        public EntitlementServiceStartupType EntitlementServiceStartupType
        {
            get
            {
                try
                {
                    mLog.Method("ECAPI", MethodBase.GetCurrentMethod());
                    if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                    {
                        // Automatic is the fallback, so any NT startup type not listed in the
                        // switch is reported as Automatic.
                        EntitlementServiceStartupType entitlementServiceStartupType
                            = EntitlementServiceStartupType.Automatic;
                        WinApiAccess.NTEntitlementServiceStartupType ntEntitlementServiceStartupType
                            = WinApiAccess.GetCurrentNTEntitlementServiceStartupType();
                        switch (ntEntitlementServiceStartupType)
                        {
                            case WinApiAccess.NTEntitlementServiceStartupType.Automatic:
                                entitlementServiceStartupType = EntitlementServiceStartupType.Automatic;
                                break;
                            case WinApiAccess.NTEntitlementServiceStartupType.Manual:
                                entitlementServiceStartupType = EntitlementServiceStartupType.Manual;
                                break;
                            case WinApiAccess.NTEntitlementServiceStartupType.Disabled:
                                entitlementServiceStartupType = EntitlementServiceStartupType.Disabled;
                                break;
                            default:
                                break;
                        }
                        return entitlementServiceStartupType;
                    }
                    else if (Environment.OSVersion.Platform == PlatformID.Win32Windows)
                    {
                        RegistryKey registryRunServices
                            = Registry.LocalMachine.OpenSubKey(mRunServicesSubKeyName, true);
                        if (null == registryRunServices)
                        {
                            return EntitlementServiceStartupType.Disabled;
                        }

                        using (registryRunServices)
                        {
                            String commonServerDirectory = DirectoryUtilities.GetCommonServerDirectoryLocation();
                            String entitlementServerFullPath = Path.Combine(commonServerDirectory, mEntitlementServerAppName);
                            // Automatic is reported only when the registered value exactly equals
                            // the combined path. A value that is missing, points somewhere else or
                            // differs in case is reported as Disabled.
                            if ((String)registryRunServices.GetValue(mRunServicesValueName) != entitlementServerFullPath)
                            {
                                return EntitlementServiceStartupType.Disabled;
                            }
                            return EntitlementServiceStartupType.Automatic;
                        }
                    }
                    else
                    {
                        throw new ApplicationException("Unknown OS platform");
                    }
                }
                catch (Exception e)
                {
                    mLog.Error("Error after trying to get the service startup type", e);
                    throw;
                }
            }
            set
            {
                try
                {
                    mLog.Method("ECAPI", MethodBase.GetCurrentMethod(),value);
                    if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                    {
                        // Automatic is the default, so an unrecognised value passed to the setter
                        // enables automatic start on NT.
                        WinApiAccess.NTEntitlementServiceStartupType entitlementServiceStartupType = WinApiAccess.NTEntitlementServiceStartupType.Automatic;
                        if (value == EntitlementServiceStartupType.Automatic)
                        {
                            entitlementServiceStartupType = WinApiAccess.NTEntitlementServiceStartupType.Automatic;
                        }
                        else if (value == EntitlementServiceStartupType.Manual)
                        {
                            entitlementServiceStartupType = WinApiAccess.NTEntitlementServiceStartupType.Manual;
                        }
                        else if (value == EntitlementServiceStartupType.Disabled)
                        {
                            entitlementServiceStartupType = WinApiAccess.NTEntitlementServiceStartupType.Disabled;
                        }
                        WinApiAccess.ChangeNTEntitlementServiceStartupType(entitlementServiceStartupType);
                        mLog.Info("Entitlement service startup type changed");
                    }
                    else if (Environment.OSVersion.Platform == PlatformID.Win32Windows)
                    {
                        RegistryKey registryRunServices
                            = Registry.LocalMachine.OpenSubKey(mRunServicesSubKeyName, true);
                        if (null == registryRunServices)
                        {
                            mLog.Info("Windows RunServices registry key doesn't exist");
                            return;
                        }

                        using (registryRunServices)
                        {
                            // On Win32Windows the Manual and Disabled settings cannot be told
                            // apart. Both remove the RunServices value, and a later get returns
                            // Disabled for either. Passing false to DeleteValue means a value that
                            // is already absent is not an error.
                            if ((value == EntitlementServiceStartupType.Disabled)
                                || (value == EntitlementServiceStartupType.Manual))
                            {
                                registryRunServices.DeleteValue(mRunServicesValueName, false);
                                mLog.Info("Entitlement pseudo-service registry value removed");
                            }
                            else if (value == EntitlementServiceStartupType.Automatic)
                            {
                                String commonServerDirectory = DirectoryUtilities.GetCommonServerDirectoryLocation();
                                String entitlementServerFullPath = Path.Combine(commonServerDirectory, mEntitlementServerAppName);
                                registryRunServices.SetValue(mRunServicesValueName, entitlementServerFullPath);
                                mLog.Info("Entitlement pseudo-service registry value added");
                            }
                        }
                    }
                    else
                    {
                        throw new ApplicationException("Unknown OS platform");
                    }                
                }
                catch (Exception e)
                {
                    mLog.Error("Error after trying to change the service startup type", e);
                    throw;
                }
            }
        }
        /// <summary>
        /// Get/Set the Entitlement Server Connection Specifier that is used to connect to the Entitlement Server.
        /// </summary>
        /// <value>
        /// The value of the ConnectionSpecifier property indicates the connection specifier that is used.
        /// </value>
        /// <remarks>
        /// The value of the ConnectionSpecifier property indicates the connection specifier that is used.
        /// </remarks>
        public IEntitlementServerConnectionSpecifier EntitlementServerConnectionSpecifier
        {
            get
            {
                try
                {
                    mLog.Method("ECAPI", MethodBase.GetCurrentMethod());
                    // mEntitlementServerAdminConnection is null until the setter has been called,
                    // so reading this first throws NullReferenceException. The same holds for
                    // EntitlementServerSessionEnumerator and KeyPartitionManager.
                    return mEntitlementServerAdminConnection.EntitlementServerConnectionSpecifier;
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    throw;
                }
            }
            set
            {
                try
                {
                    mLog.Method("ECAPI", MethodBase.GetCurrentMethod(), value);
                    // Setting the specifier replaces the whole connection object. A null value is
                    // accepted here and only fails later, at Open or in the enumerator
                    // constructor.
                    mEntitlementServerAdminConnection = new EntitlementServerAdminConnection(value);
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    throw;
                }
            }
        }
        /// <summary>
        /// Gets an enumerator instance that contains every session known to the primary Entitlement Server.  Each session 
        /// represents an entitlement that one of the Entitlement Clients currently holds.
        /// </summary>
        /// <value>
        /// The value of the EntitlementServerSessionEnumerator property is an instance of an enumerator that 
        /// contains all known sessions.
        /// </value>
        /// <remarks>
        /// The value of the EntitlementServerSessionEnumerator property is an instance of an enumerator that 
        /// contains one EntitlementServerSession entry for each entitlement that is currently checked out.
        /// </remarks>
        public IEntitlementServerSessionEnumerator EntitlementServerSessionEnumerator
        {
            get
            {
                try
                {
                    mLog.Method("ECAPI", MethodBase.GetCurrentMethod());
                    // Each read of this property builds a new enumerator, and that means a new
                    // round trip to the primary server to fetch the current session list.
                    return new EntitlementServerSessionEnumerator(mEntitlementServerAdminConnection.EntitlementServerConnectionSpecifier);
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    throw;
                }
            }
        }
        /// <summary>
        /// Gets a manager for the key partitions known to the primary Entitlement Server.  Each key partition is a collection of licenses that 
        /// a group of Entitlement Clients are allowed to check out.  
        /// </summary>
        /// <value>
        /// The value of the KeyPartitionManager property is a KeyPartitionManager instance that
        /// is connected to the primary Entitlement Server.
        /// </value>
        public IKeyPartitionManager KeyPartitionManager
        {
            get
            {
                try
                {
                    mLog.Method("ECAPI", MethodBase.GetCurrentMethod());
                    return new KeyPartitionManager(mEntitlementServerAdminConnection.EntitlementServerConnectionSpecifier);
                }
                catch (Exception e)
                {
                    mLog.Error(e);
                    throw;
                }
            }
        }
        /// <summary>
        /// Gets an enumerator instance that contains every persisted report lines for the given licese and the given
        /// date range.
        /// </summary>
        /// <value>
        /// The value of the ReportEntryEnumerator property is an instance of an enumerator that 
        /// contains zero or more report lines.
        /// </value>
        /// <remarks>
        /// The value of the ReporeEntryEnumerator property is an instance of an enumerator that 
        /// contains zero or more report lines.
        /// </remarks>
        public IReportEntryEnumerator GetReportEntries(string licenseNumber, string startDate, string endDate)
        {
            try
            {
                mLog.Method("ECAPI", MethodBase.GetCurrentMethod(), licenseNumber, startDate, endDate);
                // This is the only member that checks for an unset connection and throws a
                // dedicated exception. The other server-facing members fail with
                // NullReferenceException instead.
                if (null == mEntitlementServerAdminConnection)
                {
                    throw new NullServerSpecifierException("Entitlement server connection specifier not set");
                }

                // Connect to the primary server, get a list of report lines from it, then close the connection.
                try
                {
                    // Open also runs the version compatibility check, so a mismatched primary
                    // server fails here before any report lines are requested.
                    mEntitlementServerAdminConnection.Open();
                    string[] reportLines
                        = mEntitlementServerAdminConnection.EntitlementServerAdmin.GetReportLines();;
                    
                    ReportManager reportManager = new ReportManager();
                    // The report lines are fully fetched before filtering, so the returned
                    // enumerator no longer depends on the connection that the finally block
                    // closes.
                    return reportManager.GetReportEntries(reportLines, licenseNumber, startDate, endDate);
                }
                finally
                {
                    // Close the connection no matter what.
                    mEntitlementServerAdminConnection.Close();
                }
            }
            catch (Exception e)
            {
                mLog.Error(e);
                throw;
            }
        }

        #region Private Fields and Methods
        /// <summary>
        /// The logger is per type and static, so every AdminManager instance shares it.
        /// </summary>
        private static readonly ILog mLog = EntitlementClient.Common.Logging.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private EntitlementServerAdminConnection mEntitlementServerAdminConnection;

        //*************************************************************
        // Win9x/NT specific declaration begin
        //*************************************************************
        private static readonly string mRunServicesSubKeyName
            = @"Software\Microsoft\Windows\CurrentVersion\RunServices";
        private static readonly string mRunServicesValueName
            = @"EntitlementServerApp";
        private static readonly string mEntitlementServerAppName
            = @"Intuit.EntitlementServerApp.exe";
        //*************************************************************
        // Win9x/NT specific declaration end
        //*************************************************************

        //*************************************************************
        // Win9x specific declaration begin
        //*************************************************************
        // The location of the file name is relative to the common server directory
        private static readonly string PSEUDO_SERVICE_EXE_NAME
            = @"Intuit.Jalrato.Map.EntitlementClient.Server.App.exe";

        // The actual process name is that of the executable name.
        private static readonly string PSEUDO_SERVICE_PROCESS_NAME
            = @"Intuit.Jalrato.Map.EntitlementClient.Server.App";

        // Close the service's main window
        private const uint WM_CLOSE = 0x0010;
        [DllImport("user32.dll")]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        [DllImport("user32.dll", SetLastError=true)]
        private static extern bool PostMessage(IntPtr hWnd, uint Msg, UIntPtr wParam, IntPtr lParam);
        
        //*************************************************************
        // Win9x specific declaration end
        //*************************************************************
        #endregion
    }
}
