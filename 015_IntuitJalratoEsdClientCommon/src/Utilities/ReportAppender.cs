using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.Core.Portable.Logging;
using Intuit.Jalrato.Esd.Core.Specific.Native;
using Intuit.Jalrato.Esd.Core.Specific.Utilities;
using Intuit.Jalrato.Map.Features.Reporter;

namespace Intuit.Jalrato.Esd.Client.Common.Utilities
{
    public class ReportAppender : AsyncReportAppender
    {
        /// <summary>
        /// Shared static logger instance
        /// </summary>
        private static ClientLogger sLog = ClientLogger.GetInstance(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Background worker that will actually perform all of the information gathering duties
        /// </summary>
        private BackgroundWorker mBackgroundWorker;

        /// <summary>
        /// Report that we are currently appending to
        /// </summary>
        private Report mReport;

        /// <summary>
        /// The static manual reset event object
        /// </summary>
        private static ManualResetEvent manualResetEvent;

        // Our event log should only contain the most recent 100 entries
        private const int MAX_EVENT_LOG_ENTRIES = 100;
        private const string EVENT_LOG_SUBDIRECTORY = "Events";
        private const string EVENT_LOG_FILE_NAME = "EventLog.txt";

        // Fusion cache flag selecting the Global Assembly Cache
        private const uint ASM_CACHE_GAC = 2;

        // HRESULT returned by IAssemblyName.GetName when the buffer is too small
        private const int HRESULT_INSUFFICIENT_BUFFER = unchecked((int)0x8007007A);

        public static void AppendEsdDiagnosticInfo(Report report)
        {
            // Create manual reset event object so we can block until we're completely done
            manualResetEvent = new ManualResetEvent(false);

            var reportAppender = new ReportAppender();
            reportAppender.AppendToReportCompleted += (sender, e) =>
            {
                // Set is also called from the worker's finally; setting an already signalled event
                // again has no further effect.
                manualResetEvent.Set();
            };
            reportAppender.AppendToReportAsync(report);

            // Wait until everything gets written to the report
            manualResetEvent.WaitOne();
        }


        #region AsyncReportAppender members

        /// <summary>
        /// Kicks off the background worker to handle all of our added information
        /// </summary>
        /// <param name="report">The report to append to</param>
        public override void AppendToReportAsync(Report report)
        {
            // The report is kept in a field for the worker; starting a second append on the same
            // instance replaces it and the worker.
            mReport = report;

            mBackgroundWorker = new BackgroundWorker();
            mBackgroundWorker.WorkerSupportsCancellation = true;
            mBackgroundWorker.WorkerReportsProgress = true;
            mBackgroundWorker.ProgressChanged += ProgressChanged;
            mBackgroundWorker.RunWorkerCompleted += RunWorkerCompleted;
            mBackgroundWorker.DoWork += mBackgroundWorker_DoWork;

            // Kick off the background process
            mBackgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Going to try to collect all interesting information in this worker thread.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            Stopwatch timer = new Stopwatch();
            timer.Start();
            try
            {
                sLog.Debug("Appending Version Info");
                // A false result means this report already carries this exact version entry;
                // returning without setting e.Cancel or e.Result leaves the run completing as
                // neither cancelled nor failed.
                if (!AppendVersionInfo(mReport))
                {
                    // We've already appended our info to this report, so just get out
                    // We're likely running in repair mode, so don't append a "Repair" entry to the report.
                    sLog.Debug("We've already written our data to this report.");
                    return;
                }

                sLog.Debug("Appending User Info");
                mReport.AddInfo(new UserInfo());
                // Cancellation is only observed between steps; a step already running always
                // finishes before the worker stops.
                if (mBackgroundWorker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                // Extended user info is gathered only on OS major version 6 or later.
                if (Environment.OSVersion.Version.Major >= 6)
                {
                    sLog.Debug("Appending Extended User Info");
                    AppendExtendedUserInfo(mReport);
                }
                if (mBackgroundWorker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                sLog.Debug("Appending Culture info");
                AppendCultureInfo(mReport);
                if (mBackgroundWorker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                sLog.Debug("Appending System File Info");
                AppendSystemFileInfo(mReport);
                if (mBackgroundWorker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                sLog.Debug("Appending Disk Space");
                AppendDiskSpace(mReport);
                if (mBackgroundWorker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                sLog.Debug("Appending Performance Info");
                mReport.AddInfo(new PerformanceInfo());
                if (mBackgroundWorker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                sLog.Debug("Appending InstalledProducts Info");
                mReport.AddInfo(new InstalledProductsInfo(true));
                if (mBackgroundWorker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                sLog.Debug("Appending Processes Info");
                AppendProcessesInfo(mReport);
                if (mBackgroundWorker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                sLog.Debug("Appending Network Diagnostics Info");
                AppendNetworkDiagnosticsInfo(mReport);
                if (mBackgroundWorker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                sLog.Debug("Appending Windows Update Log");
                AppendWindowsUpdateLog(mReport);
                if (mBackgroundWorker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                sLog.Debug("Appending Registry Info");
                AppendRegistryInfo(mReport);
                if (mBackgroundWorker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                sLog.Debug("Appending Services Info");
                AppendServicesInfo(mReport);
                if (mBackgroundWorker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                sLog.Debug("Appending GacFiles Info");
                AppendAssemblyInfoFromGacFiles(mReport);
                if (mBackgroundWorker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                sLog.Debug("Appending CommonFiles Info");
                AppendAssemblyInfoFromCommonFiles(mReport);
                if (mBackgroundWorker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                sLog.Debug("Appending RestartManager Info");
                AppendRestartManagerInfo(mReport);
                if (mBackgroundWorker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                sLog.Debug("Appending UpdateService Info");
                AppendUpdateServiceInfo(mReport);
                if (mBackgroundWorker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                sLog.Debug("Appending AppConfigFile Info");
                AppendAppConfigFile(mReport);
                if (mBackgroundWorker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                sLog.Debug("Appending Windows Firewall Info");
                AppendWindowsFirewallInfo(mReport);
                if (mBackgroundWorker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                sLog.Debug("Finished appending info");
                e.Result = true;
            }
            catch (Exception ex)
            {
                sLog.Error(ex);
                // Rethrowing with "throw ex" resets the stack trace; the exception then reaches
                // RunWorkerCompleted as e.Error.
                throw ex;
            }
            finally
            {
                timer.Stop();
                sLog.Info("Report append took " + (int)timer.Elapsed.TotalSeconds + " seconds");
                // Signals the shared event on every exit path, including the already-appended
                // return, cancellation and exceptions, so the blocking call in
                // AppendEsdDiagnosticInfo never waits forever on the worker.
                if (manualResetEvent != null)
                {
                    manualResetEvent.Set();
                }
            }
        }

        /// <summary>
        /// Forwards ProgressChanged events from background worker through
        /// AsyncReportAppender's event-handling code.
        /// </summary>
        /// <param name="sender">The background worker.</param>
        /// <param name="e">Progress details.</param>
        private void ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            OnAppendToReportProgressChanged(e.ProgressPercentage, e.UserState);
        }

        /// <summary>
        /// Forwards RunWorkerCompleted events from background worker through
        /// AsyncReportAppender's event-handling code.
        /// </summary>
        /// <param name="sender">The background worker.</param>
        /// <param name="e">Info on the event.</param>
        private void RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            OnAppendToReportCompleted(e.Error, e.Cancelled, e.UserState);
        }

        /// <summary>
        /// Cancels the background worker thread.
        /// </summary>
        public override void CancelAppendToReportAsync()
        {
            // Only requests cancellation; it must be called after AppendToReportAsync has created
            // the worker, since mBackgroundWorker is null before that.
            mBackgroundWorker.CancelAsync();
        }
        #endregion

        #region Information-Gathering Utilities
        /// <summary>
        /// Acquires info about if UAC is on, and what privileges the current user has
        /// </summary>
        /// <param name="report">The report to append to</param>
        private static void AppendExtendedUserInfo(Report report)
        {
            CustomInfo utilityInfo = new CustomInfo("ExtendedUserInfo");
            // The section is added first, so on failure it still holds the partial values plus an
            // Error entry.
            report.AddInfo(utilityInfo);

            try
            {
                utilityInfo.AddCustomNameValuePair("IsUacEnabled",
                    WindowsUtilities.IsUacEnabled.ToString());
                bool? isCurrentUserElevatableToAnAdmin =
                    WindowsUtilities.IsCurrentUserElevatableToAnAdmin();
                // A null result is written as "<null>" so the entry is always present.
                utilityInfo.AddCustomNameValuePair("IsCurrentUserElevatableToAnAdmin",
                    isCurrentUserElevatableToAnAdmin.HasValue
                        ? isCurrentUserElevatableToAnAdmin.ToString()
                        : "<null>");
                utilityInfo.AddCustomNameValuePair("IsCurrentUserRunningAsAnAdmin",
                    WindowsUtilities.IsCurrentUserRunningAsAnAdmin().ToString());

                sLog.Debug("Finished appending extended user info");
            }
            catch (Exception ex)
            {
                sLog.Error(ex);

                utilityInfo.AddCustomNameValuePair("Error", ex.ToString());
            }
        }

        /// <summary>
        /// Grabs interesting info about the user's culture settings
        /// </summary>
        /// <param name="report">The report to append to</param>
        private static void AppendCultureInfo(Report report)
        {
            CustomInfo utilityInfo = new CustomInfo("CultureInfo");
            report.AddInfo(utilityInfo);

            try
            {
                utilityInfo.AddCustomNameValuePair("CurrentCulture", CultureInfo.CurrentCulture.EnglishName +
                     " - " + CultureInfo.CurrentCulture.ToString());

                utilityInfo.AddCustomNameValuePair("CurrentUICulture", CultureInfo.CurrentUICulture.EnglishName +
                       " - " + CultureInfo.CurrentUICulture.ToString());

                utilityInfo.AddCustomNameValuePair("InstalledUICulture", CultureInfo.InstalledUICulture.EnglishName +
                     " - " + CultureInfo.InstalledUICulture.ToString());

                sLog.Debug("Finished appending culture info");
            }
            catch (Exception ex)
            {
                sLog.Error(ex);

                utilityInfo.AddCustomNameValuePair("Error", ex.ToString());
            }
        }

        /// <summary>
        /// Gets a detailed listing of interesting files that live in %windir%\system32
        /// </summary>
        /// <param name="report">The report to append to</param>
        private static void AppendSystemFileInfo(Report report)
        {
            CustomInfo sysDir = new CustomInfo("SystemFiles");
            report.AddInfo(sysDir);
            // No try here; the FileDetailInfo entries are added as listed, whether or not each
            // file exists.
            string systemDir = Environment.GetFolderPath(Environment.SpecialFolder.System);

            sLog.Debug("Appending msiexec.exe");
            sysDir.AddInfo(new FileDetailInfo(Path.Combine(systemDir, "msiexec.exe")));
            sLog.Debug("Appending shdocvw.dll");
            sysDir.AddInfo(new FileDetailInfo(Path.Combine(systemDir, "shdocvw.dll")));
            sLog.Debug("Appending InetClnt.dll");
            sysDir.AddInfo(new FileDetailInfo(Path.Combine(systemDir, "InetClnt.dll")));
            sLog.Debug("Appending wininet.dll");
            sysDir.AddInfo(new FileDetailInfo(Path.Combine(systemDir, "wininet.dll")));
            sLog.Debug("Appending crypt32.dll");
            sysDir.AddInfo(new FileDetailInfo(Path.Combine(systemDir, "crypt32.dll")));
            sLog.Debug("Appending kernel32.dll");
            sysDir.AddInfo(new FileDetailInfo(Path.Combine(systemDir, "kernel32.dll")));

            string programFilesDir = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);

            sLog.Debug("Appending iexplore.exe");
            sysDir.AddInfo(new FileDetailInfo(Path.Combine(programFilesDir, @"Internet Explorer\iexplore.exe")));

            sLog.Debug("Finished appending system files info");
        }

        /// <summary>
        /// Gathers information about C: drive's free space
        /// </summary>
        /// <param name="report"></param>
        private static void AppendDiskSpace(Report report)
        {
            try
            {
                // get volume e.g. PARTITION C or possibly something stupid like WINDOWS_C ;)
                string drive = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                // Takes everything up to and including the volume separator, e.g. "C:\ProgramData"
                // gives "C:". If there is no separator, IndexOf returns -1 and the result is an
                // empty string.
                string volume = drive.Substring(0, drive.IndexOf(Path.VolumeSeparatorChar) + 1);
                CustomInfo diskInfo = new CustomInfo("DiskInfo");
                report.AddInfo(diskInfo);
                // The DiskInfo entry is added before the byte counts, so a failure after this
                // point leaves a partial entry in the report.
                diskInfo.AddCustomNameValuePair("Volume", volume);

                ulong total, totalNumberOfFreeBytes, totalNumberOfBytes;
                // The native call's return value is not checked, so a failure leaves the out
                // values at zero and zeros are reported.
                Kernel32NativeMethods.GetDiskFreeSpaceEx(volume, out total, out totalNumberOfBytes, out totalNumberOfFreeBytes);
                diskInfo.AddCustomNameValuePair("FreeBytesAvailable", total.ToString(NumberFormatInfo.InvariantInfo));
                diskInfo.AddCustomNameValuePair("TotalNumberOfBytes", totalNumberOfBytes.ToString(NumberFormatInfo.InvariantInfo));
                diskInfo.AddCustomNameValuePair("TotalNumberOfFreeBytes", totalNumberOfFreeBytes.ToString(NumberFormatInfo.InvariantInfo));
            }
            catch (Exception ex)
            {
                sLog.Error("Failed to get disk info for C: drive", ex);
            }
        }

        /// <summary>
        /// Appends information about which version of the SPC was used to create this report.
        /// </summary>
        /// <param name="report">The report to append the info to.</param>
        /// <returns>True if the version info was added; false if the report already held it.</returns>
        /// <remarks>
        /// If our version of the SPC has already added its version info
        /// to the report, we do not add it again.
        /// </remarks>
        private static bool AppendVersionInfo(Report report)
        {
            const string kReportInfoDisplayName = "ESD Version";
            const string kNameValuePairName = "Version";
            string version = System.Reflection.Assembly
                .GetExecutingAssembly().GetName().Version.ToString();

            ReportInfoEnumerator rptInfos = report.ReportInfos;
            // Any earlier entry with this display name but a different version does not stop a new
            // entry from being added, so reports can hold one version entry per distinct version.
            while (rptInfos.MoveNext())
            {
                ReportInfo rptInfo = rptInfos.Current;
                if (rptInfo.InfoDisplayName != kReportInfoDisplayName)
                    continue;

                CustomInfo customInfo = rptInfo as CustomInfo;
                if (customInfo == null)
                    continue;

                string currVersion = customInfo.SelectSingleNameValuePairValue(kNameValuePairName);
                // If this report already has our version info,
                // we do not want to add it again
                if (currVersion == version)
                    return false;
            }

            CustomInfo versionInfo = new CustomInfo(kReportInfoDisplayName);
            versionInfo.AddCustomNameValuePair(kNameValuePairName, version);
            report.AddInfo(versionInfo);
            return true;
        }

        /// <summary>
        /// Gets the directory where we install all of our binaries, including the UpdateService, VistaAdmin, IUV, etc.
        /// </summary>
        /// <param name="report">The report to append to</param>
        private static void AppendAssemblyInfoFromCommonFiles(Report report)
        {
            CustomInfo custInfo = new CustomInfo("CommonProgramFiles");
            report.AddInfo(custInfo);
            var commonDir = new DirectoryInfo(ClientDirectoryUtilities.GetUpdateServiceProgramFilesDirectory());
            // Throws if the directory is missing; this method has no catch, so that would end the
            // whole append.
            var commonFiles = commonDir.GetFiles();

            foreach (var file in commonFiles)
            {
                // Suffix checks are case-sensitive, so files such as "X.DLL" fall through both
                // branches and are not listed.
                if (file.FullName.EndsWith(".config") || file.FullName.EndsWith(".manifest"))
                {
                    custInfo.AddInfo(new FileDetailInfo(file.FullName));
                    report.AddAttachment(file.FullName);
                }
                else if (file.FullName.EndsWith(".exe") || file.FullName.EndsWith(".dll"))
                {
                    // We need this check to ensure that we will not fail to read the value of
                    // file.CurrentCulture.EnglishName since the IntuitUpdateServiceWin32Resources dll is purely
                    // a resource dll and never contains any code.
                    if (file.FullName.EndsWith("IntuitUpdateServiceWin32Resources.dll"))
                    {
                        custInfo.AddInfo(new FileDetailInfo(file.FullName));
                    }
                    else
                    {
                        custInfo.AddInfo(new AssemblyDetailInfo(file.FullName));
                    }
                }
            }
        }

        /// <summary>
        /// Gets a dump
        /// </summary>
        /// <param name="report"></param>
        private static void AppendRegistryInfo(Report report)
        {
            CustomInfo custInfo = new CustomInfo("RegistryEntries");
            report.AddInfo(custInfo);

            custInfo.AddInfo(new RegistryContentsInfo(RootKey.LocalMachine,
                @"Software\Intuit\Common\Update Service"));
            custInfo.AddInfo(new RegistryContentsInfo(RootKey.LocalMachine,
               @"Software\Intuit\Common\Update Service v5"));
            custInfo.AddInfo(new RegistryContentsInfo(RootKey.LocalMachine,
                @"Software\Policies\Microsoft\Windows\Installer"));
            custInfo.AddInfo(new RegistryContentsInfo(RootKey.CurrentUser,
                @"Software\Policies\Microsoft\Windows\Installer"));
        }

        /// <summary>
        /// Gets Application Restart Info
        /// </summary>
        /// <param name="report"></param>
        private static void AppendRestartManagerInfo(Report report)
        {
            string appRestartFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                @"Intuit\Common\Update Service\Application Restart Support\Application Restart Info.txt");
            CustomInfo custInfo
                = new CustomInfo("ApplicationRestartInfo");
            report.AddInfo(custInfo);

            custInfo.AddInfo(new FileDetailInfo(appRestartFile));
            report.AddAttachment(appRestartFile);
        }

        /// <summary>
        /// Gets App.config file
        /// </summary>
        /// <param name="report"></param>
        private static void AppendAppConfigFile(Report report)
        {
            // Add the App.config file to the report as an attachment
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // Only attached when the executable actually has a configuration file on disk.
            if (config != null && config.HasFile)
            {
                report.AddAttachment(config.FilePath);
            }
        }

        /// <summary>
        /// Gets the Windows Firewall diagnostic log
        /// </summary>
        /// <param name="report"></param>
        private static void AppendWindowsFirewallInfo(Report report)
        {
            string firewallFile = Path.Combine(Path.GetTempPath(), @"Intuit.Spc.Map.Features.WindowsFirewallLog.txt");
            // The path is attached without an existence check.
            report.AddAttachment(firewallFile);
        }

        private static void AppendNetworkDiagnosticsInfo(Report report)
        {
            try
            {
                // Need to attach the hosts file
                string hostsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), @"drivers\etc\hosts");
                // The hosts file is attached without checking that it exists.
                report.AddAttachment(hostsFile);

                // Run "ipconfig /all" and capture the output
                var ipConfigInfo = new ProcessStartInfo("ipconfig.exe");
                ipConfigInfo.Arguments = "/all";
                ipConfigInfo.CreateNoWindow = true;
                ipConfigInfo.UseShellExecute = false;
                ipConfigInfo.ErrorDialog = false;
                ipConfigInfo.WindowStyle = ProcessWindowStyle.Hidden;
                ipConfigInfo.RedirectStandardOutput = true;
                var ipConfigProcess = Process.Start(ipConfigInfo);
                var output = new StringBuilder();        // collect the stdout output in here
                // If no process was started the output stays empty, and an empty "IPConfig Output"
                // value is still added.
                if (ipConfigProcess != null)
                {
                    // Set up read to the standard output of the ipconfig process
                    // So we can direct it to a variable and eventually the report
                    string line;
                    // Stdout is read to the end before WaitForExit; waiting first could block
                    // forever once the output pipe buffer fills.
                    while ((line = ipConfigProcess.StandardOutput.ReadLine()) != null)
                    {
                        output.AppendLine(line);
                    }
                    ipConfigProcess.WaitForExit();
                }

                // Append the network-info report item
                var diagnosticsInfo = new CustomInfo("NetworkDiagnosticsInfo");
                report.AddInfo(diagnosticsInfo);
                diagnosticsInfo.AddCustomNameValuePair("IPConfig Output", output.ToString());
            }
            catch (Exception ex)
            {
                sLog.Error("Failed to get Network Diagnostics Info", ex);
            }
        }

        private static void AppendWindowsUpdateLog(Report report)
        {
            try
            {
                // If windir is undefined the string is left unexpanded and the resulting path will
                // not exist.
                string windowsDir = Environment.ExpandEnvironmentVariables(@"%windir%");
                string winUpdateLog = Path.Combine(windowsDir, "WindowsUpdate.log");
                report.AddAttachment(winUpdateLog);
            }
            catch (Exception ex)
            {
                sLog.Error("Failed to get Windows Update log", ex);
            }
        }

        private static void AppendUpdateServiceInfo(Report report)
        {
            CustomInfo utilityInfo = new CustomInfo("UpdateServiceFileInfo");
            report.AddInfo(utilityInfo);

            var itpuData = new DirectoryInfo(ClientDirectoryUtilities.GetAppDataVersionIndependentDirectory());
            // The same directory is added twice with different flags, giving two separate detail
            // entries.
            utilityInfo.AddInfo(new DirectoryDetailInfo(itpuData.FullName, true, false));
            utilityInfo.AddInfo(new DirectoryDetailInfo(itpuData.FullName, false, true));

            // Immediately after adding Dir/File details, log events to file so it can be included in the report
            CollectEventLogEntries();

            // Only get the subdirectories since we want to ignore the other stuff
            var itpuSubDirs = itpuData.GetDirectories();
            // Only subdirectories are scanned; files directly in the data directory are never
            // attached.
            foreach (var dir in itpuSubDirs)
            {
                AddAttachments(report, dir);
            }
        }

        /// <summary>
        /// Collects event log entries from the Application and System logs and outputs them to a file in the log file directory.
        /// </summary>
        private static void CollectEventLogEntries()
        {
            try
            {
                sLog.Debug("Collecting event log entries");

                string eventLogDirectoryPath = Path.Combine(ClientDirectoryUtilities.GetLogFileDirectory(), EVENT_LOG_SUBDIRECTORY);

                DirectoryUtilities.CreateDirectoryIfMissing(eventLogDirectoryPath, true);

                // Delete the existing file, if it exists
                string eventLogFilePath = Path.Combine(eventLogDirectoryPath, EVENT_LOG_FILE_NAME);
                // The old file is deleted first because the writer opens with FileMode.CreateNew,
                // which throws if the file still exists.
                if (File.Exists(eventLogFilePath))
                {
                    File.Delete(eventLogFilePath);
                }

                var entries = new List<ComparableEventLogEntry>();
                // Application and System entries are merged into one list and ordered by time
                // alone, so the two logs interleave in the output.
                AddEventLogEntriesToList("Application", entries);
                AddEventLogEntriesToList("System", entries);
                
                // Sort the entries in ascending order
                entries.Sort();
                
                // A failure anywhere here is logged and swallowed, so the report simply lacks a
                // fresh event file.
                using (var eventLogFile = new StreamWriter(new FileStream(eventLogFilePath, FileMode.CreateNew, FileAccess.Write, FileShare.None)))
                {
                    // Output the most recent entries top to bottom, so that the list is in descending order
                    for (int i = entries.Count - 1; i >= 0 && entries.Count - i <= MAX_EVENT_LOG_ENTRIES; i--)
                    {
                        eventLogFile.WriteLine(entries[i].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                sLog.Error("Failed to collect event log entries.", ex);
            }
        }

        private static void AddEventLogEntriesToList(string logName, List<ComparableEventLogEntry> entries)
        {
            if (EventLog.Exists(logName))
            {
                using (var eventLog = new EventLog(logName))
                {
                    // Reads only the newest MAX_EVENT_LOG_ENTRIES of each log, so the merged list
                    // holds at most twice that before the writer trims it back to the limit.
                    for (int i = eventLog.Entries.Count - 1; i >= 0 && eventLog.Entries.Count - i <= MAX_EVENT_LOG_ENTRIES; i--)
                    {
                        entries.Add(new ComparableEventLogEntry(eventLog.Entries[i].TimeGenerated, ConvertEventLogEntryToString(logName, eventLog.Entries[i])));
                    }
                }
            }
            else
            {
                // Should never happen, definitely need a message here for support to debug it later on
                sLog.Error("Event log '" + logName + "' does not exist.");
            }
        }

        private static string ConvertEventLogEntryToString(string logName, EventLogEntry entry)
        {
            var sb = new StringBuilder();
            sb.Append(logName);
            sb.Append('\t');
            // Uses the invariant format with a 12-hour clock and AM/PM marker so the text does not
            // vary with the user's culture.
            sb.Append(entry.TimeGenerated.ToString("MM/dd/yyyy hh:mm:ss:fff tt", DateTimeFormatInfo.InvariantInfo));
            sb.Append('\t');
            sb.Append(entry.EntryType.ToString());
            sb.Append('\t');
            sb.Append(entry.InstanceId.ToString(NumberFormatInfo.InvariantInfo));
            sb.Append('\t');
            sb.Append(entry.Source);
            sb.Append('\t');
            sb.Append(entry.UserName != null ? entry.UserName : "N/A");
            sb.Append('\t');
            sb.Append(entry.Message);

            // Carriage returns are removed and line feeds become spaces so that each entry stays
            // on one tab-separated line of the file.
            return sb.ToString().Replace("\r", null).Replace('\n', ' '); // Get rid of new lines so the whole thing goes on one line
        }

        private class ComparableEventLogEntry : IComparable
        {
            private DateTime mTimeGenerated;
            private string mEntry;

            public ComparableEventLogEntry(DateTime timeGenerated, string entry)
            {
                mTimeGenerated = timeGenerated;
                mEntry = entry;
            }

            public override string ToString()
            {
                return mEntry;
            }

            public int CompareTo(object obj)
            {
                if (obj is ComparableEventLogEntry)
                {
                    // Orders by TimeGenerated only; entries with equal times compare as equal, and
                    // List.Sort is not stable, so their relative order may vary.
                    return this.mTimeGenerated.CompareTo(((ComparableEventLogEntry)obj).mTimeGenerated);
                }
                else
                {
                    // Comparing with any other type throws, so the list must hold only this type.
                    throw new ArgumentException("Object is not a ComparableEventLogEntry.", "obj");
                }
            }
        }

        /// <summary>
        /// Gets a report of important Services by assembly
        /// </summary>
        /// <param name="report"></param>
        private static void AppendServicesInfo(Report report)
        {
            // Built fully before being added, unlike the other sections; if a ServiceInfo
            // constructor throws, no services section appears at all.
            CustomInfo custInfo = new CustomInfo("WindowsServices");

            sLog.Debug("Appending 'Intuit Update Service v5' info");
            custInfo.AddInfo(new ServiceInfo("IntuitUpdateServicev5"));
            sLog.Debug("Appending 'Intuit Update Service' info");
            custInfo.AddInfo(new ServiceInfo("IntuitUpdateService"));
            sLog.Debug("Appending 'Background Intelligent Transfer Service' info");
            custInfo.AddInfo(new ServiceInfo("BITS"));
            sLog.Debug("Appending 'Windows Update' or 'Automatic Updates' service info");
            custInfo.AddInfo(new ServiceInfo("wuauserv"));
            sLog.Debug("Appending 'Windows Installer' service info");
            custInfo.AddInfo(new ServiceInfo("msiserver"));
            report.AddInfo(custInfo);
        }

        /// <summary>
        /// Gets a report of running processes
        /// </summary>
        /// <param name="report"></param>
        private static void AppendProcessesInfo(Report report)
        {
            try
            {
                CustomInfo custInfo = new CustomInfo("RunningProcesses");

                var processes = Process.GetProcesses();
                foreach (Process process in processes)
                {
                    CustomInfo procInfo = new CustomInfo("Process");
                    procInfo.AddCustomNameValuePair("Name", process.ProcessName);
                    procInfo.AddCustomNameValuePair("ID", process.Id.ToString(NumberFormatInfo.InvariantInfo));
                    // Processes without a main window report an empty title, so the name-value
                    // pair is omitted for them.
                    if (process.MainWindowTitle != null && process.MainWindowTitle.Length > 0)
                    {
                        procInfo.AddCustomNameValuePair("MainWindowTitle", process.MainWindowTitle);
                    }
                    // Accessing MainModule can throw for processes the caller may not inspect,
                    // such as system or other-bitness processes; this check reads it inside a try
                    // first.
                    if (IsProcessFileVersionInfoAccessible(process))
                    {
                        var fileVersionInfo = process.MainModule.FileVersionInfo;
                        procInfo.AddCustomNameValuePair("FileDescription", fileVersionInfo.FileDescription);
                        procInfo.AddCustomNameValuePair("CompanyName", fileVersionInfo.CompanyName);
                        procInfo.AddCustomNameValuePair("FileName", fileVersionInfo.FileName);
                        procInfo.AddCustomNameValuePair("FileVersion", fileVersionInfo.FileVersion);
                        procInfo.AddCustomNameValuePair("InternalName", fileVersionInfo.InternalName);
                        procInfo.AddCustomNameValuePair("OriginalFilename", fileVersionInfo.OriginalFilename);
                        procInfo.AddCustomNameValuePair("Comments", fileVersionInfo.Comments);
                        procInfo.AddCustomNameValuePair("Language", fileVersionInfo.Language);
                        procInfo.AddCustomNameValuePair("ProductName", fileVersionInfo.ProductName);
                        procInfo.AddCustomNameValuePair("ProductVersion", fileVersionInfo.ProductVersion);
                        procInfo.AddCustomNameValuePair("LegalCopyright", fileVersionInfo.LegalCopyright);
                        if (fileVersionInfo.IsSpecialBuild)
                        {
                            procInfo.AddCustomNameValuePair("SpecialBuild", fileVersionInfo.SpecialBuild);
                        }
                    }

                    custInfo.AddInfo(procInfo);
                }
                // The whole section is added only after every process is read; any exception drops
                // the entire list and is just logged.
                report.AddInfo(custInfo);
            }
            catch (Exception ex)
            {
                sLog.Error("Failed to collect running processes info.", ex);
            }
        }

        /// <summary>
        /// As per http://msdn.microsoft.com/en-us/library/system.diagnostics.process.mainmodule.aspx,
        /// we need this check since not all Process objects have the MainModule access to the Process' FileVersionInfo available.
        /// </summary>
        /// <param name="process">The process object.</param>
        private static bool IsProcessFileVersionInfoAccessible(Process process)
        {
            try
            {
                // Any exception during access is treated as not accessible rather than failing the
                // process list.
                if (process.MainModule != null && process.MainModule.FileVersionInfo != null)
                {
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static void AddAttachments(Report report, DirectoryInfo directory)
        {
            // A "ProblemReporterFolder.ignore" file in a folder makes us skip
            // the whole folder, including its subfolders
            string ignoreOnFolder = Path.Combine(directory.FullName, "ProblemReporterFolder.ignore");
            // A folder-level ignore file skips this folder and all its subfolders.
            if (File.Exists(ignoreOnFolder))
            {
                return;
            }

            // A "ProblemReporterFiles.ignore" file only skips the files of this folder
            string ignoreOnFile = Path.Combine(directory.FullName, "ProblemReporterFiles.ignore");
            // A file-level ignore file skips only this folder's own files; subfolders are still
            // visited.
            if (!File.Exists(ignoreOnFile))
            {
                // The false argument is passed so this call covers just this folder, while the
                // recursion below walks the subfolders.
                report.AddAttachments(directory.FullName, false);
            }

            var subDirs = directory.GetDirectories();
            foreach (var dir in subDirs)
            {
                AddAttachments(report, dir);
            }
        }

        /// <summary>
        /// Gets a list of interesting assemblies from the Global Assembly Cache
        /// </summary>
        /// <param name="report"></param>
        private static void AppendAssemblyInfoFromGacFiles(Report report)
        {
            CustomInfo custInfo = new CustomInfo("GlobalAssemblyCacheFiles");
            report.AddInfo(custInfo);

            IAssemblyEnum ae;
            int hr = FusionComApiInterop.CreateAssemblyEnum(out ae, IntPtr.Zero, IntPtr.Zero,
                ASM_CACHE_GAC, IntPtr.Zero);
            // A failed enumerator creation throws here, outside the try below, so the exception
            // reaches DoWork and ends the whole append as an error.
            Marshal.ThrowExceptionForHR(hr);

            try
            {
                IAssemblyName nameUnknown;
                // Enumeration stops on the first non-zero result, which covers both the end of the
                // cache and any failure.
                while (ae.GetNextAssembly(IntPtr.Zero, out nameUnknown, 0) == 0)
                {
                    string name = null;
                    int nameLength = 0;
                    hr = nameUnknown.GetName(ref nameLength, IntPtr.Zero);
                    // GetName is first called with a null buffer so it reports the needed length
                    // in nameLength (in characters); only the insufficient-buffer result leads to a
                    // real read, and any other result skips this assembly silently.
                    if (hr == HRESULT_INSUFFICIENT_BUFFER)
                    {
                        // The length is in UTF-16 characters, so the byte size is twice that; e.g.
                        // a count of 8 allocates 16 bytes. The block is freed in the finally below
                        // even when the second GetName throws.
                        IntPtr buf = Marshal.AllocCoTaskMem(nameLength * 2);
                        try
                        {
                            hr = nameUnknown.GetName(ref nameLength, buf);
                            Marshal.ThrowExceptionForHR(hr);

                            name = Marshal.PtrToStringUni(buf);
                            // Only assemblies whose simple name matches one of these is detailed;
                            // matching is ordinal and case-sensitive, so a differently cased name
                            // is not listed.
                            if (name.StartsWith("Intuit.Spc.") || name.Equals("log4net") || name.Equals(
                                    "BackgroundCopyManager") || name.Equals("Microsoft.Web.Services3") || name
                                    .Equals("System.Data.SQLite"))
                            {
                                string fullAssemblyName = FusionComApiInterop.GetAssemblyFullName(nameUnknown);
                                custInfo.AddInfo(new AssemblyDetailInfo(fullAssemblyName));
                            }
                        }
                        finally
                        {
                            Marshal.FreeCoTaskMem(buf);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                sLog.Error("Failed to collect assembly info.", ex);
            }
        }
        #endregion
    }
}
