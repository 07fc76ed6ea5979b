/*
 * Builds the XML sections of a diagnostic report. Each ReportInfo subclass writes one Info element
 * named by its display name and gathers its facts when Write is called, not when it is built.
 * Write opens the element, lets the subclass's WriteContent fill it, and turns any exception into
 * an Error value, so one failing section does not stop the sections after it. CustomInfo nests
 * other infos by calling their Write in turn, and DirectoryDetailInfo reuses
 * FileDetailInfo.WriteFile for each file it lists. The facts come from the environment, the
 * current process, the registry, the file system, loaded assemblies and the service manager.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.ServiceProcess;
using System.Xml;
using Microsoft.Win32;

namespace Intuit.Jalrato.Map.Features.Reporter
{
    /// <summary>
    /// One section of a report, written as an Info element named by its display name.
    /// </summary>
    public abstract class ReportInfo
    {
        protected ReportInfo(string infoDisplayName)
        {
            InfoDisplayName = infoDisplayName;
        }

        /// <summary>
        /// Becomes the name attribute of the Info element. Only the constructor sets it.
        /// </summary>
        public string InfoDisplayName { get; private set; }

        /// <summary>
        /// The writer must be at a point where an element may start. The catch sits inside the Info
        /// element, so values written before a failure stay and the Error value follows them. For
        /// example, a FileDetailInfo that wrote Path and then failed on its version lookup yields
        /// Path, then Error.
        /// </summary>
        internal void Write(XmlWriter writer)
        {
            writer.WriteStartElement("Info");
            writer.WriteAttributeString("name", InfoDisplayName);
            try
            {
                WriteContent(writer);
            }
            catch (Exception ex)
            {
                // Only the message is kept; the exception's type and stack trace are not written.
                WriteValue(writer, "Error", ex.Message);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the facts of this section; an exception is written in their place.
        /// </summary>
        protected abstract void WriteContent(XmlWriter writer);

        /// <summary>
        /// Every fact is one Value element with a name attribute and the value as text. The
        /// invariant culture makes numbers and dates read the same on every machine, so 1.5 never
        /// becomes "1,5". A null value is written as an empty element.
        /// </summary>
        protected static void WriteValue(XmlWriter writer, string name, object value)
        {
            writer.WriteStartElement("Value");
            writer.WriteAttributeString("name", name);
            writer.WriteString(Convert.ToString(value, CultureInfo.InvariantCulture) ?? "");
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Name/value pairs and nested infos that the caller chooses.
    /// </summary>
    public class CustomInfo : ReportInfo
    {
        /// <summary>
        /// Pairs keep their insertion order and their duplicates, so the same name can be written
        /// more than once.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> mPairs = new List<KeyValuePair<string, string>>();
        /// <summary>
        /// Nested sections, written inside this section's Info element after all of the pairs.
        /// </summary>
        private readonly List<ReportInfo> mInfos = new List<ReportInfo>();

        public CustomInfo(string infoDisplayName)
            : base(infoDisplayName)
        {
        }

        public void AddCustomNameValuePair(string name, string value)
        {
            mPairs.Add(new KeyValuePair<string, string>(name, value));
        }

        /// <summary>
        /// Nothing checks for null here. A null entry makes WriteContent throw, and Write then
        /// records that as an Error value after the pairs.
        /// </summary>
        public void AddInfo(ReportInfo info)
        {
            mInfos.Add(info);
        }

        /// <summary>
        /// The value of the first pair of that name, or null.
        /// </summary>
        public string SelectSingleNameValuePairValue(string name)
        {
            // Searches in insertion order with case-sensitive ordinal comparison, so the earliest
            // duplicate wins. For example, pairs (A,1) and (A,2) give "1".
            foreach (KeyValuePair<string, string> pair in mPairs)
            {
                if (pair.Key == name)
                {
                    return pair.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Pairs come first and nested infos second, whatever order the Add calls were made in.
        /// Each nested info gets its own Info element and its own error handling.
        /// </summary>
        protected override void WriteContent(XmlWriter writer)
        {
            foreach (KeyValuePair<string, string> pair in mPairs)
            {
                WriteValue(writer, pair.Key, pair.Value);
            }
            foreach (ReportInfo info in mInfos)
            {
                info.Write(writer);
            }
        }
    }

    /// <summary>
    /// The product that the report is about.
    /// </summary>
    public class ProductInfo : ReportInfo
    {
        public ProductInfo(string productName, string subProductName, string productVersion, string release)
            : base("Product")
        {
            ProductName = productName;
            SubProductName = subProductName;
            ProductVersion = productVersion;
            Release = release;
        }

        public string ProductName { get; private set; }
        public string SubProductName { get; private set; }
        public string ProductVersion { get; private set; }
        public string Release { get; private set; }

        /// <summary>
        /// All four values are written even when null, as empty Value elements.
        /// </summary>
        protected override void WriteContent(XmlWriter writer)
        {
            WriteValue(writer, "ProductName", ProductName);
            WriteValue(writer, "SubProductName", SubProductName);
            WriteValue(writer, "ProductVersion", ProductVersion);
            WriteValue(writer, "Release", Release);
        }
    }

    /// <summary>
    /// An exception with its inner exceptions.
    /// </summary>
    internal class ExceptionInfo : ReportInfo
    {
        private readonly Exception mException;

        internal ExceptionInfo(Exception exception)
            : base("Exception")
        {
            mException = exception;
        }

        protected override void WriteContent(XmlWriter writer)
        {
            // Follows only InnerException, from the outer exception inward, writing three values
            // per level, so the names repeat. For example, an exception with one inner exception
            // gives six values, outer first. A null exception writes nothing, and an exception
            // that was never thrown has an empty StackTrace.
            for (Exception ex = mException; ex != null; ex = ex.InnerException)
            {
                WriteValue(writer, "Type", ex.GetType().FullName);
                WriteValue(writer, "Message", ex.Message);
                WriteValue(writer, "StackTrace", ex.StackTrace);
            }
        }
    }

    /// <summary>
    /// The user, machine and operating system that the program runs on.
    /// </summary>
    public class UserInfo : ReportInfo
    {
        public UserInfo()
            : base("User")
        {
        }

        /// <summary>
        /// These are read when the report is written, so they describe the user and machine at that
        /// moment. OSVersion and Version are objects that WriteValue turns into text.
        /// </summary>
        protected override void WriteContent(XmlWriter writer)
        {
            WriteValue(writer, "UserName", Environment.UserName);
            WriteValue(writer, "UserDomainName", Environment.UserDomainName);
            WriteValue(writer, "MachineName", Environment.MachineName);
            WriteValue(writer, "OSVersion", Environment.OSVersion);
            WriteValue(writer, "Is64BitOperatingSystem", Environment.Is64BitOperatingSystem);
            WriteValue(writer, "CLRVersion", Environment.Version);
        }
    }

    /// <summary>
    /// The load on the machine and on this process.
    /// </summary>
    public class PerformanceInfo : ReportInfo
    {
        public PerformanceInfo()
            : base("Performance")
        {
        }

        protected override void WriteContent(XmlWriter writer)
        {
            // The Process object is disposed after the snapshot. All values are taken at write
            // time.
            using (Process process = Process.GetCurrentProcess())
            {
                WriteValue(writer, "ProcessorCount", Environment.ProcessorCount);
                // TickCount is in milliseconds, and integer division drops the fraction: 12345678
                // ms gives 12345 seconds. The memory values that follow are in bytes.
                WriteValue(writer, "SystemUpTimeSeconds", Environment.TickCount / 1000);
                WriteValue(writer, "ProcessWorkingSet", process.WorkingSet64);
                WriteValue(writer, "ProcessPrivateMemory", process.PrivateMemorySize64);
                WriteValue(writer, "ProcessTotalProcessorTime", process.TotalProcessorTime);
                WriteValue(writer, "ProcessThreads", process.Threads.Count);
            }
        }
    }

    /// <summary>
    /// The programs installed on the machine, from the uninstall keys of the registry; with
    /// versions, each name carries its version.
    /// </summary>
    public class InstalledProductsInfo : ReportInfo
    {
        /// <summary>
        /// Read under the local-machine hive. On a 64-bit system a 32-bit process sees the
        /// redirected view of this key, so which programs are listed depends on the process's
        /// bitness.
        /// </summary>
        private const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        /// <summary>
        /// When false, each product is written with empty text instead of a version.
        /// </summary>
        private readonly bool mIncludeVersions;

        public InstalledProductsInfo(bool includeVersions)
            : base("InstalledProducts")
        {
            mIncludeVersions = includeVersions;
        }

        protected override void WriteContent(XmlWriter writer)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(UninstallKey))
            {
                // A missing key leaves the section empty and writes no marker.
                if (key == null)
                {
                    return;
                }
                foreach (string name in key.GetSubKeyNames())
                {
                    using (RegistryKey product = key.OpenSubKey(name))
                    {
                        // Subkeys that cannot be opened, or that have no DisplayName, are skipped.
                        object displayName = product == null ? null : product.GetValue("DisplayName");
                        if (displayName != null)
                        {
                            // The display name becomes the Value's name attribute, so two entries
                            // with the same name appear twice. A missing version is written as
                            // empty text.
                            WriteValue(writer, displayName.ToString(), mIncludeVersions ? product.GetValue("DisplayVersion") : null);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Size, dates and version of one file, or that it is missing.
    /// </summary>
    public class FileDetailInfo : ReportInfo
    {
        private readonly string mPath;

        public FileDetailInfo(string path)
            : base("File")
        {
            mPath = path;
        }

        protected override void WriteContent(XmlWriter writer)
        {
            // FileInfo resolves a relative path against the current directory, and the resolved
            // full path is what gets written.
            WriteFile(writer, new FileInfo(mPath));
        }

        /// <summary>
        /// Writes only Value elements into whatever element is open. DirectoryDetailInfo wraps each
        /// call in its own File element. For a missing file it writes Path and Exists=false, then
        /// stops.
        /// </summary>
        internal static void WriteFile(XmlWriter writer, FileInfo file)
        {
            WriteValue(writer, "Path", file.FullName);
            if (!file.Exists)
            {
                WriteValue(writer, "Exists", false);
                return;
            }
            WriteValue(writer, "Length", file.Length);
            // The round-trip format "o" writes local time with its offset and seven fractional
            // digits, so the value can be parsed back exactly.
            WriteValue(writer, "LastWriteTime", file.LastWriteTime.ToString("o"));
            WriteValue(writer, "CreationTime", file.CreationTime.ToString("o"));
            // FileVersion comes from the file's version resource and is null when the file has
            // none, for example a text file. In that case no FileVersion value is written.
            FileVersionInfo version = FileVersionInfo.GetVersionInfo(file.FullName);
            if (version.FileVersion != null)
            {
                WriteValue(writer, "FileVersion", version.FileVersion);
            }
        }
    }

    /// <summary>
    /// The files of a folder (with details) and/or its subfolders, down the tree when recursive.
    /// </summary>
    public class DirectoryDetailInfo : ReportInfo
    {
        private readonly string mPath;
        /// <summary>
        /// When false, only subfolders are listed.
        /// </summary>
        private readonly bool mIncludeFiles;
        /// <summary>
        /// When false, subfolders get only their path and are not opened.
        /// </summary>
        private readonly bool mRecursive;

        /// <summary>
        /// Lists the folder's files and the paths of its direct subfolders.
        /// </summary>
        public DirectoryDetailInfo(string path)
            : this(path, true, false)
        {
        }

        public DirectoryDetailInfo(string path, bool includeFiles, bool recursive)
            : base("Directory")
        {
            mPath = path;
            mIncludeFiles = includeFiles;
            mRecursive = recursive;
        }

        protected override void WriteContent(XmlWriter writer)
        {
            WriteDirectory(writer, new DirectoryInfo(mPath), mRecursive);
        }

        /// <summary>
        /// Writes into the element already open: the Info element for the top call, or a Directory
        /// element opened by the caller for deeper calls. With recursion on, it descends to the
        /// full depth of the tree. For example, folder a holding file x and subfolder b with file y
        /// gives Path a, File x, then Directory (Path b, File y).
        /// </summary>
        private void WriteDirectory(XmlWriter writer, DirectoryInfo directory, bool recursive)
        {
            WriteValue(writer, "Path", directory.FullName);
            // Applies at every level, including a subfolder that disappears between being listed
            // and being visited.
            if (!directory.Exists)
            {
                WriteValue(writer, "Exists", false);
                return;
            }
            if (mIncludeFiles)
            {
                foreach (FileInfo file in directory.GetFiles())
                {
                    writer.WriteStartElement("File");
                    FileDetailInfo.WriteFile(writer, file);
                    writer.WriteEndElement();
                }
            }
            foreach (DirectoryInfo sub in directory.GetDirectories())
            {
                writer.WriteStartElement("Directory");
                // Without recursion a subfolder is named but never opened, so files inside
                // subfolders are never listed.
                if (recursive)
                {
                    WriteDirectory(writer, sub, true);
                }
                else
                {
                    WriteValue(writer, "Path", sub.FullName);
                }
                writer.WriteEndElement();
            }
        }
    }

    /// <summary>
    /// Name, version and descriptive attributes of an assembly given by file path or by display
    /// name, or why it could not be loaded.
    /// </summary>
    public class AssemblyDetailInfo : ReportInfo
    {
        private readonly string mAssembly;

        public AssemblyDetailInfo(string assemblyPathOrName)
            : base("Assembly")
        {
            mAssembly = assemblyPathOrName;
        }

        /// <summary>
        /// Requested is written first, so the section shows what was asked for even when loading
        /// fails.
        /// </summary>
        protected override void WriteContent(XmlWriter writer)
        {
            WriteValue(writer, "Requested", mAssembly);
            Assembly assembly;
            try
            {
                // A path to an existing file is loaded from that location. Anything else is
                // treated as an assembly display name and resolved by the runtime's usual probing.
                // A loaded assembly stays in the application domain, because it cannot be unloaded
                // from it.
                assembly = File.Exists(mAssembly) ? Assembly.LoadFrom(mAssembly) : Assembly.Load(mAssembly);
            }
            catch (Exception ex)
            {
                // A load failure is written as ordinary values instead of being thrown, so Write
                // does not record an Error for it.
                WriteValue(writer, "Loaded", false);
                WriteValue(writer, "Reason", ex.Message);
                return;
            }
            // Name, version and the descriptive attributes come from this helper built on the
            // loaded assembly. FullName and Location are read straight from the assembly.
            Intuit.SharedServices.SupportAssistant.AssemblyDetails details = new Intuit.SharedServices.SupportAssistant.AssemblyDetails(assembly);
            WriteValue(writer, "Name", details.Name);
            WriteValue(writer, "Version", details.Version);
            WriteValue(writer, "FullName", assembly.FullName);
            WriteValue(writer, "Location", assembly.Location);
            WriteValue(writer, "Title", details.Title);
            WriteValue(writer, "Description", details.Description);
            WriteValue(writer, "Company", details.Company);
            WriteValue(writer, "Product", details.Product);
            WriteValue(writer, "Configuration", details.Configuration);
        }
    }

    /// <summary>
    /// Selects the registry hive for RegistryContentsInfo.
    /// </summary>
    public enum RootKey
    {
        LocalMachine,
        CurrentUser,
        ClassesRoot,
        Users
    }

    /// <summary>
    /// The values of a registry key and of its subkeys.
    /// </summary>
    public class RegistryContentsInfo : ReportInfo
    {
        private readonly RootKey mRootKey;
        private readonly string mSubKey;

        public RegistryContentsInfo(RootKey rootKey, string subKey)
            : base("Registry")
        {
            mRootKey = rootKey;
            mSubKey = subKey;
        }

        protected override void WriteContent(XmlWriter writer)
        {
            // Any other value, including an integer cast to RootKey that is outside the enum,
            // selects the local-machine hive.
            RegistryKey root = mRootKey == RootKey.CurrentUser ? Registry.CurrentUser
                : mRootKey == RootKey.ClassesRoot ? Registry.ClassesRoot
                : mRootKey == RootKey.Users ? Registry.Users
                : Registry.LocalMachine;
            // Written before the key is opened, so a missing key still shows the requested path.
            // For example, CurrentUser with Software\X gives HKEY_CURRENT_USER\Software\X.
            WriteValue(writer, "Key", root.Name + "\\" + mSubKey);
            // Opened read-only. A key the process may not read throws, and the section ends with
            // an Error value after what was already written.
            using (RegistryKey key = root.OpenSubKey(mSubKey))
            {
                if (key == null)
                {
                    WriteValue(writer, "Exists", false);
                    return;
                }
                WriteKey(writer, key);
            }
        }

        /// <summary>
        /// Writes one Key element per key, holding its values and then its subkeys, nested to the
        /// full depth of the tree. The default value has an empty name and is written with an empty
        /// name attribute.
        /// </summary>
        private static void WriteKey(XmlWriter writer, RegistryKey key)
        {
            writer.WriteStartElement("Key");
            writer.WriteAttributeString("name", key.Name);
            foreach (string name in key.GetValueNames())
            {
                WriteValue(writer, name, key.GetValue(name));
            }
            foreach (string name in key.GetSubKeyNames())
            {
                using (RegistryKey sub = key.OpenSubKey(name))
                {
                    // A subkey removed between listing and opening comes back null and is skipped.
                    if (sub != null)
                    {
                        WriteKey(writer, sub);
                    }
                }
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// The state and start mode of a Windows service, or that it is not installed.
    /// </summary>
    public class ServiceInfo : ReportInfo
    {
        private readonly string mServiceName;

        public ServiceInfo(string serviceName)
            : base("Service")
        {
            mServiceName = serviceName;
        }

        protected override void WriteContent(XmlWriter writer)
        {
            WriteValue(writer, "ServiceName", mServiceName);
            // Creating the controller does not contact the service manager. Reading Status does,
            // and it throws InvalidOperationException when no service has that name.
            using (ServiceController service = new ServiceController(mServiceName))
            {
                try
                {
                    // DisplayName is read after Status, so a missing service gets neither value.
                    WriteValue(writer, "Status", service.Status);
                    WriteValue(writer, "DisplayName", service.DisplayName);
                }
                catch (InvalidOperationException)
                {
                    // Any exception other than InvalidOperationException passes to Write, which
                    // records it as an Error value.
                    WriteValue(writer, "Installed", false);
                }
            }
        }
    }
}
