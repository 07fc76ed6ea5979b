/*
 * Gathers user, machine, network and installation diagnostics into a problem report before it is
 * shown or sent. The public entry point first stamps the report with the executing assembly's
 * version and uses that section as a marker, so a second call on the same report adds nothing; it
 * then runs a fixed sequence of private steps, each adding a named CustomInfo section, file
 * attachments or both. An optional event args object is polled between steps so a caller can stop
 * the sequence early, but a step already underway runs to its end. Some steps catch and log their
 * own failures while others let exceptions reach the caller and skip every later step. During the
 * update service step, CollectEventLogEntries writes a snapshot of the Application and System
 * event logs to a file under the log directory, using the nested ComparableEventLogEntry type to
 * order entries by time.
 */
using System;
using System.IO;
using System.Text;
using System.Configuration;
using System.Collections.Generic;
using System.Globalization;
using System.Diagnostics;
using System.Runtime.InteropServices;

using Intuit.Jalrato.Esd.Core.Specific.Native;
using Intuit.Jalrato.Esd.Core.Specific.Utilities;
using Intuit.Jalrato.Map.Features.Reporter;
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Esd.Client.Common.Utilities;

namespace Intuit.Jalrato.Esd.Client.Common.Specific.Utilities
{
    /// <summary>
    /// Contains utility methods for adding information to <see cref="Report"/>(s).
    /// </summary>
    public static class ProblemReportAppender
    {
        #region Private constant members

        /// <summary>
        /// Maximum number of entries to write to event log.txt.
        /// </summary>
        private const int MAX_EVENT_LOG_ENTRIES = 100;

        /// <summary>
        /// Event log sub directory name.
        /// </summary>
        private const string EVENT_LOG_SUBDIRECTORY = "Events";

        /// <summary>
        /// Event log file name.
        /// </summary>
        private const string EVENT_LOG_FILE_NAME = "EventLog.txt";

        /// <summary>
        /// HRESULT returned when a buffer is too small.
        /// </summary>
        private const int HRESULT_ERROR_INSUFFICIENT_BUFFER = unchecked((int)0x8007007A);

        #endregion Private constant members

        #region Private static fields

        /// <summary>
        /// Logger shared by every method here; it is keyed to the declaring type found by
        /// reflection, since a static class has no instance to call GetType on.
        /// </summary>
        private static ClientLogger mLog = ClientLogger.GetInstance(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #endregion Private static fields

        #region Public static methods

        /// <summary>
        /// Adds information (if not already present) to the report that may be useful if this particular version of ESD calls the ProblemReporter.  
        /// Call this method before you display any UI having to do with a problem report so the user will see the information.
        /// </summary>
        public static void AppendEsdDiagnosticInfo(Report report)
        {
            // Passing null args means no cancellation check can stop the sequence, so every step
            // runs unless one throws.
            AppendEsdDiagnosticInfo(report, null);
        }

        /// <summary>
        /// Adds information (if not already present) to the report that may be useful if this particular version of ESD calls the ProblemReporter.  
        /// Call this method before you display any UI having to do with a problem report so the user will see the information.
        /// </summary>
        /// <param name="report">A problem report.</param>
        /// <param name="appendToReportEventArgs">An optional event args that may be used (if canceled) to stop appending of
        /// information to the report.</param>
        public static void AppendEsdDiagnosticInfo(Report report, AppendToReportEventArgs appendToReportEventArgs)
        {
            // The version stamp must come first because it is both the first section written and
            // the duplicate check for the whole report.
            mLog.Debug("Appending Version Info");

            // AppendVersionInfo returns false only when the report already holds a version section
            // with this exact assembly version; then nothing more is added, so repeated calls on
            // the same report are harmless. Because the stamp is written first, a run cancelled
            // partway still leaves it, and a later call will not fill in the steps that were
            // skipped.
            if (!ProblemReportAppender.AppendVersionInfo(report))
            {
                mLog.Debug("We've already written our data to this report.");
                return;
            }

            Stopwatch appendTimer = new Stopwatch();
            appendTimer.Start();

            mLog.Debug("Appending User Info");

            // User info is added on every run that passes the stamp check; the first cancellation
            // check comes only after it.
            report.AddInfo(new UserInfo());

            // Each check like this is the only point where a cancel takes effect: a set Canceled
            // flag stops the remaining steps, the step just finished keeps everything it added,
            // and a null args object never cancels.
            if (appendToReportEventArgs != null && appendToReportEventArgs.Canceled)
            {
                return;
            }

            // This is only available on Vista & Windows Server 2008 and later
            if (Environment.OSVersion.Version.Major >= 6)
            {
                // The guard on OS major version 6 or above keeps the UAC and elevation queries off
                // earlier Windows versions, where they are not available.
                mLog.Debug("Appending Extended User Info");

                ProblemReportAppender.AppendExtendedUserInfo(report);
            }

            if (appendToReportEventArgs != null && appendToReportEventArgs.Canceled)
            {
                return;
            }

            mLog.Debug("Appending Culture info");

            ProblemReportAppender.AppendCultureInfo(report);

            if (appendToReportEventArgs != null && appendToReportEventArgs.Canceled)
            {
                return;
            }

            mLog.Debug("Appending System File Info");

            // System file details are not wrapped in a try here, so any exception from building
            // them reaches the caller and skips every later step.
            ProblemReportAppender.AppendSystemFileInfo(report);

            if (appendToReportEventArgs != null && appendToReportEventArgs.Canceled)
            {
                return;
            }

            mLog.Debug("Appending Disk Space");

            // AppendDiskSpace catches and logs its own errors, so a failure there does not stop
            // the sequence.
            ProblemReportAppender.AppendDiskSpace(report);

            if (appendToReportEventArgs != null && appendToReportEventArgs.Canceled)
            {
                return;
            }

            mLog.Debug("Appending Performance Info");

            report.AddInfo(new PerformanceInfo());

            if (appendToReportEventArgs != null && appendToReportEventArgs.Canceled)
            {
                return;
            }

            mLog.Debug("Appending InstalledProducts Info");

            report.AddInfo(new InstalledProductsInfo(true));

            if (appendToReportEventArgs != null && appendToReportEventArgs.Canceled)
            {
                return;
            }

            mLog.Debug("Appending Processes Info");

            // Process enumeration catches its own errors; a failure loses only the Running
            // Processes section.
            ProblemReportAppender.AppendProcessesInfo(report);

            if (appendToReportEventArgs != null && appendToReportEventArgs.Canceled)
            {
                return;
            }

            mLog.Debug("Appending Network Diagnostics Info");

            // Network diagnostics also catch their own errors, so a failing ipconfig start does
            // not stop later steps.
            ProblemReportAppender.AppendNetworkDiagnosticsInfo(report);

            if (appendToReportEventArgs != null && appendToReportEventArgs.Canceled)
            {
                return;
            }

            mLog.Debug("Appending Registry Info");

            ProblemReportAppender.AppendRegistryInfo(report);

            if (appendToReportEventArgs != null && appendToReportEventArgs.Canceled)
            {
                return;
            }

            mLog.Debug("Appending Services Info");

            ProblemReportAppender.AppendServicesInfo(report);

            if (appendToReportEventArgs != null && appendToReportEventArgs.Canceled)
            {
                return;
            }

            mLog.Debug("Appending GacFiles Info");

            // The GAC step can throw when the assembly enumerator cannot be created, since that
            // call sits outside its try block; such an exception ends the whole sequence here.
            ProblemReportAppender.AppendAssemblyInfoFromGacFiles(report);

            if (appendToReportEventArgs != null && appendToReportEventArgs.Canceled)
            {
                return;
            }

            mLog.Debug("Appending CommonFiles Info");

            // Reading the common program files directory is not guarded, so a missing directory
            // makes GetFiles throw out of this method.
            ProblemReportAppender.AppendAssemblyInfoFromCommonFiles(report);

            if (appendToReportEventArgs != null && appendToReportEventArgs.Canceled)
            {
                return;
            }

            mLog.Debug("Appending RestartManager Info");

            ProblemReportAppender.AppendRestartManagerInfo(report);

            if (appendToReportEventArgs != null && appendToReportEventArgs.Canceled)
            {
                return;
            }

            mLog.Debug("Appending UpdateService Info");

            // Besides adding a section, this step rewrites the event log snapshot file on disk.
            ProblemReportAppender.AppendUpdateServiceInfo(report);

            if (appendToReportEventArgs != null && appendToReportEventArgs.Canceled)
            {
                return;
            }

            mLog.Debug("Appending AppConfigFile Info");

            ProblemReportAppender.AppendAppConfigFile(report);

            if (appendToReportEventArgs != null && appendToReportEventArgs.Canceled)
            {
                return;
            }

            mLog.Debug("Appending Windows Firewall Info");

            // The firewall log attachment is the last step, so no cancellation check follows it.
            AppendWindowsFirewallInfo(report);

            mLog.Debug("Finished appending info");

            appendTimer.Stop();
        }

        #endregion

        #region Private static methods

        private static void AppendExtendedUserInfo(Report report)
        {
            // Add extended user info
            CustomInfo extendInfo = new CustomInfo("Extended User Info");
            report.AddInfo(extendInfo);

            extendInfo.AddCustomNameValuePair("IsUacEnabled",
                WindowsUtilities.IsUacEnabled.ToString());
            bool? isElevatable = WindowsUtilities.IsCurrentUserElevatableToAnAdmin();
            // The elevation query can return no answer; that case is written as the literal
            // <null>, otherwise the value prints as True or False.
            extendInfo.AddCustomNameValuePair("IsCurrentUserElevatableToAnAdmin",
                (isElevatable.HasValue) ? isElevatable.ToString() : "<null>");
            extendInfo.AddCustomNameValuePair("IsCurrentUserRunningAsAnAdmin",
                WindowsUtilities.IsCurrentUserRunningAsAnAdmin().ToString());

            mLog.Debug("Finished appending extended user info");
        }

        private static void AppendCultureInfo(Report report)
        {
            // Include culture info
            CustomInfo cultureInfo = new CustomInfo("Culture Info");
            report.AddInfo(cultureInfo);

            // Each value pairs the English display name with the culture name, for example English
            // (United States) - en-US; InstalledUICulture reflects the language of the OS install
            // rather than the current thread's setting.
            cultureInfo.AddCustomNameValuePair("CurrentCulture", CultureInfo.CurrentCulture.EnglishName + " - " + CultureInfo.CurrentCulture.ToString());
            cultureInfo.AddCustomNameValuePair("CurrentUICulture", CultureInfo.CurrentUICulture.EnglishName + " - " + CultureInfo.CurrentUICulture.ToString());
            cultureInfo.AddCustomNameValuePair("InstalledUICulture", CultureInfo.InstalledUICulture.EnglishName + " - " + CultureInfo.InstalledUICulture.ToString());

            mLog.Debug("Finished appending culture info");
        }

        private static void AppendSystemFileInfo(Report report)
        {
            // Include system files info
            CustomInfo systemFiles = new CustomInfo("System Files");
            report.AddInfo(systemFiles);

            // File paths are built from the system folder the runtime reports, and no existence
            // check is made here before each file is described.
            string systemFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.System);

            mLog.Debug("Appending msiexec.exe");

            systemFiles.AddInfo(new FileDetailInfo(Path.Combine(systemFolderPath, "msiexec.exe")));

            mLog.Debug("Appending shdocvw.dll");

            systemFiles.AddInfo(new FileDetailInfo(Path.Combine(systemFolderPath, "shdocvw.dll")));

            mLog.Debug("Appending InetClnt.dll");

            systemFiles.AddInfo(new FileDetailInfo(Path.Combine(systemFolderPath, "InetClnt.dll")));

            mLog.Debug("Appending wininet.dll");

            systemFiles.AddInfo(new FileDetailInfo(Path.Combine(systemFolderPath, "wininet.dll")));

            mLog.Debug("Appending crypt32.dll");

            systemFiles.AddInfo(new FileDetailInfo(Path.Combine(systemFolderPath, "crypt32.dll")));

            mLog.Debug("Appending kernel32.dll");

            systemFiles.AddInfo(new FileDetailInfo(Path.Combine(systemFolderPath, "kernel32.dll")));

            string programFilesPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);

            mLog.Debug("Appending iexplore.exe");

            // The browser executable lives under Program Files rather than the system folder, so
            // its path is built from a second base path.
            systemFiles.AddInfo(new FileDetailInfo(Path.Combine(programFilesPath, "Internet Explorer\\iexplore.exe")));

            mLog.Debug("Finished appending system files info");
        }

        private static void AppendDiskSpace(Report report)
        {
            // The whole disk query sits in one try, so a failure anywhere logs an error and leaves
            // at most a partly filled Disk Info section.
            try
            {
                // Get the current volume
                string volume =
                    System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

                // Strip off everything after and including volume separator char (e.g. C:\)
                string drive = volume.Substring(0,
                    volume.IndexOf(System.IO.Path.VolumeSeparatorChar) + 1);

                // The drive is cut from the common application data path up to and including the
                // first volume separator: for C:\ProgramData, IndexOf(':') is 1, so Substring(0,
                // 2) gives C:. A path with no separator gives IndexOf of -1 and an empty drive
                // string.
                CustomInfo diskInfo = new CustomInfo("Disk Info");
                report.AddInfo(diskInfo);

                diskInfo.AddCustomNameValuePair("Volume", drive);

                UInt64 freeBytesAvailable;
                UInt64 numberOfBytes;
                UInt64 numberOfFreeBytes;

                Kernel32NativeMethods.GetDiskFreeSpaceEx(drive, out freeBytesAvailable,
                    out numberOfBytes, out numberOfFreeBytes);

                // Byte counts are written raw with invariant formatting so a report reads the same
                // on any locale, for example 52428800 rather than a grouped form with separators.
                diskInfo.AddCustomNameValuePair(
                    "FreeBytesAvailable",
                    freeBytesAvailable.ToString(NumberFormatInfo.InvariantInfo)
                    );
                diskInfo.AddCustomNameValuePair(
                    "TotalNumberOfBytes",
                    numberOfBytes.ToString(NumberFormatInfo.InvariantInfo)
                    );
                diskInfo.AddCustomNameValuePair(
                    "TotalNumberOfFreeBytes",
                    numberOfFreeBytes.ToString(NumberFormatInfo.InvariantInfo)
                    );
            }
            catch (Exception e)
            {
                mLog.Error("Failed to get disk info for C: drive", e);
            }
        }

        private static bool AppendVersionInfo(Report report)
        {
            // The section title and key together form the marker that identifies an already
            // stamped report.
            const string versionSectionTitle = "ESD Version";
            const string versionKeyName = "Version";

            // The version comes from the executing assembly, the one that contains this class,
            // formatted as four dotted parts such as 1.2.3.4.
            string currentEsdVersion =
                System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

            ReportInfoEnumerator riEnum = report.ReportInfos;
            while (riEnum.MoveNext())
            {
                ReportInfo ri = riEnum.Current;

                // see if we've already written our data to this report
                if (ri.InfoDisplayName == versionSectionTitle)
                {
                    // A section with the right title but another type is passed over rather than
                    // treated as the marker.
                    CustomInfo currentVersionSection = ri as CustomInfo;

                    if (currentVersionSection != null)
                    {
                        string reportVersion =
                            currentVersionSection.SelectSingleNameValuePairValue(versionKeyName);

                        if (reportVersion == currentEsdVersion)
                        {
                            return false;
                        }
                    }
                }
            }

            // only write the version info once per problem report
            CustomInfo esdVersion = new CustomInfo(versionSectionTitle);
            // The stamp is created only after the scan, so the new section can never match itself
            // during this call.
            esdVersion.AddCustomNameValuePair(versionKeyName, currentEsdVersion);
            report.AddInfo(esdVersion);

            return true;
        }

        private static void AppendAssemblyInfoFromCommonFiles(Report report)
        {
            CustomInfo commonFiles = new CustomInfo("Common Program Files");
            report.AddInfo(commonFiles);

            // open up a directory info for the update service program files; we're only interested in manifests
            DirectoryInfo diUs = new DirectoryInfo(ClientDirectoryUtilities.GetUpdateServiceProgramFilesDirectory());
            // Only files directly in the update service program files directory are examined;
            // subdirectories are not walked.
            FileInfo[] files = diUs.GetFiles();

            foreach (FileInfo file in files)
            {
                // Extensions are matched with case-sensitive EndsWith, so a file named X.CONFIG
                // falls through both branches; files with any other extension are ignored.
                if (file.FullName.EndsWith(".config") ||
                    file.FullName.EndsWith(".manifest"))
                {
                    // get config or manifest files
                    commonFiles.AddInfo(new FileDetailInfo(file.FullName));
                    // Config and manifest files get both a detail entry and the file itself as an
                    // attachment, while binaries are only described.
                    report.AddAttachment(file.FullName);
                }
                else if (file.FullName.EndsWith(".exe") ||
                         file.FullName.EndsWith(".dll"))
                {
                    if (file.FullName.EndsWith(@"IntuitUpdateServiceWin32Resources.dll"))
                    {
                        // there is probably a bug in our .net version viewer since when we investigated it
                        // we found that the quick launch win32 resources dll is reported as an empty assembly
                        commonFiles.AddInfo(new FileDetailInfo(file.FullName));
                    }
                    else
                    {
                        // get other assembly version info
                        commonFiles.AddInfo(new AssemblyDetailInfo(file.FullName));
                    }
                }
            }
        }

        private static void AppendRegistryInfo(Report report)
        {
            // Three registry keys are captured: the update service settings under the local
            // machine root and the Windows Installer policy key under both the machine and current
            // user roots, since policy can be set at either level.
            CustomInfo registryInfo = new CustomInfo("Registry Entries");

            report.AddInfo(registryInfo);

            // intentionally left as a raw string - hack
            registryInfo.AddInfo(
                new RegistryContentsInfo(RootKey.LocalMachine,
                @"Software\Intuit\Common\Update Service")
                );

            registryInfo.AddInfo(
                new RegistryContentsInfo(RootKey.LocalMachine,
                @"Software\Policies\Microsoft\Windows\Installer")
                );

            registryInfo.AddInfo(
                new RegistryContentsInfo(RootKey.CurrentUser,
                @"Software\Policies\Microsoft\Windows\Installer")
                );
        }

        private static void AppendRestartManagerInfo(Report report)
        {
            // The restart info file path is rooted in the current user's local application data
            // folder.
            string filePath =
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Intuit\Common\Update Service\Application Restart Support\Application Restart Info.txt");

            CustomInfo restartManagerInfo = new CustomInfo("Application Restart Info");

            report.AddInfo(restartManagerInfo);

            // The file is both described and attached with no existence check here; how a missing
            // file is handled is left to FileDetailInfo and AddAttachment.
            restartManagerInfo.AddInfo(new FileDetailInfo(filePath));

            report.AddAttachment(filePath);
        }

        private static void AppendAppConfigFile(Report report)
        {
            // OpenExeConfiguration with ConfigurationUserLevel.None opens the running executable's
            // own configuration, and HasFile is false when no .config file exists beside it, in
            // which case nothing is attached.
            Configuration config =
                ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

            if (config != null && config.HasFile)
            {
                report.AddAttachment(config.FilePath);
            }
        }

        private static void AppendWindowsFirewallInfo(Report report)
        {
            // The firewall log is expected in the current user's temp folder, and the attachment
            // is added without checking that the file exists.
            string filePath = Path.Combine(Path.GetTempPath(), @"Intuit.Spc.Map.Features.WindowsFirewallLog.txt");

            report.AddAttachment(filePath);
        }

        private static void AppendNetworkDiagnosticsInfo(Report report)
        {
            try
            {
                // first off, let's get the host file
                string hostFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), @"drivers\etc\hosts");
                // The hosts file is attached before ipconfig starts, so if starting the process
                // throws, the report keeps this attachment but gets no Network Diagnostics
                // section.
                report.AddAttachment(hostFilePath);

                // and now we need the output of "ipconfig.exe /All"
                ProcessStartInfo psiIpConfigInfo = new ProcessStartInfo("ipconfig.exe");
                psiIpConfigInfo.Arguments = "/all";
                psiIpConfigInfo.CreateNoWindow = true;
                // UseShellExecute must be false for RedirectStandardOutput to work, and
                // CreateNoWindow with a hidden window style keeps a console from appearing.
                psiIpConfigInfo.UseShellExecute = false;
                psiIpConfigInfo.ErrorDialog = false;
                psiIpConfigInfo.WindowStyle = ProcessWindowStyle.Hidden;
                psiIpConfigInfo.RedirectStandardOutput = true;
                Process pIpConfigInfo = Process.Start(psiIpConfigInfo);

                StringBuilder sbRaw = new StringBuilder();
                // Process.Start can return null; then the section is still added, holding empty
                // output.
                if (pIpConfigInfo != null)
                {
                    string stdOutLine = null;
                    // capture all the standard out processes before waiting for the ipconfig process to exit
                    while (null != (stdOutLine = pIpConfigInfo.StandardOutput.ReadLine()))
                    {
                        sbRaw.AppendLine(stdOutLine);
                    }

                    // Waiting only after the stream reaches its end avoids the deadlock where
                    // ipconfig blocks on a full output pipe while this thread waits for it to
                    // exit.
                    pIpConfigInfo.WaitForExit();
                }

                CustomInfo iccInfo = new CustomInfo("Network Diagnostics Info");
                report.AddInfo(iccInfo);
                // The whole captured output, line breaks included, is stored as a single value.
                iccInfo.AddCustomNameValuePair("IPConfig Output", sbRaw.ToString());
            }
            catch (Exception e)
            {
                mLog.Error("Failed to get Network Diagnostics Info", e);
            }
        }

        private static void AppendUpdateServiceInfo(Report report)
        {
            CustomInfo udInfo = new CustomInfo("UpdateService File Info");
            report.AddInfo(udInfo);

            // open up a diretory info for the update service app data; we're only interested in logs
            DirectoryInfo diUs =
                new DirectoryInfo(ClientDirectoryUtilities.GetAppDataVersionIndependentDirectory());

            udInfo.AddInfo(new DirectoryDetailInfo(diUs.FullName, true, false));
            udInfo.AddInfo(new DirectoryDetailInfo(diUs.FullName, false, true));

            // The event log snapshot is rebuilt before attachments are gathered, so if the log
            // directory lies under one of the walked subdirectories, the fresh file is the one
            // attached.
            CollectEventLogEntries();

            // Only subdirectories are handed to AddAttachments; files sitting directly in the app
            // data directory are described above but not attached by this loop.
            DirectoryInfo[] dirs = diUs.GetDirectories();

            foreach (DirectoryInfo dir in dirs)
            {
                AddAttachments(report, dir);
            }
        }

        private static void CollectEventLogEntries()
        {
            try
            {
                mLog.Debug("Collecting event log entries");

                // Create event log directory if it doesn't exist
                string eventLogSubFolder = Path.Combine(ClientDirectoryUtilities.GetLogFileDirectory(), EVENT_LOG_SUBDIRECTORY);
                // The directory is created first because the FileStream below cannot create a file
                // in a missing directory.
                DirectoryUtilities.CreateDirectoryIfMissing(eventLogSubFolder);

                // Delete the old file (if exists) and write new event log entries.
                string eventLogFilePath = Path.Combine(eventLogSubFolder, EVENT_LOG_FILE_NAME);
                // The old file has to go because FileMode.CreateNew throws when the file already
                // exists.
                if (File.Exists(eventLogFilePath)) File.Delete(eventLogFilePath);

                List<ComparableEventLogEntry> eventLogEntries = new List<ComparableEventLogEntry>();

                // Each log contributes at most MAX_EVENT_LOG_ENTRIES entries, so the list holds up
                // to 200 before sorting.
                AddEventLogEntriesToList("Application", eventLogEntries);
                AddEventLogEntriesToList("System", eventLogEntries);
                // Sort orders the list by TimeGenerated ascending through
                // ComparableEventLogEntry.CompareTo; entries with equal times may end up in any
                // order.
                eventLogEntries.Sort();

                using (StreamWriter stm = new StreamWriter(new FileStream(eventLogFilePath, FileMode.CreateNew, FileAccess.Write, FileShare.None)))
                {
                    // Walking from the end writes the latest times first, and the count test caps
                    // output at MAX_EVENT_LOG_ENTRIES: with 150 entries, i runs from 149 down to
                    // 50, since at i = 49 the count 150 - 49 = 101 exceeds 100. With 100 or fewer
                    // entries, all are written.
                    for (int i = eventLogEntries.Count - 1; i >= 0 && (eventLogEntries.Count - i) <= MAX_EVENT_LOG_ENTRIES; i--)
                    {
                        stm.WriteLine(eventLogEntries[i].ToString());
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, such as a locked file or an unreadable log, is logged and swallowed
                // so the calling step carries on.
                mLog.Error("Failed to collect event log entries.", e);
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Method will handle null.")]
        private static void AddEventLogEntriesToList(string logName, List<ComparableEventLogEntry> entries)
        {
            // A missing log is only logged as an error, leaving the list unchanged.
            if (EventLog.Exists(logName))
            {
                using (EventLog eventLog = new EventLog(logName))
                {
                    // The loop reads from the last index backwards and stops after
                    // MAX_EVENT_LOG_ENTRIES, so a log with 30 entries contributes all 30 and one
                    // with 5000 contributes its last 100 by index.
                    for (int i = eventLog.Entries.Count - 1; i >= 0 && (eventLog.Entries.Count - i) <= MAX_EVENT_LOG_ENTRIES; i--)
                    {
                        // The time is kept apart from the formatted text so sorting compares
                        // DateTime values rather than strings.
                        entries.Add(new ComparableEventLogEntry(eventLog.Entries[i].TimeGenerated, ConvertEventLogEntryToString(logName, eventLog.Entries[i])));
                    }
                }
            }
            else
            {
                mLog.Error("Event log '" + logName + "' does not exist.");
            }
        }

        private static string ConvertEventLogEntryToString(string logName, EventLogEntry entry)
        {
            // Fields are tab-separated in a fixed order: log name, time, entry type, instance id,
            // source, user and message.
            StringBuilder sb = new StringBuilder();

            sb.Append(logName);
            sb.Append('\u0009');
            // The time uses a 12-hour clock with milliseconds after a colon and an invariant AM/PM
            // marker, so the time part reads like 02:05:09:123 PM.
            sb.Append(entry.TimeGenerated.ToString("MM/dd/yyyy hh:mm:ss:fff tt", DateTimeFormatInfo.InvariantInfo));
            sb.Append('\u0009');
            sb.Append(entry.EntryType.ToString());
            sb.Append('\u0009');
            sb.Append(entry.InstanceId.ToString(NumberFormatInfo.InvariantInfo));
            sb.Append('\u0009');
            sb.Append(entry.Source);
            sb.Append('\u0009');
            // A missing user name is written as N/A so every line keeps the same number of fields.
            sb.Append((entry.UserName != null) ? entry.UserName : "N/A");
            sb.Append('\u0009');
            sb.Append(entry.Message);

            // Carriage returns are removed and line feeds become spaces so a multi-line message
            // stays on one line of the file; a CRLF break therefore becomes a single space.
            return sb.ToString().Replace("\r", null).Replace('\n', ' ');
        }

        /// <summary>
        /// Pairs an entry's timestamp with its preformatted text so a list can be sorted by time
        /// while ToString returns the line to write.
        /// </summary>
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

            #region IComparable Members

            /// <summary>
            /// Compares by timestamp only; any other argument, null included, throws
            /// ArgumentException because the type test fails for it.
            /// </summary>
            public int CompareTo(object obj)
            {
                if (obj is ComparableEventLogEntry)
                {
                    return mTimeGenerated.CompareTo(((ComparableEventLogEntry)obj).mTimeGenerated);
                }
                else
                {
                    throw new ArgumentException("Object is not a ComparableEventLogEntry.", "obj");
                }
            }

            #endregion
        }

        private static void AppendServicesInfo(Report report)
        {
            CustomInfo serviceInfo = new CustomInfo("Windows Services");

            mLog.Debug("Appending 'Intuit Update Service' info");

            serviceInfo.AddInfo(new ServiceInfo("IntuitUpdateService"));

            mLog.Debug("Appending 'Background Intelligent Transfer Service' info");

            serviceInfo.AddInfo(new ServiceInfo("BITS"));

            mLog.Debug("Appending 'Protected Storage' service info");

            serviceInfo.AddInfo(new ServiceInfo("ProtectedStorage"));

            mLog.Debug("Appending 'Automatic Updates' service info");

            serviceInfo.AddInfo(new ServiceInfo("wuauserv"));

            mLog.Debug("Appending 'Windows Installer' service info");

            serviceInfo.AddInfo(new ServiceInfo("msiserver"));

            // The section is added only after all five services are described, so an exception
            // from any ServiceInfo constructor leaves the report without a Windows Services
            // section.
            report.AddInfo(serviceInfo);
        }

        private static void AppendProcessesInfo(Report report)
        {
            try
            {
                CustomInfo processesInfo = new CustomInfo("Running Processes");

                // GetProcesses returns a snapshot, so a process may exit before its details are
                // read.
                Process[] runningProcesses = Process.GetProcesses();

                foreach (Process p in runningProcesses)
                {
                    CustomInfo processInfo = new CustomInfo("Process");

                    processInfo.AddCustomNameValuePair("Name", p.ProcessName);
                    processInfo.AddCustomNameValuePair("ID", p.Id.ToString(NumberFormatInfo.InvariantInfo));

                    // A window title is recorded only when non-empty; processes without a main
                    // window report an empty string.
                    if ((p.MainWindowTitle != null) && (p.MainWindowTitle.Length > 0))
                    {
                        processInfo.AddCustomNameValuePair("MainWindowTitle", p.MainWindowTitle);
                    }

                    // Reading MainModule throws for processes this one cannot open, so the guard
                    // is tried first and version details are left out for those processes.
                    if (IsProcessFileVersionInfoAccessible(p))
                    {
                        // MainModule is read again after the guard passed; a process that exits in
                        // between can still throw here, which the outer catch turns into a logged
                        // error.
                        FileVersionInfo versionInfo = p.MainModule.FileVersionInfo;

                        processInfo.AddCustomNameValuePair("FileDescription", versionInfo.FileDescription);
                        processInfo.AddCustomNameValuePair("CompanyName", versionInfo.CompanyName);
                        processInfo.AddCustomNameValuePair("FileName", versionInfo.FileName);
                        processInfo.AddCustomNameValuePair("FileVersion", versionInfo.FileVersion);
                        processInfo.AddCustomNameValuePair("InternalName", versionInfo.InternalName);
                        processInfo.AddCustomNameValuePair("OriginalFilename", versionInfo.OriginalFilename);
                        processInfo.AddCustomNameValuePair("Comments", versionInfo.Comments);
                        processInfo.AddCustomNameValuePair("Language", versionInfo.Language);
                        processInfo.AddCustomNameValuePair("ProductName", versionInfo.ProductName);
                        processInfo.AddCustomNameValuePair("ProductVersion", versionInfo.ProductVersion);
                        processInfo.AddCustomNameValuePair("LegalCopyright", versionInfo.LegalCopyright);
                        processInfo.AddCustomNameValuePair("IsDebug", versionInfo.IsDebug.ToString());
                        processInfo.AddCustomNameValuePair("IsPatched", versionInfo.IsPatched.ToString());
                        processInfo.AddCustomNameValuePair("IsPreRelease", versionInfo.IsPreRelease.ToString());
                        processInfo.AddCustomNameValuePair("IsPrivateBuild", versionInfo.IsPrivateBuild.ToString());
                        processInfo.AddCustomNameValuePair("IsSpecialBuild", versionInfo.IsSpecialBuild.ToString());

                        // SpecialBuild text is recorded only when the flag marks the build as
                        // special.
                        if (versionInfo.IsSpecialBuild)
                        {
                            processInfo.AddCustomNameValuePair("SpecialBuild", versionInfo.SpecialBuild);
                        }
                    }

                    processesInfo.AddInfo(processInfo);
                }

                // The section is built in full and added only here, inside the try, so an
                // exception on any single process discards the whole Running Processes section.
                report.AddInfo(processesInfo);
            }
            catch (Exception e)
            {
                mLog.Error("Failed to collect running processes info.", e);
            }
        }

        private static bool IsProcessFileVersionInfoAccessible(Process process)
        {
            try
            {
                // Returns true only when the main module and its version info can both be read;
                // any exception, such as access denied, counts as not accessible.
                if ((process.MainModule != null) && (process.MainModule.FileVersionInfo != null))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                // This is the only way we can test authorization to read the info we need.
                return false;
            }
        }

        private static void AddAttachments(Report report, DirectoryInfo directory)
        {
            // A ProblemReporterFolder.ignore marker skips this directory and every directory below
            // it.
            string ignoreFolderFile = Path.Combine(directory.FullName, @"ProblemReporterFolder.ignore");

            if (File.Exists(ignoreFolderFile))
            {
                // this directory has asked to be ignored; simply return
                return;
            }

            // A ProblemReporterFiles.ignore marker skips only this directory's own files; the
            // recursion into subdirectories still runs.
            string ignoreFilesFile = Path.Combine(directory.FullName, @"ProblemReporterFiles.ignore");

            if (!File.Exists(ignoreFilesFile))
            {
                report.AddAttachments(directory.FullName, false);
            }

            // The walk is depth-first over the whole tree, with one call per subdirectory.
            DirectoryInfo[] dirs = directory.GetDirectories();

            foreach (DirectoryInfo dir in dirs)
            {
                AddAttachments(report, dir);
            }
        }

        private static void AppendAssemblyInfoFromGacFiles(Report report)
        {
            CustomInfo gacFiles = new CustomInfo("GAC Files");
            report.AddInfo(gacFiles);

            // Get gac assembly info
            IAssemblyEnum assemblyEnum;
            // Flag 2 selects the global assembly cache, per the inline note; a failed creation
            // becomes an exception through ThrowExceptionForHR, which sits outside the try and so
            // reaches the caller.
            int hr = FusionComApiInterop.CreateAssemblyEnum(out assemblyEnum, IntPtr.Zero, IntPtr.Zero, 2 /*ASM_CACHE_GAC*/, IntPtr.Zero);
            Marshal.ThrowExceptionForHR(hr);

            try
            {
                IAssemblyName current;
                // GetNextAssembly returns 0 while assemblies remain; any other result ends the
                // loop.
                while (0 == assemblyEnum.GetNextAssembly(IntPtr.Zero, out current, 0))
                {
                    string assemblyName = null;
                    // The name is read in two calls: with length 0 and no buffer, GetName stores
                    // the needed length in characters and returns
                    // HRESULT_ERROR_INSUFFICIENT_BUFFER, which is declared unchecked because
                    // 0x8007007A does not fit a signed int literal. Any other result skips this
                    // assembly.
                    int bufferLength = 0;

                    // First get the right buffer length
                    hr = current.GetName(ref bufferLength, IntPtr.Zero);

                    // Check for insufficient buffer (the expected result)
                    if (hr == HRESULT_ERROR_INSUFFICIENT_BUFFER)
                    {
                        // allocate unmanaged memory for the assembly name
                        IntPtr assemblyNameBuffer = Marshal.AllocCoTaskMem(bufferLength * 2); // because the buffer length is in wchar, which are 2 bytes each

                        // The length counts UTF-16 characters, so a name needing 20 characters
                        // gets a 40-byte buffer; the try makes sure the buffer is freed even when
                        // the second call or the name filter throws.
                        try
                        {
                            // use the buffer which was allocated for the assembly name
                            hr = current.GetName(ref bufferLength, assemblyNameBuffer);
                            Marshal.ThrowExceptionForHR(hr);

                            // marshal from unmanaged memory (AssemblyNameBuffer) into a managed string
                            assemblyName = Marshal.PtrToStringUni(assemblyNameBuffer);

                            // Log Intuit.Spc.* assemblies only (which is all we consider customized assemblies)
                            if (assemblyName.StartsWith("Intuit.Spc.") ||
                                assemblyName.Equals("log4net") ||
                                assemblyName.Equals("BackgroundCopyManager") ||
                                assemblyName.Equals("Microsoft.Web.Services3") ||
                                assemblyName.Equals("System.Data.SQLite"))
                            {
                                // Only assemblies whose simple name starts with the listed prefix
                                // or equals one of the listed names are recorded, and for those
                                // the full display name is looked up and described.
                                string assemblyFullName = FusionComApiInterop.GetAssemblyFullName(current);
                                gacFiles.AddInfo(new AssemblyDetailInfo(assemblyFullName));
                            }
                        }
                        finally
                        {
                            Marshal.FreeCoTaskMem(assemblyNameBuffer);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // An exception inside the loop ends the enumeration, but assemblies already added
                // stay in the GAC Files section.
                mLog.Error("Failed to collect assembly info.", e);
            }
        }

        #endregion Private static methods
    }
}
