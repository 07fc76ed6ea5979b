using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Security.AccessControl;
using Intuit.Dalvevik.Map;

namespace Intuit.Dalvevik.Map
{
    [Localizable(false)]
    public static class PathFinder
    {
        /// <summary>
        /// URI prefix that TrimInitialFileToken removes from assembly code bases.
        /// </summary>
        private const string AssemblyCodeBaseFileToken = @"file:///";

        public static string CombineWithAbsolutePathOfCallingAssembly(string name)
        {
            // Rooted names come back untouched. Relative ones are joined to the assembly directory
            // and normalized, so "sub\..\a.txt" becomes "<dir>\a.txt".
            if (Path.IsPathRooted(name))
            {
                return name;
            }

            return Path.GetFullPath(Path.Combine(GetCompleteExecutingAssemblyDirectory(), name));
        }

        public static string GetCompleteExecutingAssemblyDirectory()
        {
            string assemblyPath = string.Empty;
            // GetCallingAssembly reports the assembly of the method that called this one, so the
            // result depends on which caller reaches here.
            var executingAssembly = Assembly.GetCallingAssembly();

            // An assembly in the GAC, or one whose CodeBase is not a file URI, has no usable file
            // location, so the first command-line argument (the executable path) is used instead.
            if (executingAssembly.GlobalAssemblyCache
                || !executingAssembly.CodeBase.StartsWith("file", StringComparison.CurrentCultureIgnoreCase))
            {
                Logger.Instance().Info("The assembly is loaded from GAC or memory; using Application directory as starting point");
                assemblyPath = GetCompleteExecutionPath(Environment.GetCommandLineArgs()[0]);
            }
            else
            {
                assemblyPath = TrimInitialFileToken(executingAssembly.CodeBase);
            }

            // GetFullPath normalizes the path before the directory is taken, so the example yields
            // "C:\app".
            return Path.GetDirectoryName(Path.GetFullPath(assemblyPath));
        }

        public static string GetCompleteExecutionPath(string fileName)
        {
            string path = fileName;

            if (!Path.IsPathRooted(path))
            {
                // Relative names are anchored to the AppDomain base directory, not to the current
                // working directory.
                path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
            }

            var fileInfo = new FileInfo(path);

            return fileInfo.FullName;
        }

        /// <summary>
        /// A null key or value is ignored without error, and an existing key is overwritten, so the
        /// last definition wins.
        /// </summary>
        public static void AddMacroDefinition(string key, string value)
        {
            if (key == null || value == null)
            {
                return;
            }

            if (myAdditionalMacros.ContainsKey(key))
            {
                myAdditionalMacros[key] = value;
                return;
            }

            myAdditionalMacros.Add(key, value);
        }

        public static string GetAbsolutePath(string cwteFolderName)
        {
            // Enum.IsDefined matches names case-sensitively. A name that exists only in
            // Environment.SpecialFolder is rejected here.
            if (Enum.IsDefined(typeof(CwteSpecialFolder), cwteFolderName))
            {
                if (Enum.IsDefined(typeof(Environment.SpecialFolder), cwteFolderName))
                {
                    // SpecialFolderConverter.FromString maps "MyDocuments" to Personal and parses
                    // any other name with Enum.Parse.
                    return Environment.GetFolderPath(SpecialFolderConverter.FromString(cwteFolderName));
                }

                return GetAbsolutePath((CwteSpecialFolder)Enum.Parse(typeof(CwteSpecialFolder), cwteFolderName));
            }

            // Macros are consulted only for names that are not CwteSpecialFolder members, so a
            // macro cannot override a special folder.
            if (myAdditionalMacros.ContainsKey(cwteFolderName))
            {
                return myAdditionalMacros[cwteFolderName];
            }

            throw new ArgumentException("name: isn't a valid type.");
        }

        public static string GetAbsolutePath(CwteSpecialFolder cwteFolder)
        {
            // The check goes by name but the cast goes by numeric value, so a member with a
            // matching name must also share the underlying number.
            if (Enum.IsDefined(typeof(Environment.SpecialFolder), cwteFolder.ToString()))
            {
                return Environment.GetFolderPath((Environment.SpecialFolder)cwteFolder);
            }

            switch (cwteFolder)
            {
                case CwteSpecialFolder.ExecutingApplication:
                    // Returns the executable's own file path, whereas ExecutingAssembly yields a
                    // directory.
                    return GetCompleteExecutionPath(Environment.GetCommandLineArgs()[0]);

                case CwteSpecialFolder.ExecutingAssembly:
                    return GetCompleteExecutingAssemblyDirectory();

                default:
                    throw new ArgumentException("name: isn't a valid type.");
            }
        }

        public static string GetAssemblyAbsolutePath(Type target)
        {
            // Returns the assembly's file path, not its directory; a code base that is not a file
            // URI is returned unchanged.
            string assemblyCodeBase = Assembly.GetAssembly(target).CodeBase;
            return TrimInitialFileToken(assemblyCodeBase);
        }

        internal static string TrimInitialFileToken(string filePath)
        {
            string trimmedPath = filePath;

            if (filePath.StartsWith(AssemblyCodeBaseFileToken))
            {
                trimmedPath = filePath.Substring(AssemblyCodeBaseFileToken.Length);
                // A Unix code base ("file:///usr/...") keeps its root slash.
                if (!Path.IsPathRooted(trimmedPath))
                {
                    trimmedPath = "/" + trimmedPath;
                }
            }

            return trimmedPath;
        }

        public static bool TryGetAbsolutePath(string cwteFolderName, out string absolutePathOfCwteFolder)
        {
            try
            {
                // A null name makes Enum.IsDefined throw ArgumentNullException, which the
                // ArgumentException handler below turns into false.
                if (!Enum.IsDefined(typeof(CwteSpecialFolder), cwteFolderName))
                {
                    if (myAdditionalMacros.ContainsKey(cwteFolderName))
                    {
                        absolutePathOfCwteFolder = TrimInitialFileToken(myAdditionalMacros[cwteFolderName]);
                        return true;
                    }

                    absolutePathOfCwteFolder = string.Empty;
                    return false;
                }

                // Any member that GetAbsolutePath cannot resolve throws ArgumentException, which
                // becomes false.
                absolutePathOfCwteFolder = TrimInitialFileToken(GetAbsolutePath(cwteFolderName));
                return true;
            }
            catch (ArgumentException e)
            {
                absolutePathOfCwteFolder = string.Empty;
                Logger.Instance().Debug("TryGetAbsolutePath threw ArgumentException", e);
                return false;
            }
        }

        public static bool TryGetAbsolutePath(CwteSpecialFolder cwteFolder, out string absolutePathOfCwteFolder)
        {
            try
            {
                // Same wrapping for the enum overload: an unresolvable member yields false and an
                // empty path.
                absolutePathOfCwteFolder = TrimInitialFileToken(GetAbsolutePath(cwteFolder));
                return true;
            }
            catch (ArgumentException e)
            {
                absolutePathOfCwteFolder = string.Empty;
                Logger.Instance().Debug("TryGetAbsolutePath threw ArgumentException", e);
                return false;
            }
        }

        public static string GetLongFileNameFromShort(string shortName)
        {
            // Null or empty input is returned as is.
            if (string.IsNullOrEmpty(shortName))
            {
                return shortName;
            }

            try
            {
                // FullName resolves a relative name against the current directory. Only the
                // exception types listed below are logged with the input returned unchanged; any
                // others propagate.
                FileInfo fi = new FileInfo(shortName);
                return fi.FullName;
            }
            catch (ArgumentException e)
            {
                Logger.Instance().Error(e);
            }
            catch (System.Security.SecurityException e)
            {
                Logger.Instance().Error(e);
            }
            catch (UnauthorizedAccessException e)
            {
                Logger.Instance().Error(e);
            }
            catch (PathTooLongException e)
            {
                Logger.Instance().Error(e);
            }
            catch (NotSupportedException e)
            {
                Logger.Instance().Error(e);
            }

            return shortName;
        }

        public static void SetFullAccessPermissions(string fileName)
        {
            try
            {
                FileSecurity securityRules = File.GetAccessControl(fileName);
                // Adds an Allow rule for the "Users" account to the file's existing ACL, which
                // SetAccessControl then writes back.
                securityRules.AddAccessRule(new FileSystemAccessRule("Users", FileSystemRights.FullControl, AccessControlType.Allow));

                File.SetAccessControl(fileName, securityRules);
            }
            catch (Exception e)
            {
                // Any failure is logged and swallowed, so callers cannot tell whether the
                // permission was applied.
                Logger.Instance().Error("PathFinder.SetFullAccessPermissions failed");
                Logger.Instance().Error(e);
            }
        }

        /// <summary>
        /// Process-wide table shared by every caller; its keys use the default case-sensitive
        /// string comparer.
        /// </summary>
        private static Dictionary<string, string> myAdditionalMacros = new Dictionary<string, string>();
    }
}
