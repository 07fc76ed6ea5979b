using System;
using System.Linq;
using System.IO;
using System.Xml.Serialization;

namespace Intuit.Dalvevik.Wte.Service.Outline
{
    /// <summary>
    /// Deserializes topic lists and entry point maps from XML files with XmlSerializer.
    /// </summary>
    public class OutlineReader
    {
        /// <summary>
        /// Top level topic list file prefix.
        /// </summary>
        private const string TopicListPrefix = "TP_";

        /// <summary>
        /// Top level topic list file name.
        /// </summary>
        private const string MainTopicListFile = TopicListPrefix + "1040TOPICLIST.xml";

        /// <summary>
        /// Entry point list prefix.
        /// </summary>
        private const string EntryPointPrefix = "EP_";

        /// <summary>
        /// Our style of data files.
        /// </summary>
        private const string DataFileType = ".xml";

        /// <summary>
        /// Generates the overall outline.
        /// </summary>
        /// <param name="mainTopicListFile">The full filename of the topic list.</param>
        /// <param name="localDir">The local directory for supplemental information
        /// about the topic list.</param>
        /// <returns>The topic list with its nested lists attached, or null if it could not be parsed.</returns>
        public TopicListType GenerateOutline(string mainTopicListFile, string localDir)
        {
            TopicListType mainTopicList = MakeTopicList(mainTopicListFile);
            if (mainTopicList != null && mainTopicList.Items != null)
            {
                foreach (object entry in mainTopicList.Items)
                {
                    if (entry is NestedTopicEntry)
                    {
                        NestedTopicEntry subTopicList = entry as NestedTopicEntry;
                        if (subTopicList != null)
                        {
                            // Nested list paths are built relative to localDir. Each nested list
                            // is attached to its parent entry in memory.
                            string filePath = localDir + System.IO.Path.DirectorySeparatorChar + subTopicList.NestedTopicListID;
                            subTopicList.TopicList = MakeTopicList(filePath);
                        }
                    }
                }
            }
            return mainTopicList;
        }

        /// <summary>
        /// Loads an EntryPointMap file.
        /// </summary>
        /// <param name="entryPointFile">The file name to load.</param>
        /// <returns>An EntryPointMap object that represents the file.</returns>
        /// <exception cref="InvalidOperationException">Throws this if the file is bad.</exception>
        /// <exception cref="ArgumentException">Throws this if the file does not exist.</exception>
        public static EntryPointMap LoadMap(string entryPointFile)
        {
            EntryPointMap mainMap = null;
            // A missing file throws. A malformed file makes Deserialize throw
            // InvalidOperationException, and that is not caught here.
            if (System.IO.File.Exists(entryPointFile))
            {
                using (var reader = new StreamReader(entryPointFile))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(EntryPointMap));
                    mainMap = (EntryPointMap)serializer.Deserialize(reader);
                }
            }
            else
            {
                Map.Logger.Instance().Error("The Entry Point Directory does not exist: " + entryPointFile);
                throw new ArgumentException("The Entry Point Directory does not exist: " + entryPointFile);
            }
            return mainMap;
        }

        /// <summary>
        /// Makes a typed topic list from a file.
        /// </summary>
        /// <param name="topicListFile"></param>
        /// <returns></returns>
        private TopicListType MakeTopicList(string topicListFile)
        {
            TopicListType mainTopicList = null;

            if (System.IO.File.Exists(topicListFile))
            {
                // Parse errors are logged and return null, but a missing file throws. Callers must
                // handle both outcomes.
                try
                {
                    using (var reader = new StreamReader(topicListFile))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(TopicListType));
                        mainTopicList = (TopicListType)serializer.Deserialize(reader);
                    }
                }
                catch (Exception e)
                {
                    Map.Logger.Instance().Error("Could not parse topic list: " + topicListFile, e);
                }
            }
            else
            {
                throw new ArgumentException("This topic list " + topicListFile + " does not exist.", "topicListFile");
            }
            return mainTopicList;
        }

        /// <summary>
        /// Gets all entry point files in a specific directory and makes entry point
        /// maps out of the data.
        /// </summary>
        /// <param name="entryPointDirectory"></param>
        public void GenerateEntryPoints(string entryPointDirectory)
        {
            if (Directory.Exists(entryPointDirectory))
            {
                DirectoryInfo topicListDir = new DirectoryInfo(entryPointDirectory);
                EntryPointMap mainMap = null;
                // Reads every EP_*.xml file in the directory. Each map overwrites the previous one
                // and none is returned or stored, so this only confirms the files parse.
                foreach (FileInfo file in topicListDir.GetFiles(EntryPointPrefix + "*" + DataFileType))
                {
                    using (var reader = new StreamReader(file.FullName))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(EntryPointMap));
                        mainMap = (EntryPointMap)serializer.Deserialize(reader);
                    }
                }
            }
            else
            {
                Map.Logger.Instance().Error("The Entry Point Directory does not exist: " + entryPointDirectory);
                throw new ArgumentException("The Entry Point Directory does not exist: " + entryPointDirectory);
            }
        }

    }
}
