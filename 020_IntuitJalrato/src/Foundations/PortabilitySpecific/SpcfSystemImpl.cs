/*
 * Supplies the .NET implementations of the abstract SpcfSystem operations, mostly by forwarding to
 * Environment, Console, GC, Path, Guid and Process. It tracks two versions: the installed platform
 * version, which DoGetPlatformVersion reads from registry values on every call, and a process-wide
 * "running as" version kept in a static field. That field starts at 2.0 and can only be set to 2.0
 * or 3.0. The console output and error writers are captured in static fields when the class is
 * initialized. The redirect methods swap in a StringWriter, and each must be paired with its
 * set-back method to restore the captured writer.
 */
using System;
using Intuit.Jalrato.Foundations.Portability;

using IOStreamWriter = System.IO.StringWriter;
using Intuit.Jalrato.Foundations.PortabilitySpecific.Io;
using Microsoft.Win32;


namespace Intuit.Jalrato.Foundations.PortabilitySpecific {

    internal class SpcfSystemImpl : SpcfSystem {

		/// <summary>
		/// Shared by every instance because it is static. It stays at "2.0" until
		/// DoSetRunningAsPlatformVersion replaces it.
		/// </summary>
		[System.CLSCompliant(false)]
		protected static SpcfVersion runningAsPlatformVersion = new SpcfVersionImpl("2.0");

        // we will need to keep a copy of the standards streams
        private static System.IO.TextWriter standardOutput = Console.Out;
        /// <summary>
        /// Captured once, when the class is initialized. Whatever Console.Error is at that moment
        /// is what DoSetBackConsoleError later restores.
        /// </summary>
        private static System.IO.TextWriter standardError = Console.Error;

        /// <summary>
        /// Checks for 3.0 first and 2.0 second, returning the higher version found, or null if
        /// neither is found. Registry.GetValue returns null when the key is missing and the
        /// supplied default string when the value is missing, and Equals(1) fails in both cases.
        /// Equals(1) compares against a boxed Int32, so only an Int32 value of 1 counts as
        /// installed. Example: InstallSuccess is absent and Install is 1, so the result is "2.0".
        /// </summary>
        public override SpcfVersion DoGetPlatformVersion() {
            // Reg keys for .Net 2.0 and .Net 3.0, if the value equals 1 then it has been installed
            // else it has not been installed.
            object installed = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v2.0.50727",
                "Install", "No such value name: Install");
            object installSuccess = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v3.0\\Setup",
             "InstallSuccess", "No such value name: InstallSuccess");

            // Each registry key for each version is of data type int32, so when we 
            // get the values, we check for the int32 data type (i.e 1) and return
            // true if .Net 2.0 or .Net 3.0 is not installed else return false

            bool doesNotExist = (installSuccess == null || !(installSuccess.Equals(1)));
            SpcfVersion spcfVersion = null;
			if (!doesNotExist) {
                spcfVersion = new SpcfVersionImpl("3.0");
            }
            else {
                // Reached only when 3.0 was not detected.
                doesNotExist = (installed == null || !(installed.Equals(1)));
                if (!doesNotExist) {
                    spcfVersion = new SpcfVersionImpl("2.0");
                }
                else {
                    spcfVersion = null;
                }
            }
            return spcfVersion;
        }

        public override SpcfVersion DoGetRunningAsPlatformVersion() {
            return runningAsPlatformVersion;
        }

        public override string DoGetRunningAsPlatformVersionString() {
            return runningAsPlatformVersion.ToString();
        }

        /// <summary>
        /// The two checks run in order. First, 3.0 is rejected unless the installed platform
        /// version prints as "3.0". Then only the exact strings "2.0" and "3.0" are accepted, so a
        /// value such as "2.0.0" fails because ToString includes the release part. Examples: with
        /// 2.0 installed, "3.0" hits the first exception and "3.5" hits the second.
        /// </summary>
        public override void DoSetRunningAsPlatformVersion(SpcfVersion sv) {
            if (SpcfSystem.PlatformVersion.ToString().Equals("3.0") == false &&
                sv.ToString().Equals("3.0")) {
                throw new Intuit.Jalrato.Foundations.Portability.SpcfInvalidOperationException("Cannot set the Running As Platform Version to 3.0 " +
                    "while the Platform Version is not 3.0. .Net 3.0 needs to be installed in the system in order to " +
                    "set the Running As Platform Version to 3.0");
            }
            if (sv.ToString().Equals("2.0") || sv.ToString().Equals("3.0") ) {
                runningAsPlatformVersion = sv;
            }
            else {
                throw new Intuit.Jalrato.Foundations.Portability.SpcfInvalidOperationException("Cannot set the Running As Platform Version to other than 2.0 or 3.0");
            }
        }

        /// <summary>
        /// The string is parsed by the SpcfVersionImpl constructor first, so a string with no '.'
        /// throws SpcfIllegalArgumentException there, before the 2.0/3.0 rules are checked.
        /// </summary>
        public override void DoSetRunningAsPlatformVersionString(string sv) {
            DoSetRunningAsPlatformVersion(new SpcfVersionImpl(sv));
        }

        protected override String DoGetNewLine() {
            return Environment.NewLine;
        }

        protected override String DoGetUserName() {
            return Environment.UserName;
        }

        protected override String DoGetFileSeparator() {
            return System.IO.Path.DirectorySeparatorChar.ToString();
        }

        protected override String DoGetPathSeparator() {
            return System.IO.Path.PathSeparator.ToString();
        }

        protected override String DoGetCurrentDirectory() {
            return Environment.CurrentDirectory;
        }

        protected override void DoExit(int exitCode) {
            Environment.Exit(exitCode);
        }

        protected override void DoGC() {
            GC.Collect();
        }

        protected override long DoGetMemoryAllocated() {
            // Passing false means no collection is forced first, so the figure can include garbage
            // that has not yet been collected.
            return GC.GetTotalMemory(false);
        }

        protected override String DoReadConsoleLine() {
            return Console.ReadLine();
        }

        protected override bool DoIsJavaPlatform() {
            return false;
        }

        protected override void DoSystemWriteError(String strError) {
            Console.Error.WriteLine(strError);
        }

        protected override void DoSystemWriteOut(String strOut) {
            Console.Out.WriteLine(strOut);
        }

        /// <summary>
        /// Returns the name of the PlatformID value, for example "Win32NT".
        /// </summary>
        protected override string DoGetOSArchitecture() {
            return Environment.OSVersion.Platform.ToString();
        }

        protected override String DoGetOSName() {
            return Environment.OSVersion.ToString();
        }
        protected override String DoGetOSVersion() {
            return Environment.OSVersion.Version.ToString();
        }


        /// <summary>
        /// Maps each known enum value to a folder and returns "" for any other value without
        /// building a SpcfDirectoryImpl. UserDocuments is read from the USERPROFILE environment
        /// variable. The result is the Path that SpcfDirectoryImpl gives for the folder, not the
        /// raw folder string.
        /// </summary>
        protected override String DoGetCommonDirectory(Intuit.Jalrato.Foundations.Portability.SpcfCommonDirectoryEnum commonDirectory) {
            String dir = "";

            if (commonDirectory == SpcfCommonDirectoryEnum.UserApplicationData) {
                dir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            }
            else if (commonDirectory == SpcfCommonDirectoryEnum.AllUsersApplicationData) {
                dir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            }
            else if (commonDirectory == SpcfCommonDirectoryEnum.Temporary) {
                dir = System.IO.Path.GetTempPath();
            }
            else if (commonDirectory == SpcfCommonDirectoryEnum.UserDocuments) {
                dir = Environment.GetEnvironmentVariable("USERPROFILE");
            }
            else {
                return "";
            }

            SpcfDirectoryImpl sd = new SpcfDirectoryImpl(dir);
            return sd.Path;
        }

        protected override string DoGenerateGUID() {
            Guid g = Guid.NewGuid();
            // Guid.ToString() gives the hyphenated 36-character form, and ToUpper makes its hex
            // letters upper case.
            return g.ToString().ToUpper();
        }

        protected override String DoGetCurrentProcessID() {
            int d = System.Diagnostics.Process.GetCurrentProcess().Id;
            // The current process id as a decimal string.
            return d.ToString();
        }

        protected override void DoRedirectConsoleError()
        {
            // A new StringWriter is created on each call and no reference to it is kept here, so
            // console error text written while redirected cannot be read back through this class.
            Console.SetError(new IOStreamWriter());
        }

        protected override void DoSetBackConsoleError()
        {
            // Restores the writer captured at class initialization, not necessarily the one that
            // was in place just before the redirect.
            Console.SetError(standardError);
        }

        protected override void DoRedirectConsoleOut()
        {
            // Same pattern as DoRedirectConsoleError: the new StringWriter is not kept, and
            // DoSetBackConsoleOut restores the writer captured at class initialization.
            Console.SetOut(new IOStreamWriter());
        }

        protected override void DoSetBackConsoleOut()
        {
            Console.SetOut(standardOutput);
        }

		protected override object DoCastToObject(object obj)
		{
			// Returns the argument unchanged.
			return obj;
		}
    }
}
