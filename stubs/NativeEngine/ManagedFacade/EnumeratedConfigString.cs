// Stand-in for the native engine's ManagedFacade.EnumeratedConfigString: INI entries read and written through ini-parser.
using System;
using System.IO;
using IniParser;
using IniParser.Model;

namespace ManagedFacade
{
    /// <summary>
    /// Reads and writes entries of INI files. A relative file name is taken from the engine's
    /// runtime folder (the application folder).
    /// </summary>
    public static class EnumeratedConfigString
    {
        private static readonly object myLock = new object();
        private static string myLastFile;

        /// <summary>
        /// The INI file last read or written, else the runtime folder.
        /// </summary>
        public static string GetRuntimeFileLocation()
        {
            return myLastFile ?? AppDomain.CurrentDomain.BaseDirectory;
        }

        /// <summary>
        /// The entry's text, or an empty string when the file, section or entry is missing.
        /// </summary>
        public static string GetEntry(string file, string section, string entry)
        {
            lock (myLock)
            {
                string path = FullPath(file);
                if (!File.Exists(path))
                {
                    return string.Empty;
                }
                KeyDataCollection keys = Parser().ReadFile(path)[section];
                return (keys == null ? null : keys[entry]) ?? string.Empty;
            }
        }

        /// <summary>
        /// Writes the entry, creating the file and section as needed; a null value removes it.
        /// </summary>
        public static void SetEntry(string file, string section, string entry, string value)
        {
            lock (myLock)
            {
                string path = FullPath(file);
                FileIniDataParser parser = Parser();
                IniData data = File.Exists(path) ? parser.ReadFile(path) : new IniData();
                data.Sections.AddSection(section);
                if (value == null)
                {
                    data[section].RemoveKey(entry);
                }
                else
                {
                    data[section][entry] = value;
                }
                parser.WriteFile(path, data);
            }
        }

        // As lenient as the engine's INI reader: lines it can't read are skipped, the last of
        // duplicate keys wins.
        private static FileIniDataParser Parser()
        {
            FileIniDataParser parser = new FileIniDataParser();
            parser.Parser.Configuration.SkipInvalidLines = true;
            parser.Parser.Configuration.AllowDuplicateKeys = true;
            parser.Parser.Configuration.OverrideDuplicateKeys = true;
            parser.Parser.Configuration.AllowDuplicateSections = true;
            return parser;
        }

        private static string FullPath(string file)
        {
            myLastFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file);
            return myLastFile;
        }
    }
}
