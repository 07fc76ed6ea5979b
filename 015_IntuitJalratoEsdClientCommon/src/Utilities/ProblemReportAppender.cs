/*
 * Gathers diagnostic data about the machine, the current user and the update service installation,
 * and adds it to a problem report as named info sections and file attachments. The public entry
 * point first writes a version marker. If a marker with the same version is already present, it
 * stops, so repeated calls on one report append the data only once. Otherwise it runs a fixed
 * sequence of private appenders and checks the optional cancel flag between them. Most appenders
 * add their CustomInfo to the report before filling it. Some catch and log their own exceptions,
 * while others let exceptions escape and end the remaining steps. The only shared state is the
 * static logger.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Reflection;
using System.Configuration;
using System.Management;
using System.Runtime.ConstrainedExecution;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using Intuit.Jalrato.Esd.Client.Common.Logging;
using Intuit.Jalrato.Map.Features.Reporter;
using Intuit.Jalrato.Esd.Core.Specific.Utilities;
using Intuit.Jalrato.Esd.Core.Specific.Native;
using Intuit.Jalrato.Map.Features.Metrix;

namespace Intuit.Jalrato.Esd.Client.Common.Utilities
{
   /// <summary>
   /// Utility class for adding IES specific diagnostic info into a Problem Report
   /// </summary>
   public static class ProblemReportAppender
   {
      /// <summary>
      /// Applied twice: each event log contributes at most this many of its highest-indexed
      /// entries, and the merged file keeps at most this many of the newest. For a log of 250
      /// entries, the reader visits indices 249 down to 150.
      /// </summary>
      private const int MAX_EVENT_LOG_ENTRIES = 100;
      /// <summary>
      /// The subfolder under the client log directory and the file name that CollectEventLogEntries
      /// rewrites on every run.
      /// </summary>
      private const string EVENT_LOG_SUBDIRECTORY = "Events";
      private const string EVENT_LOG_FILE_NAME = "EventLog.txt";

      /// <summary>
      /// Appends ESD Diagnostic Info to the specified Problem Report by adding
      /// Windows OS and AMP related info as well as any files AMP needs in the report.
      /// </summary>
      /// <param name="report">The report to append to</param>
      public static void AppendEsdDiagnosticInfo( Report report )
      {
         // Passing null turns off every cancellation check, because each check tests the event
         // args for null before reading Canceled.
         AppendEsdDiagnosticInfo( report, null );
      }

      /// <summary>
      /// Appends ESD Diagnostic Info to the specified Problem Report by adding
      /// Windows OS and AMP related info as well as any files AMP needs in the report.
      /// </summary>
      /// <param name="report">The report to append to</param>
      /// <param name="appendToReportEventArgs">The event args that lets us check for cancellation</param>
      public static void AppendEsdDiagnosticInfo( Report report, AppendToReportEventArgs appendToReportEventArgs )
      {
         mLog.Debug( "Appending Version Info" );
         // AppendVersionInfo is both the guard and the first section written. False means a marker
         // with the same display name and the same version value is already present, so none of
         // the other data is appended a second time.
         Boolean reportAppended = AppendVersionInfo( report );
         if ( !reportAppended )
         {
            mLog.Debug( "We've already written our data to this report." );
            return;
         }
         Stopwatch stopWatch = new Stopwatch();
         stopWatch.Start();
         mLog.Debug( "Appending User Info" );
         report.AddInfo( new UserInfo() );
         // Cancellation is polled only between steps. A step that has started runs to completion,
         // and sections already added stay in the report with no cleanup.
         if( appendToReportEventArgs != null && appendToReportEventArgs.Canceled ) { return; }
         // Only OS major version 6 and later (Windows Vista onward) gets the ExtendedUserInfo
         // section; earlier systems skip it entirely.
         if( Environment.OSVersion.Version.Major >= 6 )
         {
            mLog.Debug( "Appending Extended User Info" );
            AppendExtendedUserInfo( report );
         }
         if( appendToReportEventArgs != null && appendToReportEventArgs.Canceled ) { return; }
         mLog.Debug( "Appending Culture info" );
         AppendCultureInfo( report );
         if( appendToReportEventArgs != null && appendToReportEventArgs.Canceled ) { return; }
         mLog.Debug( "Appending System File Info" );
         AppendSystemFileInfo( report );
         if( appendToReportEventArgs != null && appendToReportEventArgs.Canceled ) { return; }
         mLog.Debug( "Appending Disk Space" );
         AppendDiskSpace( report );
         if( appendToReportEventArgs != null && appendToReportEventArgs.Canceled ) { return; }
         mLog.Debug( "Appending Performance Info" );
         report.AddInfo( new PerformanceInfo() );
         if( appendToReportEventArgs != null && appendToReportEventArgs.Canceled ) { return; }
         mLog.Debug( "Appending InstalledProducts Info" );
         report.AddInfo( new InstalledProductsInfo( true ) );
         if( appendToReportEventArgs != null && appendToReportEventArgs.Canceled ) { return; }
         mLog.Debug( "Appending Processes Info" );
         AppendProcessesInfo( report );
         if( appendToReportEventArgs != null && appendToReportEventArgs.Canceled ) { return; }
         mLog.Debug( "Appending Network Diagnostics Info" );
         AppendNetworkDiagnosticsInfo( report );
         if( appendToReportEventArgs != null && appendToReportEventArgs.Canceled ) { return; }
         mLog.Debug( "Appending Windows Update Log" );
         AppendWindowsUpdateLog( report );
         if( appendToReportEventArgs != null && appendToReportEventArgs.Canceled ) { return; }
         mLog.Debug( "Appending Registry Info" );
         AppendRegistryInfo( report );
         if( appendToReportEventArgs != null && appendToReportEventArgs.Canceled ) { return; }
         mLog.Debug( "Appending Services Info" );
         AppendServicesInfo( report );
         if( appendToReportEventArgs != null && appendToReportEventArgs.Canceled ) { return; }
         mLog.Debug( "Appending GacFiles Info" );
         AppendAssemblyInfoFromGacFiles( report );
         if( appendToReportEventArgs != null && appendToReportEventArgs.Canceled ) { return; }
         mLog.Debug( "Appending CommonFiles Info" );
         AppendAssemblyInfoFromCommonFiles( report );
         if( appendToReportEventArgs != null && appendToReportEventArgs.Canceled ) { return; }
         mLog.Debug( "Appending RestartManager Info" );
         AppendRestartManagerInfo( report );
         if( appendToReportEventArgs != null && appendToReportEventArgs.Canceled ) { return; }
         mLog.Debug( "Appending UpdateService Info" );
         AppendUpdateServiceInfo( report );
         if( appendToReportEventArgs != null && appendToReportEventArgs.Canceled ) { return; }
         mLog.Debug( "Appending AppConfigFile Info" );
         AppendAppConfigFile( report );
         if( appendToReportEventArgs != null && appendToReportEventArgs.Canceled ) { return; }
         mLog.Debug( "Appending Windows Firewall Info" );
         AppendWindowsFirewallInfo( report );
         if( appendToReportEventArgs != null && appendToReportEventArgs.Canceled ) { return; }
         mLog.Debug( "Appending Metrix Info" );
         // Metrix info is the last step, so there is no cancellation check after it.
         AppendMetrixInfo( report );
         mLog.Debug( "Finished appending info" );
         stopWatch.Stop();
      }

      private static void AppendExtendedUserInfo( Report report )
      {
         // The section is added before it is filled. If any query throws, the section remains with
         // the pairs written so far, plus an Error pair holding the full exception text.
         CustomInfo info = new CustomInfo( "ExtendedUserInfo" );
         report.AddInfo( info );
         try
         {
            // Get UAC (User Access Control) Settings - "Windows 7 - Always notify", "Vista - EnableLUA"
            // http://msdn.microsoft.com/en-us/library/dd835564(VS.85).aspx
            info.AddCustomNameValuePair( "IsUacEnabled", WindowsUtilities.IsUacEnabled.ToString() );
            Boolean? isCurrentUserElevatableToAnAdmin = WindowsUtilities.IsCurrentUserElevatableToAnAdmin();
            // A null result is recorded as the literal "<null>", so the key is always present even
            // when elevation can't be determined.
            info.AddCustomNameValuePair( "IsCurrentUserElevatableToAnAdmin", isCurrentUserElevatableToAnAdmin.HasValue ? isCurrentUserElevatableToAnAdmin.ToString()  : "<null>" );
            info.AddCustomNameValuePair( "IsCurrentUserRunningAsAnAdmin", WindowsUtilities.IsCurrentUserRunningAsAnAdmin().ToString() );
            mLog.Debug( "Finished appending extended user info" );
         }
         catch( Exception e )
         {
            mLog.Error( e );
            info.AddCustomNameValuePair( "Error", e.ToString() );
         }
      }

      private static void AppendCultureInfo( Report report )
      {
         CustomInfo info = new CustomInfo( "CultureInfo" );
         report.AddInfo( info );
         try
         {
            // Each value is the English name, " - ", and the culture name, for example "English
            // (United States) - en-US".
            info.AddCustomNameValuePair( "CurrentCulture", CultureInfo.CurrentCulture.EnglishName + " - " + CultureInfo.CurrentCulture.ToString() );
            info.AddCustomNameValuePair( "CurrentUICulture", CultureInfo.CurrentUICulture.EnglishName + " - " + CultureInfo.CurrentUICulture.ToString() );
            info.AddCustomNameValuePair( "InstalledUICulture", CultureInfo.InstalledUICulture.EnglishName + " - " + CultureInfo.InstalledUICulture.ToString() );
            mLog.Debug( "Finished appending culture info" );
         }
         catch( Exception e )
         {
            mLog.Error( e );
            info.AddCustomNameValuePair( "Error", e.ToString() );
         }
      }

      private static void AppendSystemFileInfo( Report report )
      {
         // There is no exception handling here. If a FileDetailInfo constructor throws, the
         // exception leaves AppendEsdDiagnosticInfo and the later steps don't run.
         CustomInfo info = new CustomInfo( "SystemFiles" );
         report.AddInfo( info );
         // get the msiexec file version
         String systemFolder = Environment.GetFolderPath( Environment.SpecialFolder.System );
         mLog.Debug( "Appending msiexec.exe" );
         info.AddInfo( new FileDetailInfo( Path.Combine( systemFolder, "msiexec.exe" ) ) );
         mLog.Debug( "Appending shdocvw.dll" );
         info.AddInfo( new FileDetailInfo( Path.Combine( systemFolder, "shdocvw.dll" ) ) );
         mLog.Debug( "Appending InetClnt.dll" );
         info.AddInfo( new FileDetailInfo( Path.Combine( systemFolder, "InetClnt.dll" ) ) );
         mLog.Debug( "Appending wininet.dll" );
         info.AddInfo( new FileDetailInfo( Path.Combine( systemFolder, "wininet.dll" ) ) );
         mLog.Debug( "Appending crypt32.dll" );
         info.AddInfo( new FileDetailInfo( Path.Combine( systemFolder, "crypt32.dll" ) ) );
         mLog.Debug( "Appending kernel32.dll" );
         info.AddInfo( new FileDetailInfo( Path.Combine( systemFolder, "kernel32.dll" ) ) );


         String programFilesFolder = Environment.GetFolderPath( Environment.SpecialFolder.ProgramFiles );
         mLog.Debug( "Appending iexplore.exe" );
         info.AddInfo( new FileDetailInfo( Path.Combine( programFilesFolder, "Internet Explorer\\iexplore.exe" ) ) );
         mLog.Debug( "Finished appending system files info" );
      }

      private static void AppendDiskSpace( Report report )
      {
         try
         {
            String folder = Environment.GetFolderPath( Environment.SpecialFolder.CommonApplicationData );
            // The volume is everything up to and including the first volume separator. For
            // "C:\ProgramData", IndexOf(':') is 1, so Substring(0, 2) gives "C:".
            String volume = folder.Substring(0, folder.IndexOf( Path.VolumeSeparatorChar ) + 1);
            // The section is created only after the volume is computed. A failure before this
            // point leaves no DiskInfo section, and a later failure leaves just the Volume pair.
            CustomInfo info = new CustomInfo( "DiskInfo" );
            report.AddInfo( info );
            info.AddCustomNameValuePair( "Volume", volume );

            UInt64 bytesAvailable;
            UInt64 totalBytes;
            UInt64 totalFreeBytes;
            Kernel32NativeMethods.GetDiskFreeSpaceEx( volume, out bytesAvailable, out totalBytes, out totalFreeBytes );
            // The byte counts use the invariant format, so they contain no culture-specific group
            // separators.
            info.AddCustomNameValuePair( "FreeBytesAvailable", bytesAvailable.ToString( NumberFormatInfo.InvariantInfo ) );
            info.AddCustomNameValuePair( "TotalNumberOfBytes", totalBytes.ToString( NumberFormatInfo.InvariantInfo ) );
            info.AddCustomNameValuePair( "TotalNumberOfFreeBytes", totalFreeBytes.ToString( NumberFormatInfo.InvariantInfo ) );
         }
         catch( Exception err )
         {
            mLog.Error( "Failed to get disk info for C: drive", err );
         }
      }

      /// <summary>
      /// returns "false" if Version Info has already been writen to this report
      /// </summary>
      private static Boolean AppendVersionInfo( Report report )
      {
         const string INFO_DISPLAY_NAME = "ESD Version";
         const string NAME = "Version";
         // The version comes from the assembly that contains this class, so every caller linked to
         // the same build compares the same string.
         String version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
         // We can have mulitple version info.  Check to make sure we haven't
         // written our version info to this report yet
         ReportInfoEnumerator reportInfos = report.ReportInfos;
         while( reportInfos.MoveNext() )
         {
            ReportInfo reportInfo = reportInfos.Current;
            if( reportInfo.InfoDisplayName == INFO_DISPLAY_NAME )
            {
               CustomInfo customInfo = reportInfo as CustomInfo;
               if( customInfo != null )
               {
                  String otherVersion = customInfo.SelectSingleNameValuePairValue( NAME );
                  if( otherVersion == version )
                  {
                     return false;
                  }
               }
            }
         }
         // The marker goes in before any other data. It therefore marks the report even if a later
         // step throws or is canceled, and a second call will then skip everything.
         CustomInfo versionInfo = new CustomInfo( INFO_DISPLAY_NAME );
         versionInfo.AddCustomNameValuePair( NAME, version );
         report.AddInfo( versionInfo );
         return true;
      }

      private static void AppendAssemblyInfoFromCommonFiles( Report report )
      {
         CustomInfo info = new CustomInfo( "CommonProgramFiles" );
         report.AddInfo( info );
         // GetFiles without a search option lists only the directory's top level; subfolders are
         // not examined.
         DirectoryInfo appdataDirectory = new DirectoryInfo( ClientDirectoryUtilities.GetUpdateServiceProgramFilesDirectory() );
         FileInfo[] files = appdataDirectory.GetFiles();
         foreach( FileInfo file in files )
         {
            // Config and manifest files get a detail entry and are also attached. Executables and
            // DLLs get only detail entries, and other extensions are ignored. EndsWith here is
            // case-sensitive, so "X.DLL" falls into neither branch.
            if( file.FullName.EndsWith( ".config" ) || file.FullName.EndsWith( ".manifest" ) )
            {
               info.AddInfo( new FileDetailInfo( file.FullName ) );
               report.AddAttachment( file.FullName );
            }
            else if( file.FullName.EndsWith( ".exe" ) || file.FullName.EndsWith( ".dll" ) )
            {
               if (file.FullName.EndsWith("IntuitUpdateServiceWin32Resources.dll"))
               { // Win32 resource only DLLs, so we use FileDetailInfo since AssemblyDetailInfo wouldn't cover it.
                  info.AddInfo(new FileDetailInfo(file.FullName));
               }
               else
               {
                  info.AddInfo( new AssemblyDetailInfo( file.FullName ) );
               }
            }
         }
      }

      private static void AppendRegistryInfo( Report report )
      {
         CustomInfo info = new CustomInfo( "RegistryEntries" );
         report.AddInfo( info );
         // The two update service keys are read from the machine hive. The Windows Installer
         // policy key is read from both the machine and the current-user hives.
         info.AddInfo( new RegistryContentsInfo( RootKey.LocalMachine, "Software\\Intuit\\Common\\Update Service" ) );
         info.AddInfo( new RegistryContentsInfo( RootKey.LocalMachine, "Software\\Intuit\\Common\\Update Service v4" ) );
         info.AddInfo( new RegistryContentsInfo( RootKey.LocalMachine, @"Software\Policies\Microsoft\Windows\Installer" ) );
         info.AddInfo( new RegistryContentsInfo( RootKey.CurrentUser, @"Software\Policies\Microsoft\Windows\Installer" ) );
      }

      private static void AppendRestartManagerInfo( Report report )
      {
         // The path is fixed under the current user's local application data folder.
         String appRestarterInfoFilePath = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData ), "Intuit\\Common\\Update Service\\Application Restart Support\\Application Restart Info.txt" );
         CustomInfo info = new CustomInfo( "ApplicationRestartInfo" );
         report.AddInfo( info );
         // The restart info file is both described in a section and attached as a whole.
         info.AddInfo( new FileDetailInfo( appRestarterInfoFilePath ) );
         report.AddAttachment( appRestarterInfoFilePath );
      }

      private static void AppendAppConfigFile( Report report )
      {
         // ConfigurationUserLevel.None opens the running executable's own config. HasFile is false
         // when no config file exists on disk, and then nothing is attached.
         Configuration config = ConfigurationManager.OpenExeConfiguration( ConfigurationUserLevel.None );
         if( config != null && config.HasFile )
         {
            report.AddAttachment( config.FilePath );
         }
      }

      private static void AppendWindowsFirewallInfo( Report report )
      {
         // Only an attachment is added for the firewall log, with no info section. The file sits
         // in the current user's temp folder, and whether it exists is not checked here.
         String firewallLogFile = Path.Combine( Path.GetTempPath(), "Intuit.Jalrato.Map.Features.WindowsFirewallLog.txt" );
         report.AddAttachment( firewallLogFile );
      }

      private static void AppendMetrixInfo( Report report )
      {
         try
         {
            // The Metrix library supplies its own appender. Errors from it are logged and do not
            // reach the caller.
            Intuit.Jalrato.Map.Features.Metrix.ProblemReporter.CreateReportAppender().AppendToReport( report );
         }
         catch( Exception err )
         {
            mLog.Error( "Failed to get Metrix Info", err );
         }
      }

      private static void AppendNetworkDiagnosticsInfo( Report report )
      {
         try
         {
            String systemFolder = Environment.GetFolderPath( Environment.SpecialFolder.System );
            String hostsFilePath = Path.Combine( systemFolder, "drivers\\etc\\hosts" );
            // The hosts file is attached before ipconfig runs, so a failure to start or read
            // ipconfig still leaves the hosts attachment in place.
            report.AddAttachment( hostsFilePath );

            ProcessStartInfo procStartInfo = new ProcessStartInfo( "ipconfig.exe" );
            procStartInfo.Arguments = "/all";
            procStartInfo.CreateNoWindow = true;
            // UseShellExecute must be false for RedirectStandardOutput to be allowed.
            // CreateNoWindow and the hidden style keep a console from appearing.
            procStartInfo.UseShellExecute = false;
            procStartInfo.ErrorDialog = false;
            procStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            procStartInfo.RedirectStandardOutput = true;

            Process process = Process.Start( procStartInfo );
            StringBuilder stringBuilder = new StringBuilder();
            String result;
            if( process != null )
            {
               // Standard output is read to the end before WaitForExit. Waiting first could leave
               // ipconfig blocked on a full output pipe while this thread waits for it to exit.
               while( (result = process.StandardOutput.ReadLine()) != null )
               {
                  stringBuilder.AppendLine( result );
               }
               // Wait for the process to exit.
               process.WaitForExit(); 
            }

            // If Process.Start returned null, the section is still added, and "IPConfig Output" is
            // empty.
            CustomInfo diagnosticInfo = new CustomInfo( "NetworkDiagnosticsInfo" );
            report.AddInfo( diagnosticInfo );
            diagnosticInfo.AddCustomNameValuePair( "IPConfig Output", stringBuilder.ToString() );
         }
         catch( Exception err )
         {
            mLog.Error( "Failed to get Network Diagnostics Info", err );
         }
      }

      private static void AppendWindowsUpdateLog( Report report )
      {
         try
         {
            string folder = Environment.ExpandEnvironmentVariables( "%windir%" );
            // %windir% is expanded to the Windows folder, giving for example
            // "C:\Windows\WindowsUpdate.log".
            String windowsUpdateLogFilePath = Path.Combine( folder, "WindowsUpdate.log" );
            report.AddAttachment( windowsUpdateLogFilePath );
         }
         catch( Exception err )
         {
            mLog.Error( "Failed to get Windows Update log", err );
         }
      }

      private static void AppendUpdateServiceInfo( Report report )
      {
         CustomInfo info = new CustomInfo( "UpdateServiceFileInfo" );
         report.AddInfo( info );
         DirectoryInfo updateServiceDirectory = new DirectoryInfo( ClientDirectoryUtilities.GetAppDataVersionIndependentDirectory() );
         // The same directory is described twice, with the two boolean flags swapped between the
         // calls.
         info.AddInfo( new DirectoryDetailInfo( updateServiceDirectory.FullName, true, false ) );
         info.AddInfo( new DirectoryDetailInfo( updateServiceDirectory.FullName, false, true ) );

         // The event log file is written at this point, after the directory details and before the
         // subfolder attachments are gathered.
         CollectEventLogEntries();

         // Only subdirectories are walked for attachments; files sitting directly in the service
         // directory are not attached here.
         DirectoryInfo[] bitsInfo = updateServiceDirectory.GetDirectories();
         foreach( DirectoryInfo dir in bitsInfo )
         {
            AddAttachments( report, dir );
         }
      }

      private static void CollectEventLogEntries()
      {
         try
         {
            mLog.Debug( "Collecting event log entries" );
            string eventLogDirectory = Path.Combine( ClientDirectoryUtilities.GetLogFileDirectory(), EVENT_LOG_SUBDIRECTORY );
            DirectoryUtilities.CreateDirectoryIfMissing( eventLogDirectory, true );
            string eventLog = Path.Combine( eventLogDirectory, EVENT_LOG_FILE_NAME );
            // The old file must be deleted because the stream below uses FileMode.CreateNew, which
            // throws if the file already exists.
            if( File.Exists( eventLog ) )
            {
               File.Delete( eventLog );
            }

            List<ComparableEventLogEntry> entries = new List<ComparableEventLogEntry>();
            AddEventLogEntriesToList( "Application", entries );
            AddEventLogEntriesToList( "System", entries );
            // Sorting uses ComparableEventLogEntry.CompareTo, so the merged list runs from oldest
            // to newest by TimeGenerated across both logs.
            entries.Sort();

            using( StreamWriter file = new StreamWriter( new FileStream( eventLog, FileMode.CreateNew, FileAccess.Write, FileShare.None ) ) )
            {
               // The loop walks backward from the newest entry, so the file lists the newest first
               // and holds at most MAX_EVENT_LOG_ENTRIES lines. With 180 merged entries, it writes
               // indices 179 down to 80.
               for( int i = entries.Count - 1; 
                     i >= 0 && entries.Count - i <= MAX_EVENT_LOG_ENTRIES; i-- )
               {
                  file.WriteLine( entries[i].ToString() );
               }
            }
         }
         catch( Exception err )
         {
            // A failure is only logged. The report gets no error section, and a partly written
            // file may remain.
            mLog.Error( "Failed to collect event log entries.", err );
         }
      }

      private static void AddEventLogEntriesToList( string logName, List<ComparableEventLogEntry> entries )
      {
         if( EventLog.Exists( logName ) )
         {
            using( EventLog eventLog = new EventLog( logName ) )
            {
               // Entries.Count is read again on every iteration. The walk starts at the highest
               // index and stops after MAX_EVENT_LOG_ENTRIES entries or at index 0, whichever
               // comes first.
               for( Int32 i = eventLog.Entries.Count - 1;
                     i >= 0 && (eventLog.Entries.Count - i) <= MAX_EVENT_LOG_ENTRIES; i-- )
               {
                  // The timestamp is kept beside the formatted text so that sorting compares
                  // times, not strings.
                  entries.Add( new ComparableEventLogEntry( eventLog.Entries[i].TimeGenerated,
                        ConvertEventLogEntryToString( logName, eventLog.Entries[i] ) ) );
               }
            }
         }
         else
         {
            mLog.Error( "Event log '" + logName + "' does not exist." );
         }
      }

      private static string ConvertEventLogEntryToString( string logName, EventLogEntry entry )
      {
         // This builds one tab-separated line: log name, time, entry type, instance ID, source,
         // user name (or "N/A" when null) and message.
         StringBuilder builder = new StringBuilder();

         builder.Append( logName );
         builder.Append( '\t' );
         // This gives a 12-hour time with milliseconds after a colon and an AM/PM marker. The
         // invariant culture keeps the layout the same on every machine.
         builder.Append( entry.TimeGenerated.ToString( "MM/dd/yyyy hh:mm:ss:fff tt", DateTimeFormatInfo.InvariantInfo ) );
         builder.Append( '\t' );
         builder.Append( entry.EntryType.ToString() );
         builder.Append( '\t' );
         builder.Append( entry.InstanceId.ToString( NumberFormatInfo.InvariantInfo ) );
         builder.Append( '\t' );
         builder.Append( entry.Source );
         builder.Append( '\t' );
         builder.Append( ((entry.UserName != null) ? entry.UserName : "N/A") );
         builder.Append( '\t' );
         builder.Append( entry.Message );

         string text = builder.ToString();
         // Carriage returns are removed and newlines become spaces, so each entry stays on one
         // line. "a\r\nb" becomes "a b".
         text = text.Replace( "\r", null );
         return text.Replace( '\n', ' ' );
      }

      private static void AppendServicesInfo( Report report )
      {
         // Unlike most sections, this one is filled before it is added to the report. An exception
         // from a ServiceInfo constructor therefore leaves no WindowsServices section at all.
         CustomInfo info = new CustomInfo( "WindowsServices" );
         mLog.Debug( "Appending 'Intuit Update Service v4' info" );
         info.AddInfo( new ServiceInfo( "IntuitUpdateServicev4" ) );
         mLog.Debug( "Appending 'Intuit Update Service' info" );
         info.AddInfo( new ServiceInfo( "IntuitUpdateService" ) );
         mLog.Debug( "Appending 'Background Intelligent Transfer Service' info" );
         info.AddInfo( new ServiceInfo( "BITS" ) );
         mLog.Debug( "Appending 'Windows Update' or 'Automatic Updates' service info" );
         info.AddInfo( new ServiceInfo( "wuauserv" ) );
         mLog.Debug( "Appending 'Windows Installer' service info" );
         info.AddInfo( new ServiceInfo( "msiserver" ) );
         report.AddInfo( info );
      }

      private static void AppendProcessesInfo( Report report )
      {
         try
         {
            // The whole section is added only after every process has been handled. Any exception
            // drops the entire section, and the failure is only logged.
            CustomInfo runningProcessesInfo = new CustomInfo( "RunningProcesses" );
            Process[] processes = Process.GetProcesses();
            foreach( Process process in processes )
            {
               CustomInfo runningProcessInfo = new CustomInfo( "Process" );
               runningProcessInfo.AddCustomNameValuePair( "Name", process.ProcessName );
               runningProcessInfo.AddCustomNameValuePair( "ID", process.Id.ToString( NumberFormatInfo.InvariantInfo ) );
               // Processes without a window report an empty title, and in that case the key is
               // left out.
               if( process.MainWindowTitle != null && process.MainWindowTitle.Length > 0 )
               {
                  runningProcessInfo.AddCustomNameValuePair( "MainWindowTitle", process.MainWindowTitle );
               }
               // Some processes don't have a main window or don't have a main module for one reason or
               // another.  Ignorring it for now.  At least we added the process name info above.
               if( IsProcessFileVersionInfoAccessible( process ) )
               {
                  // MainModule is read again after the probe. The probe's try/catch exists so that
                  // processes whose module can't be opened only lose their file details.
                  FileVersionInfo fileVersionInfo = process.MainModule.FileVersionInfo;
                  runningProcessInfo.AddCustomNameValuePair( "FileDescription", fileVersionInfo.FileDescription );
                  runningProcessInfo.AddCustomNameValuePair( "CompanyName", fileVersionInfo.CompanyName );
                  runningProcessInfo.AddCustomNameValuePair( "FileName", fileVersionInfo.FileName );
                  runningProcessInfo.AddCustomNameValuePair( "FileVersion", fileVersionInfo.FileVersion );
                  runningProcessInfo.AddCustomNameValuePair( "InternalName", fileVersionInfo.InternalName );
                  runningProcessInfo.AddCustomNameValuePair( "OriginalFilename", fileVersionInfo.OriginalFilename );
                  runningProcessInfo.AddCustomNameValuePair( "Comments", fileVersionInfo.Comments );
                  runningProcessInfo.AddCustomNameValuePair( "Language", fileVersionInfo.Language );
                  runningProcessInfo.AddCustomNameValuePair( "ProductName", fileVersionInfo.ProductName );
                  runningProcessInfo.AddCustomNameValuePair( "ProductVersion", fileVersionInfo.ProductVersion );
                  runningProcessInfo.AddCustomNameValuePair( "LegalCopyright", fileVersionInfo.LegalCopyright );
                  // The SpecialBuild value is recorded only when the version resource flags the
                  // file as a special build.
                  if( fileVersionInfo.IsSpecialBuild )
                  {
                     runningProcessInfo.AddCustomNameValuePair( "SpecialBuild", fileVersionInfo.SpecialBuild );
                  }
               }
               runningProcessesInfo.AddInfo( runningProcessInfo );
            }                  
            report.AddInfo( runningProcessesInfo );
         }
         catch( Exception err )
         {
            mLog.Error( "Failed to collect running processes info.", err );
         }
      }

      /// <summary>
      /// Reading MainModule can throw for processes this one can't open, such as system processes.
      /// Any exception is turned into false rather than passed on.
      /// </summary>
      private static Boolean IsProcessFileVersionInfoAccessible( Process process )
      {
         try
         {
            if( process.MainModule != null && process.MainModule.FileVersionInfo != null )
            {
               return true;
            }
            return false;
         }
         catch( Exception)
         {
            return false;
         }
      }

      #region Helper Classes

      /// <summary>
      /// Pairs a timestamp with an already formatted log line. Ordering compares only the
      /// timestamps, so List.Sort arranges entries oldest first, and two entries with equal times
      /// have no guaranteed order between them. Comparing against any other type throws
      /// ArgumentException.
      /// </summary>
      private class ComparableEventLogEntry : IComparable
      {
         private DateTime mTimeGenerated;
         private string mEntry;

         public ComparableEventLogEntry( DateTime timeGenerated, string entry )
         {
            mTimeGenerated = timeGenerated;
            mEntry = entry;
         }

         ///<summary>
         ///Returns a "String" containing the unformatted Event Log entry.
         ///</summary>
         ///<returns>
         ///A "String" containing the unformatted Event Log entry.
         ///</returns>
         ///<filterpriority>1</filterpriority>
         public override string ToString()
         {
            // Returns the stored line unchanged; CollectEventLogEntries writes exactly this text.
            return mEntry;
         }

         public int CompareTo( object obj )
         {
            if( obj is ComparableEventLogEntry )
            {
               return mTimeGenerated.CompareTo( ((ComparableEventLogEntry) obj).mTimeGenerated );
            }
            else
            {
               throw new ArgumentException( "Object is not a ComparableEventLogEntry.", "obj" );
            }
         }
      }

      #endregion

      /// <summary>
      /// Recursive walk controlled by marker files. ProblemReporterFolder.ignore skips the folder
      /// and all of its subfolders. ProblemReporterFiles.ignore skips only that folder's own files,
      /// while its subfolders are still visited. For example, a Files marker in A still lets A\B be
      /// attached.
      /// </summary>
      private static void AddAttachments( Report report, DirectoryInfo directory )
      {
         String fileToIgnoreFilePath = Path.Combine( directory.FullName, "ProblemReporterFolder.ignore" );
         if( File.Exists( fileToIgnoreFilePath ) )
         {
            return;
         }
    
         String filesToIgnoreFilePath = Path.Combine( directory.FullName, "ProblemReporterFiles.ignore" );
         if( !File.Exists( filesToIgnoreFilePath ) )
         {
            report.AddAttachments( directory.FullName, false );
         }

         DirectoryInfo[] subDirectories = directory.GetDirectories();
         foreach( DirectoryInfo subdir in subDirectories )
         {
            AddAttachments( report, subdir );
         }
      }

      private static void AppendAssemblyInfoFromGacFiles( Report report )
      {
         // The section is added before the enumerator is created. If creation fails,
         // ThrowExceptionForHR raises outside the try, so the exception reaches the caller
         // unlogged and the empty section remains.
         CustomInfo info = new CustomInfo( "GlobalAssemblyCacheFiles" );
         report.AddInfo( info );
         IAssemblyEnum assemblyEnum;
         int hr = FusionComApiInterop.CreateAssemblyEnum(out assemblyEnum, IntPtr.Zero, IntPtr.Zero, 2, IntPtr.Zero);
         Marshal.ThrowExceptionForHR( hr );
         try
         {
            IAssemblyName assemblyName;
            // GetNextAssembly returns 0 while it yields an assembly. Any other result ends the
            // loop.
            while( assemblyEnum.GetNextAssembly( IntPtr.Zero, out assemblyName, 0 ) == 0 )
            {
               String name = null;
               int cchNameSize = 0;
               // This is the two-call size pattern. The first call, with no buffer, reports the
               // name length in characters. Only the insufficient-buffer result goes on; any other
               // result skips the assembly silently.
               hr = assemblyName.GetName( ref cchNameSize, IntPtr.Zero );
               const int ERROR_INSUFFICIENT_BUFFER = unchecked((int) 0x8007007A);
               if( hr == ERROR_INSUFFICIENT_BUFFER )
               {
                  // The length is multiplied by 2 because the name is UTF-16, with two bytes per
                  // character, which PtrToStringUni then reads.
                  IntPtr ptrNameBuffer = Marshal.AllocCoTaskMem( cchNameSize * 2 );
                  try
                  {
                     hr = assemblyName.GetName( ref cchNameSize, ptrNameBuffer );
                     Marshal.ThrowExceptionForHR( hr );
                     name = Marshal.PtrToStringUni( ptrNameBuffer );
                     // The filter works on the simple name: a prefix match or a few exact names.
                     // Only matching assemblies get their full display name resolved and recorded.
                     if( name.StartsWith("Intuit.Jalrato.") || name.Equals("log4net") || name.Equals("BackgroundCopyManager") || name.Equals("Microsoft.Web.Services3")
                         || name.Equals("System.Data.SQLite"))
                     {
                        String fullName = FusionComApiInterop.GetAssemblyFullName( assemblyName );
                        info.AddInfo( new AssemblyDetailInfo( fullName ) );
                     }
                  }
                  finally
                  {
                     // The unmanaged buffer is freed even when ThrowExceptionForHR or the name
                     // lookup throws.
                     Marshal.FreeCoTaskMem( ptrNameBuffer );
                  }
               }
            }
         }
         catch( Exception err )
         {
            mLog.Error( "Failed to collect assembly info.", err );
         }
      }

      /// <summary>
      /// One logger, bound to this class's type, is shared by every method in it.
      /// </summary>
      private static ClientLogger mLog = ClientLogger.GetInstance( MethodBase.GetCurrentMethod().DeclaringType );
   }
}
