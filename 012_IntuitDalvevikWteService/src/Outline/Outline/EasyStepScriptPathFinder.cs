    /*
     * Builds file paths and file lists for EasyStep script XML under one parent folder. The static
     * constructor reads that folder from configuration once, with an empty string as the default,
     * and the internal property lets tests replace it.
     */
    using System.IO;
using System.Text;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Config;

    namespace Intuit.Dalvevik.Wte.Service.Outline.Outline
    {
        public class EasyStepScriptPathFinder
        {
        private static string easyStepScriptPrefixPath;

        static EasyStepScriptPathFinder()
        {
            easyStepScriptPrefixPath = ConfigManager.GetConfiguration(Dalvevik.Wte.Kernel.Config.ConfigConst.WntaConfiguration).GetString("Intuit.Dalvevik.Wte.Service.EasyStepScriptParentFolderPath", string.Empty);
        }

        // Needed to unit test this behavior with out having to set the WPF bootstrap app config each and every time.
        internal static string EasyStepScriptParentFolderPath{ get => easyStepScriptPrefixPath; set { easyStepScriptPrefixPath = value; } } 
        public static string EasyStepScriptPath
          {
                get
                {
                    // Adds backslash separators literally, for example parent "C:\s" gives
                    // "C:\s\easystep\".
                    return EasyStepScriptParentFolderPath + "\\easystep\\";
                }
            }

            public static string GetAbsolutePathByMapID(string entryPointMapID)
            {
      
                // Joined with no separator, so entryPointMapID must already begin with any
                // separator it needs.
                return EasyStepScriptParentFolderPath+entryPointMapID;
            }

            public static string[] GetTopicListFiles()
            {
                // Searches only the easystep folder itself, not its subfolders. Directory.GetFiles
                // throws if that folder does not exist.
                return Directory.GetFiles(@$"{EasyStepScriptParentFolderPath}{Path.DirectorySeparatorChar}easystep", "TP_*.xml");
            }

            public static string[] GetEntryPointFiles()
            {
                return Directory.GetFiles(@$"{EasyStepScriptParentFolderPath}{Path.DirectorySeparatorChar}easystep", "EP_*.xml");
            }
        }
    }
