/*
 * Gives static access to the platform's system services through one implementation held in
 * sSystem. The static constructor obtains that implementation from SpcfFactory.Instance on first
 * use of the class. Each public property or method then calls the matching Do member on it.
 * Nothing is cached here: every read of NewLine, FileSeparator and the other properties asks the
 * implementation again. The factory therefore needs to be installed before this class is first
 * touched.
 */
using System;

namespace Intuit.Jalrato.Foundations.Portability
{
    /// <summary>
    /// Static front over the platform's system services (separators, directories, process and
    /// console). Every public member forwards to the one implementation the factory supplies.
    /// </summary>
    internal abstract class SpcfSystem
    {
        /// <summary>
        /// It is shared by all callers; it is protected and not readonly, so a subclass can swap
        /// it.
        /// </summary>
        protected static SpcfSystem sSystem;

        static SpcfSystem()
        {
            // Runs once, before the first static member access, so later changes to
            // SpcfFactory.Instance do not reach this class.
            sSystem = SpcfFactory.Instance.CreateSystem();
        }

        /// <summary>
        /// Each read builds the value afresh through DoGetPlatformVersion.
        /// </summary>
        public static SpcfVersion PlatformVersion
        {
            get { return sSystem.DoGetPlatformVersion(); }
        }

        /// <summary>
        /// This is the text form of the running-as version; its version-object and setter forms are
        /// only reachable through the public Do members below.
        /// </summary>
        public static String RunningAsPlatformVersionString
        {
            get { return sSystem.DoGetRunningAsPlatformVersionString(); }
        }

        public static String NewLine
        {
            get { return sSystem.DoGetNewLine(); }
        }

        public static String FileSeparator
        {
            get { return sSystem.DoGetFileSeparator(); }
        }

        /// <summary>
        /// The process id is returned as a string, not a number.
        /// </summary>
        public static String CurrentProcessID
        {
            get { return sSystem.DoGetCurrentProcessID(); }
        }

        /// <summary>
        /// Takes one of the four SpcfCommonDirectoryEnum values and returns the path the
        /// implementation resolves for it.
        /// </summary>
        public static String GetCommonDirectory(SpcfCommonDirectoryEnum commonDirectory)
        {
            return sSystem.DoGetCommonDirectory(commonDirectory);
        }

        public static bool IsJavaPlatform()
        {
            return sSystem.DoIsJavaPlatform();
        }

        /// <summary>
        /// Error text goes to the implementation's error output, not through any logger here.
        /// </summary>
        public static void SystemWriteError(String strError)
        {
            sSystem.DoSystemWriteError(strError);
        }

        /// <summary>
        /// Unlike the protected members, these five are public, so code holding an SpcfSystem
        /// instance can read or set the versions directly.
        /// </summary>
        public abstract SpcfVersion DoGetPlatformVersion();
        public abstract SpcfVersion DoGetRunningAsPlatformVersion();
        public abstract String DoGetRunningAsPlatformVersionString();
        public abstract void DoSetRunningAsPlatformVersion(SpcfVersion sv);
        public abstract void DoSetRunningAsPlatformVersionString(String sv);
        protected abstract String DoGetNewLine();
        protected abstract String DoGetUserName();
        protected abstract String DoGetFileSeparator();
        protected abstract String DoGetPathSeparator();
        protected abstract String DoGetCurrentDirectory();
        protected abstract void DoExit(int exitCode);
        protected abstract void DoGC();
        protected abstract long DoGetMemoryAllocated();
        protected abstract String DoReadConsoleLine();
        protected abstract bool DoIsJavaPlatform();
        protected abstract void DoSystemWriteError(String strError);
        protected abstract void DoSystemWriteOut(String strOut);
        protected abstract String DoGetOSArchitecture();
        protected abstract String DoGetOSName();
        protected abstract String DoGetOSVersion();
        protected abstract String DoGetCommonDirectory(SpcfCommonDirectoryEnum commonDirectory);
        protected abstract String DoGenerateGUID();
        protected abstract String DoGetCurrentProcessID();
        protected abstract void DoRedirectConsoleError();
        protected abstract void DoSetBackConsoleError();
        protected abstract void DoRedirectConsoleOut();
        protected abstract void DoSetBackConsoleOut();
        protected abstract object DoCastToObject(object obj);
    }
}
